/*
 * Exposes a binding as one operation data key and its target keys.
 */
using System.Collections.Generic;

namespace OperationData.Domain
{
    public interface IBinding
    {
        string OperationDataKey { get; }

        IEnumerable<string> TargetKeys { get; }
    }
}
