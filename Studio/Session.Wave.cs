/*
 * Builds two databases from product_data/wave.xml and registers the wave and trace commands that
 * act on them. The wave database lends its tables first to an XML loader, which imports the
 * document, and then to the trace database, which imports the same document. Each Import runs
 * after its LendTables. The wave database is initialized in between, and only then does
 * waveEnvelopes start to follow its envelope updates. Commands then change channel signals,
 * scales, offsets, the time scale and the trigger, and each change is echoed through
 * DescribeChannel or DescribeTrigger. The trace commands use the trigger keys read straight from
 * the document.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using TraceDatabase.Interface;
using WaveDatabase.Domain;
using WaveDatabase.Interface;

namespace Studio
{
    /// <summary>
    /// 011 and 002: the wave database and the trace database, both filled from product_data/wave.xml
    /// and holding the same channels; samples, channel settings, the trigger and the trace triggers.
    /// </summary>
    public partial class Session
    {
        private WaveDataBaseService waveDataBase;
        private TraceDataBaseService traceDataBase;
        private string[] traceTriggerKeys;
        /// <summary>
        /// Filled only by the EnvelopeUpdated handler, keyed by channel, with each update replacing
        /// the last. wave-data prints element 0 as the lower curve and element 1 as the upper.
        /// ToArray copies the outer sequence at the moment the event fires.
        /// </summary>
        private readonly Dictionary<string, decimal[][]> waveEnvelopes = new Dictionary<string, decimal[][]>();

        partial void StartWave()
        {
            // First throws InvalidOperationException when no product data file is named wave.xml.
            // This runs from Start, outside Execute's catch, so the studio stops there.
            var doc = XDocument.Load(xml.XmlDefinitionService.GetProductDataFiles().First(file => file.Name == "wave.xml").FullName);
            waveDataBase = new WaveDataBaseService();
            var loader = new XmlWaveDataBaseService();
            waveDataBase.LendTables(loader);
            loader.Import(doc);
            waveDataBase.Initialize();
            // Subscribed after Initialize, so an envelope raised during Initialize is not caught
            // here.
            waveDataBase.EnvelopeUpdated += (key, envelope) => waveEnvelopes[key] = envelope.ToArray();
            traceDataBase = new TraceDataBaseService();
            waveDataBase.LendTables(traceDataBase);
            traceDataBase.Import(doc);
            // Taken from the document itself, not from either database: it needs a trace element
            // whose trigger children each carry a key attribute, or Start fails with a
            // NullReferenceException.
            traceTriggerKeys = doc.Root.Element("trace").Elements("trigger").Select(xe => xe.Attribute("key").Value).ToArray();
            Out.WriteLine($"wave: {waveDataBase.GetChannelItems().Count()} channels, {traceTriggerKeys.Length} trace triggers from wave.xml");

            Add("wave-channels", "", args =>
            {
                foreach (var item in waveDataBase.GetChannelItems()) Out.WriteLine(DescribeChannel(item.Item2));
            });
            Add("wave-store", "<channel>=<count>,<count>,... [...] [time=<t>,<t>,...]", args =>
            {
                // Each argument is split at '=' and its right side at ','. "ch1=3,4,5 time=0,1,2"
                // gives ch1 → [3,4,5] and time → [0,1,2]. A missing '=' throws
                // IndexOutOfRangeException, a repeated key throws ArgumentException, and a
                // non-integer throws FormatException, all of which Execute reports.
                var values = args.Select(arg => arg.Split('=')).ToDictionary(pair => pair[0], pair => pair[1].Split(',').Select(int.Parse).ToArray());
                // Every key except "time" must name a channel. The check runs before BeginSave, so
                // a bad key stores nothing at all.
                var unknown = values.Keys.Except(waveDataBase.GetChannelItems().Select(item => item.Item2)).FirstOrDefault(key => key != "time");
                if (unknown != null) throw new KeyNotFoundException($"no channel {unknown}");
                waveDataBase.BeginSave();
                traceDataBase.BeginSave();
                // Channel samples go to the wave database and the optional time column to the
                // trace database, both between the BeginSave calls above.
                foreach (var pair in values.Where(pair => pair.Key != "time")) waveDataBase.AddRangeWaveEncodedData(pair.Key, pair.Value);
                if (values.TryGetValue("time", out var times)) traceDataBase.AddRangeTimeDatas(times);
                waveDataBase.EndSave();
                Out.WriteLine("stored: " + string.Join(" ", values.Select(pair => $"{pair.Key} {pair.Value.Length}")));
            });
            Add("wave-data", "<channel>", args =>
            {
                var values = waveDataBase.GetWaveData(args[0]);
                var signal = waveDataBase.GetChannelSignal(args[0]);
                Out.WriteLine($"{args[0]} {signal.Text} [{signal.UnitTxt}]: {WaveValues(values)}");
                // The time data is cut to the number of channel samples, so both lines have the
                // same count.
                Out.WriteLine($"time [{waveDataBase.GetTimeScaleUnit()}]: {WaveValues(waveDataBase.GetTimeData().Take(values.Length))}");
                // Shown only after an EnvelopeUpdated has fired for this channel.
                if (waveEnvelopes.TryGetValue(args[0], out var envelope)) Out.WriteLine($"envelope lower: {WaveValues(envelope[0])} upper: {WaveValues(envelope[1])}");
                Out.WriteLine($"trace time: {WaveValues(traceDataBase.GetTimeData())}");
            });
            Add("wave-signal", "<channel> [<signal>] (lists them when none)", args =>
            {
                if (args.Length > 1) waveDataBase.ChangeSignal(args[0], args[1]);
                else foreach (var s in waveDataBase.GetChannelSignalCollection(args[0])) Out.WriteLine($"{s.Key} id={s.Id} \"{s.Text}\" [{s.UnitTxt}]");
                Out.WriteLine(DescribeChannel(args[0]));
            });
            Add("wave-scale", "<channel> [<scale>] (lists them when none; a digital scale goes to every digital channel)", args =>
            {
                // With only the channel, the scales are listed. ChangeDigitalScale takes no
                // channel key, so for a digital channel the chosen scale is not tied to args[0].
                if (args.Length == 1) foreach (var s in waveDataBase.GetChannelScaleCollection(args[0])) Out.WriteLine($"{s.Key} \"{s.DisplayValue}\" {s.ScaleValue}");
                else if (waveDataBase.GetChannelType(args[0]) == ChannelValueType.Digital) waveDataBase.ChangeDigitalScale(args[1]);
                else waveDataBase.ChangeScale(args[0], args[1]);
                Out.WriteLine(DescribeChannel(args[0]));
            });
            Add("wave-offset", "<channel> <offset> (held in the channel's offset range)", args =>
            {
                // The range checks happen inside ChangeOffset; the echoed description shows the
                // offset that results and its range.
                waveDataBase.ChangeOffset(args[0], WaveNumber(args[1]));
                Out.WriteLine(DescribeChannel(args[0]));
            });
            Add("wave-timescale", "[<key>] (lists them when none)", args =>
            {
                if (args.Length > 0) waveDataBase.ChangeTimeScale(args[0]);
                else foreach (var s in waveDataBase.GetTimeScales()) Out.WriteLine($"{s.Key} \"{s.DisplayValue}\" {s.ScaleValue}");
                var ts = waveDataBase.GetTimeScale();
                Out.WriteLine($"time scale {ts.Key} \"{ts.DisplayValue}\" dividing ratio {waveDataBase.GetDividingRatio()}, {ts.MillisecPerSample} ms a sample, {waveDataBase.GetMaxDataLength()} samples");
                Out.WriteLine(DescribeTrigger());
            });
            Add("wave-trigger", "[channel <channel> | edge [<key>] | mode [<key>] | level <value> | leveldivs <divs> | position <divs> | index <sample>]", args =>
            {
                // With no arguments the switch value is "", which changes nothing and only prints
                // the trigger.
                switch (args.Length == 0 ? "" : args[0])
                {
                    case "": break;
                    case "channel": waveDataBase.ChangeTriggerChannel(args[1]); break;
                    // The guarded case has to stay ahead of the plain "edge" case: the plain case
                    // would match first and the guarded one could never be reached. "edge" alone
                    // lists the edges, and "edge <key>" sets one.
                    case "edge" when args.Length == 1:
                        foreach (var e in waveDataBase.GetTriggerEdges()) Out.WriteLine($"{e.Key} {e.Name}");
                        break;
                    case "edge": waveDataBase.ChangeTriggerEdge(args[1]); break;
                    case "mode" when args.Length == 1:
                        // The tuple's Item2 is printed first and Item1 second.
                        foreach (var m in waveDataBase.GetTriggerModes()) Out.WriteLine($"{m.Item2} {m.Item1}");
                        break;
                    case "mode": waveDataBase.ChangeTriggerMode(args[1]); break;
                    // level takes a value, while leveldivs and position take divisions; index
                    // takes a whole sample number parsed with int.Parse.
                    case "level": waveDataBase.ChangeTriggerLevel(WaveNumber(args[1])); break;
                    case "leveldivs": waveDataBase.MoveTriggerLevel(WaveNumber(args[1])); break;
                    case "position": waveDataBase.ChangeTriggerPositionDivs(WaveNumber(args[1])); break;
                    case "index": waveDataBase.ChangeTriggerPositionIndex(int.Parse(args[1])); break;
                    default: throw new ArgumentException($"no trigger setting {args[0]}");
                }
                Out.WriteLine(DescribeTrigger());
            });
            Add("wave-running", "on|off (on locks the signal, trigger and time scale changes)", args =>
            {
                // "off" allows changes and "on" locks them. Any other word, or a missing argument,
                // throws, and Execute reports it.
                bool canChange = args[0] == "off" ? true : args[0] == "on" ? false : throw new ArgumentException("on or off");
                // The chained assignment gives all seven flags the same value.
                waveDataBase.CanChangeChannelSignal = waveDataBase.CanChangeTriggerLevel = waveDataBase.CanChangeTriggerPosition = canChange;
                waveDataBase.CanChangeTriggerEdge = waveDataBase.CanChangeTriggerChannel = waveDataBase.CanChangeTriggerMode = waveDataBase.CanChangeTimeScale = canChange;
                Out.WriteLine(canChange ? "changes allowed" : "changes locked");
            });
            Add("trace-types", "[<trigger>] (all triggers when none)", args =>
            {
                // Triggers given as arguments are used as they are, without the traceTriggerKeys
                // check that trace-enable makes.
                foreach (var key in args.Length > 0 ? args : traceTriggerKeys)
                {
                    var type = traceDataBase.GetTriggerType(key);
                    Out.WriteLine($"{key}: {type.Key} \"{type.Text}\" of {string.Join(",", traceDataBase.GetTriggerTypes(key).Select(t => t.Key))}");
                }
            });
            Add("trace-enable", "<trigger> (the only one enabled)", args =>
            {
                // Only keys from wave.xml are accepted. The line after enabling shows the first
                // enabled key, to confirm that it is the one asked for.
                if (!traceTriggerKeys.Contains(args[0])) throw new KeyNotFoundException($"no trace trigger {args[0]}");
                traceDataBase.EnableSingleTrigger(args[0]);
                Out.WriteLine($"enabled: {traceDataBase.GetFirstEnabledTriggerKey()} single={traceDataBase.IsTriggerChannelSingle}");
            });
            Add("trace-hooked", "(on the stored samples)", args =>
                Out.WriteLine($"all={traceDataBase.CheckAllTriggerHooked()} any={traceDataBase.CheckAnyTriggerHooked()}"));
        }

        /// <summary>
        /// Parsed with the invariant culture, so "1.5" is 1.5 in any locale. The default number
        /// style allows group separators, so "1,5" reads as 15.
        /// </summary>
        private static decimal WaveNumber(string text) => decimal.Parse(text, CultureInfo.InvariantCulture);

        /// <summary>
        /// Space-separated invariant text; an empty sequence gives an empty string.
        /// </summary>
        private static string WaveValues(IEnumerable<decimal> values) => string.Join(" ", values.Select(v => v.ToString(CultureInfo.InvariantCulture)));

        /// <summary>
        /// Returns one line for a channel: name, type, signal with unit, scale, offset and the
        /// offset range as lower..upper.
        /// </summary>
        private string DescribeChannel(string key)
        {
            var signal = waveDataBase.GetChannelSignal(key);
            var scale = waveDataBase.GetChannelScale(key);
            var range = waveDataBase.GetChannelOffsetRange(key);
            return $"{key} \"{waveDataBase.GetChannelName(key)}\" {waveDataBase.GetChannelType(key)} signal={signal.Key} \"{signal.Text}\" [{signal.UnitTxt}] " +
                $"scale={scale.Key} \"{scale.DisplayValue}\" offset={waveDataBase.GetChannelOffset(key)} ({range.Item1}..{range.Item2})";
        }

        /// <summary>
        /// Returns one line for the trigger. The level appears both decoded and encoded, and the
        /// position as sample index, divisions and time.
        /// </summary>
        private string DescribeTrigger()
        {
            return $"trigger channel={waveDataBase.GetTriggerChannelKey()} edge={waveDataBase.GetTriggerEdge().Key} mode={waveDataBase.GetTriggerMode().Key} " +
                $"level={waveDataBase.GetDecodedTriggerLevel()} (encoded {waveDataBase.GetEncodedTriggerLevel()}) " +
                $"position index={waveDataBase.GetTriggerPositionIndex()} divs={waveDataBase.GetTriggerPositionDivs()} time={waveDataBase.GetTriggerPositionTime()}";
        }
    }
}
