/*
 * Builds SendFrameSet objects around packets. One FrameCounter covering the full 0x00–0xFF range
 * and one FrameTimeCounter are created per factory and handed to every frame set it makes, so all
 * frames from the same factory share one running sequence.
 */
namespace Pclink2Communication.Domain
{
    /// <summary>
    /// Frameを作成する
    /// </summary>
    public class FrameFactory
    {
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.FrameFactory;

        private readonly FrameCounter frameCounter;
        private readonly FrameTimeCounter frameTimeCounter;

        public FrameFactory()
        {
            frameCounter = new FrameCounter(0x00, 0xFF);
            frameTimeCounter = new FrameTimeCounter();
        }

        /// <summary>
        /// 指定したPacketを含むSednFrameSetを作成する
        /// </summary>
        /// <param name="packet"></param>
        /// <returns></returns>
        public SendFrameSet CreateFrameSet(Packet packet)
        {
            return new SendFrameSet(packet, frameCounter, frameTimeCounter);
        }
    }
}
