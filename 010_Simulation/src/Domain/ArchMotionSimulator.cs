/*
 * Simulates an arch move of a robot tool point. Start checks the request and builds a path of five
 * pieces in the vertical plane through the start and the target: a vertical leg, a quarter arc, a
 * horizontal run, a quarter arc and a vertical leg. It plans one speed profile for the path length
 * together with the rotation and end-effector deltas, then hands a tick closure to the
 * RequestStartTimerAction subscriber. Each tick calls GetNextPosition, which turns elapsed time
 * into travelled distance and that distance into a point on the path, then reports pose and speeds
 * through SendPosition and SendSpeed. The fields Start fills are read on every tick,
 * positioningEnd marks the last tick, and prePos keeps the previous pose for joint speed
 * differences.
 */
using Robot.RobotInfo.Interface;
using System;
using System.Linq;

namespace Simulation.Domain
{
    internal class ArchMotionSimulator
    {
        /// <summary>
        /// Set by Start and read on every tick; startPos anchors the first leg and is the base for
        /// the rotation and end-effector offsets.
        /// </summary>
        private Position startPos;
        private float currentArchDistance;
        private float totalDistance;
        private Position targetPos;
        private float accEndTime;
        private float totalTime;
        private float decStartTime;
        private System.Action<Position> SendPosition;
        private System.Action<decimal, decimal[]> SendSpeed;
        /// <summary>
        /// Set by GetNextPosition on the tick that reaches the target; the tick closure then stops
        /// the timer.
        /// </summary>
        private bool positioningEnd = false;
        /// <summary>
        /// Length of the first vertical leg, made non-negative in Start so it can be compared with
        /// travelled distance.
        /// </summary>
        private float upDistance;
        private float circular1Distance;
        private float circular1TotalAngle;
        private Position circular1TargetPos;
        private Position circular1CenterPos;
        private Position horizontalTargetPos;
        private float horizontalDistance;
        private Position circular2TargetPos;
        private float circular2Distance;
        private float circular2TotalAngle;
        private Position circular2CenterPos;
        private float startToCircular1Distance;
        private float startToHorizontalDistance;
        private float startToCircular2Distance;
        private Position upTargetPos;
        /// <summary>
        /// Horizontal unit vector about which both arcs are rotated.
        /// </summary>
        private (float X, float Y, float Z) rotationAxisVector;
        private float archDistance, rxDistance, ryDistance, rzDistance, e1Distance;
        private float archSpeed, rxSpeed, rySpeed, rzSpeed, e1Speed;
        private float archAcc, rxAcc, ryAcc, rzAcc, e1Acc;
        private float archDec, rxDec, ryDec, rzDec, e1Dec;
        private float e2Distance;
        private float e2Speed;
        private float e2Acc;
        private float e2Dec;
        private IRobot robot;
        /// <summary>
        /// Pose sent on the previous tick; its AxisVal is the base for the finite-difference joint
        /// speeds.
        /// </summary>
        private Position prePos;
        private Action positioningEndedAction;

        public ArchMotionSimulator(Action<Position> SendPosition, Action<decimal, decimal[]> SendSpeed, ControllerInfo controllerInfo)
        {
            this.SendPosition = SendPosition;
            this.SendSpeed = SendSpeed;
            ControllerInfo = controllerInfo;
        }

        private ControllerInfo ControllerInfo { get; }
        /// <summary>
        /// The subscriber receives the tick closure, which takes the elapsed time since start and
        /// the cycle time.
        /// </summary>
        public event Action<Action<decimal, decimal>> RequestStartTimerAction;
        public event Action RequestStop;
        public event Action<OperationError> NotifyOperationError;

