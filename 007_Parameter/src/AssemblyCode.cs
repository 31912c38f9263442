/*
 * Assembly code that the classes here pass, with a class code, into each Error they build.
 */
namespace Parameter
{
    internal enum AssemblyCode
    {
        Code = 9
    }
}
