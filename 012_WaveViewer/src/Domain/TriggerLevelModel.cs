/*
 * A trigger level that can be locked. Setting CanChange to false clears its selection, blocks
 * selecting through CanSelect and makes MoveDivs do nothing.
 */
namespace WaveViewer.Domain
{
    /// <summary>
    /// The trigger level's place on the grid. While changes are off it can't be selected or moved.
    /// </summary>
    internal class TriggerLevelModel : SelectableModel
    {
        private bool canChange;

        public TriggerLevelModel(VerticalLocationModel location, int layerId = 0) : base(location, layerId)
        {
            this.CanChange = true;
        }

        public bool CanChange
        {
            get { return canChange; }
            // Turning changes back on leaves the level deselected; only turning them off touches
            // Selected.
            set
            {
                canChange = value;
                if (canChange == false)
                {
                    Selected = false;
                }
            }
        }

        /// <summary>
        /// Ties selection to the lock, so a locked level can't be picked.
        /// </summary>
        protected override bool CanSelect => CanChange;

        public override void MoveDivs(float amount)
        {
            if (CanChange) { base.MoveDivs(amount); }
        }

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.TriggerLevelModel;
    }
}
