/*
 * Keeps the trigger level as a value and its pointer as divs in step with each other and with the
 * trigger channel. The Initialize methods connect the locations, and until InitializeTriggerLevel
 * runs, level placement does nothing. The placing flag marks moves that the model makes itself, so
 * that the DivsChanged handlers skip them instead of sending them back to the interactors.
 */
using System.Drawing;

namespace WaveViewer.Domain
{
    /// <summary>
    /// The trigger as the viewer shows it: its channel, edge, level and position. The level is a
    /// value on the trigger channel; its pointer sits where that value lies on the channel's
    /// scale. Moves of the level or position pointer go out through the interactors, and a level
    /// the interactor refuses moves the pointer back.
    /// </summary>
    internal class TriggerModel
    {
        private readonly TimeScale timeScale;
        private VerticalLocationModel levelLocation;
        private HorizontalLocationModel positionLocation;
        private ITriggerLevelInteractor levelInteractor;
        private ITriggerPositionInteractor positionInteractor;
        /// <summary>
        /// True only while Place is moving a location, so that LevelMoved and PositionMoved can
        /// ignore the moves that Place makes.
        /// </summary>
        private bool placing;

        public TriggerModel(TimeScale timeScale)
        {
            this.timeScale = timeScale;
        }

        public ChannelModel Channel { get; private set; }
        public TriggerLevelModel TriggerLevel { get; private set; }
        public TriggerPositionModel TriggerPosition { get; private set; }
        public decimal Level { get; private set; }
        public string EdgeName { get; private set; } = "";
        public Icon EdgeIcon { get; private set; }
        public Color TriggerChannelColor => Channel?.ChannelColor ?? Color.White;
        public bool TriggerLevelVisible => Channel != null && Channel.Visible;
        public string PositionTimeText => positionLocation == null ? "" : timeScale.ConvertToText(timeScale.ConvertToTime(positionLocation.Divs));

        /// <summary>
        /// The level keeps its value, so its pointer follows the new channel and its later moves.
        /// </summary>
        public void ChangeChannel(ChannelModel channel)
        {
            // Unhooks the old channel before hooking the new one, so only the current channel's
            // moves re-place the level. The channel must not be null, because its event is
            // subscribed straight away.
            if (Channel != null) { Channel.PlaceChanged -= PlaceLevel; }
            Channel = channel;
            Channel.PlaceChanged += PlaceLevel;
            PlaceLevel();
        }

        public void InitializeTriggerLevel(VerticalLocationModel location, ITriggerLevelInteractor interactor)
        {
            levelLocation = location;
            levelInteractor = interactor;
            TriggerLevel = new TriggerLevelModel(location);
            // Reads the starting level from the pointer. With no channel set yet, this gives 0.
            Level = ToLevel(location.Divs);
            location.DivsChanged += LevelMoved;
        }

        public void InitializeTriggerPosition(HorizontalLocationModel location, ITriggerPositionInteractor interactor)
        {
            positionLocation = location;
            positionInteractor = interactor;
            TriggerPosition = new TriggerPositionModel(location, interactor);
            location.DivsChanged += PositionMoved;
        }

        public void ChangeTriggerLevel(decimal level)
        {
            Level = level;
            PlaceLevel();
        }

        public void ChangeTriggerEdge(string name, Icon icon)
        {
            EdgeName = name;
            EdgeIcon = icon;
        }

        /// <summary>
        /// Converts a pointer row to a level. The distance from the channel's ground in divs is
        /// flipped when the channel is inverted, converted to a value and added to the channel's
        /// offset. For example, a pointer at 3 with the ground at 1 and no inversion converts 2
        /// relative divs, then adds the offset.
        /// </summary>
        private decimal ToLevel(float divs)
        {
            if (Channel == null) { return 0; }
            var relative = (divs - Channel.Divs) * (Channel.Inverted ? -1 : 1);
            return Channel.OffsetValue + Channel.ConvertRelativeDivsToValue(relative);
        }

        /// <summary>
        /// The inverse of ToLevel: the level minus the offset becomes relative divs, which are
        /// flipped for an inverted channel and added to the ground row.
        /// </summary>
        private void PlaceLevel()
        {
            if (levelLocation == null || Channel == null) { return; }
            var relative = Channel.ConvertValueToRelativeDivs(Level - Channel.OffsetValue);
            Place(levelLocation, Channel.Divs + relative * (Channel.Inverted ? -1 : 1));
        }

        private void Place(BasicLocationModel location, float divs)
        {
            placing = true;
            location.MoveToDivs(divs);
            placing = false;
        }

        private void LevelMoved(float previous)
        {
            // If the interactor refuses the level, the pointer goes back to the previous divs
            // passed by the event. That move goes through Place, so it does not return here. With
            // no interactor, the level is always accepted.
            if (placing) { return; }
            var level = ToLevel(levelLocation.Divs);
            if (levelInteractor == null || levelInteractor.TrySetTriggerLevel(level))
            {
                Level = level;
            }
            else
            {
                Place(levelLocation, previous);
            }
        }

        private void PositionMoved(float previous)
        {
            if (placing || positionInteractor == null) { return; }
            // The interactor returns the divs to use, which may differ from the requested ones.
            // The pointer is moved there through Place.
            Place(positionLocation, positionInteractor.TrySetTriggerPosition(positionLocation.Divs));
        }

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.TriggerModel;
    }
}
