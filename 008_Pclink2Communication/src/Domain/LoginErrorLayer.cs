/*
 * Login step below the retry layer. It sends the fixed one-byte code 0x06 to the target and asks
 * for a one-byte reply. The null-target check, reply validation and timing are left to
 * LoginTransmissionLayer, and the AckNack from that layer is returned as is.
 */
using System.Threading.Tasks;

namespace Pclink2Communication.Domain
{
    /// <summary>
    /// LoginTransmissionLayerのエラー処理を提供
    /// </summary>
    internal class LoginErrorLayer
    {
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.LoginErrorLayer;

        private readonly LoginTransmissionLayer loginTransmissionLayer;

        public LoginErrorLayer(LoginTransmissionLayer loginTransmissionLayer)
        {
            this.loginTransmissionLayer = loginTransmissionLayer;
        }

        /// <summary>
        /// ログイン可能な状態かをチェック
        /// </summary>
        /// <param name="target"></param>
        /// <param name="timeOut"></param>
        /// <returns></returns>
        public Task<AckNack> LoginAsync(ICommunicationTarget target, int timeOut)
        {
            return loginTransmissionLayer.SendReceiveAsync(target, new byte[] { 0x06 }, timeOut, 1);
        }
    }
}
