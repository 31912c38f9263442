/*
 * Runs the communication cycle. It logs in, then in a background task repeatedly takes a request
 * from the queue, sends each of its packets through the retry, error and transmission layers,
 * reports the results and waits the send interval. At the end it logs out and cancels whatever
 * remains queued. Login and normal traffic use separate layer stacks that share one
 * CommunicationInterval, whose value the speed-mode setters change. RunAsync must succeed before
 * StopAsync has a task to wait on, and the stopRequested flag is the only signal that ends the
 * loop.
 */
using System;
using System.Threading.Tasks;

namespace Pclink2Communication.Domain
{
    /// <summary>
    /// 通信処理の手順を実現するクラス
    /// </summary>
    internal class Procedure
    {
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.Procedure;

        /// <summary>
        /// This interval is shared by both transmission layers, so a mode change affects login and
        /// normal traffic alike.
        /// </summary>
        private CommunicationInterval interval;
        private LoginTransmissionLayer loginTransmissionLayer;
        private LoginRetryLayer loginRetryLayer;
        private TransmissionLayer transmissionLayer;
        private RetryLayer retryLayer;
        private RequestQueue requestQueue;
        private readonly Packet logoutPacket;
        private bool isHishSpeedMode = false;
        private bool isSafeDriveMode = false;
        private bool stopRequested = false;
        /// <summary>
        /// Holds the background loop started by RunAsync; StopAsync waits on it and returns its
        /// result.
        /// </summary>
        private Task<AckNack> t;
        private ICommunicationTarget target;
        private Task preTask;

        public event Action<Guid, Packet, Packet> OnPacketReceived;
        public event Action<Guid, bool> OnRequestDone;
        public event Action<AckNack> OnError;
        public event Action<bool> RunningChanged;

        /// <summary>
        /// The interval values are passed to ChangeInterval, while the timeouts are handed to the
        /// layers on each call.
        /// </summary>
        private int highSpeedInterval = 20;
        private int safeDriveInterval = 100;
        private int normalInterval = 200;
        private int loginTimeout = 500;
        private int normalTimeout = 200;
        private FrameFactory frameFactory = new FrameFactory();

        public Procedure(RequestQueue requestQueue, Packet logoutPacket, ICommunicationTracer tracer)
        {
            interval = new CommunicationInterval();
            transmissionLayer = new TransmissionLayer(interval, tracer);
            var errorLayer = new ErrorLayer(transmissionLayer);
            retryLayer = new RetryLayer(errorLayer);

            loginTransmissionLayer = new LoginTransmissionLayer(interval, tracer);
            var loginErrorLayer = new LoginErrorLayer(loginTransmissionLayer);
            loginRetryLayer = new LoginRetryLayer(loginErrorLayer);

            this.requestQueue = requestQueue;
            this.logoutPacket = logoutPacket;

            interval.ChangeInterval(normalInterval);
        }

        public void ChangeConnector(ICommunicationTarget target)
        {
            this.target = target;
        }

        public void DisableHighSpeedMode()
        {
            isHishSpeedMode = false;

            UpdateSpeedCondition();
        }

        public void EnableHighSpeedMode()
        {
            isHishSpeedMode = true;
            UpdateSpeedCondition();
        }

        public void DisableSafeDriveMode()
        {
            isSafeDriveMode = false;
            UpdateSpeedCondition();
        }

        public void EnableSafeDriveMode()
        {
            isSafeDriveMode = true;
            UpdateSpeedCondition();
        }

        /// <summary>
        /// High-speed mode wins over safe-drive mode: with both enabled the interval is 20, with
        /// only safe drive it is 100, and otherwise it is 200.
        /// </summary>
        private void UpdateSpeedCondition()
        {
            if (isHishSpeedMode)
            {
                interval.ChangeInterval(highSpeedInterval);
            }
            else if (isSafeDriveMode)
            {
                interval.ChangeInterval(safeDriveInterval);
            }
            else
            {
                interval.ChangeInterval(normalInterval);
            }
        }

