/*
 * Simulates a straight-line TCP move with a trapezoidal speed profile, or a triangular one when
 * the move is too short to reach cruise speed. Start resolves the target and converts it to axis
 * values with robot.GetAxisValue. It then splits the move into four groups (XYZ path length,
 * rotation magnitude, E1 and E2) and scales each group's speed, acceleration and deceleration so
 * they all share one timeline, then checks the TCP speed with ControllerInfo. It hands a tick
 * callback to RequestStartTimerAction; each tick calls GetNextPosition, CalcNextSpeed and
 * CalcNextAxisSpeed, sends the results and updates prePos. Only Start sets the timing fields
 * accEndTime, decStartTime and totalTime, which every group shares, so Start must run before any
 * tick.
 */
using Robot.RobotInfo.Interface;
using System;
using System.Linq;

namespace Simulation.Domain
{
    internal class LinearMotionSimulator
    {
        private Position startPos;
        private float linearDistance; //TCP거리
        /// <summary>
        /// Length of the rotation vector (Rx, Ry, Rz). The signed components below are kept
        /// separately so GetNextPosition can move each one in proportion to progress along this
        /// length.
        /// </summary>
        private float rDistance;
        private float rxDistance;
        private float ryDistance;
        private float rzDistance;
        private float e1Distance;
        private Position targetPos;
        private float accEndTime;
        private float totalTime;
        private float decStartTime; //감속시작시간
        private float linearSpeed; //TCP속도
        private float rSpeed;
        private float e1Speed;
        private float linearAcc; //TCP가속도
        private float rAcc;
        private float e1Acc;
        private float linearDec; //TCP감속도
        private float rDec;
        private float e1Dec;
        private float e2Distance; 
        private float e2Speed; 
        private float e2Acc; 
        private float e2Dec; 
        /// <summary>
        /// GetNextPosition compares this value with the summed absolute progress of the four groups
        /// to decide that positioning has ended.
        /// </summary>
        private float totalDistance; //목표위치까지의 거리들을 합산한 값
        /// <summary>
        /// Reference point for the per-tick axis speed difference in CalcNextAxisSpeed; it is
        /// replaced at the end of each tick.
        /// </summary>
        private Position prePos; //이전 시뮬레이션 위치
        private Action<Position> SendPosition;
        private Action<decimal, decimal[]> SendSpeed;
        private IRobot robot;
        /// <summary>
        /// Set by GetNextPosition once the target is returned, and read by the tick callback to
        /// stop the timer.
        /// </summary>
        private bool positioningEnd;
        private Action positioningEndedAction;


        /// <summary>
        /// Start hands subscribers a tick callback taking (elapsedTime, cycleTime); without a
        /// subscriber no tick ever runs and the move never advances.
        /// </summary>
        public event Action<Action<decimal, decimal>> RequestStartTimerAction;
        public event Action RequestStop;
        public event Action<OperationError> NotifyOperationError;

        public LinearMotionSimulator(Action<Position> SendPosition, Action<decimal, decimal[]> SendSpeed, ControllerInfo controllerInfo)
        {
            this.SendPosition = SendPosition;
            this.SendSpeed = SendSpeed;
            this.ControllerInfo = controllerInfo;
        }
        private ControllerInfo ControllerInfo { get; }

