/*
 * Builds a location on the horizontal grid axis. Its division count and steps per division come
 * from the grid's columns.
 */
namespace WaveViewer.Domain
{
    internal class HorizontalLocationModel : BasicLocationModel
	{
		/// <summary>
		/// Without explicit defaults, the default division and default step are both zero.
		/// </summary>
		public HorizontalLocationModel(GridModel gridModel) : base((ushort)gridModel.MaxColumns, (ushort)gridModel.StepsPerColumn, 0, 0)
		{
			
		}

		public HorizontalLocationModel(GridModel gridModel, ushort defaultDiv, ushort defaultStep) : base((ushort)gridModel.MaxColumns, (ushort)gridModel.StepsPerColumn, defaultDiv, defaultStep)
		{
			
		}

		private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
		private static readonly ClassCode classCode = ClassCode.HorizontalLocationModel;
	}
}
