/*
 * Presents the trigger and time-scale state as the texts and colours of the bottom strip. Each
 * property reads the trigger, the time scale or the palette on every access, so nothing is cached
 * and the strip shows current values whenever it redraws.
 */
using System.Drawing;

namespace WaveViewer.Domain
{
    /// <summary>
    /// The trigger settings and the time per division, as the bottom info strip shows them.
    /// </summary>
    internal class InformationModel
    {
        private readonly TriggerModel trigger;
        private readonly TimeScale timeScale;
        private readonly ColorPalette palette;

        public InformationModel(TriggerModel trigger, TimeScale timeScale, ColorPalette palette)
        {
            this.trigger = trigger;
            this.timeScale = timeScale;
            this.palette = palette;
        }

        public Color TextColor => palette.InfoTextColor;
        public Color TriggerColor => trigger.TriggerChannelColor;
        public Icon TriggerEdgeIcon => trigger.EdgeIcon;
        /// <summary>
        /// Empty until a trigger channel is set, because every other part reads that channel. The
        /// position part is built from the position cursor's divs by the time scale.
        /// </summary>
        public string TriggerText => trigger.Channel == null ? "" :
            $"{trigger.Channel.ChannelName} {trigger.EdgeName} {trigger.Channel.ConvertValueToDisplayText(trigger.Level)}{trigger.Channel.SignalUnit} @{trigger.PositionTimeText}";
        public string TimeScaleText => timeScale.ConvertToText(timeScale.TimePerDiv) + "/div";

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.InformationModel;
    }
}
