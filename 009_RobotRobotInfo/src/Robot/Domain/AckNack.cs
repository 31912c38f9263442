namespace Robot.Domain
{
    /// <summary>
    /// 関数の処理成否状態
    /// </summary>
    public class AckNack
    {
        /// <summary>
        /// 成功状態でインスタンス化
        /// </summary>
        public AckNack()
        {
            // Success always comes with a null Error.
            this.Success = true;
            this.Error = null;
        }

        /// <summary>
        /// 失敗状態でインスタンス化
        /// </summary>
        /// <param name="error">エラー種別</param>
        public AckNack(Error error)
        {
            this.Success = false;
            // A failure carries the Error passed in.
            this.Error = error;
        }

        /// <summary>
        /// 成否状態
        /// </summary>
        public bool Success { get; }

        /// <summary>
        /// エラー種別
        /// </summary>
        public Error Error { get; }

        /// <summary>
        /// These fields hold the codes that identify this class in error reports.
        /// </summary>
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.AckNack;
    }
}
