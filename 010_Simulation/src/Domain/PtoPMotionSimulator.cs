/*
 * Simulates a point-to-point move in joint space. Start converts the target to axis values and
 * forms eight signed axis distances: six joints, plus E1 and E2 in slots 6 and 7. It scales each
 * axis' speed and ramps by its share of the largest distance so all axes finish together,
 * validates the axis speeds with ControllerInfo and hands a tick callback to
 * RequestStartTimerAction. Each tick, GetNextPosition advances every axis along the shared
 * trapezoidal or triangular timeline and converts the joint values back to a Cartesian pose with
 * robot.GetEndPositionValue. Speeds are then derived and sent. Only Start sets the shared timing
 * fields.
 */
using Robot.RobotInfo.Interface;
using System;
using System.Linq;

namespace Simulation.Domain
{
    internal class PtoPMotionSimulator
    {
        private Position startPos;
        private Position prePos;
        float[] startAxisValues;
        /// <summary>
        /// Signed target-minus-start value for each axis slot, sized to the eight-slot target
        /// array.
        /// </summary>
        float[] totalAxisDistances;
        float[] axisSpeeds;
        float[] axisAccs;
        float[] axisDecs;
        private float e1Distance;
        private float e1Spd;
        private float e1Acc;
        private float e1Dec;
        private float e2Distance;
        private float e2Spd;
        private float e2Acc;
        private float e2Dec;
        private float totalDistance;

        private Position targetPos;
        private float accEndTime;
        private float totalTime;
        private float decStartTime; //감속시작시간
        private Action<Position> SendPosition;
        private Action<decimal, decimal[]> SendSpeed;
        private IRobot robot;
        /// <summary>
        /// Set by GetNextPosition when the target is reached; the tick callback then stops the
        /// timer.
        /// </summary>
        private bool positioningEnd = false;  //true: forece will be stopped.
        private float elapsedTime;
        private Action positioningEndedAction;

        public event Action<Action<decimal, decimal>> RequestStartTimerAction;
        public event Action RequestStop;
        public event Action<OperationError> NotifyOperationError;

