/*
 * Adds a response check on top of TransmissionLayer, to which the send and receive are delegated
 * unchanged. A transport failure is passed through as is. Otherwise the response frame's BCC is
 * verified: a mismatch becomes a failed AckNack that still carries the received frame, and a valid
 * BCC returns the original result untouched.
 */
using System;
using System.Threading.Tasks;

namespace Pclink2Communication.Domain
{
    internal class ErrorLayer
    {
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.ErrorLayer;

        enum ErrorList
        {
            SENDRECEIVEASYNC_RESPONSEFRAME_BCC_ERROR,
        }


        private readonly TransmissionLayer transmissionLayer;

        public ErrorLayer(TransmissionLayer transmissionLayer)
        {
            this.transmissionLayer = transmissionLayer;
        }

        /// <summary>
        /// 指定したFrameSetを送信し、応答を待つ
        /// </summary>
        /// <param name="target">送信先情報</param>
        /// <param name="frameSet">送信するFrameSet</param>
        /// <param name="timeOut">応答待ち時間(ms)</param>
        /// <returns></returns>
        public Task<Tuple<AckNack, ResponseFrameSet>> SendReceiveAsync(ICommunicationTarget target, SendFrameSet frameSet, int timeOut)
        {
            // Reading t.Result rethrows when the inner task faulted, so such a fault surfaces as a
            // faulted returned task rather than as a failed AckNack.
            return transmissionLayer.SendReceiveAsync(target, frameSet, timeOut).ContinueWith(t =>
            {
                var responseFrame = t.Result.Item2;
                if (!t.Result.Item1.Success)
                {
                    return t.Result;
                }

                //応答FrameBCC異常を検知
                if (!responseFrame.CheckBcc())
                {
                    return new Tuple<AckNack, ResponseFrameSet>(new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.SENDRECEIVEASYNC_RESPONSEFRAME_BCC_ERROR)), responseFrame);
                }

                return t.Result;
            });
        }
    }
}
