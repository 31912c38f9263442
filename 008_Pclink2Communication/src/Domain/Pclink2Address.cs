namespace Pclink2Communication.Domain
{
    /// <summary>
    /// Pclink2アドレス
    /// </summary>
    public class Pclink2Address
    {
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.Pclink2Address;

        /// <summary>
        /// Pclink2アドレスのコンストラクタ
        /// </summary>
        /// <param name="bank">バンク番号</param>
        /// <param name="address">アドレス</param>
        public Pclink2Address(byte bank, short address)
        {
            Bank = bank;
            Address = address;
        }

        /// <summary>
        /// バンク番号
        /// </summary>
        public byte Bank { get; }

        /// <summary>
        /// アドレス番号
        /// </summary>
        public short Address { get; }
    }
}
