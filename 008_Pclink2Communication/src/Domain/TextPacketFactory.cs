/*
 * Declares a text-communication packet factory that holds only its two static code fields and an
 * empty constructor.
 */
namespace Pclink2Communication.Domain
{
    /// <summary>
    /// テキスト通信のパケットファクトリ
    /// </summary>
    internal class TextPacketFactory
    {
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.TextPacketFactory;

        public TextPacketFactory()
        {
        }
    }
}
