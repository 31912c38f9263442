using Parameter.Domain;
using Parameter.Infrastracture;
using System.Collections.Generic;
using System.Linq;

namespace Parameter.Interface
{
    /// <summary>
    /// The front of the parameter table: creates the table with its undo/redo table, lends them to
    /// the table operators, runs the edits and reports changed keys and undo/redo availability to
    /// the adapters.
    /// </summary>
    public class BinaryParameterService
    {
        static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        static readonly ClassCode classCode = ClassCode.BinaryParameterService;

        readonly List<IParameterAddon> addons = new List<IParameterAddon>();
        readonly UndoRedoTable undoRedoTable;

        public BinaryParameterService(IParameterAdapter parameterAdapter, IUndoRedoAdapter undoRedoAdapter)
        {
            this.Table = new ParameterTable(this.addons);
            this.undoRedoTable = new UndoRedoTable(this.Table);

            this.Table.ParameterUpdated += images =>
            {
                parameterAdapter.NotifyChanged(images.Select(i => i.After.ParameterKey).Distinct().ToArray());
                return new AckNack();
            };
            this.undoRedoTable.ConditionChanged += () => undoRedoAdapter.ChangeCondition(this.undoRedoTable.CanUndo, this.undoRedoTable.CanRedo);
        }

        public ParameterTable Table { get; }

        public ParameterResourceObject ResourceObject { get; } = new ParameterResourceObject();

        public void SetTable(IParameterTableOperator tableOperator)
        {
            tableOperator.SetTable(this.Table, this.ResourceObject, this.addons);
        }

        /// <summary>
        /// Sets new values as an edit: the addons run on the batch and it becomes one undo step.
        /// An unknown key is left to the table, which reports it and applies the rest.
        /// </summary>
        public AckNack ChangeParameter(IDictionary<string, Data> values)
        {
            var images = new List<ParameterImage>();
            foreach (var value in values)
            {
                var parameter = this.Table.Get(value.Key);
                if (parameter == null)
                {
                    images.Add(new ParameterImage(value.Key, value.Value, null, null, null));
                    continue;
                }

                var now = parameter.CreateSnapShot();
                var state = new State(value.Value.Same(parameter.Default), true, false, now.State.IsUnusable);
                images.Add(new ParameterImage(value.Key, value.Value, state, now.Name, now.GroupKeys));
            }

            return this.Table.ChangeParameter(OperateType.GuiEdit, images);
        }

        public AckNack Undo() => this.undoRedoTable.Undo();

        public AckNack Redo() => this.undoRedoTable.Redo();

        public AckNack ChangeToDefault() => this.Table.ChangeToDefault();

        public AckNack ChangeToDefault(IEnumerable<string> keys) => this.Table.ChangeToDefault(keys);

        public AckNack NotifySynchronized() => this.Table.NotifySynchronized();

        public AckNack NotifySynchronized(IEnumerable<string> keys) => this.Table.NotifySynchronized(keys);

        public bool TryGetValue(string key, out Data data) => this.Table.TryGetValue(key, out data);

        public bool TryGetState(string key, out State state) => this.Table.TryGetState(key, out state);
    }
}
