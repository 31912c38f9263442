/*
 * Connects the trigger position marker to the trigger and grid models. It reads where the trigger
 * sits and which columns are visible, and turns drag targets into moves through the selection
 * collection. The selected state lives on the trigger position itself.
 */
using System.Drawing;
using WaveViewer.Domain;

namespace WaveViewer.Interface
{
    /// <summary>
    /// Exposes the trigger position and selection commands to the position marker.
    /// </summary>
    internal class TriggerPositionPointerAreaViewModel
    {
        private readonly TriggerModel triggerModel;
        private readonly GridModel gridModel;
        private readonly SelectableModelCollection selectables;

        public TriggerPositionPointerAreaViewModel(TriggerModel triggerModel, GridModel gridModel, SelectableModelCollection selectables)
        {
            this.triggerModel = triggerModel;
            this.gridModel = gridModel;
            this.selectables = selectables;
        }

        public int VisibleDivs => gridModel.VisibleColumns;
        public int VisibleStartDiv => gridModel.VisibleStartColumn;
        public float Divs => triggerModel.TriggerPosition.Divs;
        public Color PointerColor => triggerModel.TriggerChannelColor;
        public Color BackColor => gridModel.BackColor;
        public bool Selected => triggerModel.TriggerPosition.Selected;
        public bool Visible => true;
        public bool CanChange => triggerModel.TriggerPosition.CanChange;

        /// <summary>
        /// The marker gives divs from the visible start; the selection moves by the difference.
        /// </summary>
        internal void MoveTo(float divs) =>
            selectables.MoveDivs(triggerModel.TriggerPosition.LayerId, divs + VisibleStartDiv - Divs);
        internal void Select() => triggerModel.TriggerPosition.Select();
        internal void MultiSelect() => triggerModel.TriggerPosition.MultiSelect();
        internal void Deselect() => triggerModel.TriggerPosition.Deselect();

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.TriggerPositionPointerAreaViewModel;
    }
}
