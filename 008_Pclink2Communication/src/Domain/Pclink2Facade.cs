/*
 * Gives callers one entry point to the link. It creates the request queue and the procedure that
 * drains it, forwards the procedure's packet, completion and error events, and guards request
 * submission. Running and error state come only from procedure events: a running change to true
 * clears the error flag, and any error blocks new requests until the next start. Start logs in and
 * then enables priority boosting in the queue; stop disables boosting first and then waits for the
 * loop to end.
 */
using System;
using System.Threading.Tasks;

namespace Pclink2Communication.Domain
{
    /// <summary>
    /// Pclink2通信用のファサード
    /// </summary>
    internal class Pclink2Facade
    {
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.Pclink2Facade;

        /// <summary>
        /// パケットを受信した時に発生するイベント
        /// </summary>
        public event Action<Guid, Packet, Packet> OnPacketReceived;

        /// <summary>
        /// 要求完了時に発生するイベント
        /// </summary>
        public event Action<Guid, bool> OnRequestDone;

        /// <summary>
        /// 通信エラー発生時に発生するイベント
        /// </summary>
        public event Action<AckNack> OnError;

        /// <summary>
        /// 稼働状態が変化したときに発生するイベント
        /// </summary>
        public event Action<bool> RunningChanged;

        private Procedure procedure;
        private RequestQueue requestQueue;
        /// <summary>
        /// This mirrors the procedure's RunningChanged value; AddRequest refuses requests while it
        /// is false.
        /// </summary>
        private bool isRunning = false;
        /// <summary>
        /// Set by any procedure error and cleared only when the procedure reports running again, so
        /// a failed loop must be restarted before requests are accepted again.
        /// </summary>
        private bool isError = false;

        /// <summary>
        /// Pclink2Facadeコンストラクタ
        /// </summary>
        /// <param name="logoutPacket">ログアウトパケット</param>
        /// <param name="nopPacket">NOPパケット</param>
        /// <param name="tracer">情報ログ出力</param>
        public Pclink2Facade(Packet logoutPacket, Packet nopPacket, ICommunicationTracer tracer)
        {
            // The NOP packet goes to the queue, which hands it out when empty; the logout packet
            // goes to the procedure, which sends it at loop end and after a login test.
            requestQueue = new RequestQueue(nopPacket);
            procedure = new Procedure(requestQueue, logoutPacket, tracer);
            procedure.OnPacketReceived += Procedure_OnPacketReceived;
            procedure.OnRequestDone += Procedure_OnRequestDone;
            procedure.OnError += Procedure_OnError;
            // The lambda parameter shadows the field, which is why the field is written through
            // this.isRunning.
            procedure.RunningChanged += isRunning =>
            {
                this.isRunning = isRunning;
                RunningChanged?.Invoke(isRunning);

                if (isRunning)
                {
                    isError = false;
                }
            };
        }

        private void Procedure_OnError(AckNack obj)
        {
            isError = true;
            OnError?.Invoke(obj);
        }

        private void Procedure_OnRequestDone(Guid guid, bool isPolling)
        {
            OnRequestDone?.Invoke(guid, isPolling);
        }

        private void Procedure_OnPacketReceived(Guid arg1, Packet sendPacket, Packet receivePacket)
        {
            OnPacketReceived?.Invoke(arg1, sendPacket, receivePacket);
        }

        /// <summary>
        /// 指定したターゲットがPclink2ターゲットであることを確認する
        /// </summary>
        /// <param name="connector">接続先情報</param>
        /// <returns>Pclink2通信に対応していればtrue</returns>
        internal Task<bool> CheckIsPclink2TargetAsync(ICommunicationTarget connector)
        {
            return procedure.TestLoginAsync(connector);
        }

        /// <summary>
        /// Pclink2の接続先を変更する
        /// </summary>
        /// <param name="connector">接続先情報</param>
        internal void ChangeTarget(ICommunicationTarget connector)
        {
            procedure.ChangeConnector(connector);
        }

        /// <summary>
        /// Pclink2要求を追加する
        /// </summary>
        /// <param name="guid">要求キー</param>
        /// <param name="packets">送信パケット</param>
        /// <param name="isPolling">ポーリングによる要求であればtrue</param>
        /// <param name="retryMax">リトライ上限回数</param>
        /// <param name="onIterated">要求毎の通信完了時に呼び出されるコールバック</param>
        /// <param name="onCompleted">要求単位の通信完了時に呼び出されるコールバック</param>
        /// <param name="onError">通信エラー発生時に呼び出されるコールバック</param>
        /// <param name="onCancel">要求キャンセル時に呼び出されるコールバック</param>
        /// <returns>要求に成功すればtrue</returns>
        internal bool AddRequest(Guid guid, Packet[] packets, bool isPolling, int retryMax, Action<Guid, Packet, Packet> onIterated, Action<Guid, bool> onCompleted, Action<AckNack> onError, Action onCancel)
        {
            if (!isRunning || isError)
            {
                return false;
            }
            // Polling requests are stored as not one-time, so they count as permanent. The method
            // returns false without queuing when the link is not running or after an error.
            var request = new Request(guid, !isPolling, retryMax, packets, onIterated, onCompleted, onError, onCancel);

            requestQueue.Enqueue(request);
            return true;
        }

        /// <summary>
        /// Pclink2要求を削除する
        /// ポーリング要求を削除する際に使用する
        /// </summary>
        /// <param name="requestKey">削除する要求のキー</param>
        internal void RemoveRequest(Guid requestKey)
        {
            requestQueue.RemoveRequest(requestKey);
        }

        /// <summary>
        /// 通信を開始する
        /// </summary>
        internal async Task<AckNack> StartCommunicationAsync(Action<AckNack> onEndRun)
        {
            // NotifyStart runs even when the login fails, because the result is only returned
            // here, not checked.
            var res = await procedure.RunAsync(onEndRun).ConfigureAwait(false);
            requestQueue.NotifyStart();

            return res;
        }

        /// <summary>
        /// 通信を停止する
        /// </summary>
        internal async Task<AckNack> StopCommunicationAsync()
        {
            // Boosting stops before the procedure is told to stop, and the returned result is the
            // one the background loop produced.
            requestQueue.NotifyStop();

            return await procedure.StopAsync().ConfigureAwait(false);
        }

        internal void EnableHighSpeedMode()
        {
            procedure.EnableHighSpeedMode();
        }

        internal void DisableHighSpeedMode()
        {
            procedure.DisableHighSpeedMode();
        }

        internal void EnableSafeDriveMode()
        {
            procedure.EnableSafeDriveMode();
        }

        internal void DisableSafeDriveMode()
        {
            procedure.DisableSafeDriveMode();
        }
    }
}
