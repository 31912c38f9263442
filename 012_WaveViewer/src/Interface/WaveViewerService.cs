/*
 * Builds the waveform viewer and is the one entry point that drives it. It owns the domain models
 * (grid, time scale, trigger, measures, channels), wraps them in view models, attaches those to
 * the screen areas and passes each public call on to the model it concerns. Setup has a fixed
 * order: InitializeGrid, then CreateChannel for each channel, then InitializeTrigger, which looks
 * up an existing channel, then InitializeMeasure, which takes the first channel, and last Create,
 * which assembles the control. The trigger level and every channel share one stacking list
 * numbered from 0 at the front, and the Bring methods renumber it. Model changes reach the host
 * only through the events at the end of the class.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WaveViewer.Domain;

namespace WaveViewer.Interface
{
    /// <summary>
    /// WaveViewerのメイン部分を構成するサービス
    /// </summary>
    public class WaveViewerService
    {
        // ---------------------------------- Domain layer 属性 ---------------------------------
        private readonly ColorPalette palette = new ColorPalette();
        /// <summary>
        /// Palette-backed model behind viewerVm, which produces screenshots and redraw requests.
        /// </summary>
        private ViewerModel viewerModel;

        private readonly ChannelTable channelTable = new ChannelTable();
        /// <summary>
        /// Every model that takes part in stacking: the trigger level plus each channel. ZOrder 0
        /// is the front. The Bring methods assume the orders are the contiguous values 0..Count-1.
        /// </summary>
        private readonly List<IZOrderModel> zOrders = new List<IZOrderModel>();
        /// <summary>
        /// One collection shared with every pointer and scale view model, so all of them see the
        /// same set of selectable items: channels, trigger level and trigger position.
        /// </summary>
        private readonly SelectableModelCollection selectables = new SelectableModelCollection();

        private GridModel gridModel;

        /// <summary>
        /// Both stay null until InitializeTrigger assigns them. The TriggerLevel and
        /// TriggerPosition methods below dereference them directly.
        /// </summary>
        private VerticalLocationModel triggerLevel;
        private HorizontalLocationModel triggerPosition;

        private TriggerModel trigger;
        private TimeScale timeScale;
        private InformationModel infoModel;

        /// <summary>
        /// These three stay null until InitializeMeasure runs. The measure getters, the toggles and
        /// Create all need that call first.
        /// </summary>
        private MeasureModel measureModel;
        private ValueMeasureModel valueMeasure;
        private TimeMeasureModel timeMeasure;

        private StateModel state;

        private TriggerTimeModel triggerTime;

        // --------------------------------- Application layer 属性 ---------------------------------

        private WaveViewModel viewerVm;

        /// <summary>
        /// These view models wrap models whose size never changes, so the constructor creates them
        /// once and binds them to their areas right away.
        /// </summary>
        private GridAreaViewModel gridVm;
        private LeftPointerAreaViewModel leftPointerAreaVm;
        private TriggerSettingInfoAreaViewModel triggerInfoVm;

        // --------------------------------- Interface layer 属性 -----------------------------------

        // 箇所は格納していくだけだから、順番はかかってこない
        private readonly TopInfoArea topInfoArea = new TopInfoArea();
        private readonly TopPointerArea topPointerArea = new TopPointerArea();
        private readonly BottomInfoArea bottomInfoArea = new BottomInfoArea();

        private readonly LeftScaleArea leftScaleArea = new LeftScaleArea();
        private readonly LeftPointerArea leftPointerArea = new LeftPointerArea();

        private readonly RightScaleArea rightScaleArea = new RightScaleArea();

        private readonly GridArea gridArea = new GridArea();

        private readonly TriggerSettingInfoArea triggerInfoArea = new TriggerSettingInfoArea();

        // 左と右に順番に配置することだけ気を付ける
        private readonly List<ScaleArea> analogScaleAreas = new List<ScaleArea>();

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.WaveViewerService;

        // ------------------------------------------------------------------------------------------

        /// <summary>
        /// <see cref="WaveViewerService"/>の新しいインスタンスを作り出す
        /// </summary>
        public WaveViewerService()
        {
            // Construction order follows the dependencies. The grid comes before the time scale
            // built on it, the time scale before the trigger, and the trigger and time scale
            // before the information model. All of them share the same palette.
            viewerModel = new ViewerModel(palette);
            gridModel = new GridModel(palette);
            timeScale = new TimeScale(gridModel);
            trigger = new TriggerModel(timeScale);
            infoModel = new InformationModel(trigger, timeScale, palette);
            state = new StateModel(palette);
            triggerTime = new TriggerTimeModel(palette);

            viewerVm = new WaveViewModel(viewerModel);

            // Sizeの変わることが絶対にないConfiguration->AreaのViewModelはここで生成
            gridVm = new GridAreaViewModel(gridModel);
            // Gets the shared selectables collection, so it sees channels and trigger items that
            // are added later.
            leftPointerAreaVm = new LeftPointerAreaViewModel(selectables);
            triggerInfoVm = new TriggerSettingInfoAreaViewModel(infoModel);
            gridArea.SetViewModel(gridVm);
            leftPointerArea.SetViewModel(leftPointerAreaVm);
            triggerInfoArea.SetViewModel(triggerInfoVm);
            // The trigger settings area goes into the bottom info area here. Create later also
            // places the measure info area there.
            bottomInfoArea.Set(triggerInfoArea);
        }

        // --------------------------------Service Method------------------------------------------

        /// <summary>
        /// 指定したキーで紐づけられているチャネルが反転されているかを取得します。
        /// </summary>
        /// <param name="channelViewerKey">返却するチャネルの反転が設定されているか知りたいチャネルに指定したキー値</param>
		/// <returns>反転</returns>
        public bool GetChannelInverted(string channelViewerKey)
        {
            // Every per-channel method below resolves the key through channelTable first. A key
            // only works after CreateChannel has added that channel.
            var channel = channelTable.Get(channelViewerKey);
            return channel.Inverted;
        }

        /// <summary>
        /// 指定したキーで紐づけられているチャネルの反転を切り替えます
        /// </summary>
        /// <param name="channelViewerKey">反転を切り替えたいチャネルに指定したキー値</param>
        public void ToggleChannelInvert(string channelViewerKey)
        {
            var channel = channelTable.Get(channelViewerKey);
            // Flips the current state. ChangeChannelInverted sets an explicit value instead.
            // Either way the channel's InvertedChanged handler raises ChannelInvertChanged with
            // this key.
            channel.ToggleInverted();
        }

        /// <summary>
        /// 指定したキーで紐づけられているチャネルの反転を変更します
        /// </summary>
        /// <param name="channelViewerKey">反転を切り替えたいチャネルに指定したキー値</param>
        /// <param name="inverted"></param>
        public void ChangeChannelInverted(string channelViewerKey, bool inverted)
        {
            var channel = channelTable.Get(channelViewerKey);
            channel.ChangeInverted(inverted);
        }

        /// <summary>
        /// 指定したキーで紐づけられているチャネルの可視かを取得します
        /// </summary>
        /// <param name="channelViewerKey"></param>
        /// <returns></returns>
        public bool GetChannelVisible(string channelViewerKey)
        {
            var channel = channelTable.Get(channelViewerKey);
            return channel.Visible;
        }

        /// <summary>
        /// 指定したキーで紐づけられているチャネルの可視を変更します
        /// </summary>
        /// <param name="channelViewerKey">表示を切り替えたいチャネルに指定したキー値</param>
        /// <param name="visibled"></param>
        public void ChangeChannelVisibled(string channelViewerKey, bool visibled)
        {
            var channel = channelTable.Get(channelViewerKey);
            channel.ChangeVisibled(visibled);
        }

        /// <summary>
        /// 指定したキーで紐づけられているチャネルの表示位置を取得します。
        /// </summary>
        /// <param name="channelViewerKey">返却する表示位置を知りたいチャネルに紐づいたキー名</param>
        /// <returns>表示位置（DIV）</returns>
        public float GetChannelDivs(string channelViewerKey)
        {
            var channel = channelTable.Get(channelViewerKey);
            return channel.Divs;
        }
        /// <summary>
        /// 指定したキーで紐づけられているチャネルの重なり順を取得します。
        /// </summary>
        /// <param name="channelViewerKey">返却する重なり順を知りたいチャネルに紐づいたキー名</param>
        /// <returns>重なり順</returns>
        public int GetChannelZOrder(string channelViewerKey)
        {
            var channel = channelTable.Get(channelViewerKey);
            return channel.ZOrder;
        }

        /// <summary>
        /// トリガーの表示順を取得します
        /// </summary>
        public int GetTriggerZOrder()
        {
            // Reads the trigger level model, so this needs InitializeTrigger to have run.
            return trigger.TriggerLevel.ZOrder;
        }

        /// <summary>
        /// 波形ビュワー内のグリッドを初期化します。
        /// </summary>
        /// <param name="stepPerRow">垂直方向の一目盛りの間にあるステップ数</param>
        /// <param name="stepsPerCol">水平方向の一目盛りの間にあるステップ数</param>
        /// <param name="maxRows">垂直方向の最大行数</param>
        /// <param name="maxCols">水平方向の最大列数</param>
        public void InitializeGrid(int stepPerRow, int stepsPerCol, int maxRows, int maxCols)
        {
            // Stores the steps per division and the division counts. GetGridVerticalSteps and the
            // others below read them back, and InitializeMeasure uses MaxColumns and MaxRows to
            // place its cursors.
            gridModel.StepsPerColumn = stepsPerCol;
            gridModel.StepsPerRow = stepPerRow;
            gridModel.MaxRows = maxRows;
            gridModel.MaxColumns = maxCols;
            // Selects the full grid, columns 0 to maxCols and rows 0 to maxRows. For example,
            // maxCols 10 and maxRows 8 select all ten columns and all eight rows.
            gridModel.ChangeSelectColumns(0, maxCols);
            gridModel.ChangeSelectRows(0, maxRows);
        }

        /// <summary>
        /// トリガーに関する情報を設定
        /// </summary>
        /// <param name="defaultChannelKey"></param>
        /// <param name="defaultTriggerPositionDiv"></param>
        /// <param name="defaultTriggerPositionStep"></param>
        /// <param name="interactor"></param>
        /// <param name="positionInteractor"></param>
        public void InitializeTrigger(string defaultChannelKey, ushort defaultTriggerPositionDiv, ushort defaultTriggerPositionStep,
            ITriggerLevelInteractor interactor = null, ITriggerPositionInteractor positionInteractor = null)
        {
            // The key must belong to a channel that was already created, so channels have to be
            // created before this call.
            var defaultChannel = channelTable.Get(defaultChannelKey);
            trigger.ChangeChannel(defaultChannel);

            // 初期に表示するチャネルのグリッドの0地点にトリガーを設置しておく
            triggerLevel = new VerticalLocationModel(gridModel, (ushort)defaultChannel.Division, (ushort)defaultChannel.Step);
            // The level is built from the default channel's Division and Step, cast to ushort. The
            // optional interactor is passed on to the trigger model unchanged.
            trigger.InitializeTriggerLevel(triggerLevel, interactor);

            // トリガーは一番上の階に設定し、選択に関する処理にも追加しておく
            trigger.TriggerLevel.SetZOrder(0);
            // Taking 0 puts the level in front of everything. Channels created earlier already
            // hold 1 and up (see CreateChannel), so the sequence stays 0..n.
            zOrders.Add(trigger.TriggerLevel);
            selectables.Add(trigger.TriggerLevel);

            var triggerLevelPointerArea = new TriggerLevelPointerArea();
            var triggerLevelPointerAreaVm = new TriggerLevelPointerAreaViewModel(trigger, gridModel, selectables);
            triggerLevelPointerArea.SetViewModel(triggerLevelPointerAreaVm);
            leftPointerArea.Add(triggerLevelPointerArea);

            // 水平位置に関する情報を設定
            triggerPosition = new HorizontalLocationModel(gridModel, defaultTriggerPositionDiv, defaultTriggerPositionStep);
            trigger.InitializeTriggerPosition(triggerPosition, positionInteractor);

            // The position marker is selectable but is not added to zOrders, so the Bring methods
            // never reorder it.
            selectables.Add(trigger.TriggerPosition);

            // Shows the horizontal trigger marker in the top pointer area. Its view model shares
            // the trigger, grid and selectables with the level pointer.
            var toptriggerPositionPointerArea = new TriggerPositionPointerArea();
            var toptriggerPositionPointerAreaVm = new TriggerPositionPointerAreaViewModel(trigger, gridModel, selectables);
            toptriggerPositionPointerArea.SetViewModel(toptriggerPositionPointerAreaVm);
            topPointerArea.Set(toptriggerPositionPointerArea);

            // The top pointer area also gets its own view model over the trigger, in addition to
            // the child area set just above.
            var topTriggerPositionPointerAreaVm = new TopPointerAreaViewModel(trigger);
            topPointerArea.SetViewModel(topTriggerPositionPointerAreaVm);
        }

        /// <summary>
        /// 計測の初期化を行いす。
        /// </summary>
        public void InitializeMeasure()
        {
            // The time cursors start at column 1 and at MaxColumns - 1, both at step 0. With 10
            // columns they sit at divisions 1 and 9. This relies on InitializeGrid having set
            // MaxColumns.
            timeMeasure = new TimeMeasureModel(timeScale,
                new HorizontalLocationModel(gridModel, 1, 0),
                new HorizontalLocationModel(gridModel, (ushort)(gridModel.MaxColumns - 1), 0), palette);
            // The value measure starts on the first channel in the table. First throws
            // InvalidOperationException if no channel exists yet. Its cursors go at row 1 and at
            // MaxRows - 1.
            valueMeasure = new ValueMeasureModel(channelTable.Enumerate().First(),
                new VerticalLocationModel(gridModel, 1, 0),
                new VerticalLocationModel(gridModel, (ushort)(gridModel.MaxRows - 1), 0), palette);

            // These lambdas forward model events to this class's public events. The ?. operator
            // skips the call when nobody is subscribed.
            valueMeasure.MeasureChannnelChanged += key => MeasureChannelChanged?.Invoke(key);
            valueMeasure.VisibleChanged += visibled => ValueMeasureVisibleChanged?.Invoke(visibled);

            measureModel = new MeasureModel(timeMeasure, valueMeasure, palette);
            timeMeasure.VisibleChanged += visibled => TimeMeasureVisibledChanged?.Invoke(visibled);
        }

        /// <summary>
        /// View領域のスクリーンショットを作成します。
        /// </summary>
        /// <returns>スクリーンショット</returns>
        public Image CreateImage()
        {
            // Delegates to the viewer view model; the returned Image is whatever that model draws.
            return viewerVm.CreateImage();
        }

        /// <summary>
        /// 表示するチャネルを設定します。
        /// </summary>
        /// <param name="key">重複の無い任意の値を設定してください</param>
        /// <param name="channelName">チャネル名</param>
        /// <param name="defaultDiv">設定時の表示行（Div）</param>
        /// <param name="defualtStep">設定時の表示行（Step）</param>
        /// <param name="maxDataLength">波形の最大データ数</param>
        /// <param name="type">チャネルの種類</param>
        /// <param name="color">波形表示色</param>
        /// <param name="externalConnectionKey">外部と紐づけておくためのキー</param>
        public void CreateChannel(string key, string channelName, ushort defaultDiv, ushort defualtStep, int maxDataLength, ChannelType type, Color color, string externalConnectionKey = "")
        {
            // The channel color is registered under the key before anything else. An unsupported
            // type therefore throws after the palette already holds the color.
            palette.AddChannelColor(key, color);
            IWaveInterpolator interpolator;
            // Analog channels use AnalogWaveInterpolator, which leaves points unchanged. Digital
            // channels use DigitalWaveInterpolator. Any other ChannelType value is rejected.
            switch (type)
            {
                case ChannelType.Analog:
                    interpolator = new AnalogWaveInterpolator();
                    break;
                case ChannelType.Digital:
                    interpolator = new DigitalWaveInterpolator();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type));
            }
            // Each channel gets its own vertical location at the given division and step, and its
            // own wave buffer of maxDataLength points. The buffer is tied to the shared grid and
            // time scale. The literal 0 is passed as the sixth-from-last argument.
            var channel = new ChannelModel(key, channelName,
                new VerticalLocationModel(gridModel, defaultDiv, defualtStep), new WaveModel(gridModel, maxDataLength, interpolator, timeScale),
                type, palette, 0, externalConnectionKey);

            // トリガーレベルの1段下にチャネルを配置する
            var order = zOrders.Count + 1;// 最前面にトリガーがあるため、順番は１から始める
            // The order comes from zOrders.Count + 1. If channels are created before
            // InitializeTrigger, as the XML import does, the first gets 1 and the second 2, and
            // the trigger later takes 0. If the trigger already exists, Count includes it, so the
            // first channel gets 2.
            channel.SetZOrder(order);
            zOrders.Add(channel);
            selectables.Add(channel);

            // ビューに変更情報を伝播するイベントをフックしておく
            // ビューにいる人:サービスはビューに何かしらを指示するこがないのだからイベントを通して変更情報を伝播する
            channel.InvertedChanged += () => ChannelInvertChanged?.Invoke(key);
            // Both handlers capture key, so subscribers learn which channel changed without
            // holding the channel model.
            channel.VisibleChanged += () => ChannelVisibleChanged?.Invoke(key);

            // ビューの種類毎に必要な領域に、チャネルを表示するための領域を生成
            if (type == ChannelType.Analog)
            {
                // Only analog channels get a scale. The scale is only queued here, and Create
                // divides the queue between the left and right scale areas. An analog channel
                // created after Create is never placed.
                var scaleArea = new ScaleArea();
                var scaleAreaVm = new ScaleAreaViewModel(channel, gridModel, selectables);
                scaleArea.SetViewModel(scaleAreaVm);
                analogScaleAreas.Add(scaleArea);
            }

            // Every channel, analog or digital, draws its waveform in the grid area and gets a
            // pointer in the left pointer area.
            var waveLineArea = new WaveLineArea();
            var waveLineAreaVm = new WaveLineAreaViewModel(gridModel, channel);
            waveLineArea.SetViewModel(waveLineAreaVm);
            gridArea.Add(waveLineArea);

            var channelPointerArea = new ChannelPointerArea();
            var channelPointerAreaVm = new ChannelPointerAreaViewModel(channel, gridModel, selectables);
            channelPointerArea.SetViewModel(channelPointerAreaVm);
            leftPointerArea.Add(channelPointerArea);

            // The channel is added to the table last, so the key lookups above only work once
            // construction has finished without an exception.
            channelTable.Add(channel);
        }

        /// <summary>
        /// トリガーの値を変更できるかどうかを取得/設定します
        /// </summary>
        public bool CanChangeTriggerLevel
        {
            // Both properties read and write the trigger models directly. They need
            // InitializeTrigger first.
            get { return trigger.TriggerLevel.CanChange; }
            set { trigger.TriggerLevel.CanChange = value; }
        }

        /// <summary>
        /// トリガーの位置を変更できるかどうかを取得/設定します
        /// </summary>
        public bool CanChangeTriggerPosition
        {
            get { return trigger.TriggerPosition.CanChange; }
            set { trigger.TriggerPosition.CanChange = value; }
        }

        /// <summary>
        /// ビューワの状態を変更する
        /// </summary>
        /// <param name="text"></param>
        public void ChangeStateText(string text)
        {
            state.ChangeText(text);
        }

        /// <summary>
        /// チャネルの一覧情報を取得します
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ChannelItem> GetChannelItems()
        {
            // The sequence is lazy: each enumeration builds fresh ChannelItem objects from the
            // current channel names and keys.
            return channelTable.Enumerate()
                .Select(ch => new ChannelItem(ch.ChannelName, ch.Key, ch.ExternalConnectionKey));
        }

        /// <summary>
        /// チャネルの一覧情報を取得します。
        /// </summary>
        /// <param name="type">取得する種類</param>
        /// <returns>一覧</returns>
        public IEnumerable<ChannelItem> GetChannelItems(ChannelType type)
        {
            // HasFlag keeps a channel when its Type contains every bit of the requested type, so
            // ChannelType is used as a flags value here.
            return channelTable.Enumerate()
                .Where(ch => ch.Type.HasFlag(type))
                .Select(ch => new ChannelItem(ch.ChannelName, ch.Key, ch.ExternalConnectionKey));
        }

        /// <summary>
        /// 計測するチャネルを変更
        /// </summary>
        /// <param name="channelKey"></param>
        public void ChangeMeasureChannel(string channelKey)
        {
            var channel = channelTable.Get(channelKey);
            valueMeasure.ChangeMeasureChannel(channel);
        }

        /// <summary>
        /// チャネルのオフセットを変更
        /// </summary>
        /// <param name="key"></param>
        /// <param name="offset"></param>
        public void ChangeChannelOffset(string key, decimal offset)
        {
            channelTable.Get(key).ChangeOffset(offset);
        }

        /// <summary>
        /// デジタルチャネルの名前が表示されているかどうか
        /// </summary>
        public bool DigitalSignalNameVisible
        {
            get
            {
                // True only when every digital channel shows its name. With no digital channels,
                // All returns true.
                return channelTable.Enumerate()
                    .Where(ch => ch.Type.HasFlag(ChannelType.Digital))
                    .All(ch => ch.SignalNameVisible);
            }
        }

        /// <summary>
        /// ビューの波形データをクリアする
        /// </summary>
        public void ClearWaveData()
        {
            // Clears the stored wave data of every channel in the table; the channels themselves
            // and their settings stay.
            foreach (var ch in channelTable.Enumerate())
                ch.ClearWaveData();
        }

        /// <summary>
        /// 時間軸の計測がどうか
        /// </summary>
        public bool TimeMeasureVisible
        {
            get
            {
                // Throws NullReferenceException until InitializeMeasure has created timeMeasure.
                // The same holds for valueMeasure below.
                return timeMeasure.Visible;
            }
        }

        /// <summary>
        /// 電圧軸の計測がどうか
        /// </summary>
        public bool ValueMeasureVisible
        {
            get
            {
                return valueMeasure.Visible;
            }
        }

        /// <summary>
        /// トリガーの初期Div位置
        /// </summary>
        public int DefaultTriggerPositionDiv
        {
            // These return the defaults kept by the position model, not its current place.
            get { return trigger.TriggerPosition.DefaultDiv; }
        }

        /// <summary>
        /// トリガーの初期Step位置
        /// </summary>
        public int DefaultTriggerPositionStep
        {
            get { return trigger.TriggerPosition.DefaultStep; }
        }

        /// <summary>
        /// 時間軸の計測の可視を切り替える
        /// </summary>
        public void ToggleTimeMeasureVisible()
        {
            timeMeasure.ToggleVisible();
        }

        /// <summary>
        /// 電圧軸の計測の可視を切り替える
        /// </summary>
        public void ToggleValueMeasureVisible()
        {
            valueMeasure.ToggleVisible();
        }

        /// <summary>
        /// 指定したチャネルのシグナル名の可視を切り替える
        /// </summary>
        /// <param name="channelKey"></param>
        public void ToggleSignalNameVisible(string channelKey)
        {
            channelTable.Get(channelKey).ToggleSignalNameVisible();
        }

        /// <summary>
        /// デジタルチャネルのシグナル名の可視を切り替える
        /// </summary>
        public void ToggleDigitalSignalNameVisible()
        {
            // The starting value is the combined state, but each digital channel flips on its own,
            // and visibled ends as the last channel's new state. With no digital channels nothing
            // flips and the event reports true.
            bool visibled = DigitalSignalNameVisible;
            foreach (var ch in channelTable.Enumerate().Where(ch => ch.Type.HasFlag(ChannelType.Digital)))
            {
                ch.ToggleSignalNameVisible();
                visibled = ch.SignalNameVisible;
            }
            // Raised once, after all channels have flipped.
            DigitalChannelNameVisibleChanged?.Invoke(visibled);
        }

        /// <summary>
        /// デジタルチャネルのシグナル名の可視を切り替える
        /// </summary>
        public void ChangeDigitalSignalNameVisible(bool visibled)
        {
            // Sets every digital channel to the same value. The event fires once per digital
            // channel with that value, and not at all when there are none.
            foreach (var ch in channelTable.Enumerate().Where(ch => ch.Type.HasFlag(ChannelType.Digital)))
            {
                ch.ChangeSignalNameVisible(visibled);
                DigitalChannelNameVisibleChanged?.Invoke(visibled);
            }
        }

        /// <summary>
        /// アナログチャネルのシグナル名の可視を切り替える
        /// </summary>
        public void ToggleAnalogSignalNameVisible()
        {
            // Each analog channel flips its own state, so channels that differ before the call
            // still differ afterwards. No event is raised here.
            foreach (var ch in channelTable.Enumerate().Where(ch => ch.Type.HasFlag(ChannelType.Analog)))
            {
                ch.ToggleSignalNameVisible();
            }
        }

        /// <summary>
        /// 指定したチャネルの可視を切り替える
        /// </summary>
        /// <param name="channelKey"></param>
        public void ToggleChannelVisible(string channelKey)
        {
            // Each channel's own VisibleChanged handler raises ChannelVisibleChanged with its key;
            // Show and Hide below go through the same channels.
            channelTable.Get(channelKey).ToggleVisible();
        }

        /// <summary>
        /// 指定した全チャネルを表示
        /// </summary>
        public void ShowAllChannel()
        {
            foreach (var ch in channelTable.Enumerate())
                ch.Show();
        }

        /// <summary>
        /// 指定した全チャネルを非表示化
        /// </summary>
        public void HideAllChannel()
        {
            foreach (var ch in channelTable.Enumerate())
                ch.Hide();
        }

        /// <summary>
        /// トリガーを最手前にもってくる
        /// </summary>
        public void BringTriggerToFrontMost()
        {
            BringModelToFrontmost(trigger.TriggerLevel);
        }

        /// <summary>
        /// 指定したチャネルを最手前にもってくる
        /// </summary>
        public void BringChannelToFrontmost(string channelKey)
        {
            var channel = channelTable.Get(channelKey);
            BringModelToFrontmost(channel);
        }

        /// <summary>
        /// 指定したモデルを最手前にもってくる
        /// </summary>
        private void BringModelToFrontmost(IZOrderModel model)
        {
            // Every model in front of the target moves back by one, and the target takes 0. For
            // example, with trigger 0, A 1 and B 2, bringing B forward gives B 0, trigger 1 and A
            // 2. Orders behind B stay as they are.
            int order = model.ZOrder;
            int frontmost = 0;
            foreach (var ch in zOrders)
            {
                // The target itself is skipped, because its order is not less than itself.
                if (ch.ZOrder < order)
                    ch.SetZOrder(ch.ZOrder + 1);
            }
            model.SetZOrder(frontmost);
        }

        /// <summary>
        /// チャネルを手前に移動する
        /// </summary>
        /// <param name="channelKey"></param>
        public void BringChannelToFront(string channelKey)
        {
            var channel = channelTable.Get(channelKey);
            BringModelToFront(channel);
        }

        /// <summary>
        /// トリガーを1つ手前に移動する
        /// </summary>
        public void BringTriggerToFront()
        {
            BringModelToFront(trigger.TriggerLevel);
        }

        private void BringModelToFront(IZOrderModel model)
        {
            // Swaps the target with the model one step in front of it. A model already at 0 is
            // left alone.
            int order = model.ZOrder;
            if (order == 0)// min:0
                return;
            int afterOrder = order - 1;// min:0
            // First throws InvalidOperationException if no model holds order - 1. This relies on
            // the orders being contiguous.
            zOrders.First(ch => ch.ZOrder == afterOrder).SetZOrder(order);
            model.SetZOrder(afterOrder);
        }

        /// <summary>
        /// チャネルを奥に移動する
        /// </summary>
        /// <param name="channelKey"></param>
        public void BringChannelToBack(string channelKey)
        {
            var channel = channelTable.Get(channelKey);
            BringModelToBack(channel);
        }

        /// <summary>
        /// トリガーを奥に移動する
        /// </summary>
        public void BringTriggerToBack()
        {
            BringModelToBack(trigger.TriggerLevel);
        }

        /// <summary>
        /// モデルを奥に移動する
        /// </summary>
        /// <param name="model"></param>
        private void BringModelToBack(IZOrderModel model)
        {
            int order = model.ZOrder;
            // A model holding the largest order is already at the back, so nothing changes.
            if (order == zOrders.Max(ch => ch.ZOrder))// max
                return;
            int afterOrder = order + 1;
            // Swaps with the model one place behind, for example 1 and 2 exchange. As with
            // BringModelToFront, a model holding order + 1 must exist.
            zOrders.First(ch => ch.ZOrder == afterOrder).SetZOrder(order);
            model.SetZOrder(afterOrder);
        }

        /// <summary>
        /// 指定したチャネルを最奥にもってくる
        /// </summary>
        public void BringChannelToBackmost(string channelKey)
        {
            var channel = channelTable.Get(channelKey);
            BringModelToBackmost(channel);
        }

        /// <summary>
        /// トリガーを最奥にもってくる
        /// </summary>
        public void BringTriggerToBackmost()
        {
            BringModelToBackmost(trigger.TriggerLevel);
        }

        /// <summary>
        /// 指定したモデルを最奥にもってくる
        /// </summary>
        private void BringModelToBackmost(IZOrderModel model)
        {
            int order = model.ZOrder;
            // The maximum is taken before any renumbering. Models behind the target each move
            // forward by one, and the target takes the old maximum. For example, with trigger 0, A
            // 1 and B 2, sending the trigger to the back gives A 0, B 1 and trigger 2.
            int max = zOrders.Max(m => m.ZOrder);
            foreach (var ch in zOrders)
            {
                // 引いていく
                if (ch.ZOrder > order)
                    ch.SetZOrder(ch.ZOrder - 1);
            }
            model.SetZOrder(max);
        }

        /// <summary>
        /// 表示されているチャネルを中央寄せにする
        /// </summary>
        public void AlignVisibleChannel()
        {
            // Works in steps: the visible rows times steps per row give the range, which is shared
            // equally among the visible channels. Each channel is centred in its share and
            // converted back to divisions.
            int start = gridModel.VisibleStartRow;
            int rows = gridModel.VisibleRows;
            int stepsPerRow = gridModel.StepsPerRow;
            int visibleRange = rows * stepsPerRow;
            var channels = channelTable.Enumerate().Where(ch => ch.Visible);
            int visibledChannelCount = channels.Count();
            // With no visible channel, the return also avoids the division by zero below.
            if (visibledChannelCount == 0)
                return;
            // Integer division drops any remainder, so a few steps at the bottom may stay unused.
            int each = visibleRange / visibledChannelCount;
            int half = each / 2;
            int count = 0;
            // OrderBy sorts all channels by their current Divs before the first move, so
            // MoveToDivs inside the loop does not change the order. Relative positions are kept.
            foreach (var ch in channels.OrderBy(ch => ch.Divs))
            {
                // Example: start 0, 8 rows, 10 steps per row, so 80 steps. Three channels give
                // each 26 and half 13, and the targets are 13, 39 and 65 steps, that is 1.3, 3.9
                // and 6.5 divisions.
                var dest = (float)(start * stepsPerRow + count * each + half) / stepsPerRow;
                ch.MoveToDivs(dest);
                count++;
            }
        }








        /// <summary>
        /// チャネル名を変更
        /// </summary>
        public void ChangeChannelName(string channelKey, string nameText)
        {
            channelTable.Get(channelKey).ChangeChannelName(nameText);
        }

        /// <summary>
        /// シグナル名を変更
        /// </summary>
        public void ChangeChannelSignal(string channelKey, string signalName, string unit)
        {
            channelTable.Get(channelKey).ChangeSignal(signalName, unit);
        }

        /// <summary>
        /// 可視性を変更
        /// </summary>
        /// <param name="visibled"></param>
        public void ChangeTimeMeasureVisibled(bool visibled)
        {
            timeMeasure.ChangeVisible(visibled);
        }

        /// <summary>
        /// 可視性を変更
        /// </summary>
        /// <param name="visibled"></param>
        public void ChangeValueMeasureVisibled(bool visibled)
        {
            valueMeasure.ChangeVisible(visibled);
        }

        /// <summary>
        /// チャネルの表示位置を上に移動します
        /// </summary>
        /// <param name="channelKey">移動するチャネルに指定したKEY名</param>
        public void ChannelMoveToUpperDivision(string channelKey)
        {
            var channel = channelTable.Get(channelKey);
            channel.MoveToUpperDivision();
        }

        /// <summary>
        /// チャネルの表示位置を下に移動します
        /// </summary>
        /// <param name="channelKey">移動するチャネルに指定したKEY名</param>
        public void ChannelMoveToBelowDivision(string channelKey)
        {
            var channel = channelTable.Get(channelKey);
            channel.MoveToBelowDivision();
        }

        /// <summary>
        /// チャネルの表示位置を上に移動します
        /// </summary>
        /// <param name="channelKey">移動するチャネルに指定したKEY名</param>
        public void ChannelMoveToUpperStep(string channelKey)
        {
            var channel = channelTable.Get(channelKey);
            channel.MoveToUpperStep();
        }

        /// <summary>
        /// チャネルの表示Div位置を設定します。
        /// </summary>
        /// <param name="channelKey">移動するチャネルに指定したKEY名</param>
        /// <param name="divs">設定表示Div位置</param>
        public void ChannelMoveToDivs(string channelKey, float divs)
        {
            var channel = channelTable.Get(channelKey);
            channel.MoveToDivs(divs);
        }

        /// <summary>
        /// チャネルの表示位置を基準値に設定します。
        /// </summary>
        /// <param name="channelKey"></param>
        public void ChannelMoveToDefault(string channelKey)
        {
            var channel = channelTable.Get(channelKey);
            channel.MoveToDefault();
        }

        /// <summary>
        /// 全チャネルの表示位置を基準値に設定します。
        /// </summary>
        public void AllChannelMoveToDefault()
        {
            foreach (var ch in channelTable.Enumerate())
                ch.MoveToDefault();
        }

        /// <summary>
        /// チャネルの表示位置を下に移動します
        /// </summary>
        /// <param name="channelKey">移動するチャネルに指定したKEY名</param>
        public void ChannelMoveToBelowStep(string channelKey)
        {
            var channel = channelTable.Get(channelKey);
            channel.MoveToBelowStep();
        }

        /// <summary>
        /// トリガーの表示Div位置を設定します。
        /// </summary>
        /// <param name="divs">設定表示Div位置</param>
        public void ChangeTriggerPosition(float divs)
        {
            // The position model only moves by a delta, so the absolute target becomes a
            // difference. From 3.5 divisions, a request for 5 calls MoveDivs(1.5).
            triggerPosition.MoveDivs(divs - triggerPosition.Divs);
        }

        /// <summary>
        /// トリガー値を増減させる
        /// </summary>
        /// <param name="valueDelta"></param>
        public void ChangeTriggerLevel(decimal valueDelta)
        {
            // The value is a delta handed to the trigger model, not an absolute level.
            trigger.ChangeTriggerLevel(valueDelta);
        }

        /// <summary>
        /// トリガーの値を一つ低い値に変更する
        /// </summary>
        public void TriggerLevelMoveToBelowDiv()
        {
            // These step methods use the triggerLevel field assigned in InitializeTrigger, which
            // is the same object handed to the trigger model.
            triggerLevel.MoveToPreviousDivision();
        }

        /// <summary>
        /// トリガーの値を一つ高い値に変更する
        /// </summary>
        public void TriggerLevelMoveToUpperDiv()
        {
            triggerLevel.MoveToNextDivision();
        }

        /// <summary>
        /// トリガー値を一つ増やす
        /// </summary>
        public void TriggerLevelMoveToUpperStep()
        {
            triggerLevel.MoveToNextStep();
        }

        /// <summary>
        /// トリガー値を一つ減らす
        /// </summary>
        public void TriggerLevelMoveToBelowStep()
        {
            triggerLevel.MoveToPreviousStep();
        }

        /// <summary>
        /// トリガーが設置されている時間を右に移動する
        /// </summary>
        public void TriggerPositionMoveToRightDiv()
        {
            triggerPosition.MoveToNextDivision();
        }

        /// <summary>
        /// トリガーが設置されている時間を左に移動する
        /// </summary>
        public void TriggerPositionMoveToLeftDiv()
        {
            triggerPosition.MoveToPreviousDivision();
        }

        /// <summary>
        /// トリガー発行の時間を右に位置を１移動する
        /// </summary>
        public void TriggerPositionMoveToRightStep()
        {
            triggerPosition.MoveToNextStep();
        }

        /// <summary>
        /// トリガー発行の時間を左に位置を1移動する
        /// </summary>
        public void TriggerPositionMoveToLeftStep()
        {
            triggerPosition.MoveToPreviousStep();
        }

        /// <summary>
        /// 時間軸を変更する
        /// </summary>
        /// <param name="timeScale">1画面幅の時間</param>
        /// <param name="incrementValue">1/1000に乗算する値</param>
        /// <param name="unit">1/1000の時に表示する単位</param>
        public void ChangeTimeScale(decimal timeScale, decimal incrementValue, string unit)
        {
            // The parameter timeScale hides the field, so this.timeScale is needed to reach the
            // model.
            this.timeScale.ChangeTimeScale(timeScale, incrementValue, unit);
        }

        /// <summary>
        /// トリガーのチャネルを変更
        /// </summary>
        /// <param name="channelKey"></param>
        public void ChangeTriggerChannel(string channelKey)
        {
            var channel = channelTable.Get(channelKey);
            // Points the trigger at an existing channel; the key must be in the table.
            trigger.ChangeChannel(channel);
        }

        /// <summary>
        /// トリガーの種類を変更
        /// </summary>
        /// <param name="triggerEdgeName"></param>
        /// <param name="triggerEdgeIcon"></param>
        public void ChangeTriggerEdge(string triggerEdgeName, Icon triggerEdgeIcon)
        {
            trigger.ChangeTriggerEdge(triggerEdgeName, triggerEdgeIcon);
        }

        /// <summary>
        /// チャネルのスケールを変更
        /// </summary>
        /// <param name="channelKey"></param>
        /// <param name="scaleValue"></param>
        public void ChangeScale(string channelKey, decimal scaleValue)
        {
            channelTable.Get(channelKey).UpdateScale(scaleValue);
        }

        /// <summary>
        /// 画面を再描画する
        /// </summary>
        public void UpdateView()
        {
            // Only raises a request on the view model; the redraw happens wherever that request is
            // handled.
            viewerVm.RaiseUpdateRequested();
        }

        /// <summary>
        /// 波形データを更新
        /// </summary>
        public void UpdateWaveData(string channelKey, decimal[] values, decimal[] times)
        {
            // The values and times arrays go to the channel together; how they pair up is up to
            // the channel.
            channelTable.Get(channelKey).UpdateWaveData(values, times);
        }

        // ------------------------------------------------------------------------------------------
        public int GetGridVerticalSteps()
        {
            // Total steps along the axis, divisions times steps per division. For example, 8 rows
            // of 10 steps give 80.
            return gridModel.StepsPerRow * gridModel.MaxRows;
        }

        public int GetGridHorizontalSteps()
        {
            return gridModel.StepsPerColumn * gridModel.MaxColumns;
        }

        public int GetGridHorizontalDivisions()
        {
            return gridModel.MaxColumns;
        }

        public int GetGridVerticalDivisions()
        {
            return gridModel.MaxRows;
        }

        public int GetGridVerticalStepsPerDiv()
        {
            return gridModel.StepsPerRow;
        }

        public int GetGridHorizontalStepsPerDiv()
        {
            return gridModel.StepsPerColumn;
        }

        public string GetMeasureChannelKey()
        {
            // These getters and the MoveTo methods below all dereference the measure models, so
            // InitializeMeasure must come first.
            return valueMeasure.ChannelKey;
        }

        public bool GetValueMeasureVisibled()
        {
            return valueMeasure.Visible;
        }

        public float GetValueTopMeasureDivs()
        {
            return valueMeasure.TopMeasure.Divs;
        }

        public float GetValueButtomMeasureDivs()
        {
            return valueMeasure.BottomMeasure.Divs;
        }

        public bool GetTimeMeasureVisibled()
        {
            return timeMeasure.Visible;
        }

        public float GetTimeLeftMeasureDivs()
        {
            return timeMeasure.LeftMeasure.Divs;
        }

        public float GetTimeRightMeasureDivs()
        {
            return timeMeasure.RightMeasure.Divs;
        }

        /// <summary>
        /// The trigger time model is built in the constructor, so these calls work before any other
        /// setup.
        /// </summary>
        public void ShowTriggerTime()
        {
            triggerTime.Show();
        }

        public void MoveTimeLeftMeasureToDivs(float divs)
        {
            timeMeasure.LeftMeasure.MoveTo(divs);
        }

        public void MoveTimeRightMeasureToDivs(float divs)
        {
            timeMeasure.RightMeasure.MoveTo(divs);
        }

        public void MoveValueTopMeasureToDivs(float divs)
        {
            valueMeasure.TopMeasure.MoveTo(divs);
        }

        public void MoveValueButtomMeasureToDivs(float divs)
        {
            valueMeasure.BottomMeasure.MoveTo(divs);
        }

        public void HideTriggerTime()
        {
            triggerTime.Hide();
        }

        public void ToggleTriggerTime()
        {
            triggerTime.Toggle();
        }

        public void UpdateTriggerTime(int millisec)
        {
            triggerTime.UpdateValue(millisec);
        }

        /// <summary>
        /// 設定済みの情報を元に表示コントロールを作り出す
        /// </summary>
        /// <returns>波形ビューワのコントロール</returns>
        public Control Create()
        {
            // 左右に均等に並ぶように中央部分を計算しておく
            int half = analogScaleAreas.Count / 2;

            // The first half of the analog scales goes to the left and the rest to the right.
            // Integer halving puts an odd one on the right: three scales give one left and two
            // right.
            for (int i = 0; i < half; i++)
            {
                var scaleArea = analogScaleAreas[i];
                leftScaleArea.Add(scaleArea);
            }

            for (int i = half; i < analogScaleAreas.Count; i++)
            {
                var scaleArea = analogScaleAreas[i];
                rightScaleArea.Add(scaleArea);
            }

            // Four cursor areas are added to the grid: top and bottom value cursors, then left and
            // right time cursors. They read the measure models, so InitializeMeasure must have
            // run.
            var verticalMeasureArea = new VerticalMeasureArea();
            var verticalMeasureVm = new VerticalMeasureAreaViewModel(gridModel, valueMeasure.TopMeasure);
            verticalMeasureArea.SetViewModel(verticalMeasureVm);
            gridArea.Add(verticalMeasureArea);

            var verticalMeasureArea2 = new VerticalMeasureArea();
            var verticalMeasureVm2 = new VerticalMeasureAreaViewModel(gridModel, valueMeasure.BottomMeasure);
            verticalMeasureArea2.SetViewModel(verticalMeasureVm2);
            gridArea.Add(verticalMeasureArea2);

            var horizontalMeasureArea = new HorizontalMeasureArea();
            var horizontalMeasureVm = new HorizontalMeasureAreaViewModel(gridModel, timeMeasure.LeftMeasure);
            horizontalMeasureArea.SetViewModel(horizontalMeasureVm);
            gridArea.Add(horizontalMeasureArea);

            var horizontalMeasureArea2 = new HorizontalMeasureArea();
            var horizontalMeasureVm2 = new HorizontalMeasureAreaViewModel(gridModel, timeMeasure.RightMeasure);
            horizontalMeasureArea2.SetViewModel(horizontalMeasureVm2);
            gridArea.Add(horizontalMeasureArea2);

            // The measure readout joins the bottom info area, which already holds the trigger
            // settings from the constructor.
            var measureInfoArea = new MeasureInfoArea();
            var measureInfoVm = new MeasureInfoAreaViewModel(measureModel);
            measureInfoArea.SetViewModel(measureInfoVm);
            bottomInfoArea.Set(measureInfoArea);

            var runningStateArea = new RunningStateArea();
            var runningStateVm = new RunningStateAreaViewModel(state);
            runningStateArea.SetViewModel(runningStateVm);

            var triggerTimeArea = new TriggerTimeArea();
            var triggerTimeVm = new TriggerTimeAreaViewModel(triggerTime);
            triggerTimeArea.SetViewModel(triggerTimeVm);

            // The running state and trigger time areas are both set into the top info area, in
            // that order.
            topInfoArea.Set(runningStateArea);
            topInfoArea.Set(triggerTimeArea);

            // The returned control is built from the same area objects the service keeps, so later
            // service calls act on what it shows.
            var waveView = new WaveView();
            waveView.SetViewModel(viewerVm);

            waveView.Set(leftScaleArea);
            waveView.Set(rightScaleArea);
            waveView.Set(leftPointerArea);
            waveView.Set(gridArea);
            waveView.Set(topInfoArea);
            waveView.Set(topPointerArea);
            waveView.Set(bottomInfoArea);

            return waveView;
        }

        /// <summary>
        /// Raised through the lambdas hooked in CreateChannel, InitializeMeasure and the
        /// signal-name methods. Each can fire with no subscribers, because every call uses
        /// ?.Invoke.
        /// </summary>
        public event Action<string> ChannelVisibleChanged;
        public event Action<string> ChannelInvertChanged;
        public event Action<bool> DigitalChannelNameVisibleChanged;
        public event Action<string> MeasureChannelChanged;
        public event Action<bool> ValueMeasureVisibleChanged;
        public event Action<bool> TimeMeasureVisibledChanged;
    }
}
