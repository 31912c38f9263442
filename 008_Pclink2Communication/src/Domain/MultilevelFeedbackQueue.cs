/*
 * Multilevel feedback queue of work items, with queueCount levels held in queueList and level 0
 * being mainQueue. New items always go to level 0. Dequeue takes the front item of the
 * highest-priority non-empty level, and items marked IsPermanent are put back one level lower each
 * time they are taken, so repeating work yields to newly added work. An optional timer moves
 * everything back to level 0 at each tick. All changes to the lists go through lockObject, because
 * the timer raises its handler on a thread-pool thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;

namespace Pclink2Communication.Domain
{
    internal class MultilevelFeedbackQueue
    {
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.MultilevelFeedbackQueue;

        private readonly int queueCount;
        private readonly bool priorityBoost;
        private readonly int priorityBoostInterval;

        private System.Timers.Timer timer;

        private List<IMultilevelFeedbackQueueItem> mainQueue = new List<IMultilevelFeedbackQueueItem>();
        /// <summary>
        /// The index is the priority level, and index 0 is the same list object as mainQueue, so a
        /// change made through either name affects both.
        /// </summary>
        private List<List<IMultilevelFeedbackQueueItem>> queueList = new List<List<IMultilevelFeedbackQueueItem>>();

        private object lockObject = new object();

        public MultilevelFeedbackQueue(int queueCount, bool priorityBoost, int priorityBoostInterval)
        {
            this.queueCount = queueCount;
            this.priorityBoost = priorityBoost;
            this.priorityBoostInterval = priorityBoostInterval;

            this.queueList.Add(mainQueue);
            // Adds queueCount - 1 further levels: a queueCount of 3 gives levels 0, 1 and 2, and a
            // queueCount of 1 or less leaves only mainQueue.
            for (var cnt = 0; cnt < queueCount - 1; cnt++)
            {
                this.queueList.Add(new List<IMultilevelFeedbackQueueItem>());
            }

            // The timer fires only after StartPriorityBoost. With the default AutoReset of
            // System.Timers.Timer it keeps firing every priorityBoostInterval ms until
            // StopPriorityBoost.
            this.timer = new System.Timers.Timer(priorityBoostInterval);
            this.timer.Elapsed += PriorityBoost;
        }

        /// <summary>
        /// タイマーチックによりかかる優先度向上処理
        /// デフォルトクエリに戻す
        /// queueList[0]を基準に作る
        /// </summary>
        private void PriorityBoost(object sender, ElapsedEventArgs e)
        {
            this.timer.Elapsed -= PriorityBoost;

            lock (this.lockObject)
            {
                // Starts at level 1 because level 0 is the target. Moved items keep their order
                // and go behind what is already waiting in mainQueue.
                for (var cnt = 1; cnt < this.queueCount; cnt++)
                {
                    var tq = this.queueList[cnt];
                    mainQueue.AddRange(tq);
                    tq.Clear();
                }
            }

            this.timer.Elapsed += PriorityBoost;
        }

        /// <summary>
        /// 優先度ブーストを動作させる
        /// </summary>
        public void StartPriorityBoost()
        {
            this.timer.Start();
        }

        /// <summary>
        /// 優先度ブーストを停止する
        /// </summary>
        public void StopPriorityBoost()
        {
            this.timer.Stop();
        }


        public IMultilevelFeedbackQueueItem Dequeue()
        {
            lock (this.lockObject)
            {
                for (var cnt = 0; cnt < this.queueCount; cnt++)
                {
                    var tq = this.queueList[cnt];
                    while (tq.Count > 0)
                    {
                        // The while runs at most once: it takes the front item of the first
                        // non-empty level and returns it.
                        var x = tq[0];
                        tq.Remove(x);

                        //常時実行登録なら優先度を下げる
                        if (x.IsPermanent)
                        {
                            if (cnt != this.queueCount - 1)
                            {
                                this.queueList[cnt + 1].Add(x);
                            }
                            else
                            {
                                tq.Add(x);
                            }
                        }
                        return x;
                    }
                }
                // Null, rather than an exception, signals that every level is empty.
                return null;
            }
        }

        public void Remove(Guid key)
        {
            lock (this.lockObject)
            {
                var flag = false;
                foreach (var queue in this.queueList)
                {
                    // Keys are compared by their string form. At most one item is removed in
                    // total: the last match in the first level that has a match.
                    for (var i = queue.Count - 1; 0 <= i; i--)
                    {
                        var item = queue[i];
                        if (item.Key.ToString().Equals(key.ToString()))
                        {
                            queue.Remove(item);
                            flag = true;
                            break;
                        }
                    }
                    if (flag)
                    {
                        break;
                    }
                }
            }
        }

        public void Enqueue(IMultilevelFeedbackQueueItem item)
        {
            lock (this.lockObject)
            {
                this.mainQueue.Add(item);
            }
        }

        public void Clear()
        {
            lock (this.lockObject)
            {

                foreach (var subItem in this.queueList)
                {
                    subItem.Clear();
                }
            }
        }

        public int Count { get { return this.queueList.Sum(queue => queue.Count); } }
    }
}
