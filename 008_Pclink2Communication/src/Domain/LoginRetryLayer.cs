/*
 * Repeats the login through LoginErrorLayer until one attempt succeeds.
 */
using System.Threading.Tasks;

namespace Pclink2Communication.Domain
{
    /// <summary>
    /// LoginErrorLayerのリトライを提供する
    /// </summary>
    internal class LoginRetryLayer
    {
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.LoginRetryLayer;

        private readonly LoginErrorLayer errorLayer;

        public LoginRetryLayer(LoginErrorLayer errorLayer)
        {
            this.errorLayer = errorLayer;
        }

        // 指定の回数再送を行う
        public async Task<AckNack> LoginAsync(ICommunicationTarget target, int timeOut, int retryMax)
        {
            AckNack ackNack = null;
            // retryMax counts extra attempts: a retryMax of 2 allows up to 3 tries, run one after
            // another with no pause. The first success is returned, otherwise the last failure. A
            // negative retryMax makes no attempt and returns null.
            for (var retry = 0; retry <= retryMax; retry++)
            {
  
                ackNack = await errorLayer.LoginAsync(target, timeOut).ConfigureAwait(false);
                if (ackNack.Success)
                {
                    return ackNack;
                }
            }

            return ackNack;
        }
    }
}
