/*
 * Keeps an ordered list of steps, each a dictionary of OperationData items keyed by
 * OperationDataKey, and turns every edit into before/after images that are collected and then sent
 * on together. Item edits arrive through each item's Changed event. Structural edits (set, add,
 * insert, copy, remove, move) queue images themselves and re-queue every step whose position
 * shifted. RaiseChanged drains the shared queue in a fixed order: addons first, then a cloned
 * table for undo/redo, then the engine. Per-step operation times are kept alongside, with -1
 * meaning unknown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace OperationData.Domain
{
    /// <summary>
    /// The add, insert and copy methods refuse to grow the list past MaxDataCount steps;
    /// SetOperationData and SetOperationDataForUndoRedo do not test it.
    /// </summary>
    public class OperationSequenceTable
    {
        #region Event

        internal event Action<int> CurrentProgramNumberChanged;

        /// <summary>
        /// Engine-side receiver of each batch of images. A null result counts as success, and with
        /// several subscribers only the last one's AckNack is seen.
        /// </summary>
        internal event Func<OperationDataBeforeAfterImages[], AckNack> OperationDataUpdated;
        internal event Action OperationDataCountChanged;
        /// <summary>
        /// Receives a cloned copy of the whole table after the addons have run; it is skipped when
        /// RaiseChanged is given false, as SetOperationData does.
        /// </summary>
        internal event Func<IEnumerable<Dictionary<string, OperationData>>, AckNack> OperationDataChanged;
        internal event Action OperationTimeChanged;

        #endregion

        /// <summary>
        /// Stays -1 until SetOperationData is first called, since no other method here sets it.
        /// </summary>
        int currentProgramNumber = -1;
        internal int CurrentProgramNumber
        {
            get => currentProgramNumber;
            private set
            {
                // Equal values return early, so CurrentProgramNumberChanged fires only on a real
                // change and carries the new number.
                if (currentProgramNumber == value) return;

                currentProgramNumber = value;
                this.CurrentProgramNumberChanged?.Invoke(currentProgramNumber);
            }
        }

        /// <summary>
        /// Pending before/after images. They are filled by Data_Changed and by the structural
        /// methods and emptied only inside RaiseChanged, so images from several edits can travel in
        /// one batch.
        /// </summary>
        Queue<OperationDataBeforeAfterImages> changedTempolaryQueue = new Queue<OperationDataBeforeAfterImages>();

        /// <summary>
        /// Position in this list is the step index. Items find their own index by searching this
        /// list, so any insert, remove or move changes the index of every later step.
        /// </summary>
        List<Dictionary<string, OperationData>> dataTableList = new List<Dictionary<string, OperationData>>();

        internal int DataTableCount
        {
            get => dataTableList.Count;
        }

        Dictionary<int, Decimal> operationTimeDic = new Dictionary<int, Decimal>(); //IndexとそこのData生成までの時間
        Decimal totalOperationTime = new decimal();

        /// <summary>
        /// Called in list order by ReflectAddon; the first failing addon stops the rest. The list
        /// is kept by reference, not copied.
        /// </summary>
        readonly List<IOperationDataAddon> addons;

        internal OperationSequenceTable(List<IOperationDataAddon> addons)
        {
            this.addons = addons;
        }

        #region Opeation

        internal AckNack SetOperationData(int programNumber, IEnumerable<IEnumerable<OperationData>> operationDataList)
        {
            // Holds the lock on the list for the whole rebuild, including the notifications raised
            // at the end.
            lock (dataTableList)
            {
                // Clearing first makes the new program replace the old one. A duplicate
                // OperationDataKey inside one step makes Add throw after this point.
                dataTableList.Clear();

                foreach (var datas in operationDataList)
                {
                    var newTable = new Dictionary<string, OperationData>();
                    foreach (var data in datas)
                    {
                        // The index is never stored. Each call searches the list for the step that
                        // holds this item, so the index follows later inserts, removes and moves.
                        data.SetGetIndexFunc(() => dataTableList.FindIndex(table => table.ContainsValue(data)));
                        data.Changed += Data_Changed;
                        newTable.Add(data.OperationDataKey, data);
                    }
                    // The step is added to the list before the snapshots below are taken, so the
                    // index function set above can find it.
                    dataTableList.Add(newTable);

                    newTable.Values.ToList().ForEach(data =>
                    {
                        var snapShot = data.CreateSnapShot();
                        var changedData = new OperationDataImage(snapShot.DataIndex,
                                                                    snapShot.OperationDataKey,
                                                                                snapShot.Data,
                                                                                snapShot.State,
                                                                                    snapShot.Name,
                                                                                    snapShot.GroupKeys);
                        // Before and after are the same image: a ProgramSet entry carries the full
                        // current value rather than a difference.
                        changedTempolaryQueue.Enqueue(new OperationDataBeforeAfterImages(OperateType.ProgramSet, changedData, changedData));
                    });


                }

                this.CurrentProgramNumber = programNumber;
                this.OperationDataCountChanged?.Invoke();

                // Passing false keeps loading a program out of the undo/redo notification, while
                // the addons and the engine still receive the ProgramSet images.
                this.RaiseChanged(false);
            }

            return new AckNack();
        }

        //Undo Redo用のOperationTableを設定
        internal AckNack SetOperationDataForUndoRedo(IEnumerable<Dictionary<string, OperationData>> operationDataList)
        {
            // Rebuilds the list from clones of the given items rather than the items themselves,
            // and leaves CurrentProgramNumber unchanged. Unlike SetOperationData, it calls
            // RaiseChanged(true), so OperationDataChanged is raised as well.
            lock (dataTableList)
            {
                dataTableList.Clear();

                foreach (var datas in operationDataList)
                {

                    var newTable = new Dictionary<string, OperationData>();
                    foreach (var originData in datas.Values)
                    {
                        var cloneData = originData.Clone();
                        cloneData.SetGetIndexFunc(() => dataTableList.FindIndex(table => table.ContainsValue(cloneData)));
                        cloneData.Changed += Data_Changed;
                        newTable.Add(cloneData.OperationDataKey, cloneData);
                    }
                    dataTableList.Add(newTable);

                    newTable.Values.ToList().ForEach(data =>
                    {
                        var snapShot = data.CreateSnapShot();
                        var changedData = new OperationDataImage(snapShot.DataIndex,
                                                                    snapShot.OperationDataKey,
                                                                                snapShot.Data,
                                                                                snapShot.State,
                                                                                    snapShot.Name,
                                                                                    snapShot.GroupKeys);
                        changedTempolaryQueue.Enqueue(new OperationDataBeforeAfterImages(OperateType.ProgramSet, changedData, changedData));
                    });


                }

                this.OperationDataCountChanged?.Invoke();

                this.RaiseChanged(true);
            }

            return new AckNack();
        }

        /// <summary>
        /// change operation datas.
        /// </summary>
        internal AckNack ChangeOperationData(OperateType type, IEnumerable<OperationDataImage> changes)
        {
            // Only the first failure is kept and later ones are dropped, but every change is still
            // attempted.
            AckNack error = null;
            foreach (var change in changes)
            {
                // An unknown step index returns at once without RaiseChanged. Images from changes
                // already applied stay queued until the next call that drains the queue.
                if (!this.TryGetDataTable(change.DataIndex, out var table))
                {
                    return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.CHANGEPARAMETER_PARAMETER_NOT_FOUND));
                }
                if (table.TryGetValue(change.OperationDataKey, out var data))
                {
                    var ret = data.Change(type, change);

                    if (!ret.Success)
                    {
                        error = error ?? ret;
                    }
                }
                else
                {
                    // An unknown key only records the error, and the remaining changes continue.
                    error = error ?? new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.CHANGEPARAMETER_PARAMETER_NOT_FOUND));
                }
            }
            error = error ?? new AckNack();

            // RaiseChanged runs even after a failure, so the applied changes still reach the
            // addons, undo/redo and the engine. Example: of three changes whose second key is
            // missing, the first and third are applied and the not-found error is returned instead
            // of RaiseChanged's result.
            var ret1 = this.RaiseChanged();
            return error.Success ? ret1 : error;
        }

        /// <summary>
        /// Marks the listed items synchronized. An unknown step index returns an error at once,
        /// while an unknown key is skipped without error.
        /// </summary>
        internal AckNack NotifySynchronized(IEnumerable<(int index, string key)> datas)
        {
            foreach (var data in datas)
            {
                if (!this.TryGetDataTable(data.index, out var table))
                {
                    return new AckNack(new Error(AssemblyCode.Code, classCode, (byte)ErrorList.CHANGEPARAMETER_PARAMETER_NOT_FOUND));
                }
                if (table.TryGetValue(data.key, out var d))
                {
                    d.NotifySynchronized();
                }
            }
            return this.RaiseChanged();
        }

        internal AckNack NotifySynchronized()
        {
            foreach (var table in this.dataTableList)
            {
                foreach (var data in table.Values)
                {
                    data.NotifySynchronized();
                }
            }
            return this.RaiseChanged();
        }

        /// <summary>
        /// Resets every item to its default. It keeps the first failure and still raises the queued
        /// changes, as ChangeOperationData does.
        /// </summary>
        internal AckNack ChangeToDefault()
        {
            AckNack error = null;

            foreach (var table in dataTableList)
            {
                foreach (var data in table.Values)
                {
                    var ret = data.ChangeToDefault();

                    if (!ret.Success)
                    {
                        error = error ?? ret;
                    }
                }
            }
            error = error ?? new AckNack();

            var ret1 = this.RaiseChanged();
            return error.Success ? ret1 : error;
        }

        /// <summary>
        /// Only the upper bound is tested, so callers must pass a non-negative index; a negative
        /// one reaches the list indexer.
        /// </summary>
        bool TryGetDataTable(int dataIndex, out Dictionary<string, OperationData> dataTable)
        {
            dataTable = null;
            if (dataTableList.Count <= dataIndex)
            {
                return false;
            }
            var i = dataIndex;

            dataTable = dataTableList[i];
            return true;
        }


        /// <summary>
        /// Gives back the Data of a fresh snapshot, not the stored item. It returns false when the
        /// step or the key is missing.
        /// </summary>
        internal bool TryGetValue(int dataIndex, string key, out Data data)
        {
            data = null;
            if (!this.TryGetDataTable(dataIndex, out var table))
            {
                return false;
            }
            if (!table.TryGetValue(key, out var operationData))
            {
                return false;
            }

            data = operationData.CreateSnapShot().Data;
            return true;
        }

        /// <summary>
        /// Empties the list without going through RaiseChanged, so the addons, undo/redo and the
        /// engine get no images. The operation times are left as they were.
        /// </summary>
        internal void Clear()
        {
            this.dataTableList.Clear();
            this.OperationDataCountChanged?.Invoke();
        }

        /// <summary>
        /// Same lookup as TryGetValue, but it returns the snapshot's State.
        /// </summary>
        internal bool TryGetState(int dataIndex, string key, out State state)
        {
            state = null;
            if (!this.TryGetDataTable(dataIndex, out var table))
            {
                return false;
            }
            if (!table.TryGetValue(key, out var operationData))
            {
                return false;
            }

            state = operationData.CreateSnapShot().State;
            return true;
        }

        /// <summary>
        /// Compares the index only against the step count.
        /// </summary>
        public bool Contains(int dataIndex)
        {
            return this.dataTableList.Count > dataIndex;
        }

        public bool Contains(int dataIndex, string key)
        {
            if (!this.TryGetDataTable(dataIndex, out var table))
            {
                return false;
            }
            if (!table.TryGetValue(key, out var data))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the stored item itself, not a snapshot or clone, or null when the step or key is
        /// missing.
        /// </summary>
        public OperationData Get(int dataIndex, string dataKey)
        {
            if (!this.TryGetDataTable(dataIndex, out var table))
            {
                return null;
            }
            if (!table.TryGetValue(dataKey, out var retData))
            {
                return null;
            }
            return retData;
        }

        public AckNack Remove(int dataIndex)
        {
            var dataIndex1 = dataIndex;
            // Both bounds are checked here, unlike TryGetDataTable.
            if (this.dataTableList.Count <= dataIndex1 || 0 > dataIndex1)
            {
                return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.REMOVE_PARAMETER_NOT_FOUND));
            }
            this.dataTableList.RemoveAt(dataIndex1);
            // Steps after the removed one move down by one, so each is re-queued as a ProgramSet
            // image carrying its new index. Example: with five steps, removing index 1 re-queues
            // the steps now at 1, 2 and 3. The removed step's items are not queued.
            for (int i = dataIndex1; i < this.dataTableList.Count; i++)
            {
                foreach (var operationDataKV in this.dataTableList[i])
                {
                    var image = operationDataKV.Value.CreateSnapShot();
                    var changedData = new OperationDataImage(image.DataIndex,
                                                                image.OperationDataKey,
                                                                        image.Data,
                                                                            image.State,
                                                                                image.Name,
                                                                                    image.GroupKeys);
                    this.changedTempolaryQueue.Enqueue(new OperationDataBeforeAfterImages(OperateType.ProgramSet, changedData, changedData));
                }
            }
            this.OperationDataCountChanged?.Invoke();

            this.RaiseChanged();
            return new AckNack();
        }

        public AckNack RemoveRange(int minDataIndex, int maxDataIndex)
        {
            var minDataIndex1 = minDataIndex;
            var maxDataIndex1 = maxDataIndex;
            if (this.dataTableList.Count <= maxDataIndex1 ||
                    0 > minDataIndex1)
            {
                return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.REMOVE_PARAMETER_NOT_FOUND));
            }
            // The range is inclusive: min 2 and max 4 remove three steps. Min must not exceed max
            // + 1, or the count passed to RemoveRange is negative.
            this.dataTableList.RemoveRange(minDataIndex1, maxDataIndex1 - minDataIndex1 + 1);
            // Every step from minDataIndex onward now has a smaller index, so each one is
            // re-queued.
            for (int i = minDataIndex1; i < this.dataTableList.Count; i++)
            {
                foreach (var operationDataKV in this.dataTableList[i])
                {
                    var image = operationDataKV.Value.CreateSnapShot();
                    var changedData = new OperationDataImage(image.DataIndex,
                                                                image.OperationDataKey,
                                                                        image.Data,
                                                                            image.State,
                                                                                image.Name,
                                                                                    image.GroupKeys);
                    changedTempolaryQueue.Enqueue(new OperationDataBeforeAfterImages(OperateType.ProgramSet, changedData, changedData));
                }

            }
            this.OperationDataCountChanged?.Invoke();

            this.RaiseChanged();
            return new AckNack();
        }

        public AckNack CopyAndAddToEnd(int copyDataIndex, int dataCount, int pasteDataIndex)
        {
            // The limit counts the steps about to be added. With 127 steps, copying two is
            // refused.
            if ((dataTableList.Count() + dataCount) > MaxDataCount)
            {
                return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.MAX_DATA_COUNT_OVER));
            }

            var copyDataIndex1 = copyDataIndex;
            // Rejects a source range that runs past the last step. With 5 steps, copyDataIndex 3
            // and dataCount 3 would need index 5, so the call fails.
            if (this.dataTableList.Count <= copyDataIndex1 + dataCount - 1 ||
                    0 > copyDataIndex1)
            {
                return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.REMOVE_PARAMETER_NOT_FOUND));
            }
            if (this.dataTableList.Count + 1 < pasteDataIndex ||
                    0 > pasteDataIndex)
            {
                return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.REMOVE_PARAMETER_NOT_FOUND));
            }

            // The loop bounds come from the original indexes, so steps appended inside the loop
            // are not copied again. The copies always go to the end of the list.
            for (int j = copyDataIndex1; j <= copyDataIndex1 + dataCount - 1; j++)
            {
                var newTable = this.dataTableList[j].ToDictionary(di => di.Key, di =>
                  {
                      var cloneData = di.Value.Clone();
                      cloneData.Changed += Data_Changed;
                      cloneData.SetGetIndexFunc(() => this.dataTableList.FindIndex(table => table.ContainsValue(cloneData)));
                      //物理的なデータの差分と，成功しなければならい機械的ステートの情報が変更された情報を通知していることに注意
                      var image = cloneData.CreateSnapShot();

                      // Each clone's state is replaced before it joins the list, and the first
                      // flag is set from whether its data equals its Default.
                      cloneData.ChangeWithoutNotify(OperateType.GuiEdit, new OperationDataImage(image.DataIndex,
                                                                                                image.OperationDataKey,
                                                                                                    image.Data,
                                                                                                        new State(cloneData.Default.Same(image.Data), true, false, false),
                                                                                                            image.Name,
                                                                                                                    image.GroupKeys));
                      return cloneData;
                  }
                );
                this.dataTableList.Add(newTable);

                //追加したデータの数だけ、OperationDataUpdatedを実行する
                foreach (var operationDataKV in newTable)
                {
                    var image = operationDataKV.Value.CreateSnapShot();
                    var changedData = new OperationDataImage(image.DataIndex,
                                                                            image.OperationDataKey,
                                                                                    image.Data,
                                                                                        image.State,
                                                                                            image.Name,
                                                                                                    image.GroupKeys);
                    // The copies are queued as GuiEdit rather than ProgramSet, with before and
                    // after equal.
                    this.changedTempolaryQueue.Enqueue(new OperationDataBeforeAfterImages(OperateType.GuiEdit, changedData, changedData));
                }

            }
            this.OperationDataCountChanged?.Invoke();

            this.RaiseChanged();
            return new AckNack();
        }

        /// <summary>
        /// Returns clones of an inclusive range without adding them to the list. The clones are
        /// still wired to Data_Changed and to an index function that searches this list, so until
        /// one is added here its index lookup finds no step. The MaxDataCount test is applied as
        /// though the range were being added.
        /// </summary>
        public AckNack TryGetRange(int startIndex, int dataCount, out List<Dictionary<string, OperationData>> dataList)
        {
            dataList = null;
            if ((dataTableList.Count() + dataCount) > MaxDataCount)
            {
                return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.MAX_DATA_COUNT_OVER));
            }

            var startIndex1 = startIndex;
            if (this.dataTableList.Count <= startIndex1 + dataCount - 1 ||
                    0 > startIndex1)
            {
                return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.REMOVE_PARAMETER_NOT_FOUND));
            }

            List<Dictionary<string, OperationData>> retList = new List<Dictionary<string, OperationData>>();

            for (int j = startIndex1; j <= startIndex1 + dataCount - 1; j++)
            {
                var newTable = this.dataTableList[j].ToDictionary(di => di.Key, di =>
                {
                    var cloneData = di.Value.Clone();
                    cloneData.Changed += Data_Changed;
                    cloneData.SetGetIndexFunc(() => this.dataTableList.FindIndex(table => table.ContainsValue(cloneData)));
                    //物理的なデータの差分と，成功しなければならい機械的ステートの情報が変更された情報を通知していることに注意
                    var image = cloneData.CreateSnapShot();

                    cloneData.ChangeWithoutNotify(OperateType.GuiEdit, new OperationDataImage(image.DataIndex,
                                                                                                image.OperationDataKey,
                                                                                                    image.Data,
                                                                                                        new State(cloneData.Default.Same(image.Data), true, false, false),
                                                                                                            image.Name,
                                                                                                                    image.GroupKeys));
                    return cloneData;
                }
                );
                retList.Add(newTable);
            }

            dataList = retList;
            return new AckNack();
        }

        public AckNack AddCommands(IEnumerable<Dictionary<string, OperationData>> commandDataList)
        {
            // A null list is a successful no-op.
            if (commandDataList == null)
            {
                return new AckNack();
            }

            if ((dataTableList.Count() + commandDataList.Count()) > MaxDataCount)
            {
                return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.MAX_DATA_COUNT_OVER));
            }

            // The queue keeps the new steps in order, so they can be added in one AddRange and
            // queued afterwards.
            Queue<Dictionary<string, OperationData>> queue = new Queue<Dictionary<string, OperationData>>();
            foreach (var datas in commandDataList)
            {
                Dictionary<string, OperationData> newTable = new Dictionary<string, OperationData>();
                queue.Enqueue(newTable);
                foreach (var originData in datas.Values)
                {
                    var cloneData = originData.Clone();
                    cloneData.Changed += Data_Changed;
                    cloneData.SetGetIndexFunc(() => this.dataTableList.FindIndex(table => table.ContainsValue(cloneData)));
                    //物理的なデータの差分と，成功しなければならい機械的ステートの情報が変更された情報を通知していることに注意
                    var image = cloneData.CreateSnapShot();

                    cloneData.ChangeWithoutNotify(OperateType.GuiEdit, new OperationDataImage(image.DataIndex,
                                                                                                image.OperationDataKey,
                                                                                                    image.Data,
                                                                                                        new State(cloneData.Default.Same(image.Data), true, false, false),
                                                                                                            image.Name,
                                                                                                                    image.GroupKeys));
                    newTable.Add(cloneData.OperationDataKey, cloneData);


                }
            }
            // The steps are added before the snapshots below are taken, so each clone's index
            // lookup finds its step.
            this.dataTableList.AddRange(queue);

            //追加したデータの数だけ、OperationDataUpdatedを実行する
            foreach (var table in queue)
            {
                foreach (var operationData in table.Values)
                {

                    var image = operationData.CreateSnapShot();
                    var changedData = new OperationDataImage(image.DataIndex,
                                                                            image.OperationDataKey,
                                                                                    image.Data,
                                                                                        image.State,
                                                                                            image.Name,
                                                                                                    image.GroupKeys);
                    this.changedTempolaryQueue.Enqueue(new OperationDataBeforeAfterImages(OperateType.GuiEdit, changedData, changedData));
                }
            }

            this.OperationDataCountChanged?.Invoke();


            this.RaiseChanged();
            return new AckNack();
        }

        public AckNack InsertCommands(int insertDataIndex, IEnumerable<Dictionary<string, OperationData>> commandDataList)
        {
            // The limit is checked against the current length plus the added count.
            if ((dataTableList.Count() + commandDataList.Count()) > MaxDataCount)
            {
                return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.MAX_DATA_COUNT_OVER));
            }

            if (this.dataTableList.Count + 1 < insertDataIndex ||
                0 > insertDataIndex)
            {
                return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.REMOVE_PARAMETER_NOT_FOUND));
            }

            Queue<Dictionary<string, OperationData>> queue = new Queue<Dictionary<string, OperationData>>();
            foreach (var datas in commandDataList)
            {
                Dictionary<string, OperationData> newTable = new Dictionary<string, OperationData>();
                queue.Enqueue(newTable);
                foreach (var originData in datas.Values)
                {
                    var cloneData = originData.Clone();
                    cloneData.Changed += Data_Changed;
                    cloneData.SetGetIndexFunc(() => this.dataTableList.FindIndex(table => table.ContainsValue(cloneData)));
                    //物理的なデータの差分と，成功しなければならい機械的ステートの情報が変更された情報を通知していることに注意
                    var image = cloneData.CreateSnapShot();

                    cloneData.ChangeWithoutNotify(OperateType.GuiEdit, new OperationDataImage(image.DataIndex,
                                                                                                image.OperationDataKey,
                                                                                                    image.Data,
                                                                                                        new State(cloneData.Default.Same(image.Data), true, false, false),
                                                                                                            image.Name,
                                                                                                                    image.GroupKeys));
                    newTable.Add(cloneData.OperationDataKey, cloneData);


                }
            }
            // The inserted steps are queued below, and the steps after them are queued again
            // because their indexes have moved.
            this.dataTableList.InsertRange(insertDataIndex, queue);

            // Example: with four steps and two inserted at index 1, the new steps sit at 1 and 2,
            // and the old steps at 1 to 3 move to 3 to 5, which is where this loop starts.
            for (int i = insertDataIndex + queue.Count; i < this.dataTableList.Count; i++)
            {
                foreach (var operationDataKV in this.dataTableList[i])
                {
                    var image = operationDataKV.Value.CreateSnapShot();
                    var changedData = new OperationDataImage(image.DataIndex,
                                                                image.OperationDataKey,
                                                                        image.Data,
                                                                            image.State,
                                                                                image.Name,
                                                                                    image.GroupKeys);
                    // Shifted steps are queued first as ProgramSet and the inserted ones after
                    // them as GuiEdit, so the batch is not in list order.
                    this.changedTempolaryQueue.Enqueue(new OperationDataBeforeAfterImages(OperateType.ProgramSet, changedData, changedData));
                }
            }

            //追加したデータの数だけ、OperationDataUpdatedを実行する
            foreach (var table in queue)
            {
                foreach (var operationData in table.Values)
                {

                    var image = operationData.CreateSnapShot();
                    var changedData = new OperationDataImage(image.DataIndex,
                                                                            image.OperationDataKey,
                                                                                    image.Data,
                                                                                        image.State,
                                                                                            image.Name,
                                                                                                    image.GroupKeys);
                    this.changedTempolaryQueue.Enqueue(new OperationDataBeforeAfterImages(OperateType.GuiEdit, changedData, changedData));
                }
            }

            this.OperationDataCountChanged?.Invoke();

            this.RaiseChanged();
            return new AckNack();
        }

        /// <summary>
        /// Yields the live items lazily. Changing the list's structure while the caller is
        /// enumerating makes List's enumerator throw.
        /// </summary>
        public IEnumerable<OperationData> Enumerate()
        {
            foreach (var table in dataTableList)
            {
                foreach (var data in table.Values)
                {
                    yield return data;
                }
            }
        }

        /// <summary>
        /// Returns false with null snapShots when the step is missing. Missing keys are skipped:
        /// for keys a and b with only a present, snapShots holds one image and the result is false.
        /// </summary>
        internal bool TrySnapShot(int dataIndex, string[] keys, out IEnumerable<OperationDataImage> snapShots)
        {
            bool? retParam = null;
            snapShots = null;
            var retDatas = new List<OperationDataImage>();

            if (!this.TryGetDataTable(dataIndex, out var table))
            {
                return false;
            }
            foreach (var key in keys)
            {
                if (!table.TryGetValue(key, out var data))
                {
                    retParam = retParam ?? false;
                    continue;
                }
                var snap = data.CreateSnapShot();
                retDatas.Add(snap);
            }

            snapShots = retDatas;

            return retParam ?? true;
        }

        /// <summary>
        /// Lazy, so snapshots are taken as the caller enumerates and reflect the list at that
        /// moment.
        /// </summary>
        internal IEnumerable<OperationDataImage> SnapShotAll()
        {
            foreach (var table in this.dataTableList)
            {
                foreach (var data in table.Values)
                {
                    //物理データとして差分検出は，Data側でしている
                    //計算に必要な差分パラメータの通知は，OperationDataでしている
                    //↑↑↑ここを使用している

                    var image = data.CreateSnapShot();
                    yield return image;
                }
            }
        }

        /// <summary>
        /// Attached to every item this table adds. It only queues the images; nothing is sent on
        /// until RaiseChanged runs.
        /// </summary>
        void Data_Changed(OperateType type, OperationDataImage before, OperationDataImage after) =>
            this.changedTempolaryQueue.Enqueue(new OperationDataBeforeAfterImages(type, before, after));

        /// <summary>
        /// Drains the queue in three stages, in this order: addons, undo/redo, engine. The addons
        /// receive the live queue, not a copy. When an addon fails, the queue is emptied and the
        /// failure returned at once, so neither undo/redo nor the engine hears of that batch.
        /// </summary>
        AckNack RaiseChanged(bool isNotifyOpdrationDataChangedToUndoRedo = true)
        {
            if (changedTempolaryQueue.Count > 0)
            {
                //アドオン機能に変更コマンドを通知
                var retAdd = this.ReflectAddon(this.changedTempolaryQueue);
                if (!retAdd.Success)
                {
                    this.changedTempolaryQueue.Clear();
                    return retAdd;
                }
            }
            // Undo/redo is told even when the queue was empty.
            if (isNotifyOpdrationDataChangedToUndoRedo)
            {
                // Undo/redo receives the whole table as a clone after the addons, so it records
                // the values they set.
                this.OperationDataChanged?.Invoke(this.DataTable);
            }
            if (changedTempolaryQueue.Count > 0)
            {
                //さらにエンジンに変更コマンドを通知
                var ret = this.OperationDataUpdated?.Invoke(this.changedTempolaryQueue.ToArray()) ?? new AckNack();
                // ToArray copied the images first, so clearing here cannot affect the engine's
                // array. The queue is cleared whatever the engine answers, so a failed batch is
                // not sent again.
                this.changedTempolaryQueue.Clear();
                if (!ret.Success)
                {
                    return ret;
                }
            }

            return new AckNack();
        }

        /// <param name="images">すべての差分が同時に反映されている必要がある</param>
        AckNack ReflectAddon(IEnumerable<OperationDataBeforeAfterImages> images)
        {
            // Each addon gets the same images and this table. The first failure is returned, and
            // later addons are not called.
            foreach (var addon in this.addons)
            {
                var ack = addon.BeforeChanged(images, this);
                if (!ack.Success)
                {
                    return ack;
                }
            }
            return new AckNack();
        }

        /// <summary>
        /// Feeds every item to the addons as a ProgramSet image without touching the queue,
        /// undo/redo or the engine. The index and group keys come from the live item; the data,
        /// state and name come from its snapshot.
        /// </summary>
        internal AckNack ReflectAddonToAllOperationData()
        {
            var images = new List<OperationDataBeforeAfterImages>();
            foreach (var table in this.dataTableList)
            {
                foreach (var data in table.Values)
                {
                    var image = data.CreateSnapShot();
                    var changedData = new OperationDataImage(data.Index,
                                                                data.OperationDataKey,
                                                                    image.Data,
                                                                        image.State,
                                                                            image.Name,
                                                                                data.GroupKeys);
                    images.Add(new OperationDataBeforeAfterImages(OperateType.ProgramSet, changedData, changedData));
                }
            }

            return this.ReflectAddon(images);
        }

        /// <summary>
        /// Adds the given instances themselves, not clones, as one new step queued as ProgramSet.
        /// An empty input is a successful no-op.
        /// </summary>
        internal AckNack AddCommand(IEnumerable<OperationData> commandData)
        {
            var ret = new AckNack();
            if (commandData.Count() <= 0)
            {
                return ret;
            }

            // Only one step is added, so the limit test adds 1 to the current count.
            if ((1 + dataTableList.Count()) > MaxDataCount)
            {
                return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.MAX_DATA_COUNT_OVER));
            }

            // ToDictionary throws on a duplicate OperationDataKey before anything is added to the
            // list.
            var newTable = commandData.ToDictionary(d => d.OperationDataKey, d =>
            {
                d.SetGetIndexFunc(() => dataTableList.FindIndex(table => table.ContainsValue(d)));
                d.Changed += Data_Changed;
                return d;
            });
            this.dataTableList.Add(newTable);

            //追加したデータの数だけ、OperationDataUpdatedを実行する
            foreach (var data in newTable.Values)
            {
                var image = data.CreateSnapShot();
                var changedData = new OperationDataImage(image.DataIndex,
                                                            image.OperationDataKey,
                                                                image.Data,
                                                                    image.State,
                                                                        image.Name,
                                                                            image.GroupKeys);
                changedTempolaryQueue.Enqueue(new OperationDataBeforeAfterImages(OperateType.ProgramSet, changedData, changedData));
            }

            this.OperationDataCountChanged?.Invoke();

            this.RaiseChanged();

            return ret;
        }


        /// <summary>
        /// Inserts the given instances as one step. The index is not range-checked here, so it must
        /// lie between 0 and the step count for List.Insert.
        /// </summary>
        internal AckNack InsertDatas(int insertIndex, IEnumerable<OperationData> operationDatas)
        {
            var ret = new AckNack();
            if (operationDatas.Count() <= 0)
            {
                return ret;
            }

            if ((1 + dataTableList.Count()) > MaxDataCount)
            {
                return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.MAX_DATA_COUNT_OVER));
            }

            var newTable = operationDatas.ToDictionary(d => d.OperationDataKey, d =>
            {
                d.SetGetIndexFunc(() => dataTableList.FindIndex(table => table.ContainsValue(d)));
                d.Changed += Data_Changed;
                return d;
            });

            var insertIndex1 = insertIndex;
            this.dataTableList.Insert(insertIndex1, newTable);

            // The loop starts at the new step itself, so the inserted items and every shifted step
            // are all queued as ProgramSet.
            for (int i = insertIndex1; i < this.dataTableList.Count; i++)
            {
                foreach (var operationDataKV in this.dataTableList[i])
                {
                    var image = operationDataKV.Value.CreateSnapShot();
                    var changedData = new OperationDataImage(image.DataIndex,
                                                                image.OperationDataKey,
                                                                        image.Data,
                                                                            image.State,
                                                                                image.Name,
                                                                                    image.GroupKeys);
                    changedTempolaryQueue.Enqueue(new OperationDataBeforeAfterImages(OperateType.ProgramSet, changedData, changedData));
                }

            }

            this.OperationDataCountChanged?.Invoke();

            this.RaiseChanged();

            return ret;
        }

        /// <summary>
        /// Moves one step so that it ends up at destinationIndex. Example with A B C D E: moving 3
        /// to 1 gives A D B C E, and moving 1 to 3 gives A C D B E.
        /// </summary>
        internal void MoveDatas(int targetIndex, int destinationIndex)
        {
            if (targetIndex == destinationIndex)
            {
                return;
            }

            var targetIndex1 = targetIndex;
            var destinationIndex1 = destinationIndex;
            // Indexes that fail these tests return without an error or any notification.
            if (targetIndex1 < 0 || destinationIndex1 >= this.dataTableList.Count)
            {
                return;
            }
            // The moved step is placed just after its future left neighbour. Moving up, that
            // neighbour is the step at destinationIndex - 1. Moving down, it is the step at
            // destinationIndex, which shifts left once the target is removed.
            int realDestinationIndex = targetIndex > destinationIndex ? destinationIndex1 - 1 : destinationIndex1;
            // For destination 0 there is no left neighbour and the step goes to the front. This
            // test also keeps the index from being -1 when moving up to 0.
            var destinationLeftData = destinationIndex1 <= 0 ? null : this.dataTableList[realDestinationIndex];

            var data = this.dataTableList[targetIndex1];

            this.dataTableList.RemoveAt(targetIndex1);
            // The neighbour is looked up again after RemoveAt because its position may have
            // dropped by one.
            var insertIndex = destinationLeftData is null ? 0 : this.dataTableList.IndexOf(destinationLeftData) + 1;
            this.dataTableList.Insert(insertIndex, data);

            // Every step from the lower of the two positions onward may have a new index, so all
            // of them are re-queued.
            var mixIndex = Math.Min(insertIndex, targetIndex1);
            for (int i = mixIndex; i < this.dataTableList.Count; i++)
            {
                foreach (var operationDataKV in this.dataTableList[i])
                {
                    var image = operationDataKV.Value.CreateSnapShot();
                    var changedData = new OperationDataImage(image.DataIndex,
                                                                image.OperationDataKey,
                                                                        image.Data,
                                                                            image.State,
                                                                                image.Name,
                                                                                    image.GroupKeys);
                    changedTempolaryQueue.Enqueue(new OperationDataBeforeAfterImages(OperateType.ProgramSet, changedData, changedData));
                }
            }

            this.OperationDataCountChanged?.Invoke();
            this.RaiseChanged();
        }

        /// <summary>
        /// Builds a new list of clones on every read. Each clone's index function searches this
        /// copied list, not the live one. The clones are not attached to Data_Changed, so editing
        /// them queues nothing here.
        /// </summary>
        internal IEnumerable<Dictionary<string, OperationData>> DataTable
        {
            get
            {
                List<Dictionary<string, OperationData>> retData = new List<Dictionary<string, OperationData>>();

                foreach (var sourceTable in this.dataTableList)
                {
                    Dictionary<string, OperationData> newTable = new Dictionary<string, OperationData>();
                    foreach (var data in sourceTable)
                    {
                        var cloneData = data.Value.Clone();
                        cloneData.SetGetIndexFunc(() => retData.FindIndex(table => table.ContainsValue(cloneData)));

                        newTable.Add(data.Key, cloneData);
                    }
                    retData.Add(newTable);
                }
                return retData;

            }
        }

        /// <summary>
        /// Stores its own copy of the given dictionary, so later changes made by the caller to
        /// theirs do not show here.
        /// </summary>
        public void SetOperationTime(IDictionary<int, Decimal> operationTimeDic, Decimal totalTime)
        {
            this.operationTimeDic = operationTimeDic.ToDictionary(n => n.Key, n => n.Value);
            this.totalOperationTime = totalTime;
            this.OperationTimeChanged?.Invoke();
        }

        /// <summary>
        /// -1 marks an index with no recorded time.
        /// </summary>
        public Decimal GetOperationTime(int index)
        {
            if (!operationTimeDic.ContainsKey(index))
            {
                return Decimal.MinusOne;
            }
            return this.operationTimeDic[index];
        }

        /// <summary>
        /// Returns a copy, so callers cannot alter the stored times.
        /// </summary>
        public IDictionary<int, decimal> GetOperationTimes()
        {
            return new Dictionary<int, Decimal>(this.operationTimeDic);
        }

        public Decimal GetTotalOperationTime()
        {
            return this.totalOperationTime;
        }

        /// <summary>
        /// Marks every current step as unknown. With three steps, the map becomes 0, 1 and 2 each
        /// set to -1, and the total becomes -1 too.
        /// </summary>
        public void ResetOperationTime()
        {
            operationTimeDic.Clear();
            for (int i = 0; i < DataTableCount; i++)
            {
                operationTimeDic.Add(i, decimal.MinusOne);
            }

            this.totalOperationTime = Decimal.MinusOne;
            this.OperationTimeChanged?.Invoke();
        }

        #endregion

        #region Error

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.OperationSequenceTable;

        /// <summary>
        /// Upper bound on the number of steps. The add, insert and copy methods test it, and so
        /// does TryGetRange.
        /// </summary>
        internal const int MaxDataCount = 128;
        /// <summary>
        /// Members are numbered from 0 in declaration order and cast to byte as the error code, so
        /// reordering them changes the codes reported.
        /// </summary>
        private enum ErrorList
        {
            CHANGEPARAMETER_PARAMETER_NOT_FOUND,
            ADD_KEY_ALREADY_EXIST,
            REMOVE_PARAMETER_NOT_FOUND,
            NOTIFY_SYNCRONIZE_PARAMETER_NOT_FOUND,
            COPY_DATA_NOT_FOUND,
            PASTE_DATA_NOT_FOUND,
            MAX_DATA_COUNT_OVER,
        }

        #endregion

    }
}