        public PtoPMotionSimulator(Action<Position> SendPosition, Action<decimal, decimal[]> SendSpeed, ControllerInfo controllerInfo)
        {
            this.SendPosition = SendPosition;
            this.SendSpeed = SendSpeed;
            this.ControllerInfo = controllerInfo;
        }
        private ControllerInfo ControllerInfo { get; }
        /// <summary>
        /// Returns false on a conversion error, an invalid speed or unknown current joint values.
        /// Returns true when the move starts, is already complete, or no robot is given.
        /// </summary>
        public bool Start(IRobot robot, IRobotInfo robotInfo, int endeffectorNum, Position currentPos, Position targetPos, float targetSpd, float targetAcc, float targetDec, bool isAbsolute, Action positioningEndedAction = null)
        {
            if (robot == null || robotInfo == null)
            {
                return true;
            }

            this.positioningEndedAction = positioningEndedAction;
            this.robot = robot;
            startPos = currentPos;
            prePos = currentPos;
            this.elapsedTime = 0;
            positioningEnd = false;

            //상대좌표
            if (!isAbsolute)
            {
                // Relative targets are offsets added to the current pose.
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

            //타겟 위치에 해당하는 축의 상태
            targetPos.X = robotInfo.IsActiveX ? targetPos.X : currentPos.X;
            targetPos.Y = robotInfo.IsActiveY ? targetPos.Y : currentPos.Y;
            targetPos.Z = robotInfo.IsActiveZ ? targetPos.Z : currentPos.Z;
            targetPos.Rx = robotInfo.IsActiveRx ? targetPos.Rx : currentPos.Rx;
            targetPos.Ry = robotInfo.IsActiveRy ? targetPos.Ry : currentPos.Ry;
            targetPos.Rz = robotInfo.IsActiveRz ? targetPos.Rz : currentPos.Rz;
            // E1 needs at least one end effector and E2 at least two; otherwise each keeps its
            // current value.
            targetPos.E1 = endeffectorNum > 0 ? targetPos.E1 : currentPos.E1;
            targetPos.E2 = endeffectorNum > 1 ? targetPos.E2 : currentPos.E2;

            //축값을 구한다.
            var result = robot.GetAxisValue(targetPos.X, targetPos.Y, targetPos.Z, targetPos.Rx, targetPos.Ry, targetPos.Rz, true);
            if (result.Item2 != RobotError.no_error)
            {
                NotifyOperationError.Invoke((OperationError)Enum.ToObject(typeof(OperationError), result.Item2));
                return false;
            }
            // Joint values are copied into a fixed eight-slot array, and slots 6 and 7 are
            // overwritten with E1 and E2 so the end effectors travel as axes.
            float[] targetAxisValues = new float[8];
            Array.Copy(result.Item1, targetAxisValues, result.Item1.Length);
            targetAxisValues[6] = targetPos.E1;
            targetAxisValues[7] = targetPos.E2;
            if (result.Item2 != RobotError.no_error)
            {
                NotifyOperationError?.Invoke((OperationError)Enum.ToObject(typeof(OperationError), result.Item2));
                return false;
            }

            // For robots implementing IHandsystemSupportedRobot, a coordinate match does not end
            // the move early; only the joint-value comparison below can.
            if (!(robot is IHandsystemSupportedRobot) && currentPos.Equals(targetPos))
            {
                if (positioningEndedAction != null)
                {
                    positioningEndedAction();
                }
                return true;
            }
            // The stored target carries the full eight-slot axis array, so the last tick reports
            // the end effectors in slots 6 and 7.
            this.targetPos = new Position(targetPos.X, targetPos.Y, targetPos.Z, targetPos.E1, targetPos.Rx, targetPos.Ry, targetPos.Rz, targetPos.E2, targetAxisValues);
            float[] currentAxisValues = currentPos.AxisVal;
            // Joint interpolation needs known start joints. NaN values refuse the move without
            // reporting an error.
            if (currentAxisValues.Any(value => float.IsNaN(value)))  //로봇이 좌표계상에 위치가 없으면 축방식으로만 이동가능함.
            {
                return false;
            }
            else if (currentAxisValues.SequenceEqual(targetAxisValues))
            {
                if (positioningEndedAction != null)
                {
                    positioningEndedAction();
                }
                return true;
            }

            //축 값 차이 (0 ~ 8축)
            startAxisValues = new float[8];
            // Current values are copied into an eight-slot array, so a shorter current array
            // leaves its trailing start slots at zero.
            Array.Copy(currentAxisValues, startAxisValues, currentAxisValues.Length);
            totalAxisDistances = new float[targetAxisValues.Length];
            for (int i = 0; i < targetAxisValues.Length; i++)
            {
                float diff = targetAxisValues[i] - startAxisValues[i];
                totalAxisDistances[i] = diff;
            }

            //E1 E2 거리값
            e1Distance = targetPos.E1 - startPos.E1;
            // These signed E1/E2 distances are kept separately from slots 6 and 7 and drive their
            // own profiles.
            e2Distance = targetPos.E2 - startPos.E2;

            //모든 거리중 최대값
            float[] distances = totalAxisDistances;
            // The maximum over the axis distances is absolute, while E1 and E2 enter with their
            // sign, so a negative end-effector move does not raise it.
            float maxDistance = distances.Max(d => Math.Abs(d));
            maxDistance = Math.Max(maxDistance, e1Distance);
            maxDistance = Math.Max(maxDistance, e2Distance);

            //모든 거리의 합
            totalDistance = distances.Sum(d => Math.Abs(d)) + e1Distance + e2Distance;

            //시작~끝시간 계산, 속도, 가속도 계산
            accEndTime = targetSpd / targetAcc; // 가속도=속도/시간
            // Same timing as the linear simulator. With targetSpd 10, targetAcc 20, targetDec 20
            // and maxDistance 60, accEndTime is 0.5, decTime is 0.5, totalTime is 6 + 0.5 = 6.5
            // and decStartTime is 6.
            float decTime = targetSpd / targetDec;
            totalTime = maxDistance / targetSpd + (decTime + accEndTime) / 2;
            decStartTime = totalTime - decTime;
            // Speeds and ramps are the targets scaled by d / maxDistance; with distances 60 and
            // −30 and targetSpd 10, the speeds are 10 and −5. Scaling acceleration by the same
            // ratio equals speed / accEndTime, so all axes ramp together.
            axisSpeeds = totalAxisDistances.Select(d => (targetSpd * d) / maxDistance).ToArray();
            axisAccs = totalAxisDistances.Select(d => (targetAcc * d) / maxDistance).ToArray();
            axisDecs = totalAxisDistances.Select(d => (targetDec * d) / maxDistance).ToArray();
            // E1 and E2 take their distance over the whole move time as cruise speed, not the
            // maxDistance share used for the joints.
            e1Spd = (e1Distance) / totalTime;
            e1Acc = e1Spd / accEndTime;
            e1Dec = e1Spd / decTime;
            e2Spd = (e2Distance) / totalTime;
            e2Acc = e2Spd / accEndTime;
            e2Dec = e2Spd / decTime;

            //삼각그래프 형태의 경우
            if (totalTime < accEndTime + decTime)
            {
                // Triangular case, as in the linear simulator: the ramp times are rebuilt from a
                // split of maxDistance. Each axis' peak speed then becomes its unchanged
                // acceleration times the new accEndTime.
                float accDistance = maxDistance * accEndTime / (accEndTime + decTime);
                accEndTime = (float)Math.Sqrt((2 * accDistance / targetAcc));
                decStartTime = accEndTime;
                float decDistance = maxDistance - accDistance;
                decTime = (float)Math.Sqrt((2 * decDistance / targetDec));
                totalTime = accEndTime + decTime;
                axisSpeeds = axisAccs.Select(a => a * accEndTime).ToArray();
                e1Spd = e1Acc * accEndTime;
                e2Spd = e2Acc * accEndTime;
            }
            // All eight axis speeds, including slots 6 and 7, are validated after any triangular
            // reduction.
            OperationError err = this.ControllerInfo.ValidiateAxisSpeed(axisSpeeds.Select(s => (decimal)s).ToArray());
            if (!err.Equals(OperationError.no_error))
            {
                NotifyOperationError?.Invoke(err);
                return false;
            }

            // elapsedTime selects the profile point, and cycleTime turns the Cartesian step since
            // the previous tick into a TCP speed.
            Action<decimal, decimal> action = (elapsedTime, cycleTime) =>
            {
                //이동할 다음 위치를 계산한다.
                var nextPosition = GetNextPosition((float)elapsedTime);
                // A null position means the forward conversion failed and the error was already
                // reported.
                if (nextPosition == null)
                {
                    RequestStop();
                    return;
                }
                SendPosition(nextPosition); //이동위치 전송 

                //속도 계산 후 전송                                        
                decimal tcpSpd = CalcNextTcpSpeed(nextPosition, cycleTime);
                decimal[] axisSpds = CalcNextAxisSpeed(nextPosition, cycleTime, elapsedTime);
                SendSpeed(tcpSpd, axisSpds);

                // The ended action is not called here, because GetNextPosition already called it
                // before this final position was sent.
                if (positioningEnd == true)
                {
                    RequestStop?.Invoke();   //위치결정이 끝나면 멈춤
                }
                // Updated after the speeds so that CalcNextTcpSpeed measured this tick's step
                // against the previous position.
                prePos = nextPosition;
            };
            RequestStartTimerAction?.Invoke(action);
            return true;
        }


        /// <summary>
        /// Advances every axis slot and E1/E2 along the timeline, then converts the joints to a
        /// Cartesian pose. Returns the stored target when complete, or null after a reported
        /// conversion error.
        /// </summary>
        private Position GetNextPosition(float elapsedTime)
        {
            //다음 위치 계산
            var nextAxisDistances = new System.Collections.Generic.List<float>();
            var nextAxisPositions = new System.Collections.Generic.List<float>();
            for (int i = 0; i < totalAxisDistances.Length; i++)
            {
                float spd = CalcNextDistance(axisSpeeds[i], axisAccs[i], axisDecs[i], totalAxisDistances[i], elapsedTime);
                nextAxisDistances.Add(spd);
                nextAxisPositions.Add(startAxisValues[i] + spd);
            }
            float nextE1 = startPos.E1 + CalcNextDistance(e1Spd, e1Acc, e1Dec, e1Distance, elapsedTime);
            float nextE2 = startPos.E2 + CalcNextDistance(e2Spd, e2Acc, e2Dec, e2Distance, elapsedTime);
            // The same signed E1 and E2 totals are added to both sides of the comparison below, so
            // they cancel and completion is decided by the axis slots alone.
            float nextDistance = nextAxisDistances.Sum(d => Math.Abs(d)) + e1Distance + e2Distance;

            //다음 위치의 거리가 목표치보다 멀면, 위치결정이 된 것
            if (totalDistance <= nextDistance)
            {
                // The ended action fires here, inside the position calculation and before the
                // callback sends the target.
                positioningEnd = true;
                positioningEndedAction?.Invoke();
                return targetPos;
            }

            //다음 축값으로 현재위치를 계산한다.
            var nextPosResult = robot.GetEndPositionValue(nextAxisPositions.ToArray());
            // The joint values are converted back to X, Y, Z and rotations. E1 and E2 come from
            // their own profiles, and the joint values travel on in AxisVal.
            if (nextPosResult.Item2 != RobotError.no_error)
            {
                NotifyOperationError((OperationError)Enum.ToObject(typeof(OperationError), nextPosResult.Item2));
                return null;
            }
            var nextPos = nextPosResult.Item1;
            return new Position(nextPos.Item1, nextPos.Item2, nextPos.Item3, nextE1, nextPos.Item4, nextPos.Item5, nextPos.Item6, nextE2, nextAxisPositions.ToArray());
        }

        /// <summary>
        /// 다음 위치를 계산한다. 이동할 어느지점의 거리를 구한다.
        /// </summary>
        /// <param name="spd">속도</param>
        /// <param name="acc">가속도</param>
        /// <param name="dec">감속도</param>
        /// <param name="totalDistance">총 이동거리</param>
        /// <param name="elapsedTime">경과 시간</param>
        /// <returns>다음 위치</returns>        
        private float CalcNextDistance(float spd, float acc, float dec, float totalDistance, float elapsedTime)
        {
            //시간이 가속구간이면
            float nextDistance = 0;
            // Piecewise distance on the shared timeline. With spd 10, acc 20, dec 20 and times
            // 0.5/6/6.5, t = 0.25 gives 0.625, t = 3 gives 2.5 + 25 = 27.5, and t = 6.5 gives 2.5
            // + 55 + 2.5 = 60.
            if(elapsedTime <= accEndTime)
            {
                nextDistance = elapsedTime * (acc * elapsedTime / 2.0f);//y = at^2/2
            }
            else if(elapsedTime <= decStartTime)
            {
                nextDistance = accEndTime * spd / 2 + (elapsedTime - accEndTime) * spd; //가속구간 + y = s*(t-ts) --> 등속
            }
            else if(elapsedTime <= totalTime)
            {
                nextDistance = accEndTime * spd / 2 + (decStartTime - accEndTime) * spd + ((elapsedTime - decStartTime)) * (2 * spd - dec * (elapsedTime - decStartTime)) / 2; //가속구간 + 등속구간 + y = ((td-t)*td)/2 --> 감속 
            }
            else
            {
                // Past totalTime the exact signed total is returned.
                nextDistance = totalDistance;
            }
            return nextDistance;
        }

        private decimal CalcNextTcpSpeed(Position pos, decimal cycleTime)
        {
            // TCP speed is the straight-line XYZ step since the previous tick, floored to
            // thousandths and divided by cycleTime. A step of 0.12345 in 0.01 gives 0.123 / 0.01 =
            // 12.3.
            return (decimal)(Math.Floor((Math.Sqrt(Math.Pow(pos.X - prePos.X, 2) + Math.Pow(pos.Y - prePos.Y, 2) + Math.Pow(pos.Z - prePos.Z, 2)) * 1000)) / 1000) / cycleTime;
        }

        private decimal CalcNextSpeed(decimal spd, decimal acc, decimal dec, decimal elapsedTime)
        {
            // Profile speed in decimal: rising, constant, falling, then zero. With the example
            // timing and spd 10, t = 6.25 gives 10 − 20·0.25 = 5.
            decimal nextSpeed = 0;            
            if (elapsedTime <= (decimal)this.accEndTime)
            {
                nextSpeed = acc * elapsedTime;
            }
            else if(elapsedTime <= (decimal)this.decStartTime)
            {
                nextSpeed = spd;
            }
            else if(elapsedTime <= (decimal)this.totalTime)
            {
                nextSpeed = spd - dec * (elapsedTime - (decimal)this.decStartTime);
            }
            else
            {
                nextSpeed = 0;
            }
            return nextSpeed;
        }

        private decimal[] CalcNextAxisSpeed(Position nextPosition, decimal cycleTime, decimal elapsedTime)
        {
            decimal[] axisSpeeds = new decimal[8];
            var nextAxisVal = nextPosition.AxisVal;
            var preAxisVal = prePos.AxisVal;

            // Joints 0–5 report their planned profile speed, not the change between ticks. Slots 6
            // and 7 receive the E1/E2 profile speeds below.
            for (int i = 0; i < 6; i++)
            {                
                decimal stepSpeed = CalcNextSpeed((decimal)this.axisSpeeds[i], (decimal)this.axisAccs[i], (decimal)this.axisDecs[i], elapsedTime);                
                axisSpeeds[i] = stepSpeed;
            }

            decimal e1Spd = CalcNextSpeed((decimal)this.e1Spd, (decimal)e1Acc, (decimal)e1Dec, elapsedTime);
            decimal e2Spd = CalcNextSpeed((decimal)this.e2Spd, (decimal)e2Acc, (decimal)e2Dec, elapsedTime);
            axisSpeeds[6] = e1Spd;
            axisSpeeds[7] = e2Spd;

            return axisSpeeds;
        }
    }
}
