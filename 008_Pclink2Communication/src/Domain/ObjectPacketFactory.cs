/*
 * Builds the byte packets for reading and writing device objects, plus fixed logout and NOP
 * packets. Read and write requests are grouped by bank and split into chunks. Each chunk becomes
 * one Packet whose bytes are the length, a command byte, the bank, the per-object fields, a
 * running packet id and an XOR checksum. The packet id counter is instance state shared by reads
 * and writes, so packets from one factory are numbered consecutively. Each Packet also records how
 * many reply bytes to expect, which SendFrameSet uses to size the receive.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pclink2Communication.Domain
{
    /// <summary>
    /// オブジェクトの読み書きパケットのファクトリ
    /// </summary>
    internal class ObjectPacketFactory
    {
        // 1パケットに収める事が可能なアドレス計算の最大値
        private const int fullAddressReadMaxCount = 31 * 2; // アドレス２バイト  : 読み出し

        /// <summary>
        /// At most 41 writes fit in one packet: 41 × (2 address + 4 value bytes) + 6 = 252 bytes,
        /// which stays under the 256-byte packet size.
        /// </summary>
        private const int fullAddressWriteMaxCount = 40 + 1; // アドレス２バイト＋データ４バイト : 書き込み
        private const int upperAddressWriteMaxCount = 50; // アドレス１バイト＋データ４バイト : 書き込み
        private const int continuousAddressWriteMaxCount = 31 * 2; // アドレス無しデータ４バイト : 書き込み

        // パケット全体の最大サイズ
        private const int packetMaxSize = 256;

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.ObjectPacketFactory;
        /// <summary>
        /// This id is post-incremented into every read and write packet; as a byte it wraps from
        /// 255 back to 0 in the default unchecked context.
        /// </summary>
        private byte packetId = 0;

        public ObjectPacketFactory()
        {
        }


        /// <summary>
        /// ログアウトパケットを作成する
        /// </summary>
        /// <returns>ログアウトパケット</returns>
        public Packet CreateLogoutPacket()
        {
            // The packet is five bytes: length 5 in the two length bytes, then 0x03 and 0x00, then
            // a final byte equal to the XOR of the first four (0x05 ^ 0x03 = 0x06). The expected
            // reply is also 5 bytes.
            var logoutByteArray = new byte[] {
                0x05, 0x00, 0x03, 0x00, 0x06
            };
            return new Packet(0xFF, logoutByteArray, 5);
        }
        internal Packet CreateNopPacket()
        {
            // It has the same layout as the logout packet but with 0x00 in the third byte; the
            // last byte, 0x05, is again the XOR of the first four.
            var logoutByteArray = new byte[] {
                0x05, 0x00, 0x00, 0x00, 0x05
            };
            return new Packet(0xFF, logoutByteArray, 5);
        }

        /// <summary>
        /// 読み込みパケットを作成する
        /// </summary>
        /// <param name="isNv">不揮発性オブジェクトであればtrue</param>
        /// <param name="objects">取得する入力オブジェクト</param>
        /// <returns>読み込みパケット</returns>
        public Packet[] CreateReadPacket(bool isNv, Pclink2Object[] objects)
        {
            var command = (byte)0x82;
            if (isNv)
            {
                command = (byte)0xC2;
            }

            // Grouping keeps banks in order of first appearance and keeps each bank's objects in
            // input order; an empty input yields no groups and an empty result array.
            var banks = objects.GroupBy(o => o.Bank);
            var packetList = new List<Packet>();

            foreach (var bankItem in banks)
            {
                var bank = bankItem.Key;

                // A bank's objects are split into runs of 62 by index: for example, 130 objects
                // give chunks of 62, 62 and 6.
                var packetItems = bankItem.Select((obj, i) => new { obj, i }).GroupBy(x => x.i / fullAddressReadMaxCount).Select(item => item.Select(x => x.obj));
                foreach (var packetItem in packetItems)
                {
                    var countByte = packetItem.Count();

                    // The length covers 2 length bytes, the command, the bank, 2 bytes per
                    // address, the id and the checksum; 62 addresses give 130 bytes. The reply is
                    // expected to carry 4 bytes per object plus 5, which is 253 for 62 objects.
                    var packetLength = (Int16)(countByte * 2 + 6);
                    var returnSize = countByte * 4 + 5;

                    var bytes = new byte[packetLength];

                    // BitConverter writes in the host's byte order, so on little-endian hosts the
                    // low byte of the length comes first, matching the 0x05, 0x00 of the fixed
                    // packets.
                    var packetLengthData = BitConverter.GetBytes(packetLength);
                    System.Buffer.BlockCopy(packetLengthData, 0, bytes, 0, packetLengthData.Length);
                    bytes[2] = command;
                    bytes[3] = bank;

                    var index = 4;

                    foreach (var item in packetItem)
                    {
                        var addressData = BitConverter.GetBytes(item.Address);
                        System.Buffer.BlockCopy(addressData, 0, bytes, index, addressData.Length);
                        index += addressData.Length;
                    }
                    bytes[index++] = packetId++;
                    // The checksum slot is still 0 when Aggregate runs, so it receives the XOR of
                    // all earlier bytes and the whole packet then XORs to zero.
                    bytes[index++] = bytes.Aggregate((byte sum, byte x) => (byte)(sum ^ x));
                    var packet = new Packet(0xFF, bytes, returnSize);

                    packetList.Add(packet);
                }
            }

            return packetList.ToArray();
        }

        /// <summary>
        /// 書き込みパケットを作成する
        /// </summary>
        /// <param name="isNv">不揮発性オブジェクトであればtrue</param>
        /// <param name="objects">設定するオブジェクト</param>
        /// <returns>書き込みパケット</returns>
        public Packet[] CreateWritePacket(bool isNv, Pclink2Object[] objects)
        {
            var command = (byte)0x83;
            if (isNv)
            {
                command = (byte)0xC3;
            }

            var banks = objects.GroupBy(o => o.Bank);
            var packetList = new List<Packet>();

            foreach (var bankItem in banks)
            {
                var bank = bankItem.Key;

                var packetItems = bankItem.Select((obj, i) => new { obj, i }).GroupBy(x => x.i / fullAddressWriteMaxCount).Select(item => item.Select(x => x.obj));
                foreach (var packetItem in packetItems)
                {
                    // Each entry takes 6 bytes (a short address and an int value), so 41 entries
                    // give 41 × 6 + 6 = 252 bytes.
                    var packetLength = (Int16)(packetItem.Count() * (2 + 4) + 6);
                    // Write replies are sized at one byte per object plus 5.
                    var returnSize = (Int16)(packetItem.Count() + 5);

                    var bytes = new byte[packetLength];

                    var packetLengthData = BitConverter.GetBytes(packetLength);
                    System.Buffer.BlockCopy(packetLengthData, 0, bytes, 0, packetLengthData.Length);
                    bytes[2] = command;
                    bytes[3] = bank;

                    var index = 4;

                    foreach (var item in packetItem)
                    {
                        var addressData = BitConverter.GetBytes(item.Address);
                        System.Buffer.BlockCopy(addressData, 0, bytes, index, addressData.Length);
                        index += addressData.Length;

                        var valueData = BitConverter.GetBytes(item.Value);
                        System.Buffer.BlockCopy(valueData, 0, bytes, index, valueData.Length);
                        index += valueData.Length;
                    }
                    bytes[index++] = packetId++;
                    bytes[index++] = bytes.Aggregate((byte sum, byte x) => (byte)(sum ^ x));
                    var packet = new Packet(0xFF, bytes, returnSize);

                    packetList.Add(packet);
                }
            }

            return packetList.ToArray();
        }
    }
}
