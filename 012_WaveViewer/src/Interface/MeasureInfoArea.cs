/*
 * Supplies the info strip with the current measure readings, read through the view model each time
 * the lines are enumerated.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace WaveViewer.Interface
{
    /// <summary>
    /// The readings of the measures that are shown.
    /// </summary>
    internal class MeasureInfoArea : InfoTextArea
    {
        private MeasureInfoAreaViewModel vm;

        /// <summary>
        /// Yields zero, one or two lines, with time before value, and skips each one while its
        /// visibility flag is off; SetViewModel must run first.
        /// </summary>
        protected override IEnumerable<Tuple<string, Color>> Texts
        {
            get
            {
                if (vm.TimeVisible)
                {
                    yield return Tuple.Create(vm.TimeText, vm.TimeColor);
                }
                if (vm.ValueVisible)
                {
                    yield return Tuple.Create(vm.ValueText, vm.ValueColor);
                }
            }
        }

        internal void SetViewModel(MeasureInfoAreaViewModel vm) => this.vm = vm;

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.MeasureInfoArea;
    }
}
