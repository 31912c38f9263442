/*
 * Hands over a parameter table together with its resource object and addon list.
 */
using Parameter.Domain;
using System.Collections.Generic;

namespace Parameter.Interface
{
    public interface IParameterTableOperator
    {
        void SetTable(ParameterTable table, ParameterResourceObject obj, List<IParameterAddon> addons);
    }
}
