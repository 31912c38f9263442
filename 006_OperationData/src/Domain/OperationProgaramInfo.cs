/*
 * Describes one program slot: its ID, number, name, size, parameter entries, and selection and
 * edit flags. It also gives value comparison and a factory for an empty slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace OperationData.Domain
{
    /// <summary>
    /// 稼働データ　枠
    /// </summary>
    public class OperationProgaramInfo
    {
        State state;
        IEnumerable<OperationParameterData> datas;
        public OperationProgaramInfo(Guid id, int progNum, string name, int size, IEnumerable<OperationParameterData> datas, bool selected = false, bool isEdited = true)
        {
            this.Number = progNum;
            this.Name = name;
            this.Size = size;
            this.datas = datas;
            this.Selected = selected;
            this.IsEdited = isEdited;
            this.ID = id;
        }

        public bool IsEdited { get; set; }

        public int Number { get; set; }

        /// <summary>
        /// True only when there are no parameter entries and Name is the empty string. GetEmptyData
        /// produces such a slot.
        /// </summary>
        public bool IsEmpty => datas.Count() == 0 && this.Name == string.Empty;
        public string Name { get; internal set; }
        public int Size { get; internal set; }
        /// <summary>
        /// Each enumeration yields fresh clones, but these share byte arrays with the stored
        /// entries.
        /// </summary>
        public IEnumerable<OperationParameterData> Datas => datas.Select(d => d.Clone());
        /// <summary>
        /// One more than the largest Index, not the entry count: indices 0, 2 and 5 give 6, and no
        /// entries give 0.
        /// </summary>
        public int DataNum => datas.Count() == 0 ? 0 : datas.Max(d => d.Index) + 1;
        public bool Selected { get; internal set; }

        public OperationProgaramInfo Clone() => new OperationProgaramInfo(ID,this.Number, this.Name, this.Size, this.Datas, this.Selected, this.IsEdited);
        /// <summary>
        /// 他の稼働データが同一かを評価する。
        /// </summary>
        public bool Equals(OperationProgaramInfo info) => Number == info.Number && Name == info.Name
            && datas.Count() == info.datas.Count() && datas.Zip(info.datas, SameData).All(same => same);

        /// <summary>
        /// Null arrays match only each other; otherwise the bytes are compared in order. Equals
        /// pairs entries by position, so the same entries in another order compare unequal, and it
        /// ignores ID, Size, Selected and IsEdited.
        /// </summary>
        static bool SameData(OperationParameterData a, OperationParameterData b) =>
            a.Index == b.Index && a.Key == b.Key && (a.Data == null ? b.Data == null : b.Data != null && a.Data.SequenceEqual(b.Data));

        /// <summary>
        /// この稼働データのID
        /// </summary>
        public Guid ID { get; }
        public static OperationProgaramInfo GetEmptyData(int index) => new OperationProgaramInfo(Guid.Empty,index, string.Empty, 0, new List<OperationParameterData>());

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.OperationData;
    }
}