        public bool Start(IRobot robot, IRobotInfo robotInfo, int endeffectorNum, Position currentPos, Position targetPos, float targetSpd, float targetAcc, float targetDec, bool isAbsolute, Action positioningEndedAction = null)
        {
            // Without a robot or its info nothing is planned, and true is returned as if the move
            // had succeeded.
            if (robot == null || robotInfo == null)
            {
                return true;
            }
            this.positioningEndedAction = positioningEndedAction;

            // The interpolation check runs on the current axis values before any state is changed.
            // A RobotError is reported as the OperationError with the same numeric value.
            RobotError checkResult = robot.CheckIsPossibleInterpolationOperation(currentPos.AxisVal);
            if (checkResult != RobotError.no_error)
            {
                NotifyOperationError.Invoke((OperationError)Enum.ToObject(typeof(OperationError), checkResult));
                return false;
            }

            this.robot = robot;
            startPos = currentPos;
            prePos = startPos;
            positioningEnd = false;

            if (!isAbsolute) //상대좌표인 경우
            {
                // Relative targets are offsets added to the current pose. The new Position starts
                // with a zeroed axis array, which is overwritten after the conversion below.
                targetPos = new Position(
                        currentPos.X + targetPos.X,
                        currentPos.Y + targetPos.Y,
                        currentPos.Z + targetPos.Z,
                        currentPos.E1 + targetPos.E1,
                        currentPos.Rx + targetPos.Rx,
                        currentPos.Ry + targetPos.Ry,
                        currentPos.Rz + targetPos.Rz,
                        currentPos.E2 + targetPos.E2);
            }

            // Inactive axes keep the current value, so neither a relative nor an absolute move
            // drives them.
            targetPos.X = robotInfo.IsActiveX ? targetPos.X : currentPos.X;
            targetPos.Y = robotInfo.IsActiveY ? targetPos.Y : currentPos.Y;
            targetPos.Z = robotInfo.IsActiveZ ? targetPos.Z : currentPos.Z;
            targetPos.Rx = robotInfo.IsActiveRx ? targetPos.Rx : currentPos.Rx;
            targetPos.Ry = robotInfo.IsActiveRy ? targetPos.Ry : currentPos.Ry;
            targetPos.Rz = robotInfo.IsActiveRz ? targetPos.Rz : currentPos.Rz;
            // E1 is driven only when there is at least one end effector, and E2 only when there
            // are at least two; otherwise they keep their current value.
            targetPos.E1 = endeffectorNum > 0 ? targetPos.E1 : currentPos.E1;
            targetPos.E2 = endeffectorNum > 1 ? targetPos.E2 : currentPos.E2;
            // For absolute moves targetPos is the caller's object, so the pinned coordinates and
            // the converted axis values are written into it.
            var result = robot.GetAxisValue(targetPos.X, targetPos.Y, targetPos.Z, targetPos.Rx, targetPos.Ry, targetPos.Rz, true);
            targetPos.AxisVal = result.Item1;
            if (result.Item2 != RobotError.no_error)
            {
                NotifyOperationError?.Invoke((OperationError)Enum.ToObject(typeof(OperationError), result.Item2));
                return false;
            }

            // Equals compares coordinates rounded to three decimals and ignores axis values. An
            // unchanged target completes at once: the ended action runs and no timer is started.
            if (currentPos.Equals(targetPos))
            {
                positioningEndedAction?.Invoke();
                return true;
            }
            this.targetPos = targetPos;

            // Euclidean XYZ length; for example, a move of (3, 4, 0) gives 5.
            linearDistance = (float)Math.Sqrt(Math.Pow((targetPos.X - currentPos.X), 2) + Math.Pow((targetPos.Y - currentPos.Y), 2) + Math.Pow((targetPos.Z - currentPos.Z), 2));
            rDistance = (float)Math.Sqrt(Math.Pow((targetPos.Rx - currentPos.Rx), 2) + Math.Pow((targetPos.Ry - currentPos.Ry), 2) + Math.Pow((targetPos.Rz - currentPos.Rz), 2));
            rxDistance = targetPos.Rx - startPos.Rx;
            ryDistance = targetPos.Ry - startPos.Ry;
            rzDistance = targetPos.Rz - startPos.Rz;
            // E1 and E2 distances keep their sign, so their speeds, ramps and progress become
            // negative for moves in the negative direction.
            e1Distance = targetPos.E1 - startPos.E1;
            e2Distance = targetPos.E2 - startPos.E2;

            //모든 거리중 최대값
            var distances = new float[] { linearDistance, rDistance, e1Distance, e2Distance };
            // The largest absolute group distance sets the duration, and the other groups are
            // slowed so they finish at the same time.
            float maxDistance = distances.Max(d => Math.Abs(d));
            //모든 거리의 합
            totalDistance = distances.Sum(d => Math.Abs(d));

            // Example with targetSpd 100, targetAcc 200, targetDec 100 and maxDistance 100:
            // accEndTime is 0.5, decTime is 1, totalTime is 100/100 + (1 + 0.5)/2 = 1.75 and
            // decStartTime is 0.75. The half terms account for the distance lost while ramping up
            // and down.
            accEndTime = targetSpd / targetAcc; // 가속도=속도/시간
            float decTime = targetSpd / targetDec;
            totalTime = maxDistance / targetSpd + (decTime + accEndTime) / 2;
            decStartTime = totalTime - decTime;

            // Each group's cruise speed is its share of the largest distance. With linearDistance
            // 100, rDistance 50 and targetSpd 100, linearSpeed is 100 and rSpeed is 50. The ramps
            // below use the same ratios because every group shares the same ramp times.
            linearSpeed = targetSpd * linearDistance / maxDistance;
            rSpeed = targetSpd * rDistance / maxDistance;
            e1Speed = targetSpd * e1Distance / maxDistance;
            e2Speed = targetSpd * e2Distance / maxDistance;

            linearAcc = linearSpeed / accEndTime;
            rAcc = rSpeed / accEndTime;
            e1Acc = e1Speed / accEndTime;
            e2Acc = e2Speed / accEndTime;

            linearDec = linearSpeed / decTime;
            rDec = rSpeed / decTime;
            e1Dec = e1Speed / decTime;
            e2Dec = e2Speed / decTime;

            // The profile becomes triangular when totalTime is shorter than both ramps together.
            // With maxDistance 10 and the values above, totalTime is 0.85, which is below 1.5.
            // Then accDistance is 10·0.5/1.5 ≈ 3.33, accEndTime is √(2·3.33/200) ≈ 0.183, decTime
            // is √(2·6.67/100) ≈ 0.365 and totalTime is about 0.548. Each peak speed becomes its
            // unchanged acceleration times accEndTime, for example 200·0.183 ≈ 36.5.
            if (totalTime < accEndTime + decTime)
            {
                float accDistance = maxDistance * accEndTime / (accEndTime + decTime);
                accEndTime = (float)Math.Sqrt((2 * accDistance / targetAcc));
                decStartTime = accEndTime;
                float decDistance = maxDistance - accDistance;
                decTime = (float)Math.Sqrt((2 * decDistance / targetDec));
                totalTime = accEndTime + decTime;
                linearSpeed = linearAcc * accEndTime;
                rSpeed = rAcc * accEndTime;
                e1Speed = e1Acc * accEndTime;
                e2Speed = e2Acc * accEndTime;
            }
            // Only the TCP translation speed is validated, and only after any triangular
            // reduction, so a short move is checked against its lower peak.
            OperationError err = this.ControllerInfo.ValidiateTcpSpeed((decimal)linearSpeed);
            if (!err.Equals(OperationError.no_error))
            {
                NotifyOperationError?.Invoke(err);
                return false;
            }

            // elapsedTime selects the point on the profile, while cycleTime divides the axis
            // change since the previous tick to give joint speeds.
            Action<decimal, decimal> action = (elapsedTime, cycleTime) =>
            {
                //이동할 다음 위치를 계산한다.
                var nextPosition = GetNextPosition((float)elapsedTime);
                // A null position means the axis conversion failed and the error was already
                // reported, so the callback only stops the timer.
                if (nextPosition == null)
                {
                    RequestStop?.Invoke();
                    return;
                }
                SendPosition(nextPosition); //이동위치 전송 

                //속도 계산 후 전송                    
                decimal tcpSpd = CalcNextSpeed((decimal)linearSpeed, (decimal)linearAcc, (decimal)linearDec, elapsedTime);
                decimal[] axisSpds = CalcNextAxisSpeed(nextPosition, cycleTime, elapsedTime);
                SendSpeed(tcpSpd, axisSpds);

                // On the tick that reaches the target, the target and its speeds have already been
                // sent before the timer stops and the ended action runs.
                if (positioningEnd == true)
                {
                    RequestStop?.Invoke();   //위치결정이 끝나면 멈춤
                    positioningEndedAction?.Invoke();
                }
                // prePos is updated last so that this tick's joint speeds were measured against
                // the previous tick.
                prePos = nextPosition;
            };
            RequestStartTimerAction?.Invoke(action);
            return true;
        }