        /// <summary>
        /// 通信の1サイクルを実行する
        /// </summary>
        /// <returns>通信の成否と内容</returns>
        public async Task<AckNack> RunAsync(Action<AckNack> onEndRun)
        {
            // The flag is cleared before login so that a stop left over from an earlier run cannot
            // end the new loop at once.
            stopRequested = false;

            var beginLopRes = await BeginLoop().ConfigureAwait(false);

            var ret = beginLopRes;

            if (!ret.Success)
            {
                // A failed login returns here without raising RunningChanged or starting the loop.
                return ret;
            }

            RunningChanged?.Invoke(true);

            // The loop runs detached, and RunAsync returns the login result without waiting. The
            // task's own result reaches callers through onEndRun and StopAsync.
            t = Task.Run(async () =>
           {
               ret = await MainLoop().ConfigureAwait(false);

               await EndLoop().ConfigureAwait(false);

               RunningChanged?.Invoke(false);

               onEndRun?.Invoke(ret);

               // After logout, any still-queued requests are drained and their cancel callbacks
               // are invoked.
               requestQueue.Cancel();
               return ret;
           });

            return ret;
        }

        internal async Task<bool> TestLoginAsync(ICommunicationTarget connector)
        {
            var timeout = loginTimeout;

            // The logout is sent only after a successful login, and its own result is ignored.
            var logoutFrame = frameFactory.CreateFrameSet(logoutPacket);

            var loginRes = await loginRetryLayer.LoginAsync(connector, timeout, 1).ConfigureAwait(false);

            if (loginRes.Success)
            {
                await retryLayer.SendReceiveAsync(connector, logoutFrame, normalTimeout, 3).ConfigureAwait(false);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// ループ開始を行う
        /// </summary>
        /// <returns>ループ開始の成否と内容</returns>
        private async Task<AckNack> BeginLoop()
        {
            var timeout = loginTimeout;
            return await loginRetryLayer.LoginAsync(target, timeout, 3).ConfigureAwait(false);
        }

        /// <summary>
        /// ループ終了時のログアウトを行う
        /// </summary>
        /// <returns>ログアウト送受信のタスク</returns>
        private Task EndLoop()
        {
            var logoutFrame = frameFactory.CreateFrameSet(logoutPacket);

            return retryLayer.SendReceiveAsync(target, logoutFrame, normalTimeout, 1);
        }

        /// <summary>
        /// ループを行う
        /// </summary>
        private async Task<AckNack> MainLoop()
        {
            AckNack ret = null;
            while (!stopRequested)
            {
                // Dequeue never returns null here: an empty queue yields the NOP request, so the
                // loop keeps sending on the link.
                var req = requestQueue.Dequeue();
                foreach (var sendPacket in req.Packets)
                {
                    var sendFrame = frameFactory.CreateFrameSet(sendPacket);

                    // The retry layer tries each packet up to MaxRetry + 1 times.
                    var packetResult = await retryLayer.SendReceiveAsync(target, sendFrame, normalTimeout, req.MaxRetry).ConfigureAwait(false);

                    if (packetResult.Item1.Success)
                    {
                        var receivedPacket = packetResult.Item2.GetPacket();
                        req.Iterated(sendPacket, receivedPacket);
                        OnPacketReceived?.Invoke(req.RequestKey, sendPacket, receivedPacket);
                    }
                    else
                    {
                        // 通信失敗したらbreak
                        ret = packetResult.Item1;
                        // Once one packet fails, the remaining packets of this request are
                        // skipped.
                        break;
                    }
                }

                // ret is set only on failure, and the loop exits on failure, so a non-null ret
                // here always means this request failed.
                if (ret != null && !ret.Success)
                {
                    OnError?.Invoke(ret);
                    req.Error(ret);
                    break;
                }
                else
                {
                    req.Completed();
                    OnRequestDone?.Invoke(req.RequestKey, req.IsPermanent);
                }

                // The delay runs after every completed request, including NOP ones, so the
                // interval paces all traffic.
                await Task.Delay(interval.GetSendWaitTime()).ConfigureAwait(false);
            }

            // When the loop ends because a stop was requested, no failure was recorded, and a new
            // AckNack is returned.
            return ret ?? new AckNack();
        }

        /// <summary>
        /// ループ終了を行う
        /// </summary>
        /// <returns>ループ終了の成否と内容</returns>
        public async Task<AckNack> StopAsync()
        {
            stopRequested = true;

            // If StopAsync is called before any RunAsync started a loop, it returns a new AckNack
            // directly.
            if (t == null)
            {
                return new AckNack();
            }

            // This waits for the loop, logout and cancel steps to finish, then clears the flag. If
            // the loop task faulted, reading Result throws an AggregateException.
            return await t.ContinueWith(t =>
           {
               stopRequested = false;
               return t.Result;
           })
                .ConfigureAwait(false);
        }
    }
}
