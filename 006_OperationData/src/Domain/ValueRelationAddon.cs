/*
 * Sets a target operation data item to a fixed preset when a GUI edit leaves a source item at one
 * of several condition values. BeforeChanged keeps only GuiEdit images and finds the source key.
 * It compares the source's after data with each condition value. Unless the same batch already
 * edits the target, it snapshots the target at the source's data index and calls Change with a new
 * image built from TargetValue and the old name, group keys and unusability. A failed snapshot
 * returns an AckNack carrying an Error; every other path returns a plain AckNack.
 */
using OperationData.Domain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OperationData.Domain
{
    class ValueRelationAddon : IOperationDataAddon
    {
        static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        static readonly ClassCode classCode = ClassCode.ValueRelationAddon;
        enum ErrorList
        {
            BEFORECHANGED_SNAPSHOT_FAIL
        };

        /// <summary>
        /// The list passed to the constructor is kept as given, not copied.
        /// </summary>
        readonly List<byte[]> conditionValues;
        public string SourceOperationDataKey { get; }
        public string TargetOperationDataKey { get; }
        public byte[] TargetValue { get; }
        public IEnumerable<byte[]> ConditionValues { get { return conditionValues; } }

        public ValueRelationAddon(string sourceOperationDataKey, string targetOperationDataKey, List<byte[]> conditionValues, byte[] targetValue)
        {
            SourceOperationDataKey = sourceOperationDataKey;
            TargetOperationDataKey = targetOperationDataKey;
            this.conditionValues = conditionValues;
            TargetValue = targetValue;
        }

        public AckNack BeforeChanged(IEnumerable<OperationDataBeforeAfterImages> images, OperationSequenceTable table)
        {
            var guiCangeImages = images.Where(im => im.OperateType == OperateType.GuiEdit);
            // Only the first GuiEdit image whose before key matches the source is used; later
            // matches in the batch are ignored.
            var sourceImages = guiCangeImages.FirstOrDefault(s => s.Before.OperationDataKey.Equals(SourceOperationDataKey));

            if (sourceImages != null)
            {
                Data afterData = sourceImages.After.Data;
                if (conditionValues.Any(v => new Data(v).Same(afterData)))
                { 
                    OperateType op = sourceImages.OperateType;
                    // The target is left alone when the same GuiEdit batch already holds an image
                    // for it, so a direct edit of the target is not overwritten by the preset.
                    if (guiCangeImages.FirstOrDefault(s => s.Before.OperationDataKey.Equals(TargetOperationDataKey)) == null)
                    {
                        if (!table.TrySnapShot(sourceImages.After.DataIndex, new string[] { TargetOperationDataKey }, out IEnumerable<OperationDataImage> snap)) { return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.BEFORECHANGED_SNAPSHOT_FAIL, null)); }
                        OperationDataImage targetOldSnap = snap.First();
                        int index = targetOldSnap.DataIndex;
                        State oldState = targetOldSnap.State;
                        Name name = targetOldSnap.Name;
                        IEnumerable<string> keys = targetOldSnap.GroupKeys;

                        Data newData = new Data(TargetValue);
                        // The first flag is true when the preset equals the default; unusability
                        // is carried over from the old state.
                        State newState = new State(newData.Same(table.Get(index, TargetOperationDataKey).Default), true, false, oldState.IsUnusable);

                        // The operate type passed on is the source image's, which the filter above
                        // makes GuiEdit.
                        table.Get(index, TargetOperationDataKey).Change(op, new OperationDataImage(index, TargetOperationDataKey, new Data(TargetValue), newState, name, keys));
                    }
                }
            }
            
            return new AckNack();
        }
    }
}
