using WaveDatabase.Core.Domain;
using WaveDatabase.Domain;

namespace WaveDatabase.Interface
{
    /// <summary>
    /// Receives the wave database's tables to fill or read them (WaveDataBaseService.LendTables).
    /// </summary>
    public interface IWaveDataBaseOperator
    {
        void SetTables(Table<Channel> channelTable, Table<SignalCollection> signalCollectionTable, Table<ScaleCollection> scaleCollectionTable,
            TriggerEdgeTable triggerEdgeTable, TriggerModeTable triggerModeTable, TimeScaleCollection timeScaleCollection, DriverSpecObject specObj);
    }
}
