/*
 * Maps each ReflectionTiming to display text. AddTimingText fills the map, and the text is read
 * back either for one timing or as all pairs at once.
 */
using System.Collections.Generic;
namespace OperationData.Domain
{
#pragma warning disable Format // Format check
    /// <summary>
    /// AddTimingText throws when the timing was already added, as Dictionary.Add does.
    /// </summary>
    public class OperationDataResourceObject
    {
        // [コンストラクタ]
        public OperationDataResourceObject()
        { }

        // [タイミングテーブルを追加する]
        public void AddTimingText(ReflectionTiming timing, string text)
        { reflectionTimingTable.Add(timing, text); }

        // [タイミングをテキストに変換する]
        public string ConvertTimingToText(ReflectionTiming timing)
        { if (reflectionTimingTable.TryGetValue(timing, out string str))
            { return str; }
          // A timing with no text falls back to the enum member's own name, so Unknown gives
          // "Unknown".
          return timing.ToString(); }

        // [タイミングを取得する]
        public IEnumerable<KeyValuePair<ReflectionTiming, string>> EnumerateTiming()
        { return reflectionTimingTable; }

        // [メンバ変数]
        private Dictionary<ReflectionTiming, string> reflectionTimingTable
                 = new Dictionary<ReflectionTiming, string>();
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode    classCode    = ClassCode.OperationDataResourceObject;
    }  // OperationDataResourceObjectクラス
}
#pragma warning restore Format // Formatee check
