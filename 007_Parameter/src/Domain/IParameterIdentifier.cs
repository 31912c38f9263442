/*
 * Identity contract: a sameness test, a copy, and a string form.
 */
namespace Parameter.Domain
{
    public interface IParameterIdentifier
    {
        bool Same(IParameterIdentifier parameterIdentifier);

        IParameterIdentifier Clone();

        string GetString();
    }
}
