/*
 * Immutable set of four flags for a setting value: default, edited, error and unusable. Same
 * compares two sets flag by flag.
 */
using System.Reflection;
namespace OperationData.Domain
{
    public class State
    {
        // [コンストラクタ]
        public State(bool isDefault, bool isEdited, bool isErrorValue, bool isUnusable)
        { IsDefault = isDefault;
            IsEdited = isEdited;
            IsErrorValue = isErrorValue;
            IsUnusable = isUnusable; }

        // [プロパティ]
        public bool IsDefault      { get; }
        public bool IsEdited       { get; }
        public bool IsErrorValue   { get; }
        public bool IsUnusable     { get; }

        // [内部メソッド]
        internal State Clone() => new State(IsDefault, IsEdited, IsErrorValue, IsUnusable);

        // [外部メソッド] 全項目が等しい場合のみトゥルー
        public bool Same(State target)
        {
            // The properties are read by reflection from the target's runtime type, so a null
            // target throws. All four public flags take part in the comparison.
            PropertyInfo[] props = target.GetType().GetProperties();
            foreach(PropertyInfo prop in props)
            { object t  = prop.GetValue(target);
                object ch = prop.GetValue(this);
                // Each boxed bool is compared with Equals, and the first flag that differs returns
                // false. Two states that differ only in IsUnusable are therefore not the same.
                if (!t.Equals(ch)) { return false; } }
            return true;
        }
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode    classCode    = ClassCode.State;
    }  // Stateクラス
}