        /// <summary>
        /// Evaluates every group's profile at the given time, interpolates the pose from the start
        /// toward the target and converts it to axis values. Returns the target itself once
        /// complete, or null after a reported conversion error.
        /// </summary>
        private Position GetNextPosition(float elapsedTime)
        {
            //다음 위치 계산
            float linearNextDistance = CalcNextDistance(linearSpeed, linearAcc, linearDec, linearDistance, elapsedTime);
            float rNextDistance = CalcNextDistance(rSpeed, rAcc, rDec, rDistance, elapsedTime);
            float e1NextDistance = CalcNextDistance(e1Speed, e1Acc, e1Dec, e1Distance, elapsedTime);
            float e2NextDistance = CalcNextDistance(e2Speed, e2Acc, e2Dec, e2Distance, elapsedTime);
            // Progress is summed as absolute values, so negative E1/E2 moves count the same as
            // positive ones. Past totalTime every group returns its full distance, so the sum
            // equals totalDistance.
            float nextDistance = new float[] { linearNextDistance, rNextDistance, e1NextDistance, e2NextDistance }.Sum(d => Math.Abs(d));

            //다음 위치의 거리가 목표치보다 멀면, 위치결정이 된 것
            if (totalDistance <= nextDistance)
            {
                positioningEnd = true;
                return targetPos;
            }

            // A zero path length would divide by zero, so the target coordinate, which then equals
            // the start, is used instead. Example: start X 0, target X 30, linearDistance 50 and
            // progress 25 give X 15.
            float nextX = (linearDistance == 0) ? targetPos.X : startPos.X + (targetPos.X - startPos.X) * linearNextDistance / linearDistance;
            float nextY = (linearDistance == 0) ? targetPos.Y : startPos.Y + (targetPos.Y - startPos.Y) * linearNextDistance / linearDistance;
            float nextZ = (linearDistance == 0) ? targetPos.Z : startPos.Z + (targetPos.Z - startPos.Z) * linearNextDistance / linearDistance;
            // E1/E2 progress is already signed, so it is added to the start value directly.
            float nextE1 = startPos.E1 + e1NextDistance;
            float nextE2 = startPos.E2 + e2NextDistance;
            // Each rotation component moves by the same fraction of the rotation magnitude, which
            // keeps the rotation direction fixed.
            float nextRx = (rDistance == 0) ? targetPos.Rx : startPos.Rx + rxDistance * rNextDistance / rDistance;
            float nextRy = (rDistance == 0) ? targetPos.Ry : startPos.Ry + ryDistance * rNextDistance / rDistance;
            float nextRz = (rDistance == 0) ? targetPos.Rz : startPos.Rz + rzDistance * rNextDistance / rDistance;

            var result = robot.GetAxisValue(nextX, nextY, nextZ, nextRx, nextRy, nextRz, true);
            if (result.Item2 != RobotError.no_error)
            {
                NotifyOperationError((OperationError)Enum.ToObject(typeof(OperationError), result.Item2));
                return null;
            }
            float[] axisVals = result.Item1;
            return new Position(nextX, nextY, nextZ, nextE1, nextRx, nextRy, nextRz, nextE2, axisVals);
        }

