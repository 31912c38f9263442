/*
 * Hands out rolling byte sequence numbers for frames.
 */
namespace Pclink2Communication.Domain
{
    /// <summary>
    /// <para>Frameに付与するカウントを管理<para>
    /// </summary>
    public class FrameCounter
    {
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.FrameCounter;

        private readonly byte min;
        private readonly byte max;
        private byte count;

        public FrameCounter(byte min = 0x00, byte max = 0xFF)
        {
            this.min = min;
            this.max = max;
            this.count = min;
        }

        /// <summary>
        /// CountにMax値を超えない範囲で1加算する
        /// Maxを超えた場合はMin値に戻る
        /// </summary>
        /// <returns></returns>
        public byte GetCount()
        {
            // The reset takes effect on the call after max was returned: min 1 and max 3 give 1,
            // 2, 3, 1. With max 0xFF this test never holds, and the wrap to 0 comes from the byte
            // increment overflowing 255.
            if (count > max)
            {
                count = min;
            }
            return count++;
        }
    }
}
