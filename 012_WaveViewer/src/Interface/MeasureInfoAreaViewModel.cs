/*
 * Passes the measure model's time and value texts, their colours and their visibility flags
 * straight to the measure info strip without conversion. Each value is read live, so every get
 * reflects the model's current state.
 */
using System.Drawing;
using WaveViewer.Domain;

namespace WaveViewer.Interface
{
    internal class MeasureInfoAreaViewModel
    {
        private readonly MeasureModel model;

        public MeasureInfoAreaViewModel(MeasureModel model)
        {
            this.model = model;
        }

        public bool TimeVisible => model.TimeVisible;
        public string TimeText => model.TimeText;
        public Color TimeColor => model.TimeColor;
        public bool ValueVisible => model.ValueVisible;
        public string ValueText => model.ValueText;
        public Color ValueColor => model.ValueColor;

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.MeasureInfoAreaViewModel;
    }
}
