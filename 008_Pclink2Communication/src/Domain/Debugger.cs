/*
 * Debug-only helper that prepares a text form of one transfer for logging. It takes the target's
 * name, or "unsetting" when no target is given, an arrow of "<-" for Read and "->" for Write, and
 * the bytes as dash-separated hex pairs from BitConverter. Because of the Conditional attribute,
 * calls to WriteDebugLog, including the evaluation of their arguments, are dropped from builds
 * without the DEBUG symbol.
 */
using System;
using System.Diagnostics;


namespace Pclink2Communication.Domain
{
    /// <summary>
    /// <para>デバッグ前提処理を提供</para>
    /// </summary>
    internal class Debugger
    {
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.Debugger;

        public enum CommunicationDirection
        {
            Read,
            Write
        }

        public Debugger()
        {
        }

        [Conditional("DEBUG")]
        public static void WriteDebugLog(ICommunicationTarget communicationTarget, byte[] val, CommunicationDirection direction, long millsec = -1)
        {

            var commName = "unsetting";
            if (communicationTarget != null)
            {
                commName = communicationTarget.Name;
            }

            string read_write = "r";
            if (direction == CommunicationDirection.Read)
            {
                read_write = "<-";
            }
            else
            {
                read_write = "->";
            }


            if (val != null)
            {
                string log = BitConverter.ToString(val);
            }

        }
    }
}
