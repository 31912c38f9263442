/*
 * Wraps a byte array as a setting value. The value can be read back raw, as an Int32 or as hex
 * text, and two values are compared byte by byte.
 */
using System.Linq;
using System;
namespace OperationData.Domain
{
    /// <summary>
    /// Same is true only when both arrays have the same length and equal bytes in order, so {1,0}
    /// and {1,0,0} differ. Clone wraps the same array in a new Data object.
    /// </summary>
    public class Data
    {
        // [コンストラクタ]
        public Data(byte[] data) => this.data = data;

        // [制御用メソッド]
        internal Data     Clone()      => new Data(data);
        /// <summary>
        /// Returns the stored array itself, not a copy.
        /// </summary>
        public   byte[] ToByteArray() => data;
        /// <summary>
        /// Reads the first four bytes in the machine's byte order, so {1,0,0,0} gives 1 on a
        /// little-endian machine. An array shorter than four bytes makes BitConverter throw.
        /// </summary>
        public   int    ToInt32()     => BitConverter.ToInt32(data, 0);
        // [比較]
        internal bool Same(Data val) => data.SequenceEqual(val.data);
        // [文字列化] デバッグ用
        public override string ToString() { _ = data.Length; return BitConverter.ToString(data, 0); }

        // [メンバ変数]
        private readonly byte[] data;
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode    classCode    = ClassCode.Data;
    }  // Dataクラス
}
