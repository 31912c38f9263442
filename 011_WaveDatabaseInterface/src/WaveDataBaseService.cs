/*
 * Keeps a waveform database of channels, signals, scales, a trigger and a time scale, and exposes
 * it to callers as plain items and keyed events. The tables start empty and are handed by
 * reference to an IWaveDataBaseOperator through LendTables. Initialize then walks the filled
 * channel table. It gives each channel its default signal, scale and offset range, and relays
 * channel and trigger events with the channel key added. Callers then read and change signals,
 * scales, offsets, trigger settings and the time scale through the methods below, and some of
 * these are gated by a CanChange flag. Encoded samples arrive through the Add methods, bracketed
 * by BeginSave and EndSave.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WaveDatabase.Core.Domain;
using WaveDatabase.Domain;

namespace WaveDatabase.Interface
{
    /// <summary>
    // WaveDataBaseServiceクラス
    // </summary>
    public class WaveDataBaseService
    {
        /// <summary>
        /// Both are assigned only in Initialize and hold their default value until then, so every
        /// trigger and time-scale method needs Initialize to have run first.
        /// </summary>
        Trigger trigger;
        TimeScale timeScale;

        /// <summary>
        // ChannelSignalが変更された時に発生するイベント
        // </summary>
        public event Action<string, Tuple<string, string>> ChannelSignalChanged; // item1 = channelKey , item2 = tuple(signalname, unitname)

        /// <summary>
        // ChannelScaleCollectionが変更された時に発生するイベント
        // </summary>
        public event Action<string, IEnumerable<ScaleItem>> ChannelScaleListChanged; // item1 = channelKey

        /// <summary>
        // ChannelScaleが変更された時に発生するイベント
        // </summary>
        public event Action<string, ScaleItem> ChannelScaleChanged;

        /// <summary>
        // TimeScaleが変更された時に発生するイベント
        // </summary>
        public event Action<TimeScaleItem> TimeScaleChanged;

        /// <summary>
        // ChannelOffsetが変更された時に発生するイベント
        // </summary>
        public event Action<string, decimal> ChannelOffsetChanged;

        /// <summary>
        // ChannelOffsetRangeが変更された時に発生するイベント
        // </summary>
        public event Action<string, Tuple<decimal, decimal>> ChannelOffsetRangeChanged;

        /// <summary>
        // Channelの波形データが更新された時に発生するイベント
        // </summary>
        public event Action<string, decimal[]> WaveDataUpdated;

        /// <summary>
        // ChannelのEnvelopeの波形が更新された時に発生するイベント
        // </summary>
        public event Action<string, IEnumerable<decimal[]>> EnvelopeUpdated;

        /// <summary>
        // TriggerChannelが変更された時に発生するイベント
        // </summary>
        public event Action<string> TriggerChannelChanged;

        /// <summary>
        // TriggerEdgeが変更された時に発生するイベント
        // </summary>
        public event Action<TriggerEdge> TriggerEdgeChanged;

        /// <summary>
        // DigitalScaleが変更された時に発生するイベント
        // </summary>
        public event Action<string> DigitalScaleChanged;

        /// <summary>
        // TriggerModeが変更された時に発生するイベント
        // </summary>
        public event Action<TriggerMode> TriggerModeChanged;

        /// <summary>
        // TriggerLevelが変更された時に発生するイベント
        // </summary>
        public event Action<decimal> TriggerLevelChanged;

        /// <summary>
        // TriggerTimeが変更された時に発生するイベント
        // </summary>
        public event Action<int> TriggerTimeChanged;

        /// <summary>
        // TriggerPositionが変更された時に発生するイベント
        // </summary>
        public event Action<int> TriggerPositionChanged;

        /// <summary>
        // ChannelSignalが変更可能なとき
        // </summary>
        public bool CanChangeChannelSignal {
            get {
                return canChangeChannelSignal;
            }
            // The toggled event fires on every set, even when the new value equals the old one, so
            // listeners must tolerate repeated notifications.
            set {
                canChangeChannelSignal = value;
                CanChangeChannelSignalToggled?.Invoke(value);
            }
        }

        /// <summary>
        // TriggerLevelが変更可能な時
        // </summary>
        public bool CanChangeTriggerLevel {
            // Checked by ChangeTriggerLevel, AddTriggerLevel, AddTriggerLevelDiv,
            // SubTriggerLevelDiv and MoveTriggerLevel; a blocked call returns without raising
            // anything.
            get {
                return canChangeTriggerLevel;
            }
            set {
                canChangeTriggerLevel = value;
                CanChangeTriggerLevelToggled?.Invoke(value);
            }
        }

        /// <summary>
        // TriggerPositionが変更可能な時
        // </summary>
        public bool CanChangeTriggerPosition {
            // Checked by ChangeTriggerPositionDivs, and so by the position update inside
            // ChangeTimeScale, but not by ChangeTriggerPositionIndex.
            get {
                return canChangeTriggerPosition;
            }
            set {
                canChangeTriggerPosition = value;
                CanChangeTriggerPositionToggled?.Invoke(value);
            }
        }

        /// <summary>
        // TriggerEdgeが変更可能な時
        // </summary>
        public bool CanChangeTriggerEdge {
            get {
                return canChangeTriggerEdge;
            }
            set {
                canChangeTriggerEdge = value;
                CanChangeTriggerEdgeToggled?.Invoke(value);
            }
        }

        /// <summary>
        // TriggerChannelが変更可能な時
        // </summary>
        public bool CanChangeTriggerChannel {
            get {
                return canChangeTriggerChannel;
            }
            set {
                canChangeTriggerChannel = value;
                CanChangeTriggerChannelToggled?.Invoke(value);
            }
        }

        /// <summary>
        // TriggerModeが変更可能な時
        // </summary>
        public bool CanChangeTriggerMode {
            get {
                return canChangeTriggerMode;
            }
            set {
                canChangeTriggerMode = value;
                CanChangeTriggerModeToggled?.Invoke(value);
            }
        }


        /// <summary>
        // TimeScaleが変更可能な時
        // </summary>
        public bool CanChangeTimeScale {
            get {
                return canChangeTimeScale;
            }
            set {
                canChangeTimeScale = value;
                CanChangeTimeScaleToggled?.Invoke(value);
            }
        }

        /// <summary>
        // ChannelSignalが変更可能か
        // </summary>
        public event Action<bool> CanChangeChannelSignalToggled;

        /// <summary>
        // TriggerLevelが変更可能か
        // </summary>
        public event Action<bool> CanChangeTriggerLevelToggled;

        /// <summary>
        // TriggerPositionが変更可能か
        // </summary>
        public event Action<bool> CanChangeTriggerPositionToggled;

        /// <summary>
        // TriggerEdgeが変更可能か
        // </summary>
        public event Action<bool> CanChangeTriggerEdgeToggled;

        /// <summary>
        // TriggerChannelが変更可能か
        // </summary>
        public event Action<bool> CanChangeTriggerChannelToggled;

        /// <summary>
        // TimeScaleが変更可能か
        // </summary>
        public event Action<bool> CanChangeTimeScaleToggled;

        /// <summary>
        // TriggerModeが変更可能か
        // </summary>
        public event Action<bool> CanChangeTriggerModeToggled;


        /// <summary>
        /// Created empty and not filled anywhere in this class; LendTables passes these same
        /// instances to an operator, so the entries it adds are what Initialize and every lookup
        /// below see.
        /// </summary>
        Table<SignalCollection> signalCollectionTable = new Table<SignalCollection>();
        Table<ScaleCollection> scaleCollectionTable = new Table<ScaleCollection>();
        Table<Channel> channelTable = new Table<Channel>();
        TriggerEdgeTable triggerEdgeTable = new TriggerEdgeTable();
        TriggerModeTable triggerModeTable = new TriggerModeTable();
        ChannelCollectiveController channelController = new ChannelCollectiveController();
        TimeScaleCollection timeScaleCollection = new TimeScaleCollection();
        /// <summary>
        /// Supplies SamplingMillisec and DataLength, which together with a time scale's
        /// DividingRatio give the sample spacing used by the time-axis and trigger-position
        /// arithmetic.
        /// </summary>
        DriverSpecObject specObj = new DriverSpecObject();

        /// <summary>
        /// Every capability starts enabled and is cleared only through the matching CanChange
        /// property.
        /// </summary>
        bool canChangeChannelSignal = true;
        bool canChangeTriggerLevel = true;
        bool canChangeTriggerPosition = true;
        bool canChangeTriggerEdge = true;
        bool canChangeTriggerChannel = true;
        bool canChangeTimeScale = true;
        bool canChangeTriggerMode = true;

        /// <summary>
        // コンストラクタ
        /// </summary>
        public WaveDataBaseService() {
        }

        /// <summary>
        // 初期化処理
        // Channel等の生成
        /// </summary>
        public void Initialize() {

            // Only channels already in the table are set up, so the tables must be filled before
            // this call; a channel added later gets no defaults and no event relaying.
            foreach (Channel channel in channelTable.Enumerate()) {
                string sigCollKey = channel.SignalCollectionKey;
                SignalCollection sigColl = signalCollectionTable.Get(sigCollKey);
                // The default signal comes from the channel's own signal collection, and that
                // signal's scale collection then decides the default scale and offset range, so
                // the signal has to be set before the scale.
                Signal sig = sigColl.Get(channel.DefaultSignalKey);
                channel.ChangeSignal(sig);

                string scolKey = sig.ScaleCollectionKey;
                ScaleCollection scol = scaleCollectionTable.Get(scolKey);
                Scale scale = scol.GetDefault();
                channel.ChangeScale(scale);
                channel.ChangeOffsetRange(scol.OffsetRange.Min, scol.OffsetRange.Max);

                //イベント登録
                channel.OffsetChanged += (offset) => {
                    // Each lambda captures its own loop channel because foreach gives a fresh
                    // variable per iteration, so the relayed key matches the sender; calling
                    // Initialize a second time would subscribe another set and double every
                    // relayed event.
                    ChannelOffsetChanged?.Invoke(channel.Key, offset);
                };
                channel.OffsetRangeChanged += (range) => {
                    ChannelOffsetRangeChanged?.Invoke(channel.Key, range);
                };
                channel.ScaleChanged += (s) => {
                    // Domain Scale and Signal objects are turned into a new ScaleItem or tuple
                    // before leaving the class, so listeners receive separate value objects rather
                    // than the channel's own instances.
                    ChannelScaleChanged?.Invoke(channel.Key, new ScaleItem(s.Key, s.DisplayValue, s.ScaleValue));
                };
                channel.SignalChanged += (signal) => {
                    ChannelSignalChanged?.Invoke(channel.Key, new Tuple<string, string>(signal.Text, signal.UnitTxt));
                };
                channel.EnvelopeUpdated += (envelope) => {
                    EnvelopeUpdated?.Invoke(channel.Key, envelope);
                };
                channel.WaveDataUpdated += (datas) => {
                    WaveDataUpdated?.Invoke(channel.Key, datas);
                };

            }

            // The trigger starts on the first channel, edge and mode in table order;
            // FirstOrDefault yields the type's default value for an empty table instead of
            // throwing.
            trigger = new Trigger(channelTable.Enumerate().FirstOrDefault(), triggerEdgeTable.Enumerate().FirstOrDefault(), triggerModeTable.Enumerate().FirstOrDefault());

            trigger.TriggerChannelChanged += (c) => {
                TriggerChannelChanged?.Invoke(c.Key);
            };
            trigger.TriggerEdgeChanged += (edge) => {
                TriggerEdgeChanged?.Invoke(edge);
            };
            trigger.TriggerLevelChanged += (level) => {
                TriggerLevelChanged?.Invoke(level);
            };
            trigger.TriggerModeChanged += (mode) => {
                TriggerModeChanged?.Invoke(mode);
            };
            trigger.TriggerPositionChanged += (divs) => {
                TriggerPositionChanged?.Invoke(divs);
            };

            // Chosen last; GetTimeData, the trigger-position methods and ChangeTimeScale all read
            // this field.
            timeScale = timeScaleCollection.GetDefault();

        }

        /// <summary>
        // ドライバーで設定されているチャンネル一覧を返す
        // </summary>
        public IEnumerable<Tuple<string, string>> GetChannelItems() {
            // The query is deferred: it reads the table only when the caller enumerates it and
            // builds new tuples each time, with Item1 the display text and Item2 the lookup key.
            return channelTable.Enumerate().Select((ch) => {
                return new Tuple<string, string>(ch.Text, ch.Key);
            });
        }

        /// <summary>
        // ドライバーで設定されているチャンネルのうち、typeで指定したタイプのチャンネル一覧を返す
        // </summary>
        public IEnumerable<Tuple<string, string>> GetChannelItems(ChannelType type) {
            return channelTable.Enumerate().Where((ch) => {
                // HasFlag is true when every bit set in type is also set on the channel, so a
                // channel with combined flags appears under each of them, and a type with no bits
                // set matches every channel.
                return ch.Type.HasFlag(type);
            }).Select((ch) => {
                return new Tuple<string, string>(ch.Text, ch.Key);
            });
        }

        /// <summary>
        // Channelの波形データの更新時に実行するActionを登録
        /// </summary>
        /// <param name="channelKey">Channel key.</param>
        /// <param name="waveDataUpdatedAct">Wave data updated act.</param>
        public void ObserveChannelWaveDataUpdated(string channelKey, Action<decimal[]> waveDataUpdatedAct) {
            // The caller's action is attached straight to the channel's event, so it gets the raw
            // array with no channel key, unlike the service-level WaveDataUpdated event.
            channelTable.Get(channelKey).WaveDataUpdated += waveDataUpdatedAct;
        }

        /// <summary>
        // ChannelのEnvelopeの波形更新後に実行するActionを登録
        /// </summary>
        /// <param name="channelKey">Channel key.</param>
        /// <param name="envelopeUpdatedAct">Envelope updated act.</param>
        public void ObserveChannelEnvelopeUpdated(string channelKey, Action<IEnumerable<decimal[]>> envelopeUpdatedAct) {
            channelTable.Get(channelKey).EnvelopeUpdated += envelopeUpdatedAct;
        }
        /// <summary>
        // ChannelのScaleが変更されたときに実行するActionを登録
        /// </summary>
        /// <param name="channelKey">Channel key.</param>
        /// <param name="scaleChangedAct">Scale changed act.</param>
        public void ObserveChannelScaleChanged(string channelKey, Action<ScaleItem> scaleChangedAct) {
            // The wrapping lambda, not the caller's action, is what gets subscribed, so the caller
            // cannot later remove it with -=; a null action is tolerated by ?.Invoke.
            channelTable.Get(channelKey).ScaleChanged += (s) => {
                scaleChangedAct?.Invoke(new ScaleItem(s.Key, s.DisplayValue, s.ScaleValue));
            };
        }
        /// <summary>
        // ChannelのSignalが変更されたときに実行するActionを登録
        /// </summary>
        public void ObserveChannelSignalChanged(string channelKey, Action<SignalItem> signalChangedAct) {
            channelTable.Get(channelKey).SignalChanged += (s) => {
                signalChangedAct?.Invoke(new SignalItem(s.Key, s.Id, s.Text, s.UnitTxt));
            };
        }
        /// <summary>
        // ChannelのOffsetが変更されたときに実行するActionを登録
        /// </summary>
        public void ObserveChannelOffsetChanged(string channelKey, Action<decimal> offsetChangedAct) {
            channelTable.Get(channelKey).OffsetChanged += offsetChangedAct;
        }

        /// <summary>
        // channelKeyで指定したChannelのSignalを返す
        // </summary>
        public SignalItem GetChannelSignal(string channelKey) {
            Signal sig = channelTable.Get(channelKey).Signal;
            return new SignalItem(sig.Key, sig.Id, sig.Text, sig.UnitTxt);
        }

        /// <summary>
        // channelKeyで指定したChannelのSignalのコレクションを返す
        // </summary>
        public IEnumerable<SignalItem> GetChannelSignalCollection(string channelKey) {
            Channel chan = channelTable.Get(channelKey);
            // The channel and its collection are resolved now, but the SignalItem conversion runs
            // only when the result is enumerated.
            return signalCollectionTable.Get(chan.SignalCollectionKey).Enumerate().Select((s) => {
                return new SignalItem(s.Key, s.Id, s.Text, s.UnitTxt);
            });

        }

        /// <summary>
        // channelKeyで指定したChannelのタイプを返す
        // </summary>
        public ChannelValueType GetChannelType(string channelKey) {
            // The switch matches exact values only, so a combined or any other type value falls
            // through to None, unlike the HasFlag tests in GetChannelItems(type) and
            // ChangeDigitalScale.
            switch (channelTable.Get(channelKey).Type) {
                case ChannelType.Analog:
                    return ChannelValueType.Analog;
                case ChannelType.Digital:
                    return ChannelValueType.Digital;
            }
            return ChannelValueType.None;
        }

        /// <summary>
        // channelKeyで指定したChannelのScaleを返す
        // </summary>
        public ScaleItem GetChannelScale(string channelKey) {
            Scale sca = channelTable.Get(channelKey).Scale;
            return new ScaleItem(sca.Key, sca.DisplayValue, sca.ScaleValue);
        }

        /// <summary>
        // ドライバー持っているデジタルチャンネルのスケールを返す
        // </summary>
        public ScaleItem GetDigitalChannelScale() {
            // Exact equality here, so a channel whose type combines Digital with another flag is
            // not counted.
            var ch = channelTable.Enumerate().Where((c) => {
                return c.Type == ChannelType.Digital;
            });
            // With no digital channel the result is null, so callers must check it before reading
            // the item.
            if (ch.Count() == 0) {
                return null; // fail safe
            }
            // The first digital channel in table order stands for all of them; ChangeDigitalScale
            // sets every digital channel to the same scale key.
            var sca = ch.ToList()[0].Scale; // first digital channel
            return new ScaleItem(sca.Key, sca.DisplayValue, sca.ScaleValue);
        }

        /// <summary>
        // channelKeyで指定したchannelのscale値から、divs分を値に変換する
        // </summary>
        public decimal ConvertDivsToValue(string channelKey, decimal divs) {
            Channel ch = channelTable.Get(channelKey);
            // The conversion uses the scale the channel has at call time, so the same divs give a
            // different value after ChangeScale.
            return ch.Scale.ConvertToValue(divs);
        }

        /// <summary>
        // TriggerChannelのIdを返す
        // </summary>
        public int GetTriggerChannelId() {
            return trigger.Channel.Id;
        }

        /// <summary>
        // TriggerChannelのKeyを返す
        // </summary>
        public string GetTriggerChannelKey() {
            return trigger.Channel.Key;
        }

        /// <summary>
        // TriggerModeを返す
        // </summary>
        public TriggerMode GetTriggerMode() {
            return trigger.TriggerMode;
        }

        /// <summary>
        // Trigger modeのコレクションを返す
        // </summary>
        public IEnumerable<Tuple<string, string>> GetTriggerModes() {
            return triggerModeTable.Enumerate().Select((item) => {
                return new Tuple<string, string>(item.Name, item.Key);
            });
        }


        /// <summary>
        // TriggerEdgeを返す
        // </summary>
        public TriggerEdge GetTriggerEdge() {
            return trigger.TriggerEdge;
        }

        /// <summary>
        // TriggerEdgeのコレクションを返す
        // </summary>
        public IEnumerable<TriggerEdge> GetTriggerEdges() {
            return triggerEdgeTable.Enumerate();
        }

        /// <summary>
        // channelKeyの波形データを返す
        // </summary>
        public decimal[] GetWaveData(string channelKey) {
            return channelTable.Get(channelKey).GetDatas();
        }

        /// <summary>
        // 時間軸の値を返す
        // </summary>
        public decimal[] GetTimeData() {
            // Sample spacing is the sampling period times the time scale's dividing ratio; e.g.
            // SamplingMillisec 0.01 and DividingRatio 4 give 0.04, so a DataLength of 1000 yields
            // 0, 0.04, 0.08 … 39.96.
            decimal time = specObj.SamplingMillisec * timeScale.DividingRatio;
            // The length comes from the driver spec rather than from how much data any channel
            // holds, so the axis has DataLength points whatever has been received.
            int datLen = GetMaxDataLength();
            decimal[] res = new decimal[datLen];
            for (int i = 0; i < datLen; i++) {
                res[i] = i * time;
            }
            return res;
        }

        /// <summary>
        // channelKeyで指定したchannelに波形データ容器に受信した離散データを保存する（複数データ）
        // </summary>
        public void AddRangeWaveEncodedData(string channelKey, IEnumerable<int> vals) {
            // Values are saved one by one in input order; an empty sequence saves nothing, though
            // the channel lookup still happens.
            Channel chan = channelTable.Get(channelKey);
            foreach (int val in vals) {
                chan.SaveEncodedValue(val);
            }
        }

        /// <summary>
        // channelKeyのSignalのScaleCollectionを返す
        // </summary>
        public ScaleItem[] GetChannelScaleCollection(string channelKey) {
            // Uses the channel's current signal, so the list differs after ChangeSignal; ToArray
            // fixes it as a snapshot at call time.
            string scaleCollectionKey = channelTable.Get(channelKey).Signal.ScaleCollectionKey;
            return scaleCollectionTable.Get(scaleCollectionKey).Enumerate().Select((ci) => {
                return new ScaleItem(ci.Key, ci.DisplayValue, ci.ScaleValue);
            }).ToArray();
        }

        /// <summary>
        // scaleCollectionkeyで指定したScaleCollectionを返す
        // </summary>
        public ScaleItem[] GetScaleCollection(string scaleCollectionKey) {
            return scaleCollectionTable.Get(scaleCollectionKey).Enumerate().Select((ci) => {
                return new ScaleItem(ci.Key, ci.DisplayValue, ci.ScaleValue);
            }).ToArray();
        }

        /// <summary>
        // 時間軸単位を返す
        // </summary>
        public string GetTimeScaleUnit() {
            return timeScaleCollection.TimeScaleUnit;
        }

        /// <summary>
        // 時間軸スケールコレクションを返す
        // </summary>
        public ScaleItem[] GetTimeScales() {
            // Only each TimeScale's Scale is exposed; its DividingRatio and sample spacing are
            // left out, unlike GetTimeScale.
            return timeScaleCollection.Enumerate().Select((ci) => {
                return new ScaleItem(ci.Scale.Key, ci.Scale.DisplayValue, ci.Scale.ScaleValue);
            }).ToArray();
        }

        /// <summary>
        // トリガーポジションの時間を返す
        // </summary>
        public decimal GetTriggerPositionTime() {
            // Divisions times the current ScaleValue express the position as a time; e.g. 2.5 divs
            // at ScaleValue 0.5 give 1.25.
            decimal time = (GetTriggerPositionDivs()) * timeScale.Scale.ScaleValue;
            return time;
        }

        /// <summary>
        // TriggerPositionのdivsを返す
        // </summary>
        public decimal GetTriggerPositionDivs() {
            int pos_idx = trigger.TriggerPositionIndex;
            // Index times sample spacing gives the time from the start of the record; e.g. index
            // 250 at ratio 2 and sampling 0.01 is 5, which the current scale then converts to
            // divisions.
            decimal time = timeScale.DividingRatio * specObj.SamplingMillisec * pos_idx;
            decimal divs = timeScale.Scale.ConvertToDivision(time);
            return divs;
        }

        /// <summary>
        // TriggerPositionのdivsを変更する
        // </summary>
        public void ChangeTriggerPositionDivs(decimal divs) {
            // A locked position returns silently, which also leaves the index unchanged when
            // ChangeTimeScale calls this.
            if (!CanChangeTriggerPosition) {
                return;
            }
            decimal time = timeScale.Scale.ConvertToValue(divs);
            // Dividing by the sample spacing turns the time back into an index; e.g. a time of 5
            // over a spacing of 0.04 gives 125.
            decimal divsec = timeScale.DividingRatio * specObj.SamplingMillisec;
            // The cast truncates toward zero, so 5.03 / 0.04 = 125.75 becomes 125; a quotient
            // outside int range throws OverflowException, and a zero spacing throws
            // DivideByZeroException.
            int pos_idx = (int)(time / divsec);
            trigger.ChangeTriggerPositionIndex(pos_idx);
        }

        /// <summary>
        // TriggerPositionIndexを返す
        // </summary>
        public int GetTriggerPositionIndex() {
            return trigger.TriggerPositionIndex;
        }

        /// <summary>
        // TriggerPositionのIndexを変更する
        /// </summary>
        /// <param name="index">Index.</param>
        public void ChangeTriggerPositionIndex(int index) {
            // No CanChangeTriggerPosition check here, unlike ChangeTriggerPositionDivs.
            trigger.ChangeTriggerPositionIndex(index);
        }

        /// <summary>
        // デコードされた値を持つトリガレベルを返す
        // </summary>
        public decimal GetDecodedTriggerLevel() {
            return trigger.TriggerLevel;
        }

        /// <summary>
        // エンコードされた値を持つトリガレベルを返す
        // </summary>
        public int GetEncodedTriggerLevel() {
            decimal level = trigger.TriggerLevel;
            // Encoding uses the quantization of the trigger channel's current signal, so the same
            // decoded level gives a different integer after a signal or trigger-channel change.
            return trigger.Channel.Signal.Quantization.Encode(level);
        }

        /// <summary>
        // channelKeyで指定したChannelのOffsetの最大値、最小値を返す
        // </summary>
        public Tuple<decimal, decimal> GetChannelOffsetRange(string channelKey) {
            return channelTable.Get(channelKey).OffsetRange;
        }

        /// <summary>
        // channelKeyで指定したChannelのOffsetを返す
        // </summary>
        public decimal GetChannelOffset(string channelKey) {
            return channelTable.Get(channelKey).Offset;
        }

        /// <summary>
        // channelKeyで指定したChannelのNameを返す
        // </summary>
        public string GetChannelName(string channelKey) {
            return channelTable.Get(channelKey).Text;
        }

        /// <summary>
        // channelKeyで指定したChannelのSignalをsignalKeyで指定したシグナルに変更する
        // </summary>
        public void ChangeSignal(string channelKey, string signalKey) {
            if (!CanChangeChannelSignal) {
                return;
            }
            Channel chan = channelTable.Get(channelKey);
            // The signal key is looked up in the channel's own signal collection, so it must
            // belong to that collection.
            Signal sig = signalCollectionTable.Get(chan.SignalCollectionKey).Get(signalKey);
            ScaleCollection scalc = scaleCollectionTable.Get(sig.ScaleCollectionKey);
            Scale scale = scalc.GetDefault();
            OffsetRange range = scalc.OffsetRange;

            chan.ChangeSignal(sig);

            //ChannelScaleCollectionの再登録
            var scalcs = scalc.Enumerate().Select((s) => {
                return new ScaleItem(s.Key, s.DisplayValue, s.ScaleValue);
            });
            // The new scale list is announced before the scale and offset change below, so
            // listeners already hold the list the new scale is taken from; the list itself is a
            // deferred query over scalc.
            ChannelScaleListChanged?.Invoke(chan.Key, scalcs);

            // The scale becomes the new collection's default even if the previous scale key also
            // exists there.
            chan.ChangeScale(scale);

            chan.ChangeOffsetRange(range.Min, range.Max);
            // The range is replaced before the offset is reset to zero, so the zero offset is
            // applied under the new signal's range.
            chan.ChangeOffset(0.0m);
        }

        /// <summary>
        // channelKeyで指定したChannelに離散化された波形データを保存する
        // </summary>
        public void AddWaveEncodedData(string channelKey, Int32 data) {
            Channel chan = channelTable.Get(channelKey);
            chan.SaveEncodedValue(data);
        }

        /// <summary>
        // channelKeyで指定したChannelのScaleをscaleKeyで指定したスケールに変更する
        // </summary>
        public void ChangeScale(string channelKey, string scaleKey) {
            Channel chan = channelTable.Get(channelKey);
            // Not gated by any CanChange flag; the key is resolved in the scale collection of the
            // channel's current signal, so after ChangeSignal only keys from the new collection
            // are valid.
            Scale scale = scaleCollectionTable.Get(chan.Signal.ScaleCollectionKey).Get(scaleKey);
            chan.ChangeScale(scale);
        }

        /// <summary>
        // デジタル系のchannelKeyを持つchannelにscaleKeyで指定したスケールに変更する
        // </summary>
        public void ChangeDigitalScale(string scaleKey) {
            // Every channel with the Digital bit is changed, each resolving scaleKey in its own
            // signal's scale collection, so the key must exist in each of those collections.
            foreach (Channel ch in channelTable.Enumerate().Where((ch) => {
                return ch.Type.HasFlag(ChannelType.Digital);
            })) {
                string scaleCollectionKey = ch.Signal.ScaleCollectionKey;
                Scale scale = scaleCollectionTable.Get(scaleCollectionKey).Get(scaleKey);
                ch.ChangeScale(scale);
            }
            // Raised once after the loop, even when no channel matched.
            DigitalScaleChanged?.Invoke(scaleKey);
        }

        /// <summary>
        // channelKeyで指定したChannelのOffsetを変更する
        /// </summary>
        public void ChangeOffset(string channelKey, decimal offset) {
            Channel chan = channelTable.Get(channelKey);
            chan.ChangeOffset(offset);
        }

        /// <summary>
        // TriggerChannelをchannelKeyで指定したチャンネルに変更する
        /// </summary>
        public void ChangeTriggerChannel(string channelKey) {
            if (!CanChangeTriggerChannel) {
                return;
            }
            Channel chan = channelTable.Get(channelKey);
            trigger.ChangeTriggerChannel(chan);
        }

        /// <summary>
        // TriggerEdgeをedgeKeyで指定したエッジに変更する
        /// </summary>
        public void ChangeTriggerEdge(string edgeKey) {
            if (!CanChangeTriggerEdge) {
                return;
            }
            var edge = triggerEdgeTable.Get(edgeKey);
            trigger.ChangeTriggerEdge(edge);
        }

        /// <summary>
        // TriggerModeをmodeKeyで指定したモードに変更する
        /// </summary>
        public void ChangeTriggerMode(string modeKey) {
            if (!CanChangeTriggerMode) {
                return;
            }
            var mode = triggerModeTable.Get(modeKey);
            trigger.ChangeTriggerMode(mode);
        }

        /// <summary>
        // TriggerLevelを1Div分増やす
        /// </summary>
        public void AddTriggerLevelDiv() {
            if (!CanChangeTriggerLevel) {
                return;
            }
            // One division is converted through the trigger channel's current scale, so the step
            // size follows that channel's scale and changes when the trigger channel or its scale
            // changes.
            decimal val = trigger.Channel.Scale.ConvertToValue(1.0m);
            trigger.AddTriggerLevel(val);
        }

        /// <summary>
        // TriggerLevelを変更する
        /// </summary>
        public void ChangeTriggerLevel(decimal level) {
            if (!CanChangeTriggerLevel) {
                return;
            }
            trigger.ChangeTriggerLevel(level);
        }

        /// <summary>
        // TriggerLevelを増加する
        /// </summary>
        public void AddTriggerLevel(decimal addVal) {
            if (!CanChangeTriggerLevel) {
                return;
            }
            trigger.AddTriggerLevel(addVal);
        }

        /// <summary>
        // TriggerLevelを1Div分戻す
        /// </summary>
        public void SubTriggerLevelDiv() {
            if (!CanChangeTriggerLevel) {
                return;
            }
            // Same as AddTriggerLevelDiv with −1 division, so the level drops by one division of
            // the trigger channel's scale.
            decimal val = trigger.Channel.Scale.ConvertToValue(-1.0m);
            trigger.AddTriggerLevel(val);
        }

        /// <summary>
        // TriggerLevelをdivs分増やす
        /// </summary>
        /// <param name="divs">DIV量</param>
        public void MoveTriggerLevel(decimal divs) {
            if (!CanChangeTriggerLevel) {
                return;
            }
            // Fractional and negative divs are accepted; e.g. −0.5 lowers the level by half a
            // division of the trigger channel's scale.
            decimal val = trigger.Channel.Scale.ConvertToValue(divs);
            trigger.AddTriggerLevel(val);
        }

        /// <summary>
        // TimeScaleをkeyで指定したタイムスケールに変更する
        /// </summary>
        public void ChangeTimeScale(string key) {
            if (!CanChangeTimeScale) {
                return;
            }
            TimeScale ts = timeScaleCollection.Get(key);

            //tpdivsをキープして、TimeScaleにあったtpindexを計算して再登録
            decimal posTime = (trigger.TriggerPositionIndex * timeScale.DividingRatio) * specObj.SamplingMillisec;
            decimal posDivs = posTime / timeScale.Scale.ScaleValue;

            // The new scale must be stored before ChangeTriggerPositionDivs runs, because that
            // method reads timeScale to turn the kept divs back into an index for the new ratio.
            timeScale = ts; // timescaleの更新
            // If CanChangeTriggerPosition is false this returns early, so the index stays the same
            // and the position shifts in divisions under the new scale.
            this.ChangeTriggerPositionDivs(posDivs);

            // The fourth argument is the new sample spacing, dividing ratio times sampling period,
            // the same figure GetTimeScale reports.
            TimeScaleChanged?.Invoke(new TimeScaleItem(ts.Scale.Key, ts.Scale.DisplayValue, ts.Scale.ScaleValue, ts.DividingRatio * specObj.SamplingMillisec));

        }

        /// <summary>
        // 分周比を取得する
        /// </summary>
        public int GetDividingRatio() {
            return timeScale.DividingRatio;
        }

        /// <summary>
        // データのサイズを取得する
        /// </summary>
        public int GetMaxDataLength() {
            // Fixed by the driver spec and independent of the current time scale.
            return specObj.DataLength;
        }

        /// <summary>
        // スケールアイテムを取得する
        /// </summary>
        public TimeScaleItem GetTimeScale() {
            var ts = timeScale.Scale;
            return new TimeScaleItem(ts.Key, ts.DisplayValue, ts.ScaleValue, timeScale.DividingRatio * specObj.SamplingMillisec);
        }

        /// <summary>
        // Managerにデータベースの参照を渡す
        /// </summary>
        public void LendTables(IWaveDataBaseOperator ope) {
            // The operator receives the very instances this class reads, so edits made through it
            // change the service's data directly; channels it adds after Initialize miss the
            // defaults and the event relays.
            ope.SetTables(
                channelTable,
                signalCollectionTable,
                scaleCollectionTable,
                triggerEdgeTable,
                triggerModeTable,
                timeScaleCollection,
                specObj);
        }


        public void BeginSave() {
            // Starts a save on every channel in table order; EndSave closes it for the same
            // channels.
            foreach (Channel ch in channelTable.Enumerate()) {
                ch.BeginSave();
            }
        }

        public void EndSave() {
            foreach (Channel ch in channelTable.Enumerate()) {
                // Each channel finishes its save and then builds its envelope before the next
                // channel is handled.
                ch.EndSave();
                ch.MakeEnvelope();
            }
        }

        public void UpdateTriggerTime(int value) {
            // Only relays the value to listeners; nothing is stored, so no getter can return it
            // later.
            TriggerTimeChanged?.Invoke(value);
        }

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.WaveDataBaseService;

    }
}
