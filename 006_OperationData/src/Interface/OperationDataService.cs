using OperationData.Domain;
using OperationData.Infrastracture;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OperationData.Interface
{
    /// <summary>
    /// The front of the operation-data tables: creates the definitions table and the current
    /// program's step sequence with its undo/redo table, lends the definitions to the table
    /// operators, runs the step edits and reports changed steps and undo/redo availability to the
    /// adapters and observers.
    /// </summary>
    public class OperationDataService
    {
        static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        static readonly ClassCode classCode = ClassCode.OperationDataService;

        readonly List<IOperationDataAddon> addons = new List<IOperationDataAddon>();
        readonly UndoRedoTable undoRedoTable;
        readonly List<Action<IEnumerable<(int dataIndex, string key)>>> changedObservers = new List<Action<IEnumerable<(int dataIndex, string key)>>>();
        readonly List<Func<AckNack>> countChangedObservers = new List<Func<AckNack>>();

        public OperationDataService(IOperationDataAdapter operationDataAdapter, IUndoRedoAdapter undoRedoAdapter)
        {
            this.Table = new OperationDataTable(this.addons);
            this.Sequence = new OperationSequenceTable(this.addons);
            this.undoRedoTable = new UndoRedoTable(this.Sequence);

            this.Sequence.OperationDataUpdated += images =>
            {
                var changed = images.Select(i => (i.After.DataIndex, i.After.OperationDataKey)).Distinct().ToArray();
                operationDataAdapter.NotifyChanged(changed);
                this.changedObservers.ForEach(observer => observer(changed));
                return new AckNack();
            };
            this.Sequence.OperationDataCountChanged += () => this.countChangedObservers.ForEach(observer => observer());
            this.undoRedoTable.ConditionChanged += () => undoRedoAdapter.ChangeCondition(this.undoRedoTable.CanUndo, this.undoRedoTable.CanRedo);
        }

        /// <summary>
        /// The definitions: one entry per data key, at its default.
        /// </summary>
        public OperationDataTable Table { get; }

        public OperationDataResourceObject ResourceObject { get; } = new OperationDataResourceObject();

        /// <summary>
        /// The current program's steps.
        /// </summary>
        public OperationSequenceTable Sequence { get; }

        public int StepCount => this.Sequence.DataTableCount;

        public void SetTable(IOperationDataTableOperator tableOperator)
        {
            tableOperator.SetTable(this.Table, this.ResourceObject, this.addons);
        }

        public void ObserveOperationDataChanged(Action<IEnumerable<(int dataIndex, string key)>> observer) => this.changedObservers.Add(observer);

        public void ObserveOperationDataCountChanged(Func<AckNack> observer) => this.countChangedObservers.Add(observer);

        /// <summary>
        /// The current program's values, one per step and key.
        /// </summary>
        public IEnumerable<OperationParameterData> GetCurrentOperationData()
            => this.Sequence.SnapShotAll().Select(i => new OperationParameterData(i.DataIndex, i.OperationDataKey, i.Data.ToByteArray())).ToList();

        /// <summary>
        /// Loads a program's values as its steps (grouped by index), built from the definitions.
        /// A load is not an undo step.
        /// </summary>
        public AckNack SetData(int programNumber, IEnumerable<OperationParameterData> datas)
        {
            var steps = datas.GroupBy(d => d.Index).OrderBy(step => step.Key)
                .Select(step => step.Select(d => this.CreateData(d.Key, new Data(d.Data))).ToList()).ToList();
            return this.Sequence.SetOperationData(programNumber, steps);
        }

        Domain.OperationData CreateData(string key, Data value)
        {
            var definition = this.Table.Get(key);
            var data = definition.Clone();
            var image = data.CreateSnapShot();
            data.ChangeWithoutNotify(OperateType.ProgramSet, new OperationDataImage(-1, key, value, new State(value.Same(definition.Default), false, false, false), image.Name, image.GroupKeys));
            return data;
        }

        /// <summary>
        /// Sets new values in one step as an edit: the addons run on the batch and it becomes one
        /// undo step. An unknown step or key is left to the sequence, which reports it.
        /// </summary>
        public AckNack ChangeOperationData(int dataIndex, IDictionary<string, Data> values)
        {
            var images = new List<OperationDataImage>();
            foreach (var value in values)
            {
                var data = this.Sequence.Get(dataIndex, value.Key);
                if (data == null)
                {
                    images.Add(new OperationDataImage(dataIndex, value.Key, value.Value, null, null, null));
                    continue;
                }

                var now = data.CreateSnapShot();
                var state = new State(value.Value.Same(data.Default), true, false, now.State.IsUnusable);
                images.Add(new OperationDataImage(dataIndex, value.Key, value.Value, state, now.Name, now.GroupKeys));
            }

            return this.Sequence.ChangeOperationData(OperateType.GuiEdit, images);
        }

        /// <summary>
        /// Adds a step at the end, every key at its default.
        /// </summary>
        public AckNack AddStep() => this.Sequence.AddCommand(this.Table.Enumerate());

        public AckNack InsertStep(int dataIndex) => this.Sequence.InsertDatas(dataIndex, this.Table.Enumerate());

        public AckNack CopySteps(int dataIndex, int dataCount) => this.Sequence.CopyAndAddToEnd(dataIndex, dataCount, this.StepCount);

        public void MoveStep(int dataIndex, int destinationIndex) => this.Sequence.MoveDatas(dataIndex, destinationIndex);

        public AckNack Undo() => this.undoRedoTable.Undo();

        public AckNack Redo() => this.undoRedoTable.Redo();

        public AckNack ChangeToDefault() => this.Sequence.ChangeToDefault();

        public AckNack NotifySynchronized() => this.Sequence.NotifySynchronized();

        public AckNack NotifySynchronized(IEnumerable<(int index, string key)> datas) => this.Sequence.NotifySynchronized(datas);

        public bool TryGetValue(int dataIndex, string key, out Data data) => this.Sequence.TryGetValue(dataIndex, key, out data);

        public bool TryGetState(int dataIndex, string key, out State state) => this.Sequence.TryGetState(dataIndex, key, out state);
    }
}
