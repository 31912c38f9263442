/*
 * Extends a program slot record with the time it was deleted. Clone copies the base values and
 * that time into a new deleted record.
 */
using System;
using System.Collections.Generic;


namespace OperationData.Domain
{
    public class DeletedOperationProgaramInfo : OperationProgaramInfo
    {
        public DeletedOperationProgaramInfo(Guid id, int index, string name, int size, IEnumerable<OperationParameterData> datas, DateTime deletedDateTime, bool selected = false)
            : base(id, index, name, size, datas) { this.DeletedDataTime = deletedDateTime; }
        public DateTime DeletedDataTime { get; }
        /// <summary>
        /// The copy takes fresh clones of the entries through the base Datas property. Selected and
        /// IsEdited come from the base defaults, false and true, because the constructor passes
        /// neither to the base.
        /// </summary>
        public new DeletedOperationProgaramInfo Clone() => new DeletedOperationProgaramInfo(this.ID, this.Number, this.Name, this.Size, this.Datas, this.DeletedDataTime);

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.OperationData;
    }
}
