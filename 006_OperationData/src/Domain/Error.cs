/*
 * Records where and why an operation failed: assembly and class codes, a per-class error number,
 * an optional exception and extra text, plus the source file, member, line and assembly version.
 * Code inside the library builds it through the internal constructor, which fills in the location
 * itself. The public constructor takes every value ready-made.
 */
using System;
using System.Runtime.CompilerServices;
namespace OperationData.Domain
{
    public class Error
    {
        // [コンストラクタ]
        internal Error( AssemblyCode assemblyCode, ClassCode classCode, byte errorCode
                      , Exception ex = null, [CallerFilePath] string filePath = ""
                      , [CallerMemberName] string member = "", [CallerLineNumber] int line = -1
                      , string optionText = null)
        { Asm = (byte)assemblyCode;
            // The enum codes are narrowed by cast to byte and short to match the stored fields.
            Class = (short)classCode;
            ErrorCode = errorCode;
            Ex = ex;
            // The compiler fills filePath, member and line from the calling site unless the caller
            // passes them, so new Error(a, c, 3) records the caller's own file, member and line.
            FilePath = filePath;
            Member = member;
            Line = line;
            // Version comes from the assembly that contains this constructor.
            Version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            OptionText = optionText; }

        // [コンストラクタ]
        public   Error( byte    assemblyCode, short   classCode, byte errorCode
                      , Exception ex, string filePath, string member, int line, Version version, string optionText = null )
        { Asm = assemblyCode;
            Class = classCode;
            ErrorCode = errorCode;
            Ex = ex;
            FilePath = filePath;
            Member = member;
            Line = line;
            // Here every field, including Version, is stored exactly as given.
            Version = version;
            OptionText = optionText; }

        // [プロパティ]
        public   byte             Asm        { get; }
        public   short            Class      { get; }
        public   byte             ErrorCode  { get; }
        public   Exception        Ex         { get; }
        public   string           FilePath   { get; }
        public   string           Member     { get; }
        public   int              Line       { get; }
        public   Version          Version    { get; }
        public   string           OptionText { get; }

        // [ユーティリティーメンバ変数]
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode    classCode    = ClassCode.Error;
    }  // Errorクラス
}
