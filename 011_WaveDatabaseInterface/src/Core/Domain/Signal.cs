namespace WaveDatabase.Core.Domain
{
    /// <summary>
    /// A quantity a channel can measure, with its unit, its quantization and the key of its scales.
    /// </summary>
    public class Signal
    {
        public Signal(string key, int id, string text, string unitTxt, string scaleCollectionKey, Quantization quantization)
        {
            Key = key;
            Id = id;
            Text = text;
            UnitTxt = unitTxt;
            ScaleCollectionKey = scaleCollectionKey;
            Quantization = quantization;
        }

        public string Key { get; }
        public int Id { get; }
        public string Text { get; }
        public string UnitTxt { get; }
        public string ScaleCollectionKey { get; }
        public Quantization Quantization { get; }
    }
}
