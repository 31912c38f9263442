namespace WaveViewer.Interface
{
    /// <summary>
    /// A channel as the service lists it: its name, its viewer key and the key it is joined to
    /// outside the viewer.
    /// </summary>
    public class ChannelItem
    {
        public ChannelItem(string name, string key, string externalConnectionKey)
        {
            Name = name;
            Key = key;
            ExternalConnectionKey = externalConnectionKey;
        }

        public string Name { get; }
        public string Key { get; }
        public string ExternalConnectionKey { get; }

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.ChannelItem;
    }
}
