/*
 * Wraps a byte array as a parameter value, with an int view, a hex text view and byte-wise
 * equality.
 */
using System.Linq;
using System;

namespace Parameter.Domain
{
    public class Data
    {
        static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        static readonly ClassCode classCode = ClassCode.Data;

        readonly byte[] data;

        public Data(byte[] data)
        {
            this.data = data;
        }

        internal Data Clone()
        {
            // The clone shares the same array instead of copying it.
            return new Data(this.data);
        }

        public byte[] ToByteArray()
        {
            return this.data;
        }

        public int ToInt32()
        {
            // Reads the first four bytes in machine byte order and throws if fewer than four are
            // held.
            return BitConverter.ToInt32(this.data, 0);
        }

        internal bool Same(Data val)
        {
            return this.data.SequenceEqual(val.data);
        }

        public override string ToString()
        {
            // Gives hyphen-separated hex pairs; for example, bytes 01 0A give "01-0A".
            return BitConverter.ToString(this.data, 0);
        }
    }
}
