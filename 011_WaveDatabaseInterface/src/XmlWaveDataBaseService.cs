/*
 * Reads a wave definition XML document into tables that another object owns and lends through
 * SetTables; it fills them in place and creates none. Import reads the driver spec first, then
 * scale collections, signal collections, channels, time scales, trigger edges and trigger modes.
 * Each element's attributes become the constructor arguments of one domain object. A missing
 * element or attribute, a number that does not parse, or a repeated key throws. Entries added
 * before the failure stay in the tables.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using System.Xml.XPath;
using WaveDatabase.Core.Domain;
using WaveDatabase.Domain;

namespace WaveDatabase.Interface
{
    /// <summary>
    /// Fills the wave database's tables from the wave definition XML. SetTables (through
    /// WaveDataBaseService.LendTables) must come before Import.
    /// </summary>
    public class XmlWaveDataBaseService : IWaveDataBaseOperator
    {
        /// <summary>
        /// References to the lent tables. They are null until SetTables runs, so calling Import
        /// first throws at the first spec write.
        /// </summary>
        private Table<Channel> channelTable;
        private Table<SignalCollection> signalCollectionTable;
        private Table<ScaleCollection> scaleCollectionTable;
        private TriggerEdgeTable triggerEdgeTable;
        private TriggerModeTable triggerModeTable;
        private TimeScaleCollection timeScaleCollection;
        private DriverSpecObject specObj;

        public void SetTables(Table<Channel> channelTable, Table<SignalCollection> signalCollectionTable, Table<ScaleCollection> scaleCollectionTable,
            TriggerEdgeTable triggerEdgeTable, TriggerModeTable triggerModeTable, TimeScaleCollection timeScaleCollection, DriverSpecObject specObj)
        {
            this.channelTable = channelTable;
            this.signalCollectionTable = signalCollectionTable;
            this.scaleCollectionTable = scaleCollectionTable;
            this.triggerEdgeTable = triggerEdgeTable;
            this.triggerModeTable = triggerModeTable;
            this.timeScaleCollection = timeScaleCollection;
            this.specObj = specObj;
        }

        /// <summary>
        /// Signals refer to scale collections, and channels to signal collections, only by key
        /// strings; nothing here checks that those keys exist.
        /// </summary>
        public void Import(XDocument doc)
        {
            // The '//' path matches a driverspec under a wavedef at any depth, and only the first
            // match is read. With none, the result is null and Text throws on it.
            var spec = doc.XPathSelectElement("//wavedef/driverspec");
            specObj.SamplingMillisec = Number(spec, "samplingmillisec");
            // The integer is parsed with the current culture, while decimals go through Number
            // with the invariant culture.
            specObj.DataLength = int.Parse(Text(spec, "datalength"));

            foreach (var xe in doc.XPathSelectElements("//wavedef/scalecollection"))
            {
                // The default key is stored as given; ScaleCollection.GetDefault throws later if
                // no scale in this collection has that key.
                var scol = new ScaleCollection(Text(xe, "key"), Text(xe, "default"), new OffsetRange(Number(xe, "offsetmin"), Number(xe, "offsetmax")));
                foreach (var scale in xe.Elements("scale"))
                {
                    scol.Add(Text(scale, "key"), ReadScale(scale));
                }
                scaleCollectionTable.Add(scol.Key, scol);
            }
            foreach (var xe in doc.XPathSelectElements("//wavedef/signalcollection"))
            {
                var sigc = new SignalCollection(Text(xe, "key"));
                foreach (var sig in xe.Elements("signal"))
                {
                    // A repeated signal key within one collection throws ArgumentException from
                    // the dictionary in Table.Add; the same key in different collections is
                    // allowed.
                    sigc.Add(Text(sig, "key"), new Signal(Text(sig, "key"), int.Parse(Text(sig, "id")), Text(sig, "text"), Text(sig, "unit"),
                        Text(sig, "scalecollection"), new Quantization(Number(sig, "resolution"))));
                }
                signalCollectionTable.Add(sigc.Key, sigc);
            }
            foreach (var xe in doc.XPathSelectElements("//wavedef/channel"))
            {
                // type is Analog, Digital or both ("Analog, Digital").
                var type = (ChannelType)Enum.Parse(typeof(ChannelType), Text(xe, "type"));
                // Channel keys must be unique across all channel elements, or Table.Add throws.
                channelTable.Add(Text(xe, "key"), new Channel(Text(xe, "key"), int.Parse(Text(xe, "id")), Text(xe, "text"), type,
                    Text(xe, "signalcollection"), Text(xe, "defaultsignal")));
            }

            // Only the first timescales element is read; without one, the unit read throws.
            var timeScales = doc.XPathSelectElement("//wavedef/timescales");
            timeScaleCollection.TimeScaleUnit = Text(timeScales, "unit");
            timeScaleCollection.DefaultKey = Text(timeScales, "default");
            foreach (var xe in timeScales.Elements("timescale"))
            {
                // ReadScale reads this element's key again for the scale it builds; the dividing
                // ratio is parsed with the current culture.
                timeScaleCollection.Add(Text(xe, "key"), new TimeScale(ReadScale(xe), int.Parse(Text(xe, "dividingratio"))));
            }
            foreach (var xe in doc.XPathSelectElements("//wavedef/triggeredge"))
            {
                triggerEdgeTable.Add(Text(xe, "key"), new TriggerEdge(Text(xe, "key"), Text(xe, "name")));
            }
            foreach (var xe in doc.XPathSelectElements("//wavedef/triggermode"))
            {
                triggerModeTable.Add(Text(xe, "key"), new TriggerMode(Text(xe, "key"), Text(xe, "name")));
            }
        }

        private static Scale ReadScale(XElement xe)
        {
            // Used for both scale and timescale elements, which carry the same key, display and
            // value attributes.
            return new Scale(Text(xe, "key"), Text(xe, "display"), Number(xe, "value"));
        }

        /// <summary>
        /// A required attribute; a missing one throws.
        /// </summary>
        private static string Text(XElement xe, string name)
        {
            return xe.Attribute(name).Value;
        }

        private static decimal Number(XElement xe, string name)
        {
            // The invariant culture makes a period the decimal separator whatever the machine's
            // locale.
            return decimal.Parse(Text(xe, name), CultureInfo.InvariantCulture);
        }
    }
}
