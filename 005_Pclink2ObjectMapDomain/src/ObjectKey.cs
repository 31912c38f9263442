/*
 * Immutable holder for a string key, stored as given without null or empty checks.
 */
namespace Pclink2ObjectMap.Domain;

public class ObjectKey
{
    public string Key { get; }

    public ObjectKey(string key)
    {
        Key = key;
    }

    static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
    private static readonly ClassCode classCode = ClassCode.ObjectKey;
}
