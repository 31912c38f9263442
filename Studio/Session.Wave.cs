using System.Linq;
using System.Xml.Linq;
using TraceDatabase.Interface;
using WaveDatabase.Interface;

namespace Studio
{
    /// <summary>
    /// 011 and 002: the wave database and the trace database, both filled from product_data/wave.xml
    /// and holding the same channels.
    /// </summary>
    public partial class Session
    {
        private WaveDataBaseService waveDataBase;
        private TraceDataBaseService traceDataBase;

        partial void StartWave()
        {
            var doc = XDocument.Load(xml.XmlDefinitionService.GetProductDataFiles().First(file => file.Name == "wave.xml").FullName);
            waveDataBase = new WaveDataBaseService();
            var loader = new XmlWaveDataBaseService();
            waveDataBase.LendTables(loader);
            loader.Import(doc);
            waveDataBase.Initialize();
            traceDataBase = new TraceDataBaseService();
            waveDataBase.LendTables(traceDataBase);
            traceDataBase.Import(doc);
            Out.WriteLine($"wave: {waveDataBase.GetChannelItems().Count()} channels from wave.xml");
        }
    }
}
