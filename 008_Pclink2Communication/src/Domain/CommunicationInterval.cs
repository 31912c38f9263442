namespace Pclink2Communication.Domain
{
    /// <summary>
    /// PCMの通信間隔時間を考慮する機能を提供する
    /// PCMの通信間欠時間は30msecを正常時動作WaitTimeとして提供する
    /// 返答データ受信完了後 ->30msec Wait->通信再開
    /// 返答データ受信完了後 ->>30msecWaitTime経過しているので通信再開
    /// 返答データ受信完了後 ->25msec Wait->通信再開
    /// </summary>
    internal class CommunicationInterval
    {
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.CommunicationInterval;

        private int interval;
        private int readTime;

        /// <summary>
        /// Both fields start at 0, so GetSendWaitTime returns 0 until ChangeInterval is called.
        /// </summary>
        public CommunicationInterval()
        {
        }

        /// <summary>
        /// 通信間隔時間を変更
        /// </summary>
        /// <param name="interval"></param>
        public void ChangeInterval(int interval)
        {
            this.interval = interval;
        }

        /// <summary>
        /// 送信動作開始までの時間を取得する
        /// </summary>
        /// <returns></returns>
        public int GetSendWaitTime()
        {
            // For example, interval 30 and readTime 5 wait 25 ms; readTime 40 gives -10, clamped
            // to 0.
            var ret = interval - readTime;
            if (ret < 0)
            {
                return 0;
            }

            return ret;
        }

        /// <summary>
        /// 最後に受信に要した時間を更新
        /// </summary>
        /// <param name="readTime"></param>
        public void UpdateReadTime(int readTime)
        {
            this.readTime = readTime;
        }
    }
}
