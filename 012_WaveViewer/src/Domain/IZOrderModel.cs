/*
 * Exposes a drawing-order value for a model and lets it be set.
 */
namespace WaveViewer.Domain
{
    internal interface IZOrderModel
	{
		int ZOrder { get; }
        void SetZOrder(int order);

    }
}
