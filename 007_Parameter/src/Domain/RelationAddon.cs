/*
 * When a GUI edit changes a source parameter, this addon also sets a target parameter to a fixed
 * value in the same change, unless the target is itself being edited. BeforeChanged gets the batch
 * of before/after images and the ParameterTable. It takes a snapshot of the target to keep its
 * name and group keys, and then pushes a new image through the target's Change.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Parameter.Domain
{
    internal class RelationAddon : IParameterAddon
    {
        static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        static readonly ClassCode classCode = ClassCode.RelationAddon;

        enum ErrorList
        {
            BEFORECHANGED_SNAPSHOT_FAIL = 0,
        }

        public string SourceParameterKey { get; }
        public string TargetParameterKey { get; }
        public byte[] TargetValue { get; }

        public RelationAddon(string sourceParameterKey, string targetParameterKey, byte[] targetValue)
        {
            this.SourceParameterKey = sourceParameterKey;
            this.TargetParameterKey = targetParameterKey;
            this.TargetValue = targetValue;
        }
        
        public AckNack BeforeChanged(IEnumerable<ParameterBeforeAfterImages> images, ParameterTable table)
        {
            // Only GuiEdit images count, so program sets never trigger the relation.
            IEnumerable<ParameterBeforeAfterImages> editedImages = images.Where(im => im.OperateType == OperateType.GuiEdit);
            
            // f[^ÍïÉrÉbÉgÅBEditìÆçÏÉJÉnîªíË
            if (editedImages.FirstOrDefault(s => s.Before.ParameterKey.Equals(this.SourceParameterKey)) != null)
            {
                // Every image in the filtered set is GuiEdit, so this value is always GuiEdit.
                OperateType operateType = editedImages.First().OperateType;

                // If the target is in the edited batch, the user's own value for it stands and
                // nothing is forced.
                if (editedImages.Any(s => s.Before.ParameterKey.Equals(this.TargetParameterKey)) == false)
                {
                    IEnumerable<ParameterImage> snapshots;

                    // A failed snapshot ends the method with a failure that carries error code 0
                    // and this class's codes.
                    if (table.TrySnapShot(new string[] { this.TargetParameterKey }, out snapshots) == false)
                    {
                        return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.BEFORECHANGED_SNAPSHOT_FAIL));
                    }

                    var snapshot = snapshots.First();

                    State beforeState = snapshot.State;

                    var tempName = snapshot.Name;
                    var tempGroupKeys = snapshot.GroupKeys;

                    Data targetData = new Data(this.TargetValue);

                    // The first flag is true when TargetValue equals the target's default. The
                    // second is set, and the third and fourth are cleared.
                    State state = new State(targetData.Same(table.Get(TargetParameterKey).Default), true, false, false);

                    // The new image reuses the snapshot's name and group keys and replaces only
                    // the data and the state.
                    table.Get(TargetParameterKey).Change(operateType, new ParameterImage(this.TargetParameterKey, new Data(TargetValue), state, tempName, tempGroupKeys));
                }
            }

            // Reached on success, and also when the source was not edited.
            return new AckNack();
        }
    }
}
