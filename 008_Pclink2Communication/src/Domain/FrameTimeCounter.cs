/*
 * GetTime returns only the millisecond part (0–999) of the current local clock time as a short, so
 * the value repeats every second and is not an elapsed time.
 */
namespace Pclink2Communication.Domain
{
    /// <summary>
    /// TimeCounterを提供する
    /// </summary>
    internal class FrameTimeCounter
    {
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.FrameTimeCounter;


        public FrameTimeCounter()
        {
        }

        /// <summary>
        /// MilliSecondIncをWordTypeで返す
        /// </summary>
        /// <returns></returns>
        public short GetTime()
        {
            return (short)System.DateTime.Now.Millisecond;
        }
    }
}
