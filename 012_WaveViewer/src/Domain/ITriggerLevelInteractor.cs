/*
 * Lets a model request a trigger level, with success reported as a bool.
 */
namespace WaveViewer.Domain
{
    public interface ITriggerLevelInteractor
	{
		bool TrySetTriggerLevel(decimal level);
	}
}
