using System;
using System.Collections.Generic;
using System.Drawing;

namespace WaveViewer.Interface
{
    /// <summary>
    /// Trigger time shown beside the status text in the top info strip, while it is visible.
    /// </summary>
    internal class TriggerTimeArea : InfoTextArea
    {
        private TriggerTimeAreaViewModel vm;

        protected override IEnumerable<Tuple<string, Color>> Texts
        {
            get
            {
                if (vm.Visible)
                {
                    yield return Tuple.Create(vm.Text, vm.TextColor);
                }
            }
        }

        internal void SetViewModel(TriggerTimeAreaViewModel vm) => this.vm = vm;

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.TriggerTimeArea;
    }
}