        /// <summary>
        /// Returns false after raising NotifyOperationError when a check fails. Returns true when
        /// the move has been handed to the timer, and also when robot or robotInfo is null, in
        /// which case nothing is planned. upDistance, maxHeight and downDistance are Z offsets from
        /// the start Z: the top of the first leg, the top of the arch, and the end of the second
        /// arc. Their signs decide whether the arch goes up or down.
        /// </summary>
        public bool Start(IRobot robot, IRobotInfo robotInfo, int endeffectorNum, Position currentPos, Position targetPos, float targetSpd, float targetAcc, float targetDec, float upDistance, float maxHeight, float downDistance, bool isAbsolute, Action positioningEndedAction = null)
        {
            if (robot == null || robotInfo == null)
            {
                return true;
            }
            this.positioningEndedAction = positioningEndedAction;

            // チェック
            // 実行可否を確認
            var result = robot.CheckIsPossibleInterpolationOperation(currentPos.AxisVal);
            if (result != Robot.RobotInfo.Interface.RobotError.no_error)
            {
                // RequestError values are turned into OperationError by their integer value, so
                // the conversion depends on both enums using matching numbers.
                NotifyOperationError(((OperationError)Enum.ToObject(typeof(OperationError), (int)result)));
                return false;
            }

            // In relative mode every target field, E1 and E2 included, is an offset from
            // currentPos.
            if (isAbsolute == false)
            {
                targetPos = new Position(
                currentPos.X + targetPos.X,
                currentPos.Y + targetPos.Y,
                currentPos.Z + targetPos.Z,
                currentPos.E1 + targetPos.E1,
                currentPos.Rx + targetPos.Rx,
                currentPos.Ry + targetPos.Ry,
                currentPos.Rz + targetPos.Rz,
                currentPos.E2 + targetPos.E2
                );
            }

            // 現在位置と空間移動を考慮した目標位置を作る
            targetPos.X = robotInfo.IsActiveX ? targetPos.X : currentPos.X;
            // Cartesian axes the robot does not drive are held at their current values, so any
            // offset given for them is ignored.
            targetPos.Y = robotInfo.IsActiveY ? targetPos.Y : currentPos.Y;
            targetPos.Z = robotInfo.IsActiveZ ? targetPos.Z : currentPos.Z;
            targetPos.Rx = robotInfo.IsActiveRx ? targetPos.Rx : currentPos.Rx;
            targetPos.Ry = robotInfo.IsActiveRy ? targetPos.Ry : currentPos.Ry;
            targetPos.Rz = robotInfo.IsActiveRz ? targetPos.Rz : currentPos.Rz;
            // E1 moves only with at least one end effector, and E2 only with two or more.
            targetPos.E1 = endeffectorNum > 0 ? targetPos.E1 : currentPos.E1;
            targetPos.E2 = endeffectorNum > 1 ? targetPos.E2 : currentPos.E2;
            // Solves the joint values for the target pose. They are kept in targetPos.AxisVal,
            // which GetNextPosition returns unchanged on the last tick.
            var aryResult = robot.GetAxisValue(targetPos.X, targetPos.Y, targetPos.Z, targetPos.Rx, targetPos.Ry, targetPos.Rz, true);
            targetPos.AxisVal = aryResult.Item1;
            if(aryResult.Item2 != Robot.RobotInfo.Interface.RobotError.no_error)
            {
                NotifyOperationError?.Invoke((OperationError)Enum.ToObject(typeof(OperationError), (int)aryResult.Item2));
                return false;
            }

            // 目標位置と開始位置が現在位置と等しい場合不正な動作のためfalseを返す
            if (currentPos.X == targetPos.X && currentPos.Y == targetPos.Y)
            {
                // Only X and Y are compared. A move with no horizontal span has no travel
                // direction to build the arch from, and would make targetDistance zero in the
                // division below.
                NotifyOperationError?.Invoke(OperationError.arch_targetpos_same_startpos);
                return false;
            }

            // upDistance and maxHeight must not have opposite signs; a zero in either always
            // passes, because the product is then zero.
            if (upDistance * maxHeight < 0)
            {
                NotifyOperationError?.Invoke(OperationError.arch_a_b_sign_oppose);
                return false;
            }


            // Zの移動方向を判定。上昇+1、下降-1
            int heightDirection = 1;
            // heightDirection is +1 for an upward arch and -1 for a downward one. It comes from
            // the first non-zero of upDistance, maxHeight and downDistance, with downDistance
            // counted inverted. With all three zero it stays +1.
            if (upDistance > 0) {
                heightDirection = 1;
            }
            else if (upDistance < 0)
            {
                heightDirection = -1;
            }
            else if (maxHeight > 0)
            {
                heightDirection = 1;
            }
            else if (maxHeight < 0)
            {
                heightDirection = -1;
            }
            else if (downDistance > 0)
            {
                heightDirection = -1;
            }
            else if (downDistance < 0)
            {
                heightDirection = 1;
            }

            // （＊Z 終点 − Z 開始）：Z のセット位置と現在位置の差分
            var targetCurrentDistance = targetPos.Z - currentPos.Z;
            // ＊（Z 開始 − Z 終点）＝＋のとき、（＊Z 終点 − Z 開始）＞I（ｍｍ）
            if (targetCurrentDistance * heightDirection > downDistance * heightDirection)
            {
                // ＊（Z開始＜Z終点）＝－のとき、BAR：WO-4014
                if (heightDirection == 1)
                {
                    // The last leg must head back toward the start level. With heightDirection +1
                    // and downDistance 50, a target 60 above the start gives 60 > 50 and is
                    // rejected here. A downward arch is checked in mirror image.
                    NotifyOperationError?.Invoke(OperationError.arch_z_pos_high);
                    return false;
                }
                // ＊（Z開始＜Z終点）＝＋のとき、CAR：WO-4007
                if (heightDirection == -1)
                {
                    NotifyOperationError?.Invoke(OperationError.arch_z_pos_low);
                    return false;
                }
            }

            // ＊b＞g
            if (heightDirection * maxHeight < heightDirection * upDistance) // ＊b＞a ならば、gにbを代入
            {
                // The arch top is raised so it is never below the first leg's top or the second
                // arc's start (mirrored for downward arches). For example, up 50 with max 30 makes
                // max 50.
                maxHeight = upDistance;
            }
            // ＊b＞I
            if (heightDirection * maxHeight < heightDirection * downDistance)
            {
                maxHeight = downDistance;
            }

            this.robot = robot;

            // Per-move state for the tick closure: the start pose, the previous pose for speed
            // differences, the final target, and a cleared end flag.
            startPos = currentPos;
            prePos = startPos;
            this.targetPos = targetPos;
            currentArchDistance = 0;
            positioningEnd = false;

            // ドームアーム移動
            // 始点から終点までのXY平面上での距離
            float targetDistance = (float)(Math.Sqrt(Math.Pow(targetPos.X - currentPos.X, 2) + Math.Pow(targetPos.Y - currentPos.Y, 2)));

            // 元々設定している upDistance である目標値、または修正が不要な場合の これらの値が、 計算で求める目標値 になるように変換
            float modifyUpDistance = Math.Abs(maxHeight - upDistance);
            // The two values are the radii of the quarter arcs: the rise from the first leg's top
            // to maxHeight and the drop from maxHeight to downDistance. Each arc also covers the
            // same length horizontally, so together they must fit in the horizontal span.
            float modifyDownDistance = Math.Abs(maxHeight - downDistance);
            // targetDistance = modifyUpDistance + modifyDownDistance で不成立となるなら
            // 距離修正を行い対応する
            if (targetDistance < modifyUpDistance + modifyDownDistance)
            {
                // 距離を半分にして接続部分は直線のみにする。
                modifyUpDistance = targetDistance / 2;
                // When the radii do not fit, both become half the span and the arch top is lowered
                // to keep those radii. For a 40 mm span with maxHeight 100, up 50, down 30 and an
                // upward arch, radii 50 and 70 become 20 each, upDistance and downDistance become
                // 80, and the horizontal run has zero length.
                modifyDownDistance = modifyUpDistance;
                upDistance = maxHeight - heightDirection * modifyUpDistance;
                downDistance = upDistance;
            }

            // The field keeps the unsigned leg length, while the signed local is still used to
            // place upTargetPos below.
            this.upDistance = Math.Abs(upDistance);

            //XY平面上でのtargetPosとstartPosの方向ベクトル(単位ベクトル)
            var xyDirectionVector = ((targetPos.X - startPos.X) / targetDistance, (targetPos.Y - startPos.Y) / targetDistance, 0);

            // Top of the first vertical leg. Only X, Y and Z of path points are used, so the other
            // fields are zero.
            upTargetPos = new Position(startPos.X, startPos.Y, startPos.Z + upDistance, 0, 0, 0, 0, 0);

            // The axis is perpendicular to the travel direction and flipped for downward arches.
            // It is unit length because xyDirectionVector is, and the rotation formula needs that.
            this.rotationAxisVector = (heightDirection * -xyDirectionVector.Item2, heightDirection * xyDirectionVector.Item1, 0);
            // End of the first arc: modifyUpDistance ahead along the travel direction, at the arch
            // top Z.
            circular1TargetPos = new Position(upTargetPos.X + modifyUpDistance * xyDirectionVector.Item1,
                upTargetPos.Y + modifyUpDistance * xyDirectionVector.Item2, startPos.Z + maxHeight, 0, 0, 0, 0, 0);
            // Arc centres are offsets from the arc's start point. This centre lies
            // modifyUpDistance ahead at the same height as upTargetPos, and the arc end is
            // directly above or below it, so the arc is a quarter circle.
            circular1CenterPos =  new Position(modifyUpDistance * xyDirectionVector.Item1,
            modifyUpDistance * xyDirectionVector.Item2, 0);

            // With this axis the counter-clockwise angle comes out as pi/2 for both arch
            // directions, so circular1Distance is the radius times pi/2, e.g. about 31.4 for a
            // radius of 20.
            this.circular1TotalAngle = CircularMotionCalculation.GetTotalAngle(upTargetPos, circular1TargetPos, circular1CenterPos, rotationAxisVector, true);
            this.circular1Distance = CircularMotionCalculation.GetTotalDistance(upTargetPos, circular1TargetPos, circular1CenterPos, circular1TotalAngle);

            // Start of the second arc: modifyDownDistance short of the target XY, at the arch top
            // Z. The straight run from circular1TargetPos to here is the horizontal leg.
            horizontalTargetPos = new Position(targetPos.X - xyDirectionVector.Item1 * modifyDownDistance,
                targetPos.Y - xyDirectionVector.Item2 * modifyDownDistance, startPos.Z + maxHeight, 0, 0, 0, 0, 0);
            this.horizontalDistance = LinearMotionCalculation.GetTotalDistance(circular1TargetPos, horizontalTargetPos);

            circular2TargetPos = new Position(horizontalTargetPos.X + modifyDownDistance * xyDirectionVector.Item1,
                horizontalTargetPos.Y + modifyDownDistance * xyDirectionVector.Item2, startPos.Z + downDistance, 0, 0, 0, 0, 0);

            // The centre sits modifyDownDistance beneath the arc start for an upward arch and
            // above it for a downward one, on the far side from the arch top. The arc ends on the
            // target XY at downDistance, which again gives a quarter circle.
            circular2CenterPos = new Position(0, 0, -heightDirection * modifyDownDistance);

            this.circular2TotalAngle = CircularMotionCalculation.GetTotalAngle(horizontalTargetPos, circular2TargetPos, circular2CenterPos, rotationAxisVector, true);
            this.circular2Distance = CircularMotionCalculation.GetTotalDistance(horizontalTargetPos, circular2TargetPos, circular2CenterPos, circular2TotalAngle);

            // Cumulative path lengths at the end of the first leg, the first arc, the horizontal
            // run and the second arc. GetNextPosition compares travelled distance with them to
            // pick the segment.
            startToCircular1Distance = this.upDistance + circular1Distance;
            startToHorizontalDistance = startToCircular1Distance + horizontalDistance;
            startToCircular2Distance = startToHorizontalDistance + circular2Distance;


            // Adds the last vertical leg, from downDistance to the target's Z offset.
            archDistance = startToCircular2Distance + Math.Abs(downDistance - targetCurrentDistance);


            rxDistance = targetPos.Rx - startPos.Rx;
            ryDistance = targetPos.Ry - startPos.Ry;
            rzDistance = targetPos.Rz - startPos.Rz;
            e1Distance = targetPos.E1 - startPos.E1;
            e2Distance = targetPos.E2 - startPos.E2;

            var distanceAry = new float[] { archDistance, rxDistance, ryDistance, rzDistance, e1Distance, e2Distance };

            // The component with the largest absolute delta sets the duration. totalDistance sums
            // every absolute delta and is the threshold for the end of the move.
            var longestDistance = distanceAry.Max(d => Math.Abs(d));
            totalDistance = distanceAry.Sum(d => Math.Abs(d));

            // 目標速度(mm/s)●台形駆動●

            // 加速減速にかかる時間
            accEndTime = targetSpd / targetAcc;
            // The local decStartTime is the length of the deceleration phase, and the field of the
            // same name gets the time it begins. Example: longest 100, speed 50, acc and dec 100
            // give 0.5 s phases, totalTime 2 + 0.5 = 2.5 s, and deceleration from 2.0 s. That
            // covers 12.5 + 75 + 12.5 = 100.
            var decStartTime = targetSpd / targetDec;
            totalTime = longestDistance / targetSpd + (decStartTime + accEndTime) / 2;
            this.decStartTime = totalTime - decStartTime;


            // 各要素の加速度を逆算
            archSpeed = targetSpd * archDistance / longestDistance;
            // Each component's speed is targetSpd scaled by its signed share of the longest delta,
            // so rotations keep their direction and all components finish together.
            rxSpeed = targetSpd * rxDistance / longestDistance;
            rySpeed = targetSpd * ryDistance / longestDistance;
            rzSpeed = targetSpd * rzDistance / longestDistance;
            e1Speed = targetSpd * e1Distance / longestDistance;
            e2Speed = targetSpd * e2Distance / longestDistance;

            // Accelerations and decelerations come from the shared phase lengths, so every
            // component reaches its scaled speed at accEndTime and zero at totalTime.
            archAcc = archSpeed / accEndTime;
            rxAcc = rxSpeed / accEndTime;
            ryAcc = rySpeed / accEndTime;
            rzAcc = rzSpeed / accEndTime;
            e1Acc = e1Speed / accEndTime;
            e2Acc = e2Speed / accEndTime;

            archDec = archSpeed / decStartTime;
            rxDec = rxSpeed / decStartTime;
            ryDec = rySpeed / decStartTime;
            rzDec = rzSpeed / decStartTime;
            e1Dec = e1Speed / decStartTime;
            e2Dec = e2Speed / decStartTime;

            if (totalTime < accEndTime + decStartTime)
            {

                // Triangular profile for a move too short to reach targetSpd. The distance is
                // split in proportion to the two phase lengths, each phase time is solved from d =
                // a t^2 / 2, and deceleration starts at the peak. Example: longest 10, speed 50,
                // acc and dec 100 give totalTime 0.7 < 1.0. Each half is then 5, each phase lasts
                // about 0.316 s, and the peak speed is about 31.6.
                var accDis = longestDistance * accEndTime / (accEndTime + decStartTime);
                accEndTime = (float)Math.Sqrt(2 * accDis / targetAcc);
                this.decStartTime = accEndTime;
                var decDis = longestDistance - accDis;
                decStartTime = (float)Math.Sqrt(2 * decDis / targetDec);
                totalTime = accEndTime + decStartTime;

                // Peak speeds are recomputed from the unchanged accelerations and the shortened
                // acceleration time.
                archSpeed = archAcc * accEndTime;
                rxSpeed = rxAcc * accEndTime;
                rySpeed = ryAcc * accEndTime;
                rzSpeed = rzAcc * accEndTime;
                e1Speed = e1Acc * accEndTime;
                e2Speed = e2Acc * accEndTime;
            }

            // The controller's TCP check gets the arch's peak speed; rotation and end-effector
            // speeds are not passed to it.
            OperationError operationError = this.ControllerInfo.ValidiateTcpSpeed((decimal)archSpeed);
            if (!operationError.Equals(OperationError.no_error))
            {
                NotifyOperationError?.Invoke(operationError);
                return false;
            }

            // Tick closure called by the timer owner with the elapsed time since start and the
            // cycle length.
            Action<decimal, decimal> action = (elapsedTime, cycleTime) =>
            {
                var nextPos = GetNextPosition((float)elapsedTime);
                if (nextPos == null)
                {
                    // A null pose means inverse kinematics failed, and the error has already been
                    // reported.
                    RequestStop?.Invoke();
                    return;
                }
                SendPosition.Invoke(nextPos);

                var arcSpeedValue = CalcNextSpeed((decimal)archSpeed, (decimal)archAcc, (decimal)archDec, elapsedTime);
                // Joint speeds are differences against prePos, so prePos must be updated after
                // this call, not before.
                var axSpeed = CalcNextAxisSpeed(nextPos, cycleTime, elapsedTime);
                SendSpeed.Invoke(arcSpeedValue, axSpeed);

                // On the final tick the target pose is still sent before stopping, and
                // positioningEndedAction runs after the stop request.
                if (positioningEnd)
                {
                    RequestStop?.Invoke();
                    this.positioningEndedAction?.Invoke();
                }
                prePos = nextPos;
            };
            // Nothing moves until a subscriber runs this closure; without a subscriber Start still
            // returns true.
            RequestStartTimerAction?.Invoke(action);

            return true;
        }

