/*
 * Declares a text-packet extractor whose Extract method maps a sent and a received packet pair to
 * a string.
 */
using Pclink2Communication.Domain;

namespace Pclink2Communication
{
    class TextPacketExtractor
    {
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;

        static readonly ClassCode classCode = ClassCode.TextPacketExtractor;

        public TextPacketExtractor()
        {

        }

        public string Extract(Packet sendPacket, Packet receivePacket)
        {
            return "";
        }
    }
}
