/*
 * Outbound notice of the keys of parameters that changed.
 */
namespace Parameter.Infrastracture
{
    public interface IParameterAdapter
    {
        void NotifyChanged(string[] parameterKeys);
    }
}
