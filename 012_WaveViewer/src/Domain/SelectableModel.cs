/*
 * Holds the selection flag and z-order of an item placed on a vertical location. It raises events
 * that a collection listens to, so that selecting one item can deselect others. Select and
 * MultiSelect set the flag first and then raise SingleSelected, or MultiSelected with the layer
 * id. Both do nothing when CanSelect is false. SetZOrder stores the new order before raising
 * ZOrderChanged.
 */
using System;

namespace WaveViewer.Domain
{
    /// <summary>
    /// Selection and layering shared by the items that sit on a vertical location: the channels
    /// and the trigger level.
    /// </summary>
    internal abstract class SelectableModel : ISelectableModel, IZOrderModel
    {
        protected readonly VerticalLocationModel location;

        public event Action SingleSelected;
        public event Action<int> MultiSelected;
        public event Action ZOrderChanged;

        protected SelectableModel(VerticalLocationModel location, int layerId)
        {
            this.location = location;
            this.LayerId = layerId;
        }

        public bool Selected { get; protected set; }
        public int LayerId { get; }
        public int ZOrder { get; private set; }
        public float Divs => location.Divs;
        protected virtual bool CanSelect => true;

        public void SetZOrder(int order)
        {
            ZOrder = order;
            ZOrderChanged?.Invoke();
        }

        public void Select()
        {
            if (CanSelect == false) { return; }
            Selected = true;
            SingleSelected?.Invoke();
        }

        public void MultiSelect()
        {
            if (CanSelect == false) { return; }
            Selected = true;
            MultiSelected?.Invoke(LayerId);
        }

        /// <summary>
        /// Raises no event, so a collection can call it while it handles another item's selection
        /// without setting off further deselects.
        /// </summary>
        public void Deselect() => Selected = false;

        public virtual void MoveDivs(float amount) => location.MoveDivs(amount);
    }
}
