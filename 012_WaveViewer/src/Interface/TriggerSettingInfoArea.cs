/*
 * Feeds the info strip an edge icon and two coloured lines: the trigger text in the trigger
 * colour, then the time scale text in the text colour. All of these are read from the view model
 * on each access.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace WaveViewer.Interface
{
    /// <summary>
    /// The trigger settings (edge icon, channel, edge, level, position) and the time per division.
    /// </summary>
    internal class TriggerSettingInfoArea : InfoTextArea
    {
        private TriggerSettingInfoAreaViewModel vm;

        protected override Icon Icon => vm.TriggerEdgeIcon;
        protected override IEnumerable<Tuple<string, Color>> Texts => new[]
        {
            Tuple.Create(vm.TriggerText, vm.TriggerColor),
            Tuple.Create(vm.TimeScaleText, vm.TextColor),
        };

        /// <summary>
        /// Must be set before Icon or Texts is read.
        /// </summary>
        internal void SetViewModel(TriggerSettingInfoAreaViewModel vm) => this.vm = vm;

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.TriggerSettingInfoArea;
    }
}
