/*
 * Hook that gets pending before/after images and the table, and returns an AckNack.
 */
using System.Collections.Generic;

namespace Parameter.Domain
{
    public interface IParameterAddon
    {
        AckNack BeforeChanged(IEnumerable<ParameterBeforeAfterImages> images, ParameterTable table);
    }
}
