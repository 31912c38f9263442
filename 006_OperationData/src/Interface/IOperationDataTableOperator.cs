/*
 * Receives an operation data table together with a resource object and a list of addons.
 */
using OperationData.Domain;
using System.Collections.Generic;

namespace OperationData.Interface
{
    public interface IOperationDataTableOperator
    {
        void SetTable(OperationDataTable table, OperationDataResourceObject obj,List<IOperationDataAddon> addons);
    }
}
