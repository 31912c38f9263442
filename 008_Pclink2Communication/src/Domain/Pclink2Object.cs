namespace Pclink2Communication.Domain
{
    /// <summary>
    /// Pclink2のオブジェクト
    /// </summary>
    public class Pclink2Object
    {
        /// <summary>
        /// Pclink2オブジェクトのコンストラクタ
        /// </summary>
        /// <param name="bank">バンク番号</param>
        /// <param name="address">アドレス</param>
        /// <param name="value">値</param>
        public Pclink2Object(byte bank, short address, int value)
        {
            Bank = bank;
            Address = address;
            Value = value;
        }

        /// <summary>
        /// Pclink2オブジェクトのコンストラクタ
        /// </summary>
        /// <param name="bank">バンク番号</param>
        /// <param name="address">アドレス番号</param>
        public Pclink2Object(byte bank, short address)
        {
            Bank = bank;
            Address = address;
        }

        /// <summary>
        /// Pclink2オブジェクトのコンストラクタ
        /// </summary>
        /// <param name="address">Pclink2アドレス</param>
        /// <param name="value">値</param>
        public Pclink2Object(Pclink2Address address, int value)
        {
            Bank = address.Bank;
            Address = address.Address;
            Value = value;
        }

        /// <summary>
        /// Pclink2オブジェクトのコンストラクタ
        /// </summary>
        /// <param name="address">Pclink2アドレス</param>
        public Pclink2Object(Pclink2Address address)
        {
            Bank = address.Bank;
            Address = address.Address;
        }

        /// <summary>
        /// バンク番号
        /// </summary>
        public byte Bank { get; }

        /// <summary>
        /// アドレス番号
        /// </summary>
        public short Address { get; }

        /// <summary>
        /// 値
        /// </summary>
        public int Value { get; }


        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.Pclink2Object;
    }
}
