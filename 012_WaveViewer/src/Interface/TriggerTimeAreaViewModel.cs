/*
 * Exposes a trigger-time model's colour, visibility and value-plus-unit text as read-only
 * properties, reading the model on each access so changes show without re-creating the view model.
 */
using WaveViewer.Domain;
using System.Drawing;

namespace WaveViewer.Interface
{
    class TriggerTimeAreaViewModel
    {
        private readonly TriggerTimeModel model;

        public TriggerTimeAreaViewModel(TriggerTimeModel model)
        {
            this.model = model;
        }

        public Color TextColor { get { return model.TextColor; } }

        public bool Visible { get { return model.Visible; } }

        /// <summary>
        /// The value's ToString output and the unit are joined with no separator, so a value 5 with
        /// unit "ms" gives "5ms".
        /// </summary>
        public string Text { get { return model.TriggerTime.ToString() + model.Unit; } }

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.TriggerTimeAreaViewModel;
    }
}
