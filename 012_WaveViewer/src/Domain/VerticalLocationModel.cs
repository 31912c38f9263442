/*
 * Vertical-axis location whose division count and steps per division come from the grid's rows.
 */
namespace WaveViewer.Domain
{
    internal class VerticalLocationModel : BasicLocationModel
	{
		/// <summary>
		/// Without explicit defaults, the default division and default step are both zero.
		/// </summary>
		public VerticalLocationModel(GridModel gridModel) : base((ushort)gridModel.MaxRows, (ushort)gridModel.StepsPerRow, 0, 0)
		{
			
		}

		public VerticalLocationModel(GridModel gridModel, ushort defaultDiv, ushort defaultStep) : base((ushort)gridModel.MaxRows, (ushort)gridModel.StepsPerRow, defaultDiv, defaultStep)
		{
			
		}

		private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
		private static readonly ClassCode classCode = ClassCode.VerticalLocationModel;
	}
}
