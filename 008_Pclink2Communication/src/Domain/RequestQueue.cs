/*
 * Wraps a multilevel feedback queue of Request items and supplies a fallback NOP request whenever
 * the queue is empty, so a consumer always gets something to send. Start and stop notifications
 * switch the queue's priority boosting on and off.
 */
using System;
using System.Collections.Generic;

namespace Pclink2Communication.Domain
{
    /// <summary>
    /// Pclink2要求のキュー
    /// 同一ポートで２つ以上の要求が登録されないようにする
    /// </summary>
    internal class RequestQueue
    {
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.RequestQueue;

        private readonly MultilevelFeedbackQueue mlfq;
        private Request nopRequest;
        private List<Guid> removeTable = new List<Guid>();
        private object lockObject = new object();

        public RequestQueue(Packet nopPacket)
        {
            // The NOP request is not one-time and allows 3 retries. Its callbacks are null, so
            // completing it notifies nobody through the request.
            nopRequest = new Request(Guid.NewGuid(), false, 3, new[] { nopPacket }, null, null, null, null);
            mlfq = new MultilevelFeedbackQueue(5, true, 1000);
        }

        /// <summary>
        /// Pclink2要求を追加する
        /// </summary>
        /// <param name="request">Pclink2要求</param>
        public void Enqueue(Request request)
        {
            mlfq.Enqueue(request);
        }

        /// <summary>
        /// Pclink2要求を取り出す
        /// </summary>
        /// <returns>通信要求</returns>
        public Request Dequeue()
        {
            var request = mlfq.Dequeue();

            if (request == null)
            {
                // The same NOP instance is returned every time the queue is empty.
                request = nopRequest;
            }

            return (Request)request;
        }

        /// <summary>
        /// キューの中身を空にする
        /// </summary>
        public void Clear()
        {
            mlfq.Clear();
        }

        /// <summary>
        /// キュー内の全ての要求をキャンセルする
        /// </summary>
        public void Cancel()
        {
            // Entries that are not Request, or null, are skipped by the as cast.
            for (int i = mlfq.Count; i > 0; i--)
            {
                (mlfq.Dequeue() as Request)?.Cancel();
            }
        }

        /// <summary>
        /// 要求の削除
        /// </summary>
        /// <param name="key">削除する要求のキー</param>
        public void RemoveRequest(Guid key)
        {
            // Removing by key is how permanent polling requests leave the queue.
            mlfq.Remove(key);
        }

        internal void NotifyStop()
        {
            mlfq.StopPriorityBoost();
        }

        internal void NotifyStart()
        {
            mlfq.StartPriorityBoost();
        }

        internal int Count => mlfq.Count;
    }
}
