/*
 * Holds one named operation value with its default, current value, state flags and group keys, and
 * reports changes through the Changed event. Change, ChangeToDefault and NotifySynchronized each
 * snapshot the item before updating it and raise Changed with before and after images.
 * ChangeWithoutNotify applies the same update silently. Index is read through a function supplied
 * by SetGetIndexFunc, so the item's position comes from whoever owns it.
 */
using System;
using System.Collections.Generic;
namespace OperationData.Domain
{
    public class OperationData
    {
        // [コンストラクタ]
        public OperationData( string parameterKey, Name name, Data defaultData
                                  , State state, ReflectionTiming reflectionTiming )
        { this.OperationDataKey = parameterKey;
            this.Name = name;
            this.Default = defaultData;
            this.state = state;
            this.ReflectionTiming = reflectionTiming;

            this.data = defaultData;
            this.GetMyIndexFunc = GetMyIndexFunc; }

        /// <summary>
        /// Starts in the default state, with IsDefault true and the other flags false, and the
        /// current value is the default object itself.
        /// </summary>
        public OperationData( string parameterKey, Name name, Data defaultData, ReflectionTiming reflectionTiming )
        {
            this.state = new State(isDefault: true, isEdited: false, isErrorValue: false, isUnusable: false);
            this.OperationDataKey = parameterKey;
            this.Name = name;
            this.Default = defaultData;
            this.ReflectionTiming = reflectionTiming;

            this.data = defaultData;
        }

        /// <summary>
        /// Only Clone uses this constructor, and Clone's object initializer overwrites the default
        /// state set here.
        /// </summary>
        private OperationData
               ( string parameterKey, Name  name, Data defaultData, Data currentData
               , ReflectionTiming reflectionTiming )
        { this.state = new State(isDefault: true, isEdited: false, isErrorValue: false, isUnusable: false);
            this.OperationDataKey = parameterKey;
            this.Name = name;
            this.Default = defaultData;
            this.data = currentData;
            this.ReflectionTiming = reflectionTiming; }

        public void AddGroupKey(string key) => groupKeys.Add(key);
        // [内部プロパティ]
        public int                  Index                 { get { return GetMyIndexFunc != null ? GetMyIndexFunc() : -1; } }
        public Name                 Name                  { get; }
        public Data                    Default               { get; }
        public ReflectionTiming     ReflectionTiming      { get; }
        public string               OperationDataKey      { get; }
        // [内部メソッド]
        internal AckNack        Change(OperateType type, OperationDataImage image)
        {
            // 変更無しと判定する
            if ( data.Same(image.Data) && state.Same(image.State) ) { return new AckNack(); }
            // 変更前イメージ生成
            OperationDataImage before = CreateSnapShot();
            // 変更後イメージ生成
            OperationDataImage after = image;
            // 状態反映
            this.data = image.Data;
            this.state= image.State;
            // 通知
            Changed?.Invoke(type, before, after);
            // Subscribers get the caller's image as given for the after image, not a fresh
            // snapshot, so its Index and key are whatever the caller put in it.
            return new AckNack();
        }  // Changeメソッド

        /// <summary>
        /// Runs the same no-change check and update as Change but raises no event, so Changed
        /// listeners never see this update.
        /// </summary>
        internal AckNack ChangeWithoutNotify(OperateType type, OperationDataImage image)
        {
            if ( data.Same(image.Data) && state.Same(image.State) ) { return new AckNack(); }

            // 変更前生成
            CreateSnapShot();
            // 状態反映
            this.data = image.Data;
            this.state= image.State;
            return new AckNack();
        }  // ChangeWithoutNotifyメソッド

        /// <summary>
        /// Clones the value and state so that later changes do not alter an image already taken.
        /// The group key list is passed as is.
        /// </summary>
        internal OperationDataImage CreateSnapShot()
             => new OperationDataImage(Index, OperationDataKey, data.Clone(), state.Clone(), Name, groupKeys);

        internal bool Edited => state.IsEdited;

        internal AckNack ChangeToDefault()
        {
            // 変更前イメージ生成
            OperationDataImage before = CreateSnapShot();
            // データコピー
            this.data = Default;
            // Keeps the IsEdited flag and clears the error and unusable flags. Changed fires even
            // when the value was already the default.
            this.state = new State(isDefault: true, isEdited: state.IsEdited, isErrorValue: false, isUnusable: false);
            // 変更後イメージ生成
            OperationDataImage after = CreateSnapShot();
            // 通知
            Changed?.Invoke(OperateType.ToDefault, before, after);
            return new AckNack();
        }
        internal void NotifySynchronized()
        {
            OperationDataImage before = CreateSnapShot();
            // After synchronizing, IsEdited and IsUnusable become false, while IsDefault and
            // IsErrorValue keep their values.
            state = new State(state.IsDefault, isEdited: false, state.IsErrorValue, isUnusable: false);
            OperationDataImage after = CreateSnapShot();
            Changed?.Invoke(OperateType.NotyfySynchro, before, after);
        }
        /// <summary>
        /// Returns a copy, so callers cannot add to the item's keys through it; AddGroupKey is the
        /// way to add one.
        /// </summary>
        public IEnumerable<string> GroupKeys 
            => new List<string>(groupKeys);
        /// <summary>
        /// The function is called on each read of Index. Until one is set, Index returns -1.
        /// </summary>
        public void SetGetIndexFunc(Func<int> GetMyIndexFunc)
        {
            this.GetMyIndexFunc = GetMyIndexFunc;
        }
        /// <summary>
        /// The copy keeps the state and groups, with no index function and no event subscribers.
        /// </summary>
        public OperationData Clone()
        {
            // The snapshot supplies a cloned state. The default and current values are cloned
            // separately, and the group key list is copied.
            OperationDataImage image = CreateSnapShot();
            return new OperationData(image.OperationDataKey, image.Name
                      , Default.Clone(), data.Clone(), this.ReflectionTiming) { state = image.State, groupKeys = new List<string>(image.GroupKeys) };
        }  // Cloneメソッド

        // [イベント]
        internal event Action<OperateType, OperationDataImage, OperationDataImage> Changed;

        // [内部メンバ変数]
        private         State state;                  // [状態]
        private         Data data;                   // [値]
        private         Func<int> GetMyIndexFunc;
        public string GroupKey;
        /// <summary>
        /// Duplicates are allowed, because AddGroupKey appends without checking.
        /// </summary>
        private         List<string> groupKeys = new List<string>();                   // [グループキー]
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode    classCode    = ClassCode.OperationData;
    }  // OperationDataクラス
}
