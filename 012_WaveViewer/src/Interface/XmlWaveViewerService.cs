/*
 * Sets up a WaveViewerService from an XML document, reading attributes and calling the service in
 * its required setup order. The two interactors given to the constructor are only passed on to
 * InitializeTrigger.
 */
using System;
using System.Drawing;
using System.Xml.Linq;
using WaveViewer.Domain;

namespace WaveViewer.Interface
{
    /// <summary>
    /// xmlをインポートして、波形ビュワーをセットアップするサービス
    /// </summary>
    public class XmlWaveViewerService
    {
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.XmlWaveViewerService;
        private readonly WaveViewerService service;
        private readonly ITriggerLevelInteractor levelInteractor;
        private readonly ITriggerPositionInteractor positionInteractor;

        /// <summary>
        /// <see cref="XmlWaveViewerService"/>の新しいインスタンスを作り出す
        /// </summary>
        /// <param name="service">the viewer to set up</param>
        /// <param name="levelInteractor">told of the trigger level moves</param>
        /// <param name="positionInteractor">told of the trigger position moves</param>
        public XmlWaveViewerService(WaveViewerService service, ITriggerLevelInteractor levelInteractor = null, ITriggerPositionInteractor positionInteractor = null)
        {
            this.service = service;
            this.levelInteractor = levelInteractor;
            this.positionInteractor = positionInteractor;
        }

        /// <summary>
        /// xmlからインポートします
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        public void Import(XDocument doc)
        {
            // <waveviewer><grid/><channels><channel/>...</channels><trigger/><measure/></waveviewer>,
            // in the order the service needs: grid, channels, trigger, measure.
            var root = doc.Root;
            var grid = root.Element("grid");
            // A missing section makes Element return null, and reading it then throws
            // NullReferenceException.
            service.InitializeGrid(Int(grid, "stepsperrow"), Int(grid, "stepspercolumn"), Int(grid, "rows"), Int(grid, "columns"));
            var channels = root.Element("channels");
            foreach (var ch in channels.Elements("channel"))
            {
                // datalength is read once from the channels element, so every channel gets the
                // same buffer size. A missing extkey becomes an empty string. The type must match
                // a ChannelType name, with case. The color uses HTML notation such as #FF0000.
                service.CreateChannel((string)ch.Attribute("key"), (string)ch.Attribute("name"),
                    (ushort)Int(ch, "div"), (ushort)Int(ch, "step"), Int(channels, "datalength"),
                    (ChannelType)Enum.Parse(typeof(ChannelType), (string)ch.Attribute("type")),
                    ColorTranslator.FromHtml((string)ch.Attribute("color")), (string)ch.Attribute("extkey") ?? "");
            }
            var trigger = root.Element("trigger");
            service.InitializeTrigger((string)trigger.Attribute("channel"), (ushort)Int(trigger, "div"), (ushort)Int(trigger, "step"),
                levelInteractor, positionInteractor);
            var measure = root.Element("measure");
            service.InitializeMeasure();
            // Runs after InitializeMeasure, which first picks the first channel, and replaces that
            // with the named one.
            service.ChangeMeasureChannel((string)measure.Attribute("channel"));
            // The bool cast reads XML boolean text such as "true" or "1", and throws if the
            // attribute is absent.
            service.ChangeTimeMeasureVisibled((bool)measure.Attribute("time"));
            service.ChangeValueMeasureVisibled((bool)measure.Attribute("value"));
        }

        /// <summary>
        /// A missing attribute yields null, and int.Parse then throws ArgumentNullException.
        /// </summary>
        private static int Int(XElement element, string name) => int.Parse((string)element.Attribute(name));
    }
}
