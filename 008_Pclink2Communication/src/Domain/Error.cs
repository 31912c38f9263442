/*
 * Immutable error record carried inside AckNack. It stores the assembly and class codes narrowed
 * to byte and short, a per-class error number, an optional exception and text, and the assembly
 * version. The caller's file path, member name and line are filled in by the compiler through the
 * caller-info attributes, so callers pass only the codes.
 */
using System.Runtime.CompilerServices;

namespace Pclink2Communication.Domain
{
    public class Error
    {
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.Error;

        internal Error(AssemblyCode asm, ClassCode cls, byte error, System.Exception ex = null, [CallerFilePath]string filePath = "", [CallerMemberName]string member = "", [CallerLineNumber]int line = -1, string optionText = null)
        {
            Asm = (byte)asm;
            Cls = (short)cls;
            Err = error;
            Exception = ex;
            FilePath = filePath;
            Member = member;
            Line = line;
            // GetExecutingAssembly is the assembly holding this class, so every Error reports this
            // library's version rather than the calling application's.
            Version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            OptionText = optionText;
        }

        public byte Asm { get; }
        public short Cls { get; }
        public byte Err { get; }
        public System.Exception Exception { get; }
        public string FilePath { get; }
        public string Member { get; }
        public int Line { get; }
        public System.Version Version { get; }
        public static byte WRITE_READTIMEOUT { get; internal set; }
        public static byte TESTSENDRECEIVE_READTIMEOUT { get; internal set; }
        public string OptionText { get; }

        /// <summary>
        /// コンソールにエラー情報を出力する
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        public void DebugWrite()
        {
        }
    }
}
