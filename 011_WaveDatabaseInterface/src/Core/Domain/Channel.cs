using System;
using System.Collections.Generic;
using System.Linq;

namespace WaveDatabase.Core.Domain
{
    /// <summary>
    /// One measured channel: the encoded samples of the current save pass, their decoded snapshot and
    /// the envelope of the last passes, on the signal, scale and offset chosen for it.
    /// </summary>
    public class Channel
    {
        /// <summary>
        /// How many save passes the envelope spans.
        /// </summary>
        public const int EnvelopeDepth = 10;

        private readonly Queue<int> innerDataQueue = new Queue<int>();
        private decimal[] outerSnapShot = new decimal[0];
        private readonly Queue<decimal[]> envelope = new Queue<decimal[]>();

        public Channel(string key, int id, string text, ChannelType type, string signalCollectionKey, string defaultSignalKey)
        {
            Key = key;
            Id = id;
            Text = text;
            Type = type;
            SignalCollectionKey = signalCollectionKey;
            DefaultSignalKey = defaultSignalKey;
        }

        public string Key { get; }
        public int Id { get; }
        public string Text { get; }
        public ChannelType Type { get; }
        public string SignalCollectionKey { get; }
        public string DefaultSignalKey { get; }

        public Signal Signal { get; private set; }
        public Scale Scale { get; private set; }
        public decimal Offset { get; private set; }
        public Tuple<decimal, decimal> OffsetRange { get; private set; }

        /// <summary>
        /// The trigger level set on this channel by the trigger, encoded with the current signal.
        /// </summary>
        public int InnerTriggerLevel => Signal.Quantization.Encode(TriggerLevel);
        internal decimal TriggerLevel { get; set; }

        public event Action<decimal> OffsetChanged;
        public event Action<Tuple<decimal, decimal>> OffsetRangeChanged;
        public event Action<Scale> ScaleChanged;
        public event Action<Signal> SignalChanged;
        public event Action<IEnumerable<decimal[]>> EnvelopeUpdated;
        public event Action<decimal[]> WaveDataUpdated;

        /// <summary>
        /// The envelope restarts, since the passes before measured another signal.
        /// </summary>
        public void ChangeSignal(Signal signal)
        {
            Signal = signal;
            envelope.Clear();
            SignalChanged?.Invoke(signal);
        }

        public void ChangeScale(Scale scale)
        {
            Scale = scale;
            ScaleChanged?.Invoke(scale);
        }

        public void ChangeOffsetRange(decimal min, decimal max)
        {
            OffsetRange = new Tuple<decimal, decimal>(min, max);
            OffsetRangeChanged?.Invoke(OffsetRange);
        }

        /// <summary>
        /// The offset is held inside the offset range.
        /// </summary>
        public void ChangeOffset(decimal offset)
        {
            Offset = Math.Min(Math.Max(offset, OffsetRange.Item1), OffsetRange.Item2);
            OffsetChanged?.Invoke(Offset);
        }

        public void BeginSave()
        {
            innerDataQueue.Clear();
        }

        public void SaveEncodedValue(int value)
        {
            innerDataQueue.Enqueue(value);
        }

        /// <summary>
        /// Decodes the pass's samples with the current signal and keeps them as the channel's data.
        /// </summary>
        public void EndSave()
        {
            outerSnapShot = innerDataQueue.Select(Signal.Quantization.Decode).ToArray();
            WaveDataUpdated?.Invoke(outerSnapShot);
        }

        public decimal[] GetDatas()
        {
            return outerSnapShot;
        }

        /// <summary>
        /// The last count encoded samples of the current pass, oldest first; false while fewer are saved.
        /// </summary>
        public bool TryGetLastInnerDatas(int count, out int[] datas)
        {
            if (innerDataQueue.Count < count)
            {
                datas = null;
                return false;
            }
            datas = innerDataQueue.Skip(innerDataQueue.Count - count).ToArray();
            return true;
        }

        /// <summary>
        /// Adds the last pass to the envelope and gives its lower and upper bound, sample by sample,
        /// over the last EnvelopeDepth passes.
        /// </summary>
        public void MakeEnvelope()
        {
            envelope.Enqueue(outerSnapShot);
            if (envelope.Count > EnvelopeDepth)
            {
                envelope.Dequeue();
            }
            int length = envelope.Max(wave => wave.Length);
            var lower = new decimal[length];
            var upper = new decimal[length];
            for (int i = 0; i < length; i++)
            {
                var values = envelope.Where(wave => i < wave.Length).Select(wave => wave[i]).ToArray();
                lower[i] = values.Min();
                upper[i] = values.Max();
            }
            EnvelopeUpdated?.Invoke(new[] { lower, upper });
        }
    }
}
