namespace WaveViewer.Interface
{
	/// <summary>
	/// The channel scales left of the grid, laid out as the right ones are.
	/// </summary>
	internal class LeftScaleArea : RightScaleArea
	{
		private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
		private static readonly ClassCode classCode = ClassCode.LeftScaleArea;
	}
}
