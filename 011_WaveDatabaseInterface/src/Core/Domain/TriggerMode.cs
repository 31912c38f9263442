/*
 * An immutable key and display name for one trigger mode, held in TriggerModeTable.
 */
namespace WaveDatabase.Core.Domain
{
    public class TriggerMode
    {
        public TriggerMode(string key, string name)
        {
            Key = key;
            Name = name;
        }

        public string Key { get; }
        public string Name { get; }
    }
}
