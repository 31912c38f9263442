/*
 * Holds the capture trigger's settings. Each Change method stores the new value first and then
 * raises its own event, so handlers read the new state. The level is kept in two places: here as a
 * decimal, and on the current trigger channel. Changing the channel copies the current level onto
 * the new channel. TriggerLevel and TriggerPositionIndex start at zero because the constructor
 * leaves them unset.
 */
using System;

namespace WaveDatabase.Core.Domain
{
    /// <summary>
    /// The capture trigger: its channel, edge, mode, level (decoded) and position (a sample index).
    /// The level is also set on the trigger channel, which holds it encoded for the controller.
    /// </summary>
    public class Trigger
    {
        public Trigger(Channel channel, TriggerEdge triggerEdge, TriggerMode triggerMode)
        {
            Channel = channel;
            TriggerEdge = triggerEdge;
            TriggerMode = triggerMode;
        }

        public Channel Channel { get; private set; }
        public TriggerEdge TriggerEdge { get; private set; }
        public TriggerMode TriggerMode { get; private set; }
        public decimal TriggerLevel { get; private set; }
        public int TriggerPositionIndex { get; private set; }

        public event Action<Channel> TriggerChannelChanged;
        public event Action<TriggerEdge> TriggerEdgeChanged;
        public event Action<TriggerMode> TriggerModeChanged;
        public event Action<decimal> TriggerLevelChanged;
        public event Action<int> TriggerPositionChanged;

        public void ChangeTriggerChannel(Channel channel)
        {
            Channel = channel;
            // Copies the level before the event so the new channel already matches when handlers
            // run; nothing here changes the old channel's level.
            channel.TriggerLevel = TriggerLevel;
            TriggerChannelChanged?.Invoke(channel);
        }

        public void ChangeTriggerEdge(TriggerEdge triggerEdge)
        {
            TriggerEdge = triggerEdge;
            TriggerEdgeChanged?.Invoke(triggerEdge);
        }

        public void ChangeTriggerMode(TriggerMode triggerMode)
        {
            TriggerMode = triggerMode;
            TriggerModeChanged?.Invoke(triggerMode);
        }

        public void ChangeTriggerLevel(decimal level)
        {
            TriggerLevel = level;
            // Needs a channel: if the constructor got null, this line throws before the event is
            // raised.
            Channel.TriggerLevel = level;
            TriggerLevelChanged?.Invoke(level);
        }

        public void AddTriggerLevel(decimal value)
        {
            // Relative step: a level of 1.5 with a value of -0.5 becomes 1.0, and the event fires
            // through ChangeTriggerLevel.
            ChangeTriggerLevel(TriggerLevel + value);
        }

        public void ChangeTriggerPositionIndex(int index)
        {
            TriggerPositionIndex = index;
            TriggerPositionChanged?.Invoke(index);
        }
    }
}
