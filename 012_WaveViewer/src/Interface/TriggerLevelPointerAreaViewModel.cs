/*
 * Gives the trigger-level marker the level's position, the grid's visible rows and the colours it
 * needs. It sends the marker's selection and drag actions to the trigger model and to the shared
 * selectable collection. It re-raises the level's ZOrderChanged as its own event, so listeners do
 * not need the domain model.
 */
using System;
using System.Drawing;
using WaveViewer.Domain;

namespace WaveViewer.Interface
{
	internal class TriggerLevelPointerAreaViewModel
	{
		public event Action ZOrderChanged;
		private readonly TriggerModel triggerModel;
		private readonly GridModel gridModel;
		private readonly SelectableModelCollection selectables;

		public TriggerLevelPointerAreaViewModel(TriggerModel triggerModel, GridModel gridModel, SelectableModelCollection selectables)
		{
			this.triggerModel = triggerModel;
			this.gridModel = gridModel;
			this.selectables = selectables;
			// The null-conditional skips raising the event while nothing is subscribed.
			this.triggerModel.TriggerLevel.ZOrderChanged += () => ZOrderChanged?.Invoke();
		}
		public int VisibleDivCount => gridModel.VisibleRows;
		public int VisibleStartDiv => gridModel.VisibleStartRow;
		public float TriggerLevelDivs => triggerModel.TriggerLevel.Divs;
		public Color TriggerColor => triggerModel.TriggerChannelColor;
		public Color BackColor => gridModel.BackColor;
		public int ZOrder => triggerModel.TriggerLevel.ZOrder;
		public bool Selected => triggerModel.TriggerLevel.Selected;
		/// <summary>
		/// Visibility comes from the trigger model's flag, not from the level object.
		/// </summary>
		public bool Visible => triggerModel.TriggerLevelVisible;
		public bool CanChange => triggerModel.TriggerLevel.CanChange;

		internal void MoveTo(float divs)
		{
			// The marker gives divs from the visible start, but the collection moves by a
			// difference, so the current level is subtracted; from 2.0 to 3.5 the move is 1.5.
			var diff = divs + VisibleStartDiv - triggerModel.TriggerLevel.Divs;
			// The move goes through the shared collection under the level's layer id, not to the
			// level directly.
			selectables.MoveDivs(triggerModel.TriggerLevel.LayerId, diff);
		}
		internal void Select() => triggerModel.TriggerLevel.Select();
		internal void MultiSelect() => triggerModel.TriggerLevel.MultiSelect();
		internal void Deselect() => triggerModel.TriggerLevel.Deselect();
		private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
		private static readonly ClassCode classCode = ClassCode.TriggerLevelPointerAreaViewModel;
	}
}
