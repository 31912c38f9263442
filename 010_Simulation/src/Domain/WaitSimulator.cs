/*
 * Turns a wait time into a stop request: Start hands a callback to the RequestStartTimerAction
 * handler, and that callback raises RequestStop once the reported elapsed time reaches the wait.
 */
using System;

namespace Simulation.Domain
{
    class WaitSimulator
    {
        public event Action<Action<decimal, decimal>> RequestStartTimerAction;
        public event Action RequestStop;

        public WaitSimulator()
        {
        }
 
        /// <summary>
        /// 与えられた待ち時間（ミリ秒）に達したら、停止を要求する
        /// </summary>
        /// <returns></returns>
        public bool Start(decimal waitTimeMs)
        {
            // Elapsed time is compared in seconds, e.g. 1500 ms becomes 1.5.
            decimal waitTimeSec = waitTimeMs / 1000;
            Action<decimal, decimal> invokeAction = (elapsedTime, cycleTime) =>
            {
                if (elapsedTime >= waitTimeSec)
                {
                    RequestStop();
                }
            };
            RequestStartTimerAction(invokeAction);
            return true;
        }
    }
}
