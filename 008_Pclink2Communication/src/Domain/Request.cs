using System;

namespace Pclink2Communication.Domain
{
    /// <summary>
    /// Pclink2通信要求
    /// マルチレベルフィードバックキューの要素となる
    /// </summary>
    internal class Request : IMultilevelFeedbackQueueItem
    {
        private readonly Action<Guid, Packet, Packet> onIterated;
        private readonly Action<Guid, bool> onCompleted;
        private readonly Action<AckNack> onError;
        private readonly Action onCancel;

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.Request;

        /// <summary>
        /// Pclink2要求のコンストラクタ
        /// </summary>
        /// <param name="requestKey">要求キー</param>
        /// <param name="isOneTime">１回のみの要求であればtrue</param>
        /// <param name="maxRetry">最大リトライ回数</param>
        /// <param name="packets">送信パケット</param>
        /// <param name="onIterated">要求毎の通信完了時に呼び出されるイベント</param>
        /// <param name="onCompleted">要求単位の通信完了時に呼び出されるイベント</param>
        /// <param name="onError">通信エラー発生時に呼び出されるイベント</param>
        /// <param name="onCancel">通信キャンセル時に呼び出されるイベント</param>
        public Request(Guid requestKey, bool isOneTime, int maxRetry, Packet[] packets, Action<Guid, Packet, Packet> onIterated, Action<Guid, bool> onCompleted, Action<AckNack> onError, Action onCancel)
        {
            RequestKey = requestKey;
            IsOneTime = isOneTime;
            MaxRetry = maxRetry;
            Packets = packets;
            this.onIterated = onIterated;
            this.onCompleted = onCompleted;
            this.onError = onError;
            this.onCancel = onCancel;
        }

        /// <summary>
        /// 送信パケット
        /// </summary>
        public Packet[] Packets { get; }

        /// <summary>
        /// 要求キー
        /// </summary>
        public Guid RequestKey { get; }

        /// <summary>
        /// マルチレベルフィードバックキュー要素キー
        /// </summary>
        public Guid Key => RequestKey;

        /// <summary>
        /// 1回のみの要求であればtrue
        /// </summary>
        public bool IsOneTime { get; }

        /// <summary>
        /// 最大リトライ回数
        /// </summary>
        public int MaxRetry { get; }

        /// <summary>
        /// ポーリング要求であればtrue
        /// </summary>
        public bool IsPermanent => !IsOneTime;

        /// <summary>
        /// 要求単位の通信完了通知
        /// </summary>
        internal void Completed()
        {
            // Called once per pass over all packets; for a polling request, once per cycle.
            onCompleted?.Invoke(RequestKey, IsPermanent);
        }

        /// <summary>
        /// パケット送受信完了通知
        /// </summary>
        /// <param name="sendPacket">送信パケット</param>
        /// <param name="receivedPacket">受信パケット</param>
        internal void Iterated(Packet sendPacket, Packet receivedPacket)
        {
            onIterated?.Invoke(RequestKey, sendPacket, receivedPacket);
        }

        /// <summary>
        /// 通信エラー発生時
        /// </summary>
        /// <param name="ret">エラー内容</param>
        internal void Error(AckNack ret)
        {
            onError?.Invoke(ret);
        }

        /// <summary>
        /// 要求キャンセル通知
        /// </summary>
        internal void Cancel()
        {
            // Called when the loop ends and the request is still queued.
            onCancel?.Invoke();
        }
    }
}
