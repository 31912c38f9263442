namespace WaveDatabase.Domain
{
    /// <summary>
    /// Created by WaveDataBaseService and not used yet.
    /// </summary>
    internal class ChannelCollectiveController
    {
    }
}
