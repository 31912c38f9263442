/*
 * Carries an operation's outcome: the parameterless constructor marks success with no error, and
 * the Error overload marks failure carrying that error.
 */
namespace Parameter.Domain
{
    public class AckNack
    {
        static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        static readonly ClassCode classCode = ClassCode.AckNack;

        public AckNack()
        {
            this.Success = true;
            this.Error = null;
        }

        public AckNack(Error error)
        {
            this.Success = false;
            this.Error = error;
        }

        public bool Success { get; }
        public Error Error { get; }
    }
}
