/*
 * Decodes a received byte stream made of 40-byte frames back into a packet and checks each frame's
 * XOR checksum.
 */
using System;

namespace Pclink2Communication.Domain
{
    /// <summary>
    /// 受信した応答のフレームのセット
    /// パケットへの復号機能を実装する
    /// </summary>
    public class ResponseFrameSet
    {
        private const int frameSize = 40;
        private const int dataSize = 32;
        private const int frameMaxCount = 8;

        private readonly byte[] framesByteArray;
        private readonly int frameCount;

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.ResponseFrameSet;

        /// <summary>
        /// ResponseFrameSetのコンストラクタ
        /// </summary>
        /// <param name="framesByteArray">受信したフレームのバイト配列</param>
        internal ResponseFrameSet(byte[] framesByteArray)
        {
            // Only whole frames are counted, so trailing bytes beyond a multiple of 40 are
            // ignored; for example, 85 bytes count as 2 frames.
            frameCount = framesByteArray.Length / frameSize;
            this.framesByteArray = framesByteArray;
        }

        /// <summary>
        /// フレームのバイト配列
        /// </summary>
        public byte[] FrameByteArray => framesByteArray;


        /// <summary>
        /// パケットを生成する
        /// </summary>
        /// <returns>パケット</returns>
        public Packet GetPacket()
        {
            // The packet is built by concatenating each frame's 32 data bytes, starting at offset
            // 4, so any zero padding is kept. For example, 80 bytes of frames give a 64-byte
            // packet.
            var packetBytes = new byte[frameCount * dataSize];

            for (int i = 0; i < frameCount; i++)
            {
                var index = i * frameSize + 4;

                // パケット
                var data_dest_index = i * dataSize;
                System.Buffer.BlockCopy(framesByteArray, index, packetBytes, data_dest_index, dataSize);
            }
            // The pipe comes from the first byte of the first frame; with an empty input array,
            // this index is out of range.
            return new Packet(framesByteArray[0], packetBytes, packetBytes.Length);
        }

        /// <summary>
        /// BCCチェックを行う
        /// </summary>
        internal bool CheckBcc()
        {
            for (int frame_index = 0; frame_index < frameCount; frame_index++)
            {
                int sum = 0;
                // A frame passes when its 40 bytes XOR to zero, which holds when the last byte is
                // the XOR of the other 39, as SendFrameSet builds it.
                for (int offset = frame_index * frameSize; offset < frame_index * frameSize + frameSize; offset++)
                {
                    sum = sum ^ framesByteArray[offset];
                }

                if (sum != 0)
                    return false;
            }
            return true;
        }
    }
}
