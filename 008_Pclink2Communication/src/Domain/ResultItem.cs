/*
 * Pairs a communication outcome with the objects read back in the response.
 */
using System.Collections.Generic;

namespace Pclink2Communication.Domain
{
    /// <summary>
    /// Pclink2通信の結果を記録した項目
    /// </summary>
    public class ResultItem
    {
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.ResultItem;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="ackNack">通信の成否</param>
        /// <param name="responseValues">応答が含んでいた値</param>
        public ResultItem(AckNack ackNack, IEnumerable<Pclink2Object> responseValues)
        {
            AckNack = ackNack;
            // The enumerable is stored as given and not enumerated here, so a deferred query is
            // evaluated only when callers enumerate ResponseValues.
            ResponseValues = responseValues;
        }

        /// <summary>
        /// 通信の成否
        /// </summary>
        public AckNack AckNack { get; }

        /// <summary>
        /// 応答が含んでいた値
        /// </summary>
        public IEnumerable<Pclink2Object> ResponseValues { get; }
    }
}
