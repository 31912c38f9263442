/*
 * Declares the single assembly code that ValueRelationAddon passes when it builds an Error.
 */
namespace OperationData
{
    enum AssemblyCode
    {
        Code=21
    }
}
