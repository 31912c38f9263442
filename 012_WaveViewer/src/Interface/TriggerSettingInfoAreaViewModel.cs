/*
 * Exposes the information model's trigger edge icon, trigger text and colour, time scale text and
 * general text colour to the trigger setting info strip. Each value is read live from the model on
 * every access, without conversion.
 */
using System.Drawing;
using WaveViewer.Domain;

namespace WaveViewer.Interface
{
    internal class TriggerSettingInfoAreaViewModel
    {
        private readonly InformationModel model;

        public TriggerSettingInfoAreaViewModel(InformationModel model)
        {
            this.model = model;
        }

        public Icon TriggerEdgeIcon => model.TriggerEdgeIcon;
        public string TriggerText => model.TriggerText;
        public Color TriggerColor => model.TriggerColor;
        public string TimeScaleText => model.TimeScaleText;
        public Color TextColor => model.TextColor;

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.TriggerSettingInfoAreaViewModel;
    }
}
