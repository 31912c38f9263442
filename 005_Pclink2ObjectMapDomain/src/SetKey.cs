/*
 * Immutable holder for a string key; the constructor stores it unchanged, with no validation.
 */
namespace Pclink2ObjectMap.Domain;

public class SetKey
{
    public string Key { get; }

    public SetKey(string key)
    {
        Key = key;
    }
    
    static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
    private static readonly ClassCode classCode = ClassCode.SetKey;
}
