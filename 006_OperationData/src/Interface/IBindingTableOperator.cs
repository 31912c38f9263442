/*
 * Receives a BindingTable handed over through its single SetTable method.
 */
using OperationData.Domain;

namespace OperationData.Interface
{
    public interface IBindingTableOperator
    {
        void SetTable(BindingTable talbe);
    }
}
