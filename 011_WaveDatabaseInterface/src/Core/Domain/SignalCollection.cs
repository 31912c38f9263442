using WaveDatabase.Domain;

namespace WaveDatabase.Core.Domain
{
    /// <summary>
    /// The signals a channel can be switched to.
    /// </summary>
    public class SignalCollection : Table<Signal>
    {
        public SignalCollection(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }
}
