/*
 * Repeats a send and receive through the error layer until it succeeds or the attempts run out.
 */
using System;
using System.Threading.Tasks;

namespace Pclink2Communication.Domain
{
    /// <summary>
    /// 送信要求に対し、受信応答が得られない時にリトライ処理を行う層
    /// </summary>
    internal class RetryLayer
    {
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.RetryLayer;

        private readonly ErrorLayer errorLayer;

        public RetryLayer(ErrorLayer errorLayer)
        {
            this.errorLayer = errorLayer;
        }

        public async Task<Tuple<AckNack, ResponseFrameSet>> SendReceiveAsync(ICommunicationTarget target, SendFrameSet sendFrameSet, int timeout, int retryMax)
        {
            Tuple<AckNack, ResponseFrameSet> ret = null;
            // retryMax counts extra attempts, so 3 allows up to 4 tries. A negative value skips
            // the loop, and the method returns null.
            for (int i = 0; i <= retryMax; i++)
            {
                ret = await errorLayer.SendReceiveAsync(target, sendFrameSet, timeout).ConfigureAwait(false);
                if (ret.Item1.Success)
                {
                    break;
                }
            }

            // On total failure, this is the last attempt's result.
            return ret;
        }
    }
}
