/*
 * Hands a BindingTable to the implementer through SetTable.
 */
using Parameter.Domain;

namespace Parameter.Interface
{
    public interface IBindingTableOperator
    {
        void SetTable(BindingTable talbe);
    }
}
