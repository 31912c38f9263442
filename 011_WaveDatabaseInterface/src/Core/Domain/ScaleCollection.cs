using WaveDatabase.Domain;

namespace WaveDatabase.Core.Domain
{
    /// <summary>
    /// The scales a signal can be shown in, its default one and the offset range that goes with them.
    /// </summary>
    public class ScaleCollection : Table<Scale>
    {
        private readonly string defaultKey;

        public ScaleCollection(string key, string defaultKey, OffsetRange offsetRange)
        {
            Key = key;
            this.defaultKey = defaultKey;
            OffsetRange = offsetRange;
        }

        public string Key { get; }
        public OffsetRange OffsetRange { get; }

        public Scale GetDefault()
        {
            return Get(defaultKey);
        }
    }
}
