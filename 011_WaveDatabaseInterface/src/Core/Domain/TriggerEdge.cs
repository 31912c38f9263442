/*
 * An immutable key and display name for one trigger edge, held in TriggerEdgeTable.
 */
namespace WaveDatabase.Core.Domain
{
    public class TriggerEdge
    {
        public TriggerEdge(string key, string name)
        {
            Key = key;
            Name = name;
        }

        public string Key { get; }
        public string Name { get; }
    }
}
