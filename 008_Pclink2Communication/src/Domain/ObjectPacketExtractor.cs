/*
 * Decodes the bytes of a packet into Pclink2Object entries. The command byte at index 2 of the
 * sent packet selects a decoder from one of two tables after bit 6 is cleared, so a command byte
 * with bit 6 set decodes the same as the byte without it. Commands other than 0x82 and 0x83 yield
 * null. Sent packets are decoded on their own, while replies are decoded against the sent packet,
 * which supplies the execution ID, the addresses and the item count.
 */
using System;
using System.Collections.Generic;

namespace Pclink2Communication.Domain
{
    /// <summary>
    /// Packetの持つデータをPclinkObjectにデコードする
    /// </summary>
    public class ObjectPacketExtractor
    {
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.ObjectPacketExtractor;

        /// <summary>
        /// Reply decoders, keyed by command byte; each gets both the sent bytes and the reply
        /// bytes.
        /// </summary>
        private Dictionary<byte, Func<byte[], byte[], Pclink2Object[]>> receiveDataExtractTable = new Dictionary<byte, Func<byte[], byte[], Pclink2Object[]>>();
        private Dictionary<byte, Func<byte[], Pclink2Object[]>> sendDataExtractTable = new Dictionary<byte, Func<byte[], Pclink2Object[]>>();

        public ObjectPacketExtractor()
        {
            // アドレスDATA型、個選択リード
            this.receiveDataExtractTable.Add(0x82, FullAddressReadReceivePacketProcedure);

            // アドレスDATA型、個選択ライト
            this.receiveDataExtractTable.Add(0x83, FullAddressWriteReceivePacketProcedure);

            { // アドレスDATA型、個選択リード
                this.sendDataExtractTable.Add(0x82, FullAddressReadSendPacketProcedure);
            }

            { // アドレスDATA型、個選択ライト
                this.sendDataExtractTable.Add(0x83, FullAddressWriteSendPacketProcedure);
            }
        }

