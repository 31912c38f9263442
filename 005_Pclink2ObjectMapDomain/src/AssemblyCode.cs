namespace Pclink2ObjectMap.Domain
{
    /// <summary>
    /// Assembly identifier of the object map keys.
    /// </summary>
    internal enum AssemblyCode
    {
        Code = 25,
    }
}
