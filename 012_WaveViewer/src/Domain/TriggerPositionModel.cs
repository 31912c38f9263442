/*
 * Holds the selectable trigger-position marker on the horizontal axis, plus a separate displayable
 * trigger time. Every move goes through MoveToDivs. It clamps the request to the location's
 * MinDivs to MaxDivs range and then, when an interactor is supplied, lets the interactor decide
 * the final position. Selection and moves are ignored while CanChange is false.
 */
using System;

namespace WaveViewer.Domain
{
    internal class TriggerPositionModel : ISelectableModel
	{
		private readonly HorizontalLocationModel location;
        private readonly ITriggerPositionInteractor interactor;
        private bool selected = false;
		private bool canChange = false;

		public event Action SingleSelected;
		public event Action<int> MultiSelected;

		public TriggerPositionModel(HorizontalLocationModel location, ITriggerPositionInteractor interactor, int layerId = 2)
		{
			this.location = location;
			this.interactor = interactor;

			this.LayerId = layerId;
			this.CanChange = true;
		}

		public int DefaultDiv => this.location.DefaultDiv;
		public int DefaultStep => this.location.DefaultStep;
		public float Divs => this.location.Divs;
		public bool Selected
		{
			get { return this.selected; }
			private set { this.selected = value; }
		}
		/// <summary>
		/// Turning this off also clears the selection, so a locked marker never stays selected.
		/// </summary>
		internal bool CanChange
		{
			get
			{
				return this.canChange;
			}

			set
			{
				this.canChange = value;

				if (this.canChange == false)
				{
					this.Selected = false;
				}
			}
		}
		public int LayerId { get; }

		/// <summary>
		/// Works even when CanChange is false, and raises no event.
		/// </summary>
		public void Deselect()
		{
			this.Selected = false;
		}
		public void Select()
		{
			if (this.CanChange == false)
			{
				return;
			}

			this.Selected = true;

			this.SingleSelected?.Invoke();
		}
		public void MoveToDivs(float divs)
		{
			if (this.CanChange == false)
			{
				return;
			}

			// Clamping happens before the interactor is consulted. For example, with MaxDivs 10 a
			// request for 12.5 is passed on as 10.
			if (divs > this.location.MaxDivs)
			{
				divs = this.location.MaxDivs;
			}

			if (divs < this.location.MinDivs)
			{
				divs = this.location.MinDivs;
			}

			if (this.interactor != null)
			{
				// The interactor's returned value, not the clamped request, is what gets stored,
				// so the interactor may adjust the move.
				this.location.MoveToDivs(this.interactor.TrySetTriggerPosition(divs));
			}
			else
			{
				this.location.MoveToDivs(divs);
			}
		}

		public void MultiSelect()
		{
            if (this.CanChange == false)
            {
				return;
            }

			this.Selected = true;

			MultiSelected?.Invoke(this.LayerId);
		}

        /// <summary>
        /// Relative move. With Divs 3 and amount -1.5 the target is 1.5, which is then clamped as
        /// in MoveToDivs.
        /// </summary>
        public void MoveDivs(float amount)
        {
			this.MoveToDivs(this.location.Divs + amount);
        }

		private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
		private static readonly ClassCode classCode = ClassCode.TriggerPositionModel;
    }
	/// <summary>
	/// Holds a trigger time in milliseconds and whether it is shown. It starts hidden at 0 and
	/// changes only through UpdateValue and the show, hide and toggle calls.
	/// </summary>
	internal class TriggerTimeModel
	{
		private readonly ColorPalette palette;

		private int time = 0;
		private bool visible = false;

		public TriggerTimeModel(ColorPalette palette)
		{
			this.palette = palette;
		}

		public string Unit
		{
			get { return "ms"; }
		}
		public int TriggerTime
		{
			get { return this.time; }
		}
		public bool Visible
		{
			get { return this.visible; }
		}
		public System.Drawing.Color TextColor
		{
			get { return this.palette.InfoTextColor; }
		}

		public void Show()
		{
			this.visible = true;
		}
		public void Hide()
		{
			this.visible = false;
		}
		public void Toggle()
		{
			this.visible = this.visible == false;
		}

		internal void UpdateValue(int millisec)
		{
			this.time = millisec;
		}

		private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
		private static readonly ClassCode classCode = ClassCode.TriggerTimeModel;
	}
}
