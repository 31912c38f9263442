/*
 * Holds one protocol packet: its payload bytes, a pipe byte that is copied into every frame, and
 * the number of reply bytes the sender should wait for.
 */
namespace Pclink2Communication.Domain
{
    /// <summary>
    /// パケット
    /// データ部とその他の情報から成るクラス
    /// </summary>
    public class Packet
    {
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.Packet;
        private readonly byte[] data;

        public Packet(byte pipe, byte[] data, int recieveSize)
        {
            this.Pipe = pipe;
            this.data = data;
            this.ExpectedReceivePacketSize = recieveSize;
        }

        /// <summary>
        /// 受信を期待するパケットのサイズ
        /// </summary>
        public int ExpectedReceivePacketSize { get; }

        /// <summary>
        /// byte配列に変換する
        /// </summary>
        /// <returns>byte配列</returns>
        public byte[] ToByteArray()
        {
            // This returns the stored array itself, so any change the caller makes to it alters
            // this packet's payload.
            return data;
        }

        /// <summary>
        /// パイプ
        /// </summary>
        public byte Pipe { get; }
    }
}
