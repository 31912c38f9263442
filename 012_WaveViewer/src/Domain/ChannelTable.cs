/*
 * Keeps viewer channels both in a list, for enumeration in insertion order, and in a dictionary,
 * for lookup by key; Add fills both.
 */
using System.Collections.Generic;

namespace WaveViewer.Domain
{
    /// <summary>
    /// The channels by key, enumerated in the order they were added.
    /// </summary>
    internal class ChannelTable
    {
        private readonly List<ChannelModel> channels = new List<ChannelModel>();
        private readonly Dictionary<string, ChannelModel> byKey = new Dictionary<string, ChannelModel>();

        public void Add(ChannelModel channel)
        {
            // The dictionary comes first, so a repeated key throws ArgumentException before the
            // list changes and the two stay in step.
            byKey.Add(channel.Key, channel);
            channels.Add(channel);
        }

        public ChannelModel Get(string key)
        {
            if (byKey.TryGetValue(key, out var channel))
            {
                return channel;
            }
            // Unknown keys throw KeyNotFoundException with the missing key named in the message.
            throw new KeyNotFoundException($"no viewer channel '{key}'");
        }

        public IEnumerable<ChannelModel> Enumerate() => channels;

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.ChannelTable;
    }
}
