/*
 * Carries an operation result: the parameterless constructor means success with no error, and the
 * other constructor means failure holding the given Error.
 */
namespace OperationData.Domain
{
    public class AckNack
    {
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

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.AckNack;
    }
}
