/*
 * Exposes view-level settings, here only the background colour, which is read from the palette
 * each time it is requested.
 */
using System.Drawing;

namespace WaveViewer.Domain
{
    /// <summary>
    /// 뷰 자체의 설정값을 정의하는 모델 
    /// </summary>
    internal class ViewerModel
	{
		private readonly ColorPalette palette;

		public ViewerModel(ColorPalette palette)
        {
			this.palette = palette;
        }

		public Color BackColor => this.palette.BackColor;

		private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
		private static readonly ClassCode classCode = ClassCode.ViewerModel;
    }
}
