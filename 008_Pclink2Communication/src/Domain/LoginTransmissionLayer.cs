/*
 * Performs the raw login exchange with a communication target and judges its reply. A missing
 * target fails at once without sending. Otherwise the exchange is timed and the duration is stored
 * in the shared CommunicationInterval, and the exchange is reported to the tracer. A transport
 * success is then accepted only when the reply is a single byte of 0x86, while transport failures
 * are passed up unchanged.
 */
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Pclink2Communication.Domain
{

    internal class LoginTransmissionLayer
    {
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.LoginTransmissionLayer;

        enum ErrorList
        {
            SENDRECEIVE_INVALID_ACKCODE,
            SENDRECEIVE_ACKCODE_TOOLONG,
            SENDRECEIVEASYNC_COMMUNICATIONTARGET_NOT_SET,
        }

        private ICommunicationTarget target;

        private AutoResetEvent autoResetEvent = new AutoResetEvent(false);
        private CommunicationInterval interval;
        private Stopwatch stopwatch = new Stopwatch();

        private readonly ICommunicationTracer tracer;

        public LoginTransmissionLayer(CommunicationInterval interval, ICommunicationTracer tracer)
        {
            this.interval = interval;
            this.tracer = tracer;
        }

        public Task<AckNack> SendReceiveAsync(ICommunicationTarget target, byte[] loginCode, int timeOut, int responseSize)
        {
            if (target == null)
            {
                return Task.FromResult(new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.SENDRECEIVEASYNC_COMMUNICATIONTARGET_NOT_SET)));
            }

            // Restarted just before the send so the elapsed time read in the continuation covers
            // the whole send and receive.
            stopwatch.Restart();

            return target.SendReceiveAsync(timeOut, responseSize, loginCode).ContinueWith(t =>
            {

                // Tracing and the read-time update happen for failed exchanges too, before the
                // result is examined.
                tracer.NotifySendReceiveLogin(target.Name, loginCode, t.Result.Item2);

                // CommunicationInterval subtracts this from its interval to get the next send
                // wait: with an interval of 30 and 25 ms measured here, GetSendWaitTime returns 5,
                // and 40 ms measured gives 0.
                var rt = (int)stopwatch.ElapsedMilliseconds;
                interval.UpdateReadTime(rt);


                if (t.Result.Item1.Success)
                {
                    if (t.Result.Item2.Length > 1)
                    {
                        return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.SENDRECEIVE_ACKCODE_TOOLONG));
                    }
                    if (t.Result.Item2[0] != 0x86)
                    {
                        return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.SENDRECEIVE_INVALID_ACKCODE));
                    }
                    return t.Result.Item1;
                }
                else
                {
                    return t.Result.Item1;
                }

            });
        }
    }
}