        /// <summary>
        /// ライトパケットかを取得
        /// </summary>
        /// <param name="sendPacket"></param>
        /// <returns></returns>
        public bool IsWritePacket(Packet sendPacket)
        {
            /*
               bit0 = 0 → リードコマンド
              = 1 → ライトコマンド
             */
            var data = sendPacket.ToByteArray();
            // Only bit 0 decides: 0x82 counts as read and 0x83 as write, and any other command
            // byte is judged the same way.
            if ((data[2] & 1) == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Send用データ抽出
        /// </summary>
        /// <param name="sendPacket"></param>
        /// <returns></returns>
        public Pclink2Object[] ExtractSendPacket(Packet sendPacket)
        {
            var data = sendPacket.ToByteArray();

            byte actAddr = data[2];
            // When bit 6 is set, subtracting 64 clears it: 0xC3 becomes 0x83 and looks up the
            // write decoder, while 0x83 stays as it is.
            if (((actAddr >> 6) & 1) == 1)
            {
                actAddr -= 64;
            }

            if (this.sendDataExtractTable.TryGetValue(actAddr, out Func<byte[], Pclink2Object[]> procedure))
            {
                return procedure(data);
            }
            return null;
        }

        /// <summary>
        /// 応答Frameからデータを抽出する
        /// エラー時に204バイトに補完された応答Frameをsendpacketのフォーマットから抽出するため
        /// </summary>
        /// <param name="sendPacket"></param>
        /// <param name="receivePacket"></param>
        /// <returns></returns>
        public Pclink2Object[] ExtractReceivedPacket(Packet sendPacket, Packet receivePacket)
        {
            var sendData = sendPacket.ToByteArray();
            var readData = receivePacket.ToByteArray();

            // The command is taken from the sent packet, not the reply, so the reply is decoded
            // with the layout that was requested.
            byte actAddr = sendData[2];
            if (((actAddr >> 6) & 1) == 1)
            {
                actAddr -= 64;
            }

            if (this.receiveDataExtractTable.TryGetValue(actAddr, out Func<byte[], byte[], Pclink2Object[]> procedure))
            {
                return procedure(sendData, readData);
            }
            return null;
        }

        private Pclink2Object[] FullAddressReadSendPacketProcedure(byte[] sendPacketData)
        {
            var executionId = sendPacketData[3];
            // Each address takes two bytes after six bytes of overhead. A 12-byte packet gives (12
            // - 6) / 2 = 3 addresses, read from indexes 4, 6 and 8, and an odd remainder is
            // dropped.
            var addressQuantity = (sendPacketData.Length - 6) / 2; //(送信長さ-(運用ＩＤ+格納個数+BCC2))/アドレス２バイト

            var pObject = new List<Pclink2Object>();

            int startIndex = 4;

            for (int index = 0; index < addressQuantity; index++)
            {
                // BitConverter reads the address in the machine's byte order.
                var address = BitConverter.ToInt16(sendPacketData, startIndex + (index * 2));
                pObject.Add(new Pclink2Object(executionId, address));
            }

            return pObject.ToArray();
        }

        private Pclink2Object[] FullAddressReadReceivePacketProcedure(byte[] sendPacketData, byte[] readPacketData)
        {
            var executionId = sendPacketData[3];
            var addressQuantity = (sendPacketData.Length - 6) / 2; //(送信長さ-(運用ＩＤ+格納個数+BCC2))/アドレス２バイト

            var pObject = new List<Pclink2Object>();
            var sendStartIndex = 4; //4は運用ＩＤの次から始まるため
            var readStartIndex = 3; //3は運用ＩＤの次から始まるため AckCodeは取得済み

            for (int index = 0; index < addressQuantity; index++)
            {
                var address = BitConverter.ToInt16(sendPacketData, sendStartIndex + (index * 2));
                // Reply values are 4 bytes each, starting at index 3. Address i (send index 4 +
                // 2i) pairs with the value at reply index 3 + 4i, so 3 addresses need reply bytes
                // 3 through 14.
                var scadaData = BitConverter.ToInt32(readPacketData, readStartIndex + (index * 4));
                pObject.Add(new Pclink2Object(executionId, address, scadaData));
            }

            return pObject.ToArray();
        }


        private Pclink2Object[] FullAddressWriteSendPacketProcedure(byte[] sendPacketData)
        {
            var executionId = sendPacketData[3];
            // Each write item is 6 bytes, an address followed by a value. An 18-byte packet gives
            // (18 - 6) / 6 = 2 items, with addresses at indexes 4 and 10 and values at 6 and 12.
            var addressQuantity = (sendPacketData.Length - 6) / 6; //(送信長さ-(運用ＩＤ+格納個数+BCC2))/アドレス(2byte) + 数値(4byte)

            var pObject = new List<Pclink2Object>();

            int startIndex = 4;

            for (int index = 0; index < addressQuantity; index++)
            {
                var address = BitConverter.ToInt16(sendPacketData, startIndex + (index * 6));
                var scadaData = BitConverter.ToInt32(sendPacketData, startIndex + (index * 6) + 2);
                pObject.Add(new Pclink2Object(executionId, address, scadaData));
            }

            return pObject.ToArray();
        }

        private Pclink2Object[] FullAddressWriteReceivePacketProcedure(byte[] sendPacketData, byte[] readPacketData)
        {
            var executionId = sendPacketData[3];
            var addressQuantity = (sendPacketData.Length - 6) / 6; //(送信長さ-(運用ＩＤ+格納個数+BCC2))/アドレス(2byte) + 数値(4byte)

            var pObject = new List<Pclink2Object>();
            var sendStartIndex = 4; //4は運用ＩＤの次から始まるため
            var readStartIndex = 3; //3は運用ＩＤの次から始まるため AckCodeは取得済み

            for (int index = 0; index < addressQuantity; index++)
            {
                var address = BitConverter.ToInt16(sendPacketData, sendStartIndex + (index * 6));
                // The write reply holds one code byte per item, starting at index 3, so item i
                // uses reply byte 3 + i. That byte is passed to Pclink2Object where the read
                // decoder passes a data value.
                var ackCode = readPacketData[readStartIndex];
                readStartIndex++;
                pObject.Add(new Pclink2Object(executionId, address, ackCode));
            }

            return pObject.ToArray();
        }
    }
}
