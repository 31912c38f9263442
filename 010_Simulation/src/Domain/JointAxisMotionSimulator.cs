/*
 * Simulates a move of one joint. Start picks the joint by its one-based number, plans a
 * trapezoidal or triangular profile for the change in that joint's value, checks the peak speed
 * with the controller, and hands a tick closure to the RequestStartTimerAction subscriber. Each
 * tick turns elapsed time into a joint array and gets the tool pose by forward kinematics. It then
 * sends the pose, a TCP speed differenced against prePos, and the moved joint's profile speed.
 * Once the profile covers the whole distance, positioningEnd is set and that tick stops the timer.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Simulation.Domain {
    internal class JointAxisMotionSimulator{
        private float[] startAxisPositions;
        private float[] targetAxisPositions;
        private float diffDistance;
        private float totalDistance;
        /// <summary>
        /// Zero-based index of the moved joint, set by Start.
        /// </summary>
        private int targetIndex;
        private float speed;
        private float acc;
        private float dec;
        private float accEndTime;
        private float totalTime;
        private float decStartTime;
        private System.Action<Position> SendPosition;
        private System.Action<decimal, decimal[]> SendSpeed;
        private Position prePos;
        private bool positioningEnd = false;

        public JointAxisMotionSimulator(System.Action<Position> SendPosition, System.Action<decimal, decimal[]> SendSpeed, ControllerInfo controllerInfo)
        {
            this.SendPosition = SendPosition;
            this.SendSpeed = SendSpeed;
            this.ControllerInfo = controllerInfo;
        }

        private ControllerInfo ControllerInfo { get; }

        public event Action<Action<decimal, decimal>> RequestStartTimerAction;
        public event Action RequestStop;
        public event Action<OperationError> NotifyOperationError;

        /// <summary>
        /// Returns true without starting anything when mechanismInfo or robotInfo is null, the
        /// joint number exceeds TotalAxisNum, the start pose has no value for that joint, or the
        /// move is zero. Returns false only when the speed check fails. settingAxisPos is an
        /// absolute joint value or an offset, depending on isAbsolute.
        /// </summary>
        public bool Start(IRobot mechanismInfo, IRobotInfo robotInfo, Position startPos, int targetAxisNum, float settingAxisPos, float targetSpd, float targetAcc, float targetDec, bool isAbsolute)
        {
            if(mechanismInfo == null || robotInfo == null)
            {
                return true;
            }
            if (targetAxisNum> robotInfo.TotalAxisNum)
            {
                return true;
            }
            //0始まりのterget軸番号を保存
            this.targetIndex = targetAxisNum - 1;
            this.startAxisPositions = startPos.AxisVal;
            if(startAxisPositions.Length <= targetIndex)
            {
                return true;
            }
            float startPosition = startAxisPositions[targetIndex];
            this.prePos = startPos;
            this.positioningEnd = false;

            //設定位置
            float targetPosition = isAbsolute == true ? settingAxisPos : (startAxisPositions[targetIndex] + settingAxisPos); ;
            //移動量がゼロの場合、動作は行わない
            if (startPosition.Equals(targetPosition))
            {
                return true;
            }
            // Start and target arrays differ only in the selected joint; the clone leaves
            // startPos.AxisVal unchanged.
            targetAxisPositions = (float[])startAxisPositions.Clone();
            targetAxisPositions[targetIndex] = targetPosition;
            // diffDistance keeps the direction and totalDistance the magnitude the profile works
            // on; moving from 30 to 10 gives -20 and 20.
            diffDistance = targetPosition - startPosition;
            totalDistance = Math.Abs(diffDistance);

            // 目標速度(mm/s)●台形駆動●

            // 加速減速にかかる時間
            accEndTime = targetSpd / targetAcc;
            // Same trapezoid as the arch move: the local decStartTime is the deceleration length,
            // and the field is the time it begins. A move of 90 with speed 30, acc and dec 60
            // gives 0.5 s phases, totalTime 3.5 s, and deceleration from 3.0 s.
            var decStartTime = targetSpd / targetDec;
            totalTime = totalDistance / targetSpd + (decStartTime + accEndTime) / 2;
            this.decStartTime = totalTime - decStartTime;

            this.speed = targetSpd;
            this.acc = targetAcc;
            this.dec = targetDec;

            if (totalTime < accEndTime + decStartTime)
            {

                // Triangular case for short moves, computed as in the arch move; afterwards only
                // the peak speed is updated, and acc and dec keep their given values.
                var accDis = totalDistance * accEndTime / (accEndTime + decStartTime);
                accEndTime = (float)Math.Sqrt(2 * accDis / targetAcc);
                this.decStartTime = accEndTime;
                var decDis = totalDistance - accDis;
                decStartTime = (float)Math.Sqrt(2 * decDis / targetDec);
                totalTime = accEndTime + decStartTime;

                this.speed = this.acc * accEndTime;
            }

            var spds = new decimal[8];
            // In the 8-entry array sent to the axis-speed check, only the moved joint's slot
            // carries a speed.
            spds[targetIndex] = (decimal)this.speed;

            OperationError operationError = this.ControllerInfo.ValidiateAxisSpeed(spds);
            if(!operationError.Equals(OperationError.no_error))
            {
                NotifyOperationError?.Invoke(operationError);
                return false;
            }

            Action<decimal, decimal> action = (elapsedTime, cycleTime) =>
            {
                var nextAxisPositions = GetNextPosition((float)elapsedTime);
                if (nextAxisPositions == null)
                {
                    RequestStop.Invoke();
                    return;
                }
                // Forward kinematics from the joint array; on error the problem is reported and
                // the timer stopped without sending this tick.
                var endeffectorResult = mechanismInfo.GetEndPositionValue(nextAxisPositions);
                if(endeffectorResult.Item2 != Robot.RobotInfo.Interface.RobotError.no_error)
                {
                    NotifyOperationError.Invoke((OperationError)Enum.ToObject(typeof(OperationError), (int)endeffectorResult.Item2));
                    RequestStop?.Invoke();
                    return;
                }
                var pos = endeffectorResult.Item1;

                // End-effector values stay at the start pose, since only a joint moves.
                var nextPos = new Position(pos.Item1, pos.Item2, pos.Item3, startPos.E1, pos.Item4, pos.Item5, pos.Item6, startPos.E2, nextAxisPositions);

                SendPosition.Invoke(nextPos);

                var axSpeed = CalcNextAxisSpeed(elapsedTime);
                // TCP speed is differenced against prePos, which is updated at the end of the
                // tick.
                var tcpSpeed = CalcNextTcpSpeed(nextPos, cycleTime);
                SendSpeed.Invoke(tcpSpeed, axSpeed);

                if (positioningEnd)
                {
                    RequestStop?.Invoke();
                }
                prePos = nextPos;
            };
            RequestStartTimerAction?.Invoke(action);
            return true;
        }
        /// <summary>
        /// 移動量の取得
        /// </summary>
        /// <param name="elapsedTime"></param>
        /// <returns></returns>
        private float[] GetNextPosition(float elapsedTime)
        {
            // The profile distance is unsigned. The end is reached once it covers totalDistance,
            // and then the exact target array is returned.
            var nextDis = CalcNextDistance(speed, acc, dec, totalDistance, elapsedTime);
            if (totalDistance <= nextDis)
            {
                positioningEnd = true;
                return this.targetAxisPositions;
            }
            // The sign of diffDistance is applied before the distance is added to a fresh copy of
            // the start joints.
            nextDis = diffDistance < 0 ? -nextDis : nextDis;
            var tgtPosition = (float[])this.startAxisPositions.Clone();
            tgtPosition[targetIndex] += nextDis;

            return tgtPosition;
        }

        private float CalcNextDistance(float spd, float acc, float dec, float totalDistance, float elapsedTime)
        {
            float distance = 0;
            // 加速中
            if (elapsedTime <= accEndTime)
            {
                // (1/2)*at^2
                distance = (elapsedTime * (acc * elapsedTime)) / 2;
            }
            // 匀速中
            else if (elapsedTime <= decStartTime)
            {
                // 移動距離＝加速区間の移動距離＋匀速区間の移動距離
                distance = accEndTime * spd / 2 + (elapsedTime - accEndTime) * spd;
            }
            // 減速中
            else if (elapsedTime <= totalTime)
            {

                // Deceleration adds spd * tau - dec * tau^2 / 2 for tau seconds after
                // decStartTime. In the example profile, tau = 0.25 adds 7.5 - 1.875 = 5.625.
                distance = accEndTime * spd / 2 + (decStartTime - accEndTime) * spd
                                        + ((elapsedTime - decStartTime) * (2 * spd - dec * (elapsedTime - decStartTime))) / 2;
            }
            else
            {
                distance = totalDistance;
            }
            return distance;
        }

        private decimal CalcNextTcpSpeed(Position pos, decimal cycleTime)
        {
            // Straight-line distance between this tick's and the previous tool point, floored to
            // three decimals before dividing by the cycle time; 0.12345 over 0.01 s gives 0.123 /
            // 0.01 = 12.3.
            var dis = Math.Floor(Math.Sqrt(Math.Pow(pos.X - prePos.X, 2)
                                    + Math.Pow(pos.Y - prePos.Y, 2)
                                    + Math.Pow(pos.Z - prePos.Z, 2)) * 1000) / 1000;

            return (decimal)dis / cycleTime;
        }

        private decimal CalcNextSpeed(decimal spd, decimal acc, decimal dec, decimal elapsedTime)
        {
            decimal speed = 0;
            // 加速中
            if (elapsedTime <= (decimal)accEndTime)
            {
                speed = acc * elapsedTime;
            }
            // 匀速中
            else if (elapsedTime <= (decimal)decStartTime)
            {
                speed = spd;
            }
            // 減速中
            else if (elapsedTime <= (decimal)totalTime)
            {
                speed = spd - dec * (elapsedTime - (decimal)decStartTime);
            }
            else
            {
                speed = 0;
            }
            return speed;
        }

        /// <summary>
        /// Only the moved joint gets its profile speed; every other entry stays zero.
        /// </summary>
        private decimal[] CalcNextAxisSpeed(decimal elapsedTime)
        {
            decimal[] axisSpeeds = new decimal[8];
            for (var i = 0; i < 8; i++)
            {
                decimal speed = 0;
                if (targetIndex == i)
                {
                    speed = CalcNextSpeed((decimal)this.speed, (decimal)this.acc, (decimal)this.dec, elapsedTime);
                }
                axisSpeeds[i] = speed;
            }

            return axisSpeeds;
        }
    }
}
