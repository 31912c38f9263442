/*
 * Wraps one channel's wave with the display state the viewer changes: name, inversion, visibility,
 * signal label and vertical place. Position calls go to the location passed to the base
 * constructor. Signal, offset, scale and data calls go to the wave. The model adds events so views
 * can redraw. PlaceChanged fires on every change that moves where values land: location moves,
 * inversion, offset and scale.
 */
using System;
using System.Drawing;

namespace WaveViewer.Domain
{
    /// <summary>
    /// One channel on the viewer: its names and kind, how it is shown (visible, inverted, signal
    /// name, place on the grid) and its wave.
    /// </summary>
    internal class ChannelModel : SelectableModel
    {
        private readonly WaveModel wave;
        private readonly ColorPalette palette;
        /// <summary>
        /// Becomes true on the first UpdateWaveData; nothing here sets it back, ClearWaveData
        /// included.
        /// </summary>
        private bool hasWaveData;

        public event Action InvertedChanged;
        public event Action VisibleChanged;
        /// <summary>
        /// Raised when where a value lies on the grid changes: a move, an inversion, a new scale
        /// or offset.
        /// </summary>
        public event Action PlaceChanged;

        /// <summary>
        /// No colour is passed in: ChannelColor looks it up in the palette by key on each read, so
        /// the palette needs an entry for this key before then.
        /// </summary>
        public ChannelModel(string key, string channelName, VerticalLocationModel location, WaveModel wave,
            ChannelType type, ColorPalette palette, int layerId, string externalConnectionKey) : base(location, layerId)
        {
            this.Key = key;
            this.ChannelName = channelName;
            this.wave = wave;
            this.Type = type;
            this.palette = palette;
            this.ExternalConnectionKey = externalConnectionKey;
            // Forwards every location move as PlaceChanged and drops the previous position that
            // the location reports.
            location.DivsChanged += previous => PlaceChanged?.Invoke();
        }

        public string Key { get; }
        public string ChannelName { get; private set; }
        public string ExternalConnectionKey { get; }
        public ChannelType Type { get; }
        public bool Inverted { get; private set; }
        public bool Visible { get; private set; } = true;
        public bool SignalNameVisible { get; private set; } = true;
        public int Division => location.Division;
        public int Step => location.Step;
        /// <summary>
        /// Throws KeyNotFoundException when the palette has no colour for this key, because
        /// ColorPalette indexes its dictionary directly.
        /// </summary>
        public Color ChannelColor => palette.GetChannelColor(Key);
        public string SignalName => wave.SignalName;
        public string SignalUnit => wave.SignalUnit;
        public decimal OffsetValue => wave.OffsetValue;
        public decimal ScaleValue => wave.ScaleValue;

        /// <summary>
        /// Toggles go through the Change methods, so the events still fire.
        /// </summary>
        public void ToggleInverted() => ChangeInverted(Inverted == false);
        public void ChangeInverted(bool inverted)
        {
            Inverted = inverted;
            InvertedChanged?.Invoke();
            // Inversion raises both events: InvertedChanged for the flag, and PlaceChanged because
            // values are drawn at other places on the grid.
            PlaceChanged?.Invoke();
        }

        public void ToggleVisible() => ChangeVisibled(Visible == false);
        public void Show() => ChangeVisibled(true);
        public void Hide() => ChangeVisibled(false);
        /// <summary>
        /// Like ChangeInverted, this raises its event even when the value does not change.
        /// </summary>
        public void ChangeVisibled(bool visibled)
        {
            Visible = visibled;
            VisibleChanged?.Invoke();
        }

        /// <summary>
        /// Signal name visibility raises no event, unlike Visible and Inverted.
        /// </summary>
        public void ToggleSignalNameVisible() => SignalNameVisible = SignalNameVisible == false;
        public void ChangeSignalNameVisible(bool visible) => SignalNameVisible = visible;

        public void MoveToDivs(float divs) => location.MoveToDivs(divs);
        public void MoveToUpperDivision() => location.MoveToNextDivision();
        public void MoveToBelowDivision() => location.MoveToPreviousDivision();
        public void MoveToUpperStep() => location.MoveToNextStep();
        public void MoveToBelowStep() => location.MoveToPreviousStep();
        public void MoveToDefault() => location.MoveToDefault();

        public void ChangeChannelName(string name) => ChannelName = name;
        /// <summary>
        /// Changes only the label on the wave and raises no event; the scale and offset are left as
        /// they are.
        /// </summary>
        public void ChangeSignal(string name, string unit)
        {
            wave.UpdateSignalName(name);
            wave.UpdateSignalUnit(unit);
        }
        public void ChangeOffset(decimal offset)
        {
            // The wave is updated before PlaceChanged so listeners read the new offset;
            // UpdateScale keeps the same order.
            wave.UpdateOffset(offset);
            PlaceChanged?.Invoke();
        }
        public void UpdateScale(decimal scale)
        {
            wave.UpdateScale(scale);
            PlaceChanged?.Invoke();
        }
        public void ClearWaveData() => wave.ClearWaveData();
        public void UpdateWaveData(decimal[] values, decimal[] times)
        {
            wave.UpdateWaveData(values, times);
            // Set after the wave holds the data, so GetWaveDataPoints starts asking the wave for
            // points.
            hasWaveData = true;
        }

        /// <summary>
        /// The points to draw; none until the first wave data (or while no scale is set).
        /// </summary>
        public Tuple<float, float?>[] GetWaveDataPoints() =>
            hasWaveData && ScaleValue != 0 ? wave.GetWaveDataPoints() : new Tuple<float, float?>[0];

        public decimal ConvertRelativeDivsToValue(float divs) => wave.ConvertToValue(divs);
        /// <summary>
        /// With no scale set (ScaleValue 0), every value maps to 0 divs and the wave is not asked;
        /// the reverse conversion above has no such guard.
        /// </summary>
        public float ConvertValueToRelativeDivs(decimal value) => ScaleValue == 0 ? 0 : wave.ConvertToDivs(value);
        public string ConvertValueToDisplayText(decimal value) => wave.ConvertValueToDisplayText(value);

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.ChannelModel;
    }
}
