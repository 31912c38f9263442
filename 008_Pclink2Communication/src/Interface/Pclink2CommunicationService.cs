/*
 * Gives callers one entry point for PCLINK2 reads, writes and condition polling over a
 * Pclink2Facade that the constructor builds with a logout packet and a NOP packet. Each request
 * method builds packets with ObjectPacketFactory, registers them with the facade under a fresh
 * Guid, and turns the facade's per-response and per-completion callbacks into caller callbacks or
 * a Task result. SendReadObject routes results through three Guid-keyed callback tables that
 * OnPacketReceived and OnRequestDone read. The observe and one-shot methods instead pass their own
 * lambdas and complete a TaskCompletionSource. ChangeTarget must run before
 * StartCommunicationAsync or TargetAlive.
 */
using Pclink2Communication.Domain;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Pclink2Communication.Interface
{
    public class Pclink2CommunicationService
    {
        /// <summary>
        /// Together with classCode and an ErrorList value, this identifies the source of every
        /// Error object built in this class.
        /// </summary>
        static readonly AssemblyCode assemblyCode = AssemblyCode.Code;

        static readonly ClassCode classCode = ClassCode.Pclink2CommunicationService;

        /// <summary>
        /// Member values are cast to int and stored in Error objects, so reordering these members
        /// changes the error codes that callers see.
        /// </summary>
        enum ErrorList
        {
            OBSERVESTATECHANGE_SUSPECTED_OF_COMMUNICATIONDEADLOCK,
            OBSERVECONDITION_SUSPECTED_OF_COMMUNICATIONDEADLOCK,
            STARTCOMMUNICATIONASYNC_TARTET_NOT_SET,
        }

        /// <summary>
        /// Raised for errors that the facade reports; the constructor forwards the facade's own
        /// OnError event here.
        /// </summary>
        public event Action<AckNack> OnError;

        /// <summary>
        /// Raised by the IsRunning setter, which the facade's RunningChanged event drives; handlers
        /// read IsRunning to get the new value.
        /// </summary>
        public event Action IsRunningChanged;

        private readonly Pclink2Facade facade;
        private readonly ObjectPacketFactory objectPacketFactory;

        private readonly ObjectPacketExtractor objectPacketExtractor;

        private readonly TextPacketFactory textPacketFactory;

        private readonly TextPacketExtractor textPacketExtractor;

        private readonly SerialPortSearcher portSearcher = new SerialPortSearcher();

        /// <summary>
        /// Holds completion callbacks of SendReadObject requests, keyed by the Guid returned to the
        /// caller; OnRequestDone invokes them.
        /// </summary>
        private System.Collections.Generic.Dictionary<Guid, Action> requestDoneTable = new System.Collections.Generic.Dictionary<Guid, Action>();

        /// <summary>
        /// Holds per-response callbacks of SendReadObject requests; OnPacketReceived passes each
        /// extracted object array to the entry for the request's Guid.
        /// </summary>
        private System.Collections.Generic.Dictionary<Guid, Action<Pclink2Object[]>> objectIterationCallbackTable = new System.Collections.Generic.Dictionary<Guid, Action<Pclink2Object[]>>();

        private System.Collections.Generic.Dictionary<Guid, Action<string>> textIterationCallbackTable = new System.Collections.Generic.Dictionary<Guid, Action<string>>();

        /// <summary>
        /// The logout and NOP packets are built once and handed to the facade; the event handlers
        /// attached here are never detached in this class.
        /// </summary>
        public Pclink2CommunicationService(ICommunicationTracer tracer)
        {
            objectPacketFactory = new ObjectPacketFactory();
            objectPacketExtractor = new ObjectPacketExtractor();

            var logoutPacket = objectPacketFactory.CreateLogoutPacket();
            var nopPacket = objectPacketFactory.CreateNopPacket();

            facade = new Pclink2Facade(logoutPacket, nopPacket, tracer);
            facade.OnPacketReceived += OnPacketReceived;
            facade.OnRequestDone += OnRequestDone;
            facade.OnError += e => OnError?.Invoke(e);
            // Goes through the private IsRunning setter so that IsRunningChanged fires on every
            // facade state change.
            facade.RunningChanged += isRunning => { IsRunning = isRunning; };
        }
        /// <summary>
        /// テスト通信(ログイン＆NOP2送信、受信(NOP2))
        /// </summary>
        /// <returns>成功：true 失敗：false</returns>
        public async Task<bool> TestLogin(ICommunicationTarget tar)
        {
            // Stays false when Connect fails or when anything throws, because the catch block
            // discards the exception.
            bool result = false;

            // Only targets that also implement IConnector are connected and disconnected here;
            // other targets are probed as they are.
            var conn = tar as IConnector;
            try
            {
                if (conn is not null)
                {
                    var ret = conn.Connect();

                    if (!ret.Success)
                    {
                        return false;
                    }
                }

                result = await facade.CheckIsPclink2TargetAsync(tar).ConfigureAwait(false);
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs on every exit path, including the early return after a failed Connect.
                conn?.Disconnect();
            }

            return result;
        }

        private void OnRequestDone(Guid requestKey, bool isPolling)
        {
            // Requests started by ObserveCondition or the one-shot methods have no entry in this
            // table, so this handler does nothing for them.
            if (requestDoneTable.TryGetValue(requestKey,out var action))
            {
                action?.Invoke();

            }

            // Polling requests keep their callbacks so the next cycle fires them again; only
            // CancelCommand or StopCommunication removes those entries.
            if (!isPolling)
            {
                objectIterationCallbackTable.Remove(requestKey);
                requestDoneTable.Remove(requestKey);
            }
        }

        private void OnPacketReceived(Guid requestKey, Packet sendPacket, Packet receivePacket)
        {
            // Extraction runs only for requests registered in this table; the other request
            // methods extract inside their own onIteration lambdas.
            if (objectIterationCallbackTable.TryGetValue(requestKey, out var action))
            {
                var result = objectPacketExtractor.ExtractReceivedPacket(sendPacket,receivePacket);
                action?.Invoke(result);
            }

        }

        public bool IsRunning
        {
            get
            {
                return isRunning;
            }
            private set
            {
                isRunning = value;
                IsRunningChanged?.Invoke();
            }
        }

        public bool TargetAlive
        {
            get
            {
                // The null-forgiving operator assumes ChangeTarget has already run; before that,
                // this property throws NullReferenceException.
                return target!.Alive;
            }
        }

        public Tuple<string, string>[] GetElnonoPort()
        {
            return SerialPortSearcher.GetElnoNoSerialPorts();
        }

        /// <summary>
        /// IsPolling=TrueのRequestを終了させる
        /// </summary>
        public void CancelCommand(Guid key)
        {
            // The ContainsKey checks let this tolerate unknown or already-removed keys, which
            // matters because the ObserveCondition and ObserveStateChange error callbacks also
            // call it.
            if (objectIterationCallbackTable.ContainsKey(key))
            {
                objectIterationCallbackTable.Remove(key);
            }

            if (requestDoneTable.ContainsKey(key))
            {
                requestDoneTable.Remove(key);
            }

            facade.RemoveRequest(key);
        }

        private ICommunicationTarget? target;
        private bool isRunning;

        /// <summary>
        /// pclink2通信を開始する(開始した時点見Serialidは決め打ち)
        /// </summary>
        /// <returns>ログインが成功
        /// ログインに失敗or通信切断 1秒に1回ログインに行く</returns>
        public async Task<AckNack> StartCommunicationAsync(Action<AckNack>? onEnd = null)
        {
            // Without a prior ChangeTarget, this returns a NACK carrying
            // STARTCOMMUNICATIONASYNC_TARTET_NOT_SET and never reaches the facade.
            if (target is null)
            {
                return new AckNack(new Error(assemblyCode, classCode, (int)ErrorList.STARTCOMMUNICATIONASYNC_TARTET_NOT_SET, null));
            }

            // Copied to a local so the type test and the connect loop both use the same target
            // object.
            var it = target;

            if (it is IConnector conn)
            {
                int tryCount = 0;
                AckNack ret = new AckNack();
                // tryCount runs from 0 through 3, allowing up to four ConnectAsync attempts with a
                // 200 ms pause after each failure. If all four fail, about 800 ms pass and the
                // last failure is returned.
                while (tryCount <= 3)
                {

                    ret = await conn.ConnectAsync().ConfigureAwait(false);

                    if (ret.Success)
                    {
                        break;
                    }

                    await Task.Delay(200).ConfigureAwait(false);

                    tryCount ++;
                }

                if (!ret.Success)
                {
                    return ret;
                }
            }

            // onEnd is passed to the facade unchanged.
            return await facade.StartCommunicationAsync(onEnd).ConfigureAwait(false);
        }

        public async Task StopCommunication()
        {
            // The facade is stopped before the connector is closed. The callback tables are then
            // cleared, so Guids returned earlier no longer route any results.
            await facade.StopCommunicationAsync().ConfigureAwait(false);

            if (target is IConnector conn)
            {
                conn.Disconnect();
            }

            this.objectIterationCallbackTable.Clear();
            requestDoneTable.Clear();
            textIterationCallbackTable.Clear();
        }

        public void ChangeTarget(ICommunicationTarget target)
        {
            // Stored locally for StartCommunicationAsync, StopCommunication and TargetAlive, and
            // also passed to the facade.
            this.target = target;
            facade.ChangeTarget(target);
        }

        /// <summary>
        /// 通信対象のオブジェクトを読み込みます。
        /// </summary>
        /// <param name="isNv">NVの場合はTrue,未設定の場合はFalse</param>
        /// <param name="ids">読み込む対象のオブジェクト</param>
        /// <param name="iterationCallback">読みこみ完了ごとに呼び出される(例えば10個読む場合は10回Callbackが呼ばれる)</param>
        /// <param name="completeCallback">全て読み込んだ完了後に呼ばれる(上述の例の最後にiterationCallbackの次にcompleteCallbackが呼ばれる)</param>
        /// <returns>リクエスト完了Indexを格納する。CancelCommandに使用する。</returns>
        public Guid SendReadObject(bool isPolling, bool isNv, Pclink2Address[] ids, Action<Pclink2Object[]> iterationCallback, Action completeCallback, Action<AckNack> errorCallBack)
        {
            // Each address becomes a Pclink2Object carrying only that address; the factory may
            // turn the array into several read packets.
            var arg = ids.Select(id => new Pclink2Object(id));
            var packets = objectPacketFactory.CreateReadPacket(isNv, arg.ToArray());

            var key = Guid.NewGuid();

            // Dictionary.Add throws on a duplicate key, which a freshly generated Guid makes
            // practically impossible.
            this.objectIterationCallbackTable.Add(key, iterationCallback);
            this.requestDoneTable.Add(key, completeCallback);

            // The retry count is 3. Null iteration and completion callbacks mean results are routed through
            // OnPacketReceived and OnRequestDone to the tables above.
            facade.AddRequest(key, packets, isPolling, 3, null, null, errorCallBack, null);
            return key;
        }

        /// <summary>
        /// 条件を満たすレスポンスを受けとるまで送信を続ける
        /// </summary>
        /// <returns>OK?＝ACK,NG?=NAKが入る</returns>
        public Task<AckNack> ObserveCondition(bool isNv, Pclink2Address[] ids, Predicate<System.Collections.Generic.IEnumerable<Pclink2Object>> condition, int maxCount = 20)
        {
            // The task ends on whichever comes first: the condition holding, the cycle limit, a
            // facade error, or facade cancellation. Later outcomes are ignored because every
            // completion uses TrySet.
            TaskCompletionSource<AckNack> tcs = new TaskCompletionSource<AckNack>();

            var arg = ids.Select(id => new Pclink2Object(id)).ToArray();
            var packets = objectPacketFactory.CreateReadPacket(isNv, arg);

            var requestId = Guid.NewGuid();

            // Gathers objects from every packet of one read cycle so the condition sees the full
            // set; it is cleared after a failed check so each cycle is judged on its own.
            var receivedList = new System.Collections.Generic.List<Pclink2Object>();

            // Passed to AddRequest as the error callback: it removes the request and completes the
            // task with the facade's AckNack.
            Action<AckNack> completeCallback = nack =>
            {
                CancelCommand(requestId);
                tcs.TrySetResult(nack);
            };


            Action<Guid, Packet, Packet> onIteration = (guid, p1, p2) =>
            {
                
                // The Guid filter makes this lambda ignore responses that belong to other
                // requests.
                if (guid.Equals(requestId))
                {
                    var list = objectPacketExtractor.ExtractReceivedPacket(p1, p2);
                    receivedList.AddRange(list);
                }
            };

            // Decremented before the check, so with the default 20 the timeout error fires on the
            // 20th completed cycle.
            int remainCount = maxCount;
            Action<Guid, bool> onComplete = (guid, isPermanent) =>
            {
                if (guid.Equals(requestId))
                {
                    remainCount--;

                    // If the condition first holds on the 20th cycle with the default maxCount,
                    // both branches fire. The success result stays, because the later TrySetResult
                    // call does nothing.
                    if (condition(receivedList))
                    {
                        facade.RemoveRequest(requestId);
                        tcs.TrySetResult(new AckNack());
                    }
                    else
                    {
                        receivedList.Clear();
                    }

                    if (remainCount == 0)
                    {
                        facade.RemoveRequest(requestId);
                        tcs.TrySetResult(new AckNack(new Error(assemblyCode, classCode, (int)ErrorList.OBSERVECONDITION_SUSPECTED_OF_COMMUNICATIONDEADLOCK, null)));
                    }
                }


            };



            Action cancelCallback = () =>
            {
                tcs.TrySetCanceled();
            };

            // Passing true makes the request polling, so the facade repeats the read until
            // RemoveRequest. If the facade refuses the request, the task is cancelled at once.
            if (!facade.AddRequest(requestId, packets, true, 3, onIteration, onComplete, completeCallback, cancelCallback))
            {
                tcs.TrySetCanceled();
            }

            return tcs.Task;
        }

        public Task<AckNack> ObserveStateChange(bool isNv, byte bank, Int16 address, int waitValue, int count, int timeOutCount = -1)
        {
            return ObserveStateChange(isNv, bank, address, waitValue, count, CancellationToken.None, timeOutCount);  
        }

        public Task<AckNack> ObserveStateChange(bool isNv, byte bank, Int16 address, int waitValue, int count, CancellationToken cancellation, int timeOutCount = -1)
        {
            TaskCompletionSource<AckNack> tcs = new TaskCompletionSource<AckNack>();

            var arg = new Pclink2Object[] { new Pclink2Object(bank, address) };
            var packets = objectPacketFactory.CreateReadPacket(isNv, arg);

            var requestId = Guid.NewGuid();

            // remainCount is the number of consecutive matching reads still needed; maxCount is
            // the number of responses left before the timeout error.
            int remainCount = count;
            // With the default -1, the first decrement gives -2, so maxCount never equals 0 and no
            // timeout error is raised.
            int maxCount = timeOutCount;

            Action<AckNack> completeCallback = nack =>
            {
                CancelCommand(requestId);
                tcs.TrySetResult(nack);
            };

            var receivedList = new System.Collections.Generic.List<Pclink2Object>();
            Action<Guid, Packet, Packet> onIteration = (guid, p1, p2) =>
            {
                // Checked on each response before the Guid filter; when cancellation is requested,
                // the task becomes cancelled and the polling request is removed.
                if (cancellation.IsCancellationRequested)
                {
                    CancelCommand(requestId);
                    tcs.TrySetCanceled();
                }

                if (guid.Equals(requestId))
                {
                    maxCount--;

                    var list = objectPacketExtractor.ExtractReceivedPacket(p1, p2);
                    receivedList.AddRange(list);

                    // First throws InvalidOperationException if no extracted object has the
                    // requested bank and address.
                    var result = list.First(data => (data.Bank == bank) && (data.Address == address));

                    // Example with count 3: reads of match, match, differ, match, match, match
                    // give remainCount 2, 1, 3, 2, 1, 0, so success is reported on the sixth read.
                    if (result.Value == waitValue)
                    {
                        remainCount--;
                    }
                    else
                    {
                        remainCount = count;
                    }

                    if (remainCount <= 0)
                    {
                        CancelCommand(requestId);
                        tcs.TrySetResult(new AckNack());
                    }

                    // If success and timeout coincide on one response, the success result already
                    // set wins.
                    if (maxCount == 0)
                    {
                        CancelCommand(requestId);
                        tcs.TrySetResult(new AckNack(new Error(assemblyCode, classCode, (int)ErrorList.OBSERVESTATECHANGE_SUSPECTED_OF_COMMUNICATIONDEADLOCK, null)));
                    }
                }
            };



            Action cancelCallback = () =>
            {
                tcs.TrySetCanceled();
            };

            // No onComplete is passed, because all decisions are made per response in onIteration.
            if (!facade.AddRequest(requestId, packets, true, 3, onIteration, null, completeCallback, cancelCallback))
            {
                tcs.TrySetCanceled();
            }

            return tcs.Task;
        }

        public Task<ResultItem> SendReadObjectOneShotAsync(bool isNv,Pclink2Address[] ids, Action<int, int> onProgress)
        {
            return SendReadObjectOneShotAsync(isNv,ids, onProgress,CancellationToken.None);
        }
        public Task<ResultItem> SendReadObjectOneShotAsync(bool isNv, Pclink2Address[] ids, Action<int, int> onProgress, CancellationToken cancellation)
        {
            // High-speed mode is switched on here and switched off in the continuation below,
            // whichever way the task ends.
            this.facade.EnableHighSpeedMode();

            TaskCompletionSource<ResultItem> tcs = new TaskCompletionSource<ResultItem>();

            var arg = ids.Select(id => new Pclink2Object(id));
            var packets = objectPacketFactory.CreateReadPacket(isNv, arg.ToArray());

            var requestId = Guid.NewGuid();

            // Progress is reported per response as (packet count, responses so far), e.g. (5,1),
            // (5,2) and onward for a five-packet request.
            int progressMax = packets.Length;
            int progressCount = 0;

            // Error path: completes with the facade's AckNack and an empty object sequence.
            Action<AckNack> callback = nack =>
            {
                var result = new ResultItem(nack, Enumerable.Empty<Pclink2Object>());
                tcs.TrySetResult(result);
            };

            var receivedList = new System.Collections.Generic.List<Pclink2Object>();

            // Declared before assignment so that onComplete can remove both lambdas from the
            // facade's OnPacketReceived and OnRequestDone events.
            Action<Guid, Packet, Packet>? onIteration = null;
            Action<Guid, bool>? onComplete = null;

            onIteration = (guid, p1, p2) =>
            {
                // A cancellation request is noticed only when a response arrives for any request.
                if (cancellation.IsCancellationRequested)
                {
                    tcs.TrySetCanceled();
                    return;
                }

                if (guid.Equals(requestId))
                {
                    var list = objectPacketExtractor.ExtractReceivedPacket(p1, p2);
                    receivedList.AddRange(list);

                    onProgress?.Invoke(progressMax, ++progressCount);
                }
            };

            onComplete = (guid, isParmanent) =>
            {
                if (guid.Equals(requestId))
                {
                    var result = new ResultItem(new AckNack(), receivedList);
                    tcs.TrySetResult(result);

                    facade.OnPacketReceived -= onIteration;
                    facade.OnRequestDone -= onComplete;
                }
            };

            Action cancelCallback = () =>
            {
                tcs.TrySetCanceled();
            };

            if (!facade.AddRequest(requestId, packets, false, 3, onIteration, onComplete, callback, cancelCallback))
            {
                tcs.TrySetCanceled();
            }

            // A cancelled task is turned into a normal ResultItem holding a default AckNack and
            // the objects received before cancellation, so callers get partial data rather than a
            // cancelled task.
            return tcs.Task.ContinueWith(t =>
            {
                this.facade.DisableHighSpeedMode();

                if (t.IsCanceled)
                {
                    return new ResultItem(new AckNack(), receivedList.ToArray());
                }

                return t.Result;
            });
        }

        public Task<ResultItem> SendWriteObjectOneShotAsync(bool isNv, Pclink2Object[] writeObjects, Action<int ,int>? progress = null)
        {
            return SendWriteObjectOneShotAsync(isNv, writeObjects, progress,CancellationToken.None);
        }
        public Task<ResultItem> SendWriteObjectOneShotAsync(bool isNv, Pclink2Object[] writeObjects, Action<int, int>? progress, CancellationToken token)
        {
            this.facade.EnableHighSpeedMode();

            TaskCompletionSource<ResultItem> tcs = new TaskCompletionSource<ResultItem>();

            // Write packets are built from the full objects, including their values; the responses
            // are still extracted into objects and returned.
            var packets = this.objectPacketFactory.CreateWritePacket(isNv, writeObjects.ToArray());

            var requestId = Guid.NewGuid();

            int progressMax = packets.Length;
            int progressCount = 0;

            var receivedList = new System.Collections.Generic.List<Pclink2Object>();

            Action<AckNack> callback = nack =>
            {
                tcs.TrySetResult(  new ResultItem(nack, Enumerable.Empty<Pclink2Object>()));
            };

            Action<Guid, Packet, Packet> onIteration = (guid, p1, p2) =>
            {
                if (token.IsCancellationRequested)
                {
                    tcs.TrySetCanceled();
                    return;
                }

                if (guid.Equals(requestId))
                {
                    var list = objectPacketExtractor.ExtractReceivedPacket(p1, p2);
                    receivedList.AddRange(list);

                    progress?.Invoke(progressMax, ++progressCount);
                }
            };

            Action<Guid, bool> onComplete = (guid, isPermanent) =>
            {
                if (guid.Equals(requestId))
                {
                    // ToArray gives the caller a snapshot taken at completion.
                    var result = new ResultItem(new AckNack(), receivedList.ToArray());

                    tcs.TrySetResult(result);
                }
            };

            Action cancelCallback = () =>
            {
                tcs.TrySetCanceled();
            };

            if (!facade.AddRequest(requestId, packets, false, 3, onIteration, onComplete, callback, cancelCallback))
            {
                tcs.TrySetCanceled();
            }

            // As in the read variant, high-speed mode is turned off and cancellation yields the
            // objects received so far.
            return tcs.Task.ContinueWith(t => 
            {
                this.facade.DisableHighSpeedMode(); 

                if(t.IsCanceled)
                {
                    return new ResultItem(new AckNack(), receivedList.ToArray());
                }

                return t.Result;
            });
        }

        /// <summary>
        /// このModeに設定すると、
        /// リーダーユニットからのSM-DRIVE命令・SM-EMG命令にQCDACK/NACKで応答します。
        /// SM-DRIVE命令・SM-EMG命令を受け付けるだけで、動作を停止させるのはリーダーユニット側の動作になります。
        /// </summary>
        public void EnableSafeDriveMode()
        {
            facade.EnableSafeDriveMode();
        }

        public void DisableSafeDriveMode()
        {
            facade.DisableSafeDriveMode();
        }
        /// <summary>
        /// 送信開始：Reqestキューをできるだけ速く送る
        /// 解除：MAX_REQUEST_PACKET SENDING_PACKET.Count
        /// </summary>
        public void EnableHighSpeedMode()
        {
            // This is the same facade call that the one-shot methods make before sending.
            this.facade.EnableHighSpeedMode();
        }

        public void DisableHighSpeedMode()
        {
            this.facade.DisableHighSpeedMode();
        }
    }
}
