/*
 * Addons receive before/after images and the sequence table and answer with an AckNack.
 */
using System.Collections.Generic;

namespace OperationData.Domain
{
    public interface IOperationDataAddon
    {
        AckNack BeforeChanged(IEnumerable<OperationDataBeforeAfterImages> images,OperationSequenceTable table);
    }
}