        /// <summary>
        /// 다음 위치를 계산합니다.
        /// </summary>
        /// <param name="elapsedTime">경과 시간</param>
        /// <returns>다음 위치</returns>        
        private float CalcNextDistance(float spd, float acc, float dec, float totalDistance, float elapsedTime)
        {
            //시간이 가속구간이면
            float nextDistance = 0;
            // Distance covered at elapsedTime: quadratic ramp-up, linear cruise, then ramp-down at
            // dec. With spd 100, acc 200, dec 100 and times 0.5/0.75/1.75, t = 0.25 gives 6.25, t
            // = 0.6 gives 25 + 10 = 35, and t = 1.75 gives 25 + 25 + 50 = 100.
            if (elapsedTime <= accEndTime)
            {
                nextDistance = elapsedTime * (acc * elapsedTime / 2.0f);//y = at^2/2
            }
            else if (elapsedTime <= decStartTime)
            {
                nextDistance = accEndTime * spd / 2 + (elapsedTime - accEndTime) * spd; //가속구간 + y = s*(t-ts) --> 등속
            }
            else if (elapsedTime <= totalTime)
            {
                nextDistance = accEndTime * spd / 2 + (decStartTime - accEndTime) * spd + ((elapsedTime - decStartTime)) * (2 * spd - dec * (elapsedTime - decStartTime)) / 2; //가속구간 + 등속구간 + y = ((td-t)*td)/2 --> 감속 
            }
            else
            {
                // Past the end the exact total is returned, so float rounding in the formulas
                // cannot leave a group short of its target.
                nextDistance = totalDistance;
            }
            return nextDistance;
        }

