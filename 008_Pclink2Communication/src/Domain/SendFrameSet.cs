/*
 * Cuts one packet into 40-byte frames for sending and works out how many bytes the reply will
 * occupy. Each frame carries the pipe, start and end flags, its position, the total frame count,
 * 32 data bytes, two time bytes, a counter byte and an XOR checksum. ByteArray stays null until
 * UpdateFrame runs, and each call takes fresh time and counter values.
 */
using System;
using System.Linq;

namespace Pclink2Communication.Domain
{
    /// <summary>
    /// 送信用のフレームのセット
    /// </summary>
    public class SendFrameSet
    {
        private const int packetDataSize = 32;
        private const int frameSize = 40;

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.SendFrameSet;

        private readonly Packet packet;
        private readonly FrameCounter frameCounter;
        private readonly FrameTimeCounter frameTimeCounter;

        /// <summary>
        /// フレームにするパケット
        /// </summary>
        public Packet Packet => packet;

        /// <summary>
        /// 送信用のフレームのセットのコンストラクタ
        /// </summary>
        /// <param name="packet">フレームにするパケット</param>
        /// <param name="frameCounter">送信フレームイテレータ</param>
        /// <param name="frameTimeCounter">送信フレーム経過時間</param>
        internal SendFrameSet(Packet packet, FrameCounter frameCounter, FrameTimeCounter frameTimeCounter)
        {
            this.packet = packet;
            this.frameCounter = frameCounter;
            this.frameTimeCounter = frameTimeCounter;
            // The reply size rounds the expected packet size up to whole frames: 253 bytes need 8
            // frames, which is 320 bytes.
            int frameCount = packet.ExpectedReceivePacketSize / packetDataSize;
            if (packet.ExpectedReceivePacketSize % packetDataSize != 0)
            {
                frameCount++;
            }
            ResponseSize = frameCount * frameSize;
        }

        /// <summary>
        /// フレームのバイト配列
        /// </summary>
        public byte[] ByteArray { get; private set; }

        internal int ResponseSize { get; }

        /// <summary>
        /// パケットをフレームに変換する
        /// フレーム分割情報、フレーム認識用の時刻情報を付加する
        /// </summary>
        internal void UpdateFrame()
        {
            byte pipe = packet.Pipe;
            var packetByteArray = packet.ToByteArray();
            var frameCount = packetByteArray.Length / packetDataSize;
            if (packetByteArray.Length % packetDataSize != 0)
            {
                frameCount++;
            }

            // The final chunk is zero-filled to a full 32 bytes; an empty packet gives no frames
            // and an empty ByteArray.
            var packetZeroPadding = new byte[packetDataSize * frameCount];
            System.Buffer.BlockCopy(packetByteArray, 0, packetZeroPadding, 0, packetByteArray.Length);


            var sendFrameRet = new byte[frameCount * frameSize];

            for (int i = 0; i < frameCount; i++)
            {
                // フレーム番号　0オリジン
                var frame_number = i;

                bool isTop = i == 0;
                bool isLast = i == frameCount - 1;

                var frameData = new byte[packetDataSize];


                System.Buffer.BlockCopy(packetZeroPadding, i * packetDataSize, frameData, 0, packetDataSize);

                var frame_count = frameCounter.GetCount();

                var frameTimeMillisecond = System.BitConverter.GetBytes(frameTimeCounter.GetTime());

                var frame = new byte[frameSize];

                frame[0] = pipe;
                // The flag byte is 1 on the first frame and 2 on the last; it is 3 when a single
                // frame is both.
                frame[1] = (byte)(Convert.ToInt32(isTop) + (isLast ? 2 : 0));
                frame[2] = (byte)frame_number;
                frame[3] = (byte)frameCount;

                System.Buffer.BlockCopy(frameData, 0, frame, 4, frameData.Length);

                // Only the first two bytes of the time value are sent.
                frame[36] = frameTimeMillisecond[0];
                frame[37] = frameTimeMillisecond[1];
                frame[38] = frame_count;
                // Byte 39 is still 0 when it is XORed in, so it becomes the XOR of bytes 0 to 38
                // and the whole frame XORs to zero. ResponseFrameSet.CheckBcc applies the same
                // test to replies.
                frame[39] = frame.Aggregate((byte d1, byte d2) => (byte)(d1 ^ d2));

                System.Buffer.BlockCopy(frame, 0, sendFrameRet, i * frameSize, frame.Length);
            }

            ByteArray = sendFrameRet;
        }
    }
}
