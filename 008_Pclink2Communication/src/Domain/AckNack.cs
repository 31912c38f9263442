/*
 * Result object for a communication step: the parameterless constructor marks success with no
 * Error, and the other marks failure and carries the given Error, which may be null.
 */
namespace Pclink2Communication.Domain
{
    public class AckNack
    {
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.AckNack;

        internal AckNack(Error error)
        {
            Success = false;
            Error = error;
        }

        internal AckNack()
        {
            Success = true;
            Error = null;
        }

        public bool Success { get; }
        public Error Error { get; }
    }
}
