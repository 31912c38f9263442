namespace Pclink2Communication.Domain
{
    /// <summary>
    /// Pclink2ログ項目
    /// </summary>
    internal class Pclink2LogItem
    {
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.Pclink2LogItem;


        /// <summary>
        /// ログインログのコンストラクタ
        /// </summary>
        /// <param name="port">ポート名</param>
        /// <param name="loginCode">ログインコード</param>
        /// <param name="responseCode">応答コード</param>
        public Pclink2LogItem(string port, byte[] loginCode, byte[] responseCode)
        {
            Port = port;

            IsLogin = true;
        }

        /// <summary>
        /// ログイン処理かどうか
        /// trueならログイン、falseなら通信
        /// </summary>
        public bool IsLogin { get; }

        /// <summary>
        /// ポート名
        /// </summary>
        public string Port { get; }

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