        /// <summary>
        /// TCP방식일 때 다음 시뮬레이션 스피드를 계산한다.
        /// </summary>
        private decimal CalcNextSpeed(decimal spd, decimal acc, decimal dec, decimal elapsedTime)
        {
            // Speed on the same timeline in decimal: rising at acc, constant at spd, falling at
            // dec, then zero. With the example above, t = 0.25 gives 50 and t = 1.0 gives 100 −
            // 100·0.25 = 75.
            decimal nextSpeed = 0;
            if (elapsedTime <= (decimal)this.accEndTime)
            {
                nextSpeed = acc * elapsedTime;
            }
            else if (elapsedTime <= (decimal)this.decStartTime)
            {
                nextSpeed = spd;
            }
            else if (elapsedTime <= (decimal)this.totalTime)
            {
                nextSpeed = spd - dec * (elapsedTime - (decimal)this.decStartTime);
            }
            else
            {
                nextSpeed = 0;
            }
            return nextSpeed;
        }

        /// <summary>
        /// Joints 0–5 take their axis-value change since the previous tick over cycleTime (0.5 over
        /// 0.01 gives 50), while E1 and E2 use their profile speeds. The result always has eight
        /// entries.
        /// </summary>
        private decimal[] CalcNextAxisSpeed(Position nextPosition, decimal cycleTime, decimal elapsedTime)
        {
            decimal[] axisSpeeds = new decimal[8];
            var nextAxisVal = nextPosition.AxisVal;
            var preAxisVal = prePos.AxisVal;

            for (int i = 0; i < 6; i++)
            {
                decimal stepSpeed = 0;
                // A joint index beyond the axis array reports zero speed.
                if (nextAxisVal.Length > i)
                {
                    stepSpeed = (decimal)(nextAxisVal[i] - preAxisVal[i]) / cycleTime;
                }
                axisSpeeds[i] = stepSpeed;
            }

            decimal e1Spd = CalcNextSpeed((decimal)e1Speed, (decimal)e1Acc, (decimal)e1Dec, elapsedTime);
            decimal e2Spd = CalcNextSpeed((decimal)e2Speed, (decimal)e2Acc, (decimal)e2Dec, elapsedTime);
            axisSpeeds[6] = e1Spd;
            axisSpeeds[7] = e2Spd;

            return axisSpeeds;
        }
    }
}
