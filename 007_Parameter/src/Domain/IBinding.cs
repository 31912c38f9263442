/*
 * Contract that links one parameter key to the keys it binds to.
 */
using System.Collections.Generic;

namespace Parameter.Domain
{
    public interface IBinding
    {
        string ParameterKey { get; }

        IEnumerable<string> TargetKeys { get; }
    }
}
