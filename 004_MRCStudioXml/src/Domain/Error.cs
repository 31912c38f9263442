/*
 * Records where an error arose. The caller passes assembly and class codes plus an error number
 * and an optional exception, while the compiler fills in the source file, member name and line
 * through the Caller attributes. All values are fixed at construction and exposed read-only.
 */
using System;
using System.Runtime.CompilerServices;

namespace MRCStudio.Xml.Domain
{
    internal class Error
    {
        public Error(AssemblyCode asm, ClassCode cls, byte err, Exception ex = null, [CallerFilePath] string filePath = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = -1)
        {
            this.Asm = (byte)asm;
            this.Cls = (short)cls;
            this.Err = err;
            this.Ex = ex;
            this.FilePath = filePath;
            this.Member = member;
            this.Line = line;
            // GetExecutingAssembly returns the assembly holding this code, so this is the version
            // of this library, not of the caller.
            this.Version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
        }

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.Error;

        public byte     Asm { get; }
        public short    Cls { get; }
        public byte     Err { get; }
        public Exception Ex { get; }
        public string FilePath{ get; }
        public string Member { get; }
        public int      Line { get; }
        public Version  Version { get; }
    }
}
