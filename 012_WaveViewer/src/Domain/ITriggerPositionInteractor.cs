/*
 * Lets a model request a trigger position in divisions. The returned value becomes the marker's
 * position.
 */
namespace WaveViewer.Domain
{
    public interface ITriggerPositionInteractor
	{
		float TrySetTriggerPosition(float divs);
	}
}