        /// <summary>
        /// Turns elapsed time into the next pose. Each component's travelled distance comes from
        /// its own profile, the arch distance is placed on the segment it falls in, and rotations
        /// and end effectors are offset from startPos. Returns targetPos once summed progress
        /// reaches totalDistance, and null after reporting an error when inverse kinematics fails.
        /// </summary>
        private Position GetNextPosition(float elapsedTime)
        {
            var arcNextPosition = CalcNextDistance(archSpeed, archAcc, archDec, archDistance, elapsedTime);
            var rxNextPosition = CalcNextDistance(rxSpeed, rxAcc, rxDec, rxDistance, elapsedTime);
            var ryNextPosition = CalcNextDistance(rySpeed, ryAcc, ryDec, ryDistance, elapsedTime);
            var rzNextPosition = CalcNextDistance(rzSpeed, rzAcc, rzDec, rzDistance, elapsedTime);
            var e1NextPosition = CalcNextDistance(e1Speed, e1Acc, e1Dec, e1Distance, elapsedTime);
            var e2NextPosition = CalcNextDistance(e2Speed, e2Acc, e2Dec, e2Distance, elapsedTime);

            // Rotation and end-effector distances are signed, so their absolute values are summed
            // to compare with totalDistance.
            var sum = new float[] { arcNextPosition, rxNextPosition, ryNextPosition, rzNextPosition, e1NextPosition, e2NextPosition }
                                .Sum(d => Math.Abs(d));
            if (totalDistance <= sum)
            {
                positioningEnd = true;
                return targetPos;
            }

            // 位置計算
            // ドーム移動の計算

            Position nextPos = new Position(targetPos.X, targetPos.Y, targetPos.Z, 0, 0, 0, 0, 0);
            // If no branch below applies, nextPos keeps the target's X, Y and Z.
            if (archDistance != 0)
            {
                // Segments are tested in path order against the cumulative lengths. For example,
                // with upDistance 30 and circular1Distance 31.4, a travelled 40 falls 10 into the
                // first arc, about 0.32 of its angle.
                if (arcNextPosition < upDistance)
                {
                    nextPos = LinearMotionCalculation.GetLinearNextPosition(startPos, upTargetPos, arcNextPosition);
                }
                else if (arcNextPosition < startToCircular1Distance)
                {
                    float circularDistance = arcNextPosition - upDistance;
                    // Keeps the point exactly on the arc end if float rounding reaches the arc
                    // length.
                    if (circularDistance >= circular1Distance)
                    {
                        nextPos = circular1TargetPos;
                    }
                    else
                    {
                        // The travelled fraction of the arc length becomes the same fraction of
                        // the total angle, and the arc start is rotated by that angle about the
                        // centre.
                        nextPos = CircularMotionCalculation.GetCircularNextPosition(
                        circularDistance / circular1Distance * circular1TotalAngle,
                        upTargetPos, circular1CenterPos, rotationAxisVector, true);
                    }
                }
                else if (arcNextPosition < startToHorizontalDistance)
                {
                    float distance = arcNextPosition - startToCircular1Distance;
                    nextPos = LinearMotionCalculation.GetLinearNextPosition(
                        circular1TargetPos, horizontalTargetPos, distance);

                }
                else if (arcNextPosition < startToCircular2Distance)
                {
                    float circularDistance = arcNextPosition - startToHorizontalDistance;
                    if (circularDistance >= circular2Distance)
                    {
                        nextPos = circular2TargetPos;
                    }
                    else
                    {
                        nextPos = CircularMotionCalculation.GetCircularNextPosition(
                        circularDistance / circular2Distance * circular2TotalAngle,
                        horizontalTargetPos, circular2CenterPos, rotationAxisVector, true);
                    }
                }
                else if (arcNextPosition < totalDistance)
                {
                    // Final vertical leg from the second arc's end to the target.
                    float distance = arcNextPosition - startToCircular2Distance;
                    nextPos = LinearMotionCalculation.GetLinearNextPosition(
                        circular2TargetPos, targetPos, distance);
                }
            }

            // 回転やEndPositionは直線補間と同じ
            float newE1 = startPos.E1 + e1NextPosition;
            // Rotations and end effectors do not depend on the path segment; they are the start
            // values plus their own profile distances.
            float newE2 = startPos.E2 + e2NextPosition;
            float newRXValue = startPos.Rx + rxNextPosition;
            float newRYValue = startPos.Ry + ryNextPosition;
            float newRZValue = startPos.Rz + rzNextPosition;
            // Inverse kinematics for the new pose. The joint values go out with the returned
            // Position and are the base for the next tick's joint speed difference.
            var axisResult = robot.GetAxisValue(nextPos.X, nextPos.Y, nextPos.Z, newRXValue, newRYValue, newRZValue, true);
            if(axisResult.Item2 != Robot.RobotInfo.Interface.RobotError.no_error)
            {
                NotifyOperationError.Invoke((OperationError)Enum.ToObject(typeof(OperationError), (int)axisResult.Item2));
                return null;
            }

            var targetAxisPositions = axisResult.Item1;

            Position returnPos = new Position(nextPos.X, nextPos.Y, nextPos.Z, newE1, newRXValue, newRYValue, newRZValue, newE2, targetAxisPositions);
            currentArchDistance = arcNextPosition;

            return returnPos;
        }

