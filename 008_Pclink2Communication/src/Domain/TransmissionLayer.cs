/*
 * Sends a frame set to a target and wraps the reply. SendReceiveAsync refreshes the frame bytes
 * and times the exchange with the stopwatch field. It passes the elapsed milliseconds to the
 * communication interval and parses a ResponseFrameSet only when the target reports success. It
 * reports every exchange to the tracer, whether it succeeded or failed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;

namespace Pclink2Communication.Domain
{
    /// <summary>
    /// 通信方法を規定します。
    /// 基本通信の設定・切断、指定IDへの送信を行います。
    /// </summary>
    internal class TransmissionLayer
    {
        private const int frameSize = 40; // いくつかのフレームをまとめて一つの連続したフレームとして送受信する場合のフレームサイズ
        private const int frameMaxCount = 8; // 連続して受け取ることの可能なフレームの最大数
        private const int frameInfoIndex = 1; // フレーム情報フィールドのポインタ
        private const int frameInfo_startbitNo = 0; // フレーム情報フィールドのスタートビット番号
        private const int frameInfo_stopbitNo = 1; //フレーム情報フィールドのストップビット番号
        private AutoResetEvent autoResetEvent = new AutoResetEvent(false);
        /// <summary>
        /// UpdateReadTime is called with the measured round-trip time of every exchange.
        /// </summary>
        private CommunicationInterval interval;
        private readonly ICommunicationTracer tracer;
        private Stopwatch stopwatch = new Stopwatch();

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.TransmissionLayer;

        public TransmissionLayer(CommunicationInterval interval, ICommunicationTracer tracer)
        {
            this.interval = interval;
            this.tracer = tracer;
        }

        /// <summary>
        /// 指定ID（ノード番号）に対して送信します。
        /// </summary>
        /// <param name="target">送信先</param>
        /// <param name="frame">送信するフレーム</param>
        /// <param name="timeout">タイムアウト</param>
        public Task<Tuple<AckNack, ResponseFrameSet>> SendReceiveAsync(ICommunicationTarget target, SendFrameSet frame, int timeout)
        {
            //　フレームの送信
            frame.UpdateFrame();
            var b = frame.ByteArray;
            // The timer restarts just before the send, so the elapsed time covers the target's
            // whole send and receive.
            stopwatch.Restart();

            // ResponseSize tells the target how many reply bytes to expect.
            return target.SendReceiveAsync(timeout, frame.ResponseSize, b)
                .ContinueWith(t =>
                    {
                        // The antecedent has completed here, so Result does not block. If the
                        // target's task faulted, Result throws, and the returned task faults too.
                        var data = t.Result.Item2;
                        var ackNack = t.Result.Item1;
                        // The cast truncates to whole milliseconds. The time is recorded for
                        // failed exchanges as well.
                        var e = (int)stopwatch.ElapsedMilliseconds;
                        interval.UpdateReadTime(e);
                        if (ackNack.Success)
                        {
                            var f = new ResponseFrameSet(data);
                            tracer.NotifySendReceive(target.Name, frame, f);
                            return new Tuple<AckNack, ResponseFrameSet>(ackNack, f);
                        }
                        else
                        {
                            // On failure Item2 is null, so callers must check the AckNack before
                            // using the response.
                            tracer.NotifySendReceive(target.Name, frame, null);
                            return new Tuple<AckNack, ResponseFrameSet>(ackNack, null);
                        }
                    });
        }

    }
}
