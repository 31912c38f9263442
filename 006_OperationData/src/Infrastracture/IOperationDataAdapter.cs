/*
 * Receives the data index and key of each changed operation data item.
 */
using System.Collections.Generic;

namespace OperationData.Infrastracture
{
    public interface IOperationDataAdapter
    {
        void NotifyChanged(IEnumerable<(int dataIndex, string key)> datas);
    }
}
