/*
 * A result object: the parameterless constructor marks success with no Error, and the other marks
 * failure carrying the given Error.
 */
namespace MRCStudio.Xml.Domain
{
    internal class AckNack
    {
        public AckNack()
        {
            this.Success = true;
            this.Error = null;
        }

        /// <summary>
        /// Passing null still yields Success false, with a null Error.
        /// </summary>
        public AckNack(Error error)
        {
            this.Success = false;
            this.Error = error;
        }

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.AckNack;

        public bool Success { get; }
        public Error Error { get; }
    }
}
