/*
 * Records where and why a failure happened: the assembly and class codes, a per-class error code,
 * an optional exception, the caller's file, member and line, an assembly version and optional
 * text. The internal constructor takes location from the compiler's caller-info attributes and
 * reads the version from the executing assembly. The public one takes every field explicitly, so
 * an error can be rebuilt from stored values.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Parameter.Domain
{
    public class Error
    {
        static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        static readonly ClassCode classCode = ClassCode.Error;

        internal Error(AssemblyCode assemblyCode, ClassCode classCode, byte errorCode,
            Exception ex = null,
            [CallerFilePath] string filePath = "",
            [CallerMemberName] string member = "",
            [CallerLineNumber] int line = -1,
            string optionText = null)
        {
            // The enum codes are narrowed to byte and short; in an unchecked context, values
            // outside those ranges keep only their low bits.
            this.Asm = (byte)assemblyCode;
            this.Class = (short)classCode;
            this.ErrorCode = errorCode;
            this.Ex = ex;
            this.FilePath = filePath;
            this.Member = member;
            this.Line = line;
            // GetExecutingAssembly returns the assembly that holds this constructor, not the
            // caller's assembly.
            this.Version = Assembly.GetExecutingAssembly().GetName().Version;
            this.OptionText = optionText;
        }

        public Error(byte assemblyCode, short classCode, byte errorCode, Exception ex, string filePath, string member, int line, Version version, string optionText = null)
        {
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

        public byte Asm { get; }
        public short Class { get; }
        public byte ErrorCode { get; }
        public Exception Ex { get; }
        public string FilePath { get; }
        public string Member { get; }
        public int Line { get; }
        public Version Version { get; }
        public string OptionText { get; }
    }
}
