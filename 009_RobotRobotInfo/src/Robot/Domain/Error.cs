using Robot.RobotInfo;
using System;
using System.Runtime.CompilerServices;
using System.Reflection;

namespace Robot.Domain
{ 
    /// <summary>
    /// エラー情報
    /// </summary>
    public class Error
    {
        /// <summary>
        /// オブジェクト化
        /// </summary>
        /// <param name="assemblyCode">アセンブリを識別するコード</param>
        /// <param name="classCode">クラス種別</param>
        /// <param name="errorCode">エラーを識別するコード</param>
        /// <param name="ex">Exception エラー発生時にtry-catchで捕捉した場合には渡す</param>
        /// <param name="filePath">エラー発生時のソースファイルパス</param>
        /// <param name="member">エラー発生時のメンバ</param>
        /// <param name="line">エラー発生時の行番号</param>
        /// <param name="optionText">メンテナンス担当者へのメッセージ（ユーザが読むものではない）</param>
        internal Error(AssemblyCode assemblyCode, ClassCode classCode, byte errorCode
            , Exception ex = null
            , [CallerFilePath] string filePath = ""
            , [CallerMemberName] string member = ""
            , [CallerLineNumber] int line = -1
            , string optionText = null)
        {
            // The enums are narrowed to a byte and a short. AssemblyCode values must therefore fit
            // in a byte and ClassCode values in a short.
            this.Asm = (byte)assemblyCode;
            this.Class = (short)classCode;
            this.ErrorCode = errorCode;
            this.Ex = ex;
            // filePath, member and line are filled in by the compiler from the call site unless
            // the caller passes them explicitly.
            this.FilePath = filePath;
            this.Member = member;
            this.Line = line;
            // The version is taken from the executing assembly, which is the one containing this
            // class, not the caller's.
            this.Version = Assembly.GetExecutingAssembly().GetName().Version;
            this.OptionText = optionText;
        }

        /// <summary>
        /// オブジェクト化
        /// </summary>
        /// <param name="assemblyCode">アセンブリを識別するコード</param>
        /// <param name="classCode">クラス種別</param>
        /// <param name="errorCode">エラーを識別するコード</param>
        /// <param name="ex">Exception エラー発生時にtry-catchで捕捉した場合には渡す</param>
        /// <param name="filePath">エラー発生時のソースファイルパス</param>
        /// <param name="member">エラー発生時のメンバ</param>
        /// <param name="line">エラー発生時の行番号</param>
        /// <param name="version">不要なはずだが、使いまわしによる不都合の可能性があるので追加</param>
        /// <param name="optionText">メンテナンス担当者へのメッセージ（ユーザが読むものではない）</param>
        public Error(byte assemblyCode, short classCode, byte errorCode, Exception ex, string filePath, string member, int line, Version version, string optionText = null)
        {
            // This overload stores the values exactly as given, for rebuilding an Error that was
            // recorded earlier.
            this.Asm = assemblyCode;
            this.Class = classCode;
            this.ErrorCode = errorCode;
            this.Ex = ex;
            this.FilePath = filePath;
            this.Member = member;
            this.Line = line;
            this.Version = version;
            this.OptionText = optionText;
        }

        /// <summary>
        /// アセンブリを識別するコード
        /// </summary>
        public byte Asm { get; }

        /// <summary>
        /// クラス種別
        /// </summary>
        public short Class { get; }

        /// <summary>
        /// エラーを識別するコード（0x00 or 0x08以上 を指定してください）
        /// </summary>
        public byte ErrorCode { get; }

        /// <summary>
        /// エラー発生時にtry-catchで捕捉した場合の情報
        /// </summary>
        public Exception Ex { get; }

        /// <summary>
        /// エラー発生時のソースファイルパス
        /// </summary>
        public string FilePath { get; }

        /// <summary>
        /// エラー発生時のメンバ（関数）
        /// </summary>
        public string Member { get; }

        /// <summary>
        /// エラー発生時の行番号
        /// </summary>
        public int Line { get; }

        /// <summary>
        /// 不要なはずだが、使いまわしによる不都合の可能性があるので追加
        /// </summary>
        public Version Version { get; }

        /// <summary>
        /// メンテナンス担当者へのメッセージ（ユーザが読むものではない）
        /// </summary>
        public string OptionText { get; }

        /// <summary>
        /// These fields hold the codes that identify this class in error reports.
        /// </summary>
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.Error;
    }
}