        /// <summary>
        /// Distance covered at elapsedTime by a profile built from the shared phase times. The
        /// totalDistance parameter hides the field and is returned after totalTime. With speed 50,
        /// acc and dec 100 and phases ending at 0.5, 2.0 and 2.5 s, t = 1 gives 12.5 + 25 = 37.5,
        /// and t = 2.25 gives 12.5 + 75 + 9.375 = 96.875.
        /// </summary>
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
                // 移動距離＝加速区間の移動距離＋匀速区間の移動距離＋減速区間の移動距離
                distance = accEndTime * spd / 2 + (decStartTime - accEndTime) * spd
                                        + ((elapsedTime - decStartTime) * (2 * spd - dec * (elapsedTime - decStartTime))) / 2;
            }
            else
            {
                // After the profile ends, the full signed delta is returned so the component lands
                // exactly on its target.
                distance = totalDistance;
            }
            return distance;
        }

        /// <summary>
        /// Speed at elapsedTime for the same profile: it ramps up as acc times t, holds spd, falls
        /// by dec per second after decStartTime, and is zero after totalTime. In the example, t =
        /// 2.25 gives 50 - 100 * 0.25 = 25.
        /// </summary>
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
        /// Speeds for the first six joints are the change in joint value since prePos divided by
        /// the cycle time. A joint missing from the next pose reports zero. Entries 6 and 7 carry
        /// the E1 and E2 profile speeds.
        /// </summary>
        private decimal[] CalcNextAxisSpeed(Position nextPosition, decimal cycleTime, decimal elapsedTime)
        {
            decimal[] axisSpeeds = new decimal[8];

            float[] n = nextPosition.AxisVal;
            float[] p = prePos.AxisVal;
            for (var i = 0; i < 6; i++)
            {
                decimal speed = 0;
                if (n.Length > i)
                {
                    speed = (decimal)(n[i] - p[i]) / cycleTime;
                }
                axisSpeeds[i] = speed;
            }

            var e1 = CalcNextSpeed((decimal)this.e1Speed, (decimal)this.e1Acc, (decimal)this.e1Dec, elapsedTime);
            var e2 = CalcNextSpeed((decimal)this.e2Speed, (decimal)this.e2Acc, (decimal)this.e2Dec, elapsedTime);

            axisSpeeds[6] = e1;
            axisSpeeds[7] = e2;

            return axisSpeeds;
        }
    }
}
