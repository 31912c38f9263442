/*
 * Joins a wave viewer service to the session's wave database and offers console commands over it.
 * StartWaveViewer imports the viewer layout, maps each database channel key to a viewer key,
 * subscribes to the database's change events and registers the commands. Every viewer call goes
 * through ViewerDo, which runs it on the window's thread once the window exists and then redraws.
 * Database events arrive through ToViewer, which sets waveViewerSyncing so that interactor calls
 * made meanwhile return without writing back to the database. OpenWaveViewer must run before
 * waveview-copy, and StopWaveViewer ends the window's thread if one was started.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using WaveDatabase.Domain;
using WaveViewer.Domain;
using WaveViewer.Interface;

namespace Studio
{
    /// <summary>
    /// 012: the wave viewer, set up from product_view/waveviewer.xml and joined to the wave
    /// database: the database's events update the viewer, and the viewer's trigger moves (drags,
    /// keys, commands) go back to it through the two interactors. The window runs on a UI thread
    /// of its own; once it is open, every call into the viewer is marshalled onto that thread.
    /// </summary>
    public partial class Session : ITriggerLevelInteractor, ITriggerPositionInteractor
    {
        private WaveViewerService waveViewer;
        /// <summary>
        /// Set on the window thread when the form is built and never cleared, so every later open
        /// only shows the hidden form again.
        /// </summary>
        private Form waveViewerForm;
        /// <summary>
        /// Stays null until the window is built, and ViewerDo runs calls inline until then.
        /// </summary>
        private Control waveView;
        /// <summary>
        /// Set only once the form has been shown, so StopWaveViewer does nothing if the window was
        /// never opened.
        /// </summary>
        private Thread waveViewerThread;
        /// <summary>
        /// The viewer's channel key for each wave database channel key.
        /// </summary>
        private Dictionary<string, string> waveViewerKeys;
        /// <summary>
        /// True while the database's changes are applied to the viewer, so they don't go back.
        /// </summary>
        private bool waveViewerSyncing;

        partial void StartWaveViewer()
        {
            // First throws InvalidOperationException when waveviewer.xml is not among the product
            // view files.
            var file = xml.XmlDefinitionService.GetProductViewFiles().First(f => f.Name == "waveviewer.xml");
            waveViewer = new WaveViewerService();
            // The session is passed as both the trigger level and the trigger position interactor,
            // so trigger moves made in the viewer come back to TrySetTriggerLevel and
            // TrySetTriggerPosition.
            new XmlWaveViewerService(waveViewer, this, this).Import(XDocument.Load(file.FullName));
            // Keys come from each viewer item's external connection key, which is the database's
            // channel key. ToDictionary throws if two items share one.
            waveViewerKeys = waveViewer.GetChannelItems().ToDictionary(item => item.ExternalConnectionKey, item => item.Key);
            // The viewer is joined before any command exists, so the first command already sees
            // the database's current state.
            JoinWaveViewer();
            Out.WriteLine($"waveview: {waveViewerKeys.Count} channels from waveviewer.xml");

            Add("waveview-open", "(the viewer window; closing it hides it)", args => OpenWaveViewer());
            Add("waveview-visible", "<channel>|all on|off|toggle", args => EachViewerChannel(args[0], key =>
            {
                // A toggle flips each channel one at a time, all of them or the named one. An on
                // or off for all uses the show-all and hide-all calls instead.
                if (args[1] == "toggle") foreach (var k in key == null ? waveViewerKeys.Values.ToArray() : new[] { key }) waveViewer.ToggleChannelVisible(k);
                else if (key == null) { if (IsOn(args[1])) waveViewer.ShowAllChannel(); else waveViewer.HideAllChannel(); }
                else waveViewer.ChangeChannelVisibled(key, IsOn(args[1]));
            }));
            Add("waveview-invert", "<channel> on|off|toggle", args => EachViewerChannel(args[0], key =>
            {
                if (key == null) throw new ArgumentException("all is not offered here; name a channel");
                if (args[1] == "toggle") waveViewer.ToggleChannelInvert(key);
                else waveViewer.ChangeChannelInverted(key, IsOn(args[1]));
            }));
            Add("waveview-position", "<channel> <divs>|up|down|stepup|stepdown|default, or all default|align", args => EachViewerChannel(args[0], key =>
            {
                // For all, only default and align are accepted. Any other word on a named channel
                // falls to the last case and is parsed as a division count, so "waveview-position
                // CH1 2.5" moves that channel to 2.5 divisions.
                if (key == null && args[1] != "default" && args[1] != "align") throw new ArgumentException("all takes default or align only");
                switch (args[1])
                {
                    case "up": waveViewer.ChannelMoveToUpperDivision(key); break;
                    case "down": waveViewer.ChannelMoveToBelowDivision(key); break;
                    case "stepup": waveViewer.ChannelMoveToUpperStep(key); break;
                    case "stepdown": waveViewer.ChannelMoveToBelowStep(key); break;
                    // The guarded cases must stay above the plain default case, or a named
                    // channel's default would never be reached through them and all would reach
                    // the single-channel call with a null key.
                    case "default" when key == null: waveViewer.AllChannelMoveToDefault(); break;
                    case "align" when key == null: waveViewer.AlignVisibleChannel(); break;
                    case "default": waveViewer.ChannelMoveToDefault(key); break;
                    default: waveViewer.ChannelMoveToDivs(key, ParseFloat(args[1])); break;
                }
            }));
            Add("waveview-signalname", "<channel>|analog (toggle), or digital on|off|toggle", args =>
            {
                ViewerDo(() =>
                {
                    // analog toggles the analog names, a channel name toggles that channel's name,
                    // and digital sets the value from on or off or toggles when given nothing or
                    // toggle.
                    if (args[0] == "analog") waveViewer.ToggleAnalogSignalNameVisible();
                    else if (args[0] != "digital") waveViewer.ToggleSignalNameVisible(ViewerKey(args[0]));
                    else if (args.Length > 1 && args[1] != "toggle") waveViewer.ChangeDigitalSignalNameVisible(IsOn(args[1]));
                    else waveViewer.ToggleDigitalSignalNameVisible();
                });
                Out.WriteLine($"digital signal names shown: {waveViewer.DigitalSignalNameVisible}");
            });
            Add("waveview-order", "<channel>|trigger front|back|frontmost|backmost", args =>
            {
                // The word trigger picks the trigger instead of a channel. A channel key is
                // resolved before ViewerDo, so an unknown name throws before the viewer is
                // touched.
                bool trigger = args[0] == "trigger";
                var key = trigger ? null : ViewerKey(args[0]);
                ViewerDo(() =>
                {
                    switch (args[1])
                    {
                        case "front": if (trigger) waveViewer.BringTriggerToFront(); else waveViewer.BringChannelToFront(key); break;
                        case "back": if (trigger) waveViewer.BringTriggerToBack(); else waveViewer.BringChannelToBack(key); break;
                        case "frontmost": if (trigger) waveViewer.BringTriggerToFrontMost(); else waveViewer.BringChannelToFrontmost(key); break;
                        case "backmost": if (trigger) waveViewer.BringTriggerToBackmost(); else waveViewer.BringChannelToBackmost(key); break;
                        default: throw new ArgumentException($"no order {args[1]}");
                    }
                });
                // Prints the trigger's z order and every channel's z order after the change, with
                // 0 in front.
                Out.WriteLine($"order (0 in front): trigger={waveViewer.GetTriggerZOrder()} " +
                    string.Join(" ", waveViewerKeys.Values.Select(k => $"{k}={waveViewer.GetChannelZOrder(k)}")));
            });
            Add("waveview-trigger", "level up|down|stepup|stepdown, or position left|right|stepleft|stepright", args =>
            {
                // Keys are the arguments joined by spaces, so ["level", "up"] picks "level up". An
                // unknown pair makes the indexer throw KeyNotFoundException before anything runs.
                var moves = new Dictionary<string, Action>
                {
                    ["level up"] = waveViewer.TriggerLevelMoveToUpperDiv,
                    ["level down"] = waveViewer.TriggerLevelMoveToBelowDiv,
                    ["level stepup"] = waveViewer.TriggerLevelMoveToUpperStep,
                    ["level stepdown"] = waveViewer.TriggerLevelMoveToBelowStep,
                    ["position right"] = waveViewer.TriggerPositionMoveToRightDiv,
                    ["position left"] = waveViewer.TriggerPositionMoveToLeftDiv,
                    ["position stepright"] = waveViewer.TriggerPositionMoveToRightStep,
                    ["position stepleft"] = waveViewer.TriggerPositionMoveToLeftStep,
                };
                ViewerDo(moves[string.Join(" ", args)]);
                Out.WriteLine(DescribeTrigger());
            });
            Add("waveview-measure", "[time|value on|off|toggle | channel <channel> | left|right|top|bottom <divs>]", args =>
            {
                ViewerDo(() =>
                {
                    // With no arguments nothing changes, and the command only prints the current
                    // measure settings.
                    switch (args.Length == 0 ? "" : args[0])
                    {
                        case "": break;
                        case "time" when args[1] == "toggle": waveViewer.ToggleTimeMeasureVisible(); break;
                        case "time": waveViewer.ChangeTimeMeasureVisibled(IsOn(args[1])); break;
                        case "value" when args[1] == "toggle": waveViewer.ToggleValueMeasureVisible(); break;
                        case "value": waveViewer.ChangeValueMeasureVisibled(IsOn(args[1])); break;
                        case "channel": waveViewer.ChangeMeasureChannel(ViewerKey(args[1])); break;
                        case "left": waveViewer.MoveTimeLeftMeasureToDivs(ParseFloat(args[1])); break;
                        case "right": waveViewer.MoveTimeRightMeasureToDivs(ParseFloat(args[1])); break;
                        case "top": waveViewer.MoveValueTopMeasureToDivs(ParseFloat(args[1])); break;
                        case "bottom": waveViewer.MoveValueButtomMeasureToDivs(ParseFloat(args[1])); break;
                        default: throw new ArgumentException($"no measure setting {args[0]}");
                    }
                });
                // The measure positions are read back after the change, so the printout shows what
                // the viewer holds.
                float left = waveViewer.GetTimeLeftMeasureDivs(), right = waveViewer.GetTimeRightMeasureDivs();
                float top = waveViewer.GetValueTopMeasureDivs(), bottom = waveViewer.GetValueButtomMeasureDivs();
                // Maps the viewer's measure channel key back to the database key. First throws if
                // no mapped channel matches.
                var channel = waveViewerKeys.First(pair => pair.Value == waveViewer.GetMeasureChannelKey()).Key;
                // dT is the span in divisions times the time per division. For example, left 2 and
                // right 5 at a scale of 0.001 give 3 × 0.001 = 0.003 in the time scale's unit.
                Out.WriteLine($"time measure shown={waveViewer.GetTimeMeasureVisibled()} left={left} right={right} " +
                    $"dT={(decimal)(right - left) * waveDataBase.GetTimeScale().ScaleValue} {waveDataBase.GetTimeScaleUnit()}");
                // dV is converted by the database from the top-minus-bottom span in divisions for
                // that channel.
                Out.WriteLine($"value measure shown={waveViewer.GetValueMeasureVisibled()} channel={channel} top={top} bottom={bottom} " +
                    $"dV={waveDataBase.ConvertDivsToValue(channel, (decimal)(top - bottom))} {waveDataBase.GetChannelSignal(channel).UnitTxt}");
            });
            Add("waveview-state", "<text> (the state text at the top left)", args =>
            {
                var text = string.Join(" ", args);
                ViewerDo(() => waveViewer.ChangeStateText(text));
                Out.WriteLine($"state: {text}");
            });
            Add("waveview-triggertime", "on|off|toggle|<ms> (hidden at start; whole ms come as the wave database's trigger time)", args =>
            {
                // A whole number goes to the database. Its TriggerTimeChanged event then reaches
                // the viewer through JoinWaveViewer. Any other word toggles, shows or hides the
                // trigger time directly.
                if (int.TryParse(args[0], out var millisec)) waveDataBase.UpdateTriggerTime(millisec);
                else ViewerDo(args[0] == "toggle" ? (Action)waveViewer.ToggleTriggerTime : IsOn(args[0]) ? (Action)waveViewer.ShowTriggerTime : waveViewer.HideTriggerTime);
                Out.WriteLine($"trigger time: {args[0]}");
            });
            Add("waveview-copy", "<file.png> (the window as an image)", args =>
            {
                // The image is made from the open window, so the command refuses before a window
                // exists.
                if (waveView == null) throw new InvalidOperationException("the viewer window is not open (waveview-open)");
                using (var image = ViewerDo(waveViewer.CreateImage))
                {
                    // Failures whose type is ExternalException or exactly the base Exception
                    // become an IOException naming the file. Other exception types pass through
                    // unchanged.
                    try { image.Save(args[0], ImageFormat.Png); }
                    catch (Exception ex) when (ex is ExternalException || ex.GetType() == typeof(Exception)) { throw new IOException($"{args[0]} can't be saved: {ex.Message}", ex); }
                    Out.WriteLine($"copied {image.Width}x{image.Height} to {args[0]}");
                }
            });
        }

        private void JoinWaveViewer()
        {
            // Every handler captures this database.
            var db = waveDataBase;
            // Each handler maps the database key through waveViewerKeys, and a channel missing
            // from waveviewer.xml makes that lookup throw. Running through ToViewer keeps the
            // resulting viewer calls from being sent back.
            db.WaveDataUpdated += (key, values) => ToViewer(() => waveViewer.UpdateWaveData(waveViewerKeys[key], values, db.GetTimeData()));
            db.ChannelScaleChanged += (key, scale) => ToViewer(() => waveViewer.ChangeScale(waveViewerKeys[key], scale.ScaleValue));
            db.ChannelOffsetChanged += (key, offset) => ToViewer(() => waveViewer.ChangeChannelOffset(waveViewerKeys[key], offset));
            db.ChannelSignalChanged += (key, signal) => ToViewer(() => waveViewer.ChangeChannelSignal(waveViewerKeys[key], signal.Item1, signal.Item2));
            db.TimeScaleChanged += scale => ToViewer(() => ChangeViewerTimeScale(scale));
            db.TriggerChannelChanged += key => ToViewer(() => waveViewer.ChangeTriggerChannel(waveViewerKeys[key]));
            db.TriggerEdgeChanged += edge => ToViewer(() => waveViewer.ChangeTriggerEdge(edge.Name, null));
            db.TriggerLevelChanged += level => ToViewer(() => waveViewer.ChangeTriggerLevel(level));
            // The index the event carries is not used; the position is read from the database in
            // divisions instead.
            db.TriggerPositionChanged += index => ToViewer(() => waveViewer.ChangeTriggerPosition((float)db.GetTriggerPositionDivs()));
            db.TriggerTimeChanged += millisec => ToViewer(() => waveViewer.UpdateTriggerTime(millisec));
            db.CanChangeTriggerLevelToggled += can => ToViewer(() => waveViewer.CanChangeTriggerLevel = can);
            db.CanChangeTriggerPositionToggled += can => ToViewer(() => waveViewer.CanChangeTriggerPosition = can);

            // The events only report later changes, so the database's current signals, scales,
            // offsets, time scale and trigger are pushed once here.
            ToViewer(() =>
            {
                foreach (var pair in waveViewerKeys)
                {
                    var signal = db.GetChannelSignal(pair.Key);
                    waveViewer.ChangeChannelSignal(pair.Value, signal.Text, signal.UnitTxt);
                    waveViewer.ChangeScale(pair.Value, db.GetChannelScale(pair.Key).ScaleValue);
                    waveViewer.ChangeChannelOffset(pair.Value, db.GetChannelOffset(pair.Key));
                }
                ChangeViewerTimeScale(db.GetTimeScale());
                waveViewer.ChangeTriggerChannel(waveViewerKeys[db.GetTriggerChannelKey()]);
                waveViewer.ChangeTriggerEdge(db.GetTriggerEdge().Name, null);
                waveViewer.ChangeTriggerLevel(db.GetDecodedTriggerLevel());
            });
        }

        /// <summary>
        /// A time scale holds its time per division; the viewer takes the screen's width of time,
        /// and the samples' times change with it.
        /// </summary>
        private void ChangeViewerTimeScale(TimeScaleItem scale)
        {
            // The viewer gets the width of the whole screen. For example, 0.001 per division
            // across 10 horizontal divisions gives 0.01.
            waveViewer.ChangeTimeScale(scale.ScaleValue * waveViewer.GetGridHorizontalDivisions(), 1, waveDataBase.GetTimeScaleUnit());
            // Every channel's samples are sent again with the database's time data, because their
            // times change with the scale.
            foreach (var pair in waveViewerKeys) waveViewer.UpdateWaveData(pair.Value, waveDataBase.GetWaveData(pair.Key), waveDataBase.GetTimeData());
            waveViewer.ChangeTriggerPosition((float)waveDataBase.GetTriggerPositionDivs());
        }

        bool ITriggerLevelInteractor.TrySetTriggerLevel(decimal level)
        {
            // While database changes are being applied, the move is reported as accepted without
            // touching the database, so the database's own change is not echoed back.
            if (waveViewerSyncing) return true;
            // Returning false tells the viewer the database refused the level change.
            if (!waveDataBase.CanChangeTriggerLevel) return false;
            Out.WriteLine($"waveview: trigger level {level} to the wave database");
            waveDataBase.ChangeTriggerLevel(level);
            return true;
        }

        float ITriggerPositionInteractor.TrySetTriggerPosition(float divs)
        {
            // While syncing, the requested position is handed back unchanged.
            if (waveViewerSyncing) return divs;
            Out.WriteLine($"waveview: trigger position {divs} divs to the wave database");
            waveDataBase.ChangeTriggerPositionDivs((decimal)divs);
            // Returns the position the database holds after the change rather than the requested
            // value, so the viewer takes the database's position.
            return (float)waveDataBase.GetTriggerPositionDivs();
        }

        private void OpenWaveViewer()
        {
            // The form and its thread outlive a user close, so a second open only shows the form
            // again, on its own thread.
            if (waveViewerForm != null)
            {
                ViewerDo(waveViewerForm.Show);
                Out.WriteLine("waveview: shown");
                return;
            }
            Exception error = null;
            // The caller blocks on this until the form is first shown or the thread has failed.
            var shown = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                try
                {
                    var form = new Form { Text = "Wave viewer", ClientSize = new Size(900, 560) };
                    var view = waveViewer.Create();
                    view.Dock = DockStyle.Fill;
                    form.Controls.Add(view);
                    // A close by the user is cancelled and the form is only hidden, so the thread
                    // and message loop go on. Other close reasons, such as the exit from
                    // StopWaveViewer, go through.
                    form.FormClosing += (s, e) => { if (e.CloseReason == CloseReason.UserClosing) { e.Cancel = true; form.Hide(); } };
                    form.Shown += (s, e) => shown.Set();
                    // The fields are set on the window thread before the loop starts, so the
                    // caller sees them once the wait returns.
                    waveViewerForm = form;
                    waveView = view;
                    Application.Run(form);
                }
                catch (Exception ex)
                {
                    error = ex;
                    // Setting the event on failure keeps the caller from waiting forever.
                    shown.Set();
                }
            }) { IsBackground = true, Name = "wave viewer" };
            // Windows Forms needs a single-threaded apartment for its windows.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            shown.Wait();
            if (error != null) throw new InvalidOperationException("the viewer window can't open: " + error.Message);
            waveViewerThread = thread;
            Out.WriteLine("waveview: open");
        }

        /// <summary>
        /// Ends the window's message loop on its own thread, shown or hidden, and waits for it.
        /// </summary>
        partial void StopWaveViewer()
        {
            if (waveViewerThread == null) return;
            // ExitThread is run on the form's own thread to end its Application.Run, and Join then
            // waits for that thread to finish.
            waveViewerForm.Invoke((Action)Application.ExitThread);
            waveViewerThread.Join();
        }

        /// <summary>
        /// An unknown channel name throws KeyNotFoundException naming it.
        /// </summary>
        private string ViewerKey(string waveChannel) =>
            waveViewerKeys.TryGetValue(waveChannel, out var key) ? key : throw new KeyNotFoundException($"no channel {waveChannel}");

        /// <summary>
        /// Runs the change for one channel, or once with null for all, and prints each channel's display.
        /// </summary>
        private void EachViewerChannel(string channel, Action<string> change)
        {
            var key = channel == "all" ? null : ViewerKey(channel);
            ViewerDo(() => change(key));
            // After the change, prints the state of every channel for all, or of the one named
            // channel.
            foreach (var k in key == null ? waveViewerKeys.Values.ToList() : new List<string> { key })
            {
                Out.WriteLine($"{k} visible={waveViewer.GetChannelVisible(k)} inverted={waveViewer.GetChannelInverted(k)} " +
                    $"divs={waveViewer.GetChannelDivs(k)} order={waveViewer.GetChannelZOrder(k)}");
            }
        }

        /// <summary>
        /// Wraps the action as a function returning 0, so both forms share one path.
        /// </summary>
        private void ViewerDo(Action action) => ViewerDo(() => { action(); return 0; });

        /// <summary>
        /// Runs on the window's thread once it is open, and redraws.
        /// </summary>
        private T ViewerDo<T>(Func<T> func)
        {
            // The view is redrawn after every call, so each command's change shows at once.
            Func<T> run = () => { var result = func(); waveViewer.UpdateView(); return result; };
            var view = waveView;
            // Runs inline before the window exists or when already on the window's thread.
            if (view == null || !view.InvokeRequired) return run();
            try { return (T)view.Invoke(run); }
            catch (TargetInvocationException ex) { ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); throw; }
        }

        private void ToViewer(Action action) => ViewerDo(() =>
        {
            // The previous flag is restored in finally, so nested calls and exceptions leave it as
            // it was.
            var was = waveViewerSyncing;
            waveViewerSyncing = true;
            try { action(); }
            finally { waveViewerSyncing = was; }
        });
    }
}
