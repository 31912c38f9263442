/*
 * Identifiers can be compared with Same, copied with Clone and rendered with GetString.
 */
namespace OperationData.Domain
{
    public interface IOperationDataIdentifier
    {
        bool Same(IOperationDataIdentifier parameterIdentifier);

        IOperationDataIdentifier Clone();

        string GetString();
    }
}
