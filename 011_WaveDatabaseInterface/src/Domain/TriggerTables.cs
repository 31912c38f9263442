/*
 * Named tables of trigger edges and modes that add nothing to Table.
 */
using WaveDatabase.Core.Domain;

namespace WaveDatabase.Domain
{
    public class TriggerEdgeTable : Table<TriggerEdge>
    {
    }

    public class TriggerModeTable : Table<TriggerMode>
    {
    }
}
