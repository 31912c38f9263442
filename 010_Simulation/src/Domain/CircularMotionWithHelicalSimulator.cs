/*
 * Plans a helical circular move and plays it back one timer tick at a time. Three entry methods
 * (center offset, via point, signed radius) make the target absolute, keep inactive axes and
 * unused end effectors at their current values, and find a center and radius. StartCore then works
 * out the sweep angle, helix height and the distances for the arc, orientation, E1 and E2. It
 * builds one speed profile that all of them share, so every component starts and ends together,
 * and hands a per-tick callback to RequestStartTimerAction. Each tick rotates the start vector
 * about rotationAxisVector, interpolates the other values, solves joint values through the robot
 * and sends position and speeds until the summed distance reaches the total. All plan values live
 * in fields that StartCore writes and the callback reads, so one instance runs one move at a time.
 */
using System;
using System.Linq;
using Robot.RobotInfo.Interface;

namespace Simulation.Domain
{
    internal class CircularMotionWithHelicalSimulator
    {
        Position startPos;

        /// <summary>
        /// Center of the arc, as StartCore received it. Centers computed from the chord, the via
        /// point or the radius have Z = 0.
        /// </summary>
        Position circularCenterPos;
        /// <summary>
        /// Final pose, including its joint values. It is returned unchanged on the tick that ends
        /// the move.
        /// </summary>
        Position targetPos;
        (float X, float Y, float Z) startPosVector;

        /// <summary>
        /// Helix length, sqrt((radius·angle)² + height²). It is never negative, and StartCore only
        /// continues when it is above 0.01.
        /// </summary>
        float circularDistance;
        /// <summary>
        /// Euclidean norm of the Rx/Ry/Rz change. Orientation advances along this one length, and
        /// the three signed deltas below split it per axis.
        /// </summary>
        float rDistance;
        float rxDistance;
        float ryDistance;
        float rzDistance;
        /// <summary>
        /// Signed E1 change. Its speed, acc and dec come out signed too, so negative moves work
        /// through the same profile math.
        /// </summary>
        float e1Distance;

        /// <summary>
        /// Profile breakpoints in seconds, shared by every component: acceleration ends at
        /// accEndTime, cruise ends at decStartTime and the move ends at totalTime.
        /// </summary>
        float totalTime;
        float totalAngle;
        float totalHeight;
        float accEndTime;
        float decStartTime;

        float radius;
        /// <summary>
        /// Peak speeds per component, scaled from the target speed by each one's share of the
        /// longest distance.
        /// </summary>
        float circularSpeed;
        float rSpeed;
        float e1Speed;

        /// <summary>
        /// Per-component rates, chosen so each component reaches its peak speed exactly at
        /// accEndTime and stops exactly at totalTime.
        /// </summary>
        float circularAcc;
        float rAcc;
        float e1Acc;
        float circularDec;
        float rDec;
        float e1Dec;
        float e2Distance;
        float e2Speed;
        float e2Acc;
        float e2Dec;
        /// <summary>
        /// Sum of the absolute component distances. GetNextPosition ends the move once its own sum
        /// reaches this value.
        /// </summary>
        float totalDistance;

        private readonly Action<Position> SendPosition;
        /// <summary>
        /// Receives the TCP speed and an eight-value array: six joint speeds followed by E1 and E2.
        /// </summary>
        private readonly Action<decimal, decimal[]> SendSpeed;

        /// <summary>
        /// Last position sent. CalcNextAxisSpeed subtracts its joint values from the new ones, so
        /// it must be updated after every tick.
        /// </summary>
        private Position prePos;
        private IRobot robot;
        /// <summary>
        /// Set by GetNextPosition when the target is reached. The callback still sends that target
        /// before it asks to stop.
        /// </summary>
        private bool positioningEnd;
        /// <summary>
        /// Axis used in CalcRotationMatrix. The matrix is a pure rotation only when this vector has
        /// unit length.
        /// </summary>
        private (float X, float Y, float Z) rotationAxisVector;

        public CircularMotionWithHelicalSimulator(Action<Position> SendPosition, Action<decimal, decimal[]> SendSpeed, ControllerInfo controllerInfo)
        {
            this.SendPosition = SendPosition;
            this.SendSpeed = SendSpeed;
            this.ControllerInfo = controllerInfo;
        }

        /// <summary>
        /// Used only to validate the peak TCP speed before the timer starts.
        /// </summary>
        private ControllerInfo ControllerInfo { get; }

        /// <summary>
        /// Subscriber is expected to call the handed callback each tick with elapsed time since the
        /// start and the cycle length.
        /// </summary>
        public event Action<Action<decimal, decimal>> RequestStartTimerAction;
        public event Action RequestStop;
        public event Action<OperationError> NotifyOperationError;


        /// <summary>
        /// Plans the move from an absolute center and radius, then starts the timer. Returns false
        /// after raising NotifyOperationError, or true once the callback is handed over.
        /// </summary>
        public bool StartCore(IRobot robot, Position currentPos, Position absTargetPos, float targetSpd, float targetAcc, float targetDec, Position absCircularCenterPos, float radius,
            (float X, float Y, float Z) rotationAxisVector,
            bool isCcw)
        {
            // With no robot nothing is planned or started, yet the caller still sees true.
            if (robot == null)
            {
                return true;
            }

            // Robot errors are converted to OperationError by numeric value through Enum.ToObject,
            // so the two enums are expected to share values.
            var errorCode = robot.CheckIsPossibleInterpolationOperation(currentPos.AxisVal);
            if (errorCode != Robot.RobotInfo.Interface.RobotError.no_error)
            {
                this.NotifyOperationError((OperationError)Enum.ToObject(typeof(OperationError), errorCode));
                return false;
            }

            this.robot = robot;
            this.positioningEnd = false;

            this.startPos = currentPos;
            this.prePos = startPos;
            this.targetPos = absTargetPos;
            this.circularCenterPos = absCircularCenterPos;
            this.radius = radius;
            this.rotationAxisVector = rotationAxisVector;


            // Center-to-start vector. Every tick rotates this same vector, so rounding does not
            // build up across ticks.
            startPosVector = (startPos.X - circularCenterPos.X, startPos.Y - circularCenterPos.Y, startPos.Z - circularCenterPos.Z);
            var a = (startPos.X - circularCenterPos.X, startPos.Y - circularCenterPos.Y, startPos.Z - circularCenterPos.Z);
            var rotateVector = (targetPos.X - circularCenterPos.X, targetPos.Y - circularCenterPos.Y, targetPos.Z - circularCenterPos.Z);
            
            // Cosine of the angle between center-to-start and center-to-target, using only X and
            // Y. For example, a = (1,0) and target (0,1) give 0, so the angle is π/2.
            var angle = (a.Item1 * rotateVector.Item1 + a.Item2 * rotateVector.Item2) / (Math.Sqrt(Math.Pow(a.Item1, 2) + Math.Pow(a.Item2, 2)) * Math.Sqrt(Math.Pow(rotateVector.Item1, 2) + Math.Pow(rotateVector.Item2, 2)));
            // Rounding can push the cosine slightly past ±1, and Math.Acos would then return NaN.
            if(angle > 1)
            {
                angle = 1;
            }
            else if(angle < -1)
            {
                angle = -1;
            }
            totalAngle = (float)Math.Acos(angle);

            // 외적 계산
            var cross_x = (a.Item2 * rotateVector.Item3 - a.Item3 * rotateVector.Item2);
            // The cross product of the two vectors, projected on the rotation axis, tells which
            // way the shorter arc turns.
            var cross_y = (a.Item3 * rotateVector.Item1 - a.Item1 * rotateVector.Item3);
            var cross_z = (a.Item1 * rotateVector.Item2 - a.Item2 * rotateVector.Item1);

            // With axis (0,0,1), start (1,0,0) and target (0,1,0), result is 1: CCW keeps π/2, CW
            // takes 3π/2. A result of 0 always takes 2π − angle, so a target equal to the start
            // gives a full circle.
            var result = cross_x * rotationAxisVector.Item1 + cross_y * rotationAxisVector.Item2 + cross_z * rotationAxisVector.Item3;
            if ((result <= 0 && isCcw == true)
            || (result >= 0 && isCcw == false))
            {
                totalAngle = (float)((2 * Math.PI) - totalAngle);
            }

            // If start or target lies on the center in XY, the cosine is 0/0. NaN passes the
            // clamps unchanged, because its comparisons are false, and is caught here.
            if (float.IsNaN(totalAngle))
            {
                this.NotifyOperationError?.Invoke(OperationError.circular_invaild_center_position);
                return false;
            }

            // Z change scaled by the axis's Z component. With axis (0,0,1) it equals the plain Z
            // change.
            totalHeight = rotationAxisVector.Item3 * (targetPos.Z - startPos.Z);
            // Example: radius 10, angle π/2 and no height give about 15.71.
            circularDistance = (float)Math.Sqrt(Math.Pow(radius * totalAngle, 2) + Math.Pow(totalHeight, 2)); //arc length
            if (circularDistance <= 0.01)
            {
                this.NotifyOperationError?.Invoke(OperationError.circular_distance_short);
                return false;
            }
            // Uses currentPos, which is the same pose as startPos at this point.
            rDistance = (float)Math.Sqrt(Math.Pow(targetPos.Rx - currentPos.Rx, 2) + Math.Pow(targetPos.Ry - currentPos.Ry, 2) + Math.Pow(targetPos.Rz - currentPos.Rz, 2));
            rxDistance = targetPos.Rx - startPos.Rx;
            ryDistance = targetPos.Ry - startPos.Ry;
            rzDistance = targetPos.Rz - startPos.Rz;
            e1Distance = targetPos.E1 - startPos.E1;

            e2Distance = targetPos.E2 - startPos.E2;


            var distanceList = new float[] { circularDistance, rDistance, e1Distance, e2Distance };


            // The longest component sets the timing. It is always above 0.01 because
            // circularDistance passed the check above, so the divisions below cannot be by zero.
            var maxDistance = distanceList.Max(d => Math.Abs(d));
            totalDistance = distanceList.Sum(d => Math.Abs(d));

            accEndTime = targetSpd / targetAcc;
            var decTime = targetSpd / targetDec;
            // Trapezoid duration: distance/speed plus half the ramp times. For 100 at speed 50
            // with acc and dec 100, ramps are 0.5 s each, so the total is 2.5 s and deceleration
            // starts at 2.0 s.
            totalTime = ((float)maxDistance / targetSpd) + ((decTime + accEndTime) / 2);
            decStartTime = totalTime - decTime;

            // Each component's speed is scaled by its share of maxDistance, so all of them cover
            // their distance in the same time.
            circularSpeed = targetSpd * circularDistance / maxDistance;
            rSpeed = targetSpd * rDistance / maxDistance;
            e1Speed = targetSpd * e1Distance / maxDistance;

            e2Speed = targetSpd * e2Distance / maxDistance;

            circularAcc = circularSpeed / accEndTime;
            rAcc = rSpeed / accEndTime;
            e1Acc = e1Speed / accEndTime;

            e2Acc = e2Speed / accEndTime;

            circularDec = circularSpeed / decTime;
            rDec = rSpeed / decTime;
            e1Dec = e1Speed / decTime;

            e2Dec = e2Speed / decTime;

            // Too short to reach full speed, so there is no cruise. The longest distance is split
            // in the ratio of the ramp times, and each ramp is re-timed from s = a·t²/2. For
            // distance 10, speed 50 and acc = dec = 100, each ramp becomes about 0.316 s and the
            // peak falls to about 31.6.
            if (totalTime < accEndTime + decTime)
            {
                var triangleArea = maxDistance * accEndTime / (accEndTime + decTime);
                accEndTime = (float)Math.Sqrt(2 * triangleArea / targetAcc);
                // With no cruise, CalcNextDistance and CalcNextSpeed skip their constant-speed
                // branch.
                decStartTime = accEndTime;

                var triangleArea2 = maxDistance - triangleArea;
                decTime = (float)Math.Sqrt(2 * triangleArea2 / targetDec);

                totalTime = accEndTime + decTime;

                // Acceleration rates stay the same, so the lower peaks come from the shortened
                // acceleration time.
                circularSpeed = circularAcc * accEndTime;
                rSpeed = rAcc * accEndTime;
                e1Speed = e1Acc * accEndTime;
                e2Speed = e2Acc * accEndTime;
            }

            // Only the arc component's peak, after any triangular reduction, is checked against
            // the controller's TCP limit.
            var checkValidiateSpeedResult = ControllerInfo.ValidiateTcpSpeed((decimal)circularSpeed);
            if (!checkValidiateSpeedResult.Equals(OperationError.no_error))
            {
                this.NotifyOperationError?.Invoke(checkValidiateSpeedResult);
                return false;
            }
            // A null position means a robot error has already been reported, so the timer is
            // stopped without sending anything.
            var timerFunc = new Action<decimal, decimal>((elapsedTime, cycleTime) =>
            {
                var nextPosition = GetNextPosition(isCcw, (float)elapsedTime);

                if (nextPosition == null)
                {
                    RequestStop();
                    return;
                }

                this.SendPosition(nextPosition);

                // TCP speed follows the arc component's profile, not the joint motion.
                var tcpSpeed = CalcNextSpeed((decimal)circularSpeed, (decimal)circularAcc, (decimal)circularDec, elapsedTime);
                var nextAxisSpeed = CalcNextAxisSpeed(nextPosition, cycleTime, elapsedTime);
                this.SendSpeed(tcpSpeed, nextAxisSpeed);

                if (positioningEnd)
                {
                    this.RequestStop();
                }
                // Updated last, because CalcNextAxisSpeed above must still difference against the
                // previous tick.
                prePos = nextPosition;
            });

            this.RequestStartTimerAction(timerFunc);

            return true;
        }

        /// <summary>
        /// Center is given as an offset from the start. Start and target XY radii may differ by at
        /// most toleranceRadius; any nonzero difference moves the center so both ends lie on one
        /// circle.
        /// </summary>
        public bool StartOfCenterPosition(IRobot robot, IRobotInfo robotInfo, int endeffectorNum, Position currentPos, Position targetPos, float targetSpd, float targetAcc, float targetDec, Position circularRelativeCenterPos, (float X, float Y, float Z) rotationAxisVector, bool isCcw, bool isAbsolute,
            float toleranceRadius = 1e-2f // 0.01 이하 오차는 무시
            )
        {

            // Missing robot or robot info returns true without planning anything.
            if (robot == null || robotInfo == null)
            {
                return true;
            }

            // In relative mode all eight target values are offsets from the current pose.
            if(isAbsolute == false)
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

            // Disabled axes and unused end effectors keep their current values, also in relative mode.
            targetPos.X = robotInfo.IsActiveX ? targetPos.X : currentPos.X;
            targetPos.Y = robotInfo.IsActiveY ? targetPos.Y : currentPos.Y;
            targetPos.Z = robotInfo.IsActiveZ ? targetPos.Z : currentPos.Z;
            targetPos.Rx = robotInfo.IsActiveRx ? targetPos.Rx : currentPos.Rx;
            targetPos.Ry = robotInfo.IsActiveRy ? targetPos.Ry : currentPos.Ry;
            targetPos.Rz = robotInfo.IsActiveRz ? targetPos.Rz : currentPos.Rz;
            targetPos.E1 = endeffectorNum > 0 ? targetPos.E1 : currentPos.E1;
            targetPos.E2 = endeffectorNum > 1 ? targetPos.E2 : currentPos.E2;

            // Target joint values are stored before the error check. An unreachable target aborts
            // before any motion.
            var absTargetAxisPosResult = robot.GetAxisValue(targetPos.X, targetPos.Y, targetPos.Z, targetPos.Rx, targetPos.Ry, targetPos.Rz, true);
            targetPos.AxisVal = absTargetAxisPosResult.Item1;
            if (absTargetAxisPosResult.Item2 != Robot.RobotInfo.Interface.RobotError.no_error)
            {
                this.NotifyOperationError?.Invoke((OperationError)Enum.ToObject(typeof(OperationError), absTargetAxisPosResult.Item2));
                return false;
            }


            this.startPos = currentPos;
            // Only XYZ is offset. R and E values of the center are zero and never read.
            var circularCenterPos = new Position(startPos.X + circularRelativeCenterPos.X, startPos.Y + circularRelativeCenterPos.Y, startPos.Z + circularRelativeCenterPos.Z, 0, 0, 0, 0, 0);
            // Radii are measured in XY only. The height is handled as the helix.
            var r1 = (float)Math.Sqrt(Math.Pow((startPos.X - circularCenterPos.X), 2)
                                        + Math.Pow((startPos.Y - circularCenterPos.Y), 2));
            var r2 = (float)Math.Sqrt(Math.Pow((targetPos.X - circularCenterPos.X), 2)
                                        + Math.Pow((targetPos.Y - circularCenterPos.Y), 2));
            var dr = r1 - r2;
            /*
                dr == 0                      : 이상적 원궤적
                dr 이 toleranceRadius 이하   : 틀어지지만 원 중심점이 정중앙으로 이동
                dr 이 toleranceRadius 초과   : 원 중심점 오류
            */
            if (Math.Abs(dr) > toleranceRadius)
            {
                this.NotifyOperationError?.Invoke(OperationError.circular_invaild_center_position);
                return false;
            }

            // Mean of the two radii, for example r1 = 10 and r2 = 9.995 give 9.9975.
            var rTolerance = r1 + (dr / 2);
            if (dr != 0)
            {
                // Midpoint of the start-target chord in XY.
                var midPoint_x = (startPos.X + targetPos.X) / 2;
                var midPoint_y = (startPos.Y + targetPos.Y) / 2;

                var distanceBaseToCenterPos = Math.Sqrt(Math.Pow(targetPos.X - midPoint_x, 2) + Math.Pow(targetPos.Y - midPoint_y, 2));
                // Distance from the chord midpoint to the center, divided by the half-chord
                // length. If the mean radius is shorter than the half chord, this becomes NaN, and
                // StartCore reports it through its NaN check.
                var heightRatio = Math.Sqrt(Math.Pow(rTolerance / distanceBaseToCenterPos, 2) - 1);

                // Perpendicular offset to the chord, scaled to that distance. For start (0,0),
                // target (8,0) and radius 5 it is (0,3), giving centers (4,−3) or (4,3).
                var deltaX = heightRatio * (targetPos.Y - midPoint_y);
                var deltaY = heightRatio * (targetPos.X - midPoint_x);

                // Sign of the cross product from the given center keeps the new center on the same
                // side of the chord. With the given center near (4,−3) the value is −24, so (4,−3)
                // is chosen.
                var equation = (startPos.X - circularCenterPos.X) * (targetPos.Y - circularCenterPos.Y) - (startPos.Y - circularCenterPos.Y) * (targetPos.X - circularCenterPos.X);
                if (equation < 0)
                {
                    circularCenterPos = new Position(midPoint_x + (float)deltaX, midPoint_y - (float)deltaY, 0, 0, 0, 0, 0, 0);
                }
                else
                {
                    circularCenterPos = new Position(midPoint_x - (float)deltaX, midPoint_y + (float)deltaY, 0, 0, 0, 0, 0, 0);
                }

            }

            // Passes either the untouched center (dr = 0) or the moved center with Z = 0, together
            // with the mean radius.
            return StartCore(robot, currentPos, targetPos, targetSpd, targetAcc, targetDec, circularCenterPos, rTolerance, rotationAxisVector, isCcw);
        }

        /// <summary>
        /// Finds the circle through start, via and target in XY, and takes the turning direction
        /// from the order of those three points.
        /// </summary>
        public bool StartOfViaPoint(IRobot robot, IRobotInfo robotInfo, int endeffectorNum, Position currentPos, Position targetPos, float targetSpd, float targetAcc, float targetDec,
            (float X, float Y) viaPoint,
            (float X, float Y, float Z) rotationAxisVector,
            bool isAbsolute
            )
        {
            // Set first because a relative via point is an offset from the start.
            this.startPos = currentPos;

            (float X, float Y) viaPosition = viaPoint;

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

                viaPosition = (startPos.X + viaPoint.X, startPos.Y + viaPoint.Y);
            }

            targetPos.X = robotInfo.IsActiveX ? targetPos.X : currentPos.X;
            targetPos.Y = robotInfo.IsActiveY ? targetPos.Y : currentPos.Y;
            targetPos.Z = robotInfo.IsActiveZ ? targetPos.Z : currentPos.Z;
            targetPos.Rx = robotInfo.IsActiveRx ? targetPos.Rx : currentPos.Rx;
            targetPos.Ry = robotInfo.IsActiveRy ? targetPos.Ry : currentPos.Ry;
            targetPos.Rz = robotInfo.IsActiveRz ? targetPos.Rz : currentPos.Rz;
            targetPos.E1 = endeffectorNum > 0 ? targetPos.E1 : currentPos.E1;
            targetPos.E2 = endeffectorNum > 1 ? targetPos.E2 : currentPos.E2;

            var absTargetAxisPosResult = robot.GetAxisValue(targetPos.X, targetPos.Y, targetPos.Z, targetPos.Rx, targetPos.Ry, targetPos.Rz, true);
            targetPos.AxisVal = absTargetAxisPosResult.Item1;
            if (absTargetAxisPosResult.Item2 != Robot.RobotInfo.Interface.RobotError.no_error)
            {
                this.NotifyOperationError?.Invoke((OperationError)Enum.ToObject(typeof(OperationError), absTargetAxisPosResult.Item2));
                return false;
            }

            // Matching start and target in XY leave no circle defined. Z and the other values are
            // not compared.
            if (startPos.X == targetPos.X && startPos.Y == targetPos.Y)
            {
                this.NotifyOperationError?.Invoke(OperationError.circular_targetpos_same_startpos);
                return false;
            }

            var x1 = Math.Pow(startPos.X, 2);
            var y1 = Math.Pow(startPos.Y, 2);

            var x2 = Math.Pow(viaPosition.X, 2);
            var y2 = Math.Pow(viaPosition.Y, 2);

            var x3 = Math.Pow(targetPos.X, 2);
            var y3 = Math.Pow(targetPos.Y, 2);

            // Circumcenter of the three XY points. The denominator is twice the cross product
            // checked below, so collinear points give a non-finite x or y that is thrown away by
            // the return at that check. Example: start (0,0), via (5,5), target (10,0) give center
            // (5,0) and a negative cross product, so the move runs CW.
            var x = ((startPos.Y - viaPosition.Y) * (x3 - x1 + y3 - y1) - (startPos.Y - targetPos.Y) * (x2 - x1 + y2 - y1))
                / (2 * (startPos.X - viaPosition.X) * (startPos.Y - targetPos.Y) - 2 * (startPos.X - targetPos.X) * (startPos.Y - viaPosition.Y));

            var y = ((startPos.X - targetPos.X) * (x2 - x1 + y2 - y1) - (startPos.X - viaPosition.X) * (x3 - x1 + y3 - y1))
                / (2 * (startPos.X - viaPosition.X) * (startPos.Y - targetPos.Y) - 2 * (startPos.X - targetPos.X) * (startPos.Y - viaPosition.Y));

            // The cross product of start-to-via and start-to-target: a positive value means the
            // three points turn counter-clockwise, and zero means no defined turn.
            var angle = (viaPosition.X - startPos.X) * (targetPos.Y - startPos.Y) - (viaPosition.Y - startPos.Y) * (targetPos.X - startPos.X);
            if (angle == 0)
            {
                this.NotifyOperationError?.Invoke(OperationError.out_range);
                return false;
            }

            var isCcw = angle > 0;


            var circularCenterPos = new Position((float)x,
                                                 (float)y,
                                                 0, 0, 0, 0, 0, 0);

            // As in the other paths, the radius is measured in XY; the height is added as the helix.
            var r = (float)Math.Sqrt(Math.Pow((targetPos.X - circularCenterPos.X), 2) + Math.Pow((targetPos.Y - circularCenterPos.Y), 2));
            return StartCore(robot, currentPos, targetPos, targetSpd, targetAcc, targetDec, circularCenterPos, r, rotationAxisVector, isCcw);
        }
        /// <summary>
        /// Center is found from a signed radius. Its absolute value is the radius, and its sign
        /// picks one of the two possible centers.
        /// </summary>
        public bool StartOfRadius(IRobot robot, IRobotInfo robotInfo, int endeffectorNum, Position currentPos, Position targetPos, float targetSpd, float targetAcc, float targetDec, float radius,
            (float X, float Y, float Z) rotationAxisVector,
            bool isCcw, bool isAbsolute)
        {
            this.startPos = currentPos;
            // Sign is kept in radius for choosing the center, and r is the length used everywhere
            // else.
            float r = Math.Abs(radius);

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

            targetPos.X = robotInfo.IsActiveX ? targetPos.X : currentPos.X;
            targetPos.Y = robotInfo.IsActiveY ? targetPos.Y : currentPos.Y;
            targetPos.Z = robotInfo.IsActiveZ ? targetPos.Z : currentPos.Z;
            targetPos.Rx = robotInfo.IsActiveRx ? targetPos.Rx : currentPos.Rx;
            targetPos.Ry = robotInfo.IsActiveRy ? targetPos.Ry : currentPos.Ry;
            targetPos.Rz = robotInfo.IsActiveRz ? targetPos.Rz : currentPos.Rz;
            targetPos.E1 = endeffectorNum > 0 ? targetPos.E1 : currentPos.E1;
            targetPos.E2 = endeffectorNum > 1 ? targetPos.E2 : currentPos.E2;

            Position circularCenterPos;

            var absTargetAxisPosResult = robot.GetAxisValue(targetPos.X, targetPos.Y, targetPos.Z, targetPos.Rx, targetPos.Ry, targetPos.Rz, true);
            targetPos.AxisVal = absTargetAxisPosResult.Item1;
            if (absTargetAxisPosResult.Item2 != Robot.RobotInfo.Interface.RobotError.no_error)
            {
                this.NotifyOperationError?.Invoke((OperationError)Enum.ToObject(typeof(OperationError), absTargetAxisPosResult.Item2));
                return false;
            }

            // Matching start and target would make the half chord zero and divide by it below.
            if (startPos.X == targetPos.X && startPos.Y == targetPos.Y)
            {
                this.NotifyOperationError?.Invoke(OperationError.circular_targetpos_same_startpos);
                return false;
            }

            var midPoint_x = (startPos.X + targetPos.X) / 2;
            var midPoint_y = (startPos.Y + targetPos.Y) / 2;

            var distanceBaseToCenterPos = Math.Sqrt(Math.Pow(targetPos.X - midPoint_x, 2) + Math.Pow(targetPos.Y - midPoint_y, 2));

            // Half the chord longer than the radius means no circle fits. When they are equal, the
            // center is the midpoint and the arc is a half circle.
            if (distanceBaseToCenterPos > r)
            {
                this.NotifyOperationError?.Invoke(OperationError.circular_radius_short);
                return false;
            }

            var heightRatio = Math.Sqrt(Math.Pow(r / distanceBaseToCenterPos, 2) - 1);
            var deltaX = heightRatio * (targetPos.Y - midPoint_y);
            var deltaY = heightRatio * (targetPos.X - midPoint_x);

            // With axis (0,0,1), start (0,0), target (8,0) and radius 5, CCW with a positive
            // radius picks center (4,3) and a sweep of about 106°. A negative radius picks (4,−3),
            // and StartCore then sweeps about 254°.
            var minorArcLine = radius < 0;
            if ((isCcw && minorArcLine)
                || (!isCcw && !minorArcLine))
            {
                circularCenterPos = new Position(midPoint_x + (float)deltaX, midPoint_y - (float)deltaY, 0, 0, 0, 0, 0, 0);
            }
            else
            {
                circularCenterPos = new Position(midPoint_x - (float)deltaX, midPoint_y + (float)deltaY, 0, 0, 0, 0, 0, 0);
            }

            return StartCore(robot, currentPos, targetPos, targetSpd, targetAcc, targetDec, circularCenterPos, r, rotationAxisVector, isCcw);
        }
        /// <summary>
        /// Works out each component's distance at the elapsed time, then turns them into an
        /// absolute pose. It returns the exact target at the end, or null after reporting a robot
        /// error.
        /// </summary>
        private Position GetNextPosition(bool isCcw, float elapsedTime)
        {
            var circularDistance = CalcNextDistance(circularSpeed, circularAcc, circularDec, this.circularDistance, elapsedTime);
            var rDistance = CalcNextDistance(rSpeed, rAcc, rDec, this.rDistance, elapsedTime);
            var e1Distance = CalcNextDistance(e1Speed, e1Acc, e1Dec, this.e1Distance, elapsedTime);

            var e2Distance = CalcNextDistance(e2Speed, e2Acc, e2Dec, this.e2Distance, elapsedTime);

            // E distances can be negative, so absolute values are summed, matching how
            // totalDistance was built.
            var totalNextDistance = new float[] { circularDistance, rDistance, e1Distance, e2Distance }.Sum(d => Math.Abs(d));

            // Past totalTime every component returns its full distance, so this always triggers by
            // then.
            if (this.totalDistance <= totalNextDistance)
            {
                this.positioningEnd = true;
                return this.targetPos;
            }

            // Fallback used only when the arc length is zero. It keeps the target XYZ.
            var relativeCircularPos = new Position(targetPos.X, targetPos.Y, targetPos.Z, 0.0f, 0.0f, 0.0f, 0.0f, 0);
            if (this.circularDistance != 0)
            {
                // Angle grows with the share of arc length covered, for example half the arc gives
                // half of totalAngle.
                var targetAngle = (circularDistance / this.circularDistance) * this.totalAngle;
                // Clockwise moves rotate by a negative angle about the same axis.
                if (!isCcw)
                {
                    targetAngle = -targetAngle;
                }

                relativeCircularPos = // 상대 위치 좌표
                    CalcRotationMatrix(startPosVector.X, startPosVector.Y, startPosVector.Z, targetAngle);
            }

            var e1 = startPos.E1 + e1Distance;

            var e2 = startPos.E2 + e2Distance;

            // Each orientation axis covers the same fraction of its delta. When the norm is zero
            // every delta is zero, so the target orientation equals the start.
            var rx = this.rDistance != 0 ?
                startPos.Rx + (rxDistance * rDistance / this.rDistance)
                : targetPos.Rx;
            var ry = this.rDistance != 0 ?
                startPos.Ry + (ryDistance * rDistance / this.rDistance)
                : targetPos.Ry;
            var rz = this.rDistance != 0 ?
                startPos.Rz + (rzDistance * rDistance / this.rDistance)
                : targetPos.Rz;

            // Z comes from the height fraction, not from the rotated vector. For axis (0,0,1) this
            // runs linearly from start Z to target Z.
            var z = startPos.Z + ((totalHeight * circularDistance) / this.circularDistance);
            // Joint values are solved every tick. A failure is reported and null returned, and the
            // callback then stops the timer.
            var nextAxisPosResult = robot.GetAxisValue(relativeCircularPos.X, relativeCircularPos.Y, z, rx, ry, rz, true);

            if (nextAxisPosResult.Item2 != Robot.RobotInfo.Interface.RobotError.no_error)
            {
                this.NotifyOperationError((OperationError)Enum.ToObject(typeof(OperationError), nextAxisPosResult.Item2));
                return null;
            }

            // 절대 위치 좌표 반환
            return new Position(relativeCircularPos.X, relativeCircularPos.Y, z, e1, rx, ry, rz, e2, nextAxisPosResult.Item1);
        }

        /// <summary>
        /// Distance on a trapezoid profile using the shared breakpoints. With speed 50, acc = dec =
        /// 100, acceleration ending at 0.5 s, deceleration starting at 2.0 s and the end at 2.5 s:
        /// t = 0.25 gives 3.125, t = 1 gives 37.5 and t = 2.5 gives 100.
        /// </summary>
        private float CalcNextDistance(float spd, float acc, float dec, float totalDistance, float elapsedTime)
        {
            float nextPos_dis = 0;

            if (elapsedTime <= this.accEndTime)
            {
                // s = a·t²/2 while accelerating.
                nextPos_dis = elapsedTime * (acc * elapsedTime) / 2;
            }
            else if (elapsedTime <= this.decStartTime)
            {  //ACC -> CON
                // Area of the acceleration ramp plus constant-speed travel since accEndTime.
                nextPos_dis = (accEndTime * (spd / 2)) + ((elapsedTime - this.accEndTime) * spd);
            }

            else if (elapsedTime <= this.totalTime)
            {  //ACC -> CON -> DEC
                // Distance up to decStartTime plus τ·(2v − d·τ)/2, where τ is the time since
                // deceleration started.
                nextPos_dis = ((accEndTime * (spd / 2)) + ((this.decStartTime - this.accEndTime) * spd)) + ((elapsedTime - this.decStartTime) * ((2 * spd - dec * (elapsedTime - this.decStartTime)) / 2));
            }
            else
            {
                // The parameter, not the field, is returned here, so each component ends exactly
                // on its own distance.
                nextPos_dis = totalDistance;
            }

            return nextPos_dis;
        }

        /// <summary>
        /// Rotation matrix for a rotation about rotationAxisVector by angle (right-hand rule), with
        /// the center added afterwards. Axis (0,0,1), vector (1,0,0) and angle π/2 give (0,1,0)
        /// plus the center.
        /// </summary>
        private Position CalcRotationMatrix(float vectorX, float vectorY, float vectorZ, float angle)
        {
            var vexcp = 1 - Math.Cos(angle);
            var resultX = (vectorX * (Math.Cos(angle) + Math.Pow(rotationAxisVector.X, 2) * vexcp)) +
                          (vectorY * (rotationAxisVector.X * rotationAxisVector.Y * vexcp - rotationAxisVector.Z * Math.Sin(angle))) +
                          (vectorZ * (rotationAxisVector.Z * rotationAxisVector.X * vexcp + rotationAxisVector.Y * Math.Sin(angle))) + circularCenterPos.X;

            var resultY = (vectorX * (rotationAxisVector.X * rotationAxisVector.Y * vexcp + rotationAxisVector.Z * Math.Sin(angle))) +
                          (vectorY * (Math.Cos(angle) + Math.Pow(rotationAxisVector.Y, 2) * vexcp)) +
                          (vectorZ * (rotationAxisVector.Y * rotationAxisVector.Z * vexcp - rotationAxisVector.X * Math.Sin(angle))) + circularCenterPos.Y;

            var resultZ = (vectorX * (rotationAxisVector.Z * rotationAxisVector.X * vexcp - rotationAxisVector.Y * Math.Sin(angle))) +
                          (vectorY * (rotationAxisVector.Y * rotationAxisVector.Z * vexcp + rotationAxisVector.X * Math.Sin(angle))) +
                          (vectorZ * (Math.Cos(angle) + Math.Pow(rotationAxisVector.Z, 2) * vexcp)) + circularCenterPos.Z;

            return new Position((float)resultX, (float)resultY, (float)resultZ, 0, 0, 0, 0, 0);
        }

        /// <summary>
        /// Speed on the same trapezoid. With speed 50 and acc = dec = 100: t = 0.25 gives 25,
        /// cruise gives 50, t = 2.25 gives 25 and after the end 0.
        /// </summary>
        private decimal CalcNextSpeed(decimal spd, decimal acc, decimal dec, decimal elapsedTime)
        {
            decimal nextSpd = 0;

            if (elapsedTime <= (decimal)this.accEndTime)
            {
                nextSpd = acc * elapsedTime;
            }
            else if (elapsedTime <= (decimal)this.decStartTime)
            {
                nextSpd = spd;
            }
            else if (elapsedTime <= (decimal)this.totalTime)
            {
                nextSpd = spd - dec * (elapsedTime - (decimal)this.decStartTime);
            }
            else
            {
                nextSpd = 0;
            }

            return nextSpd;
        }

        /// <summary>
        /// The first six entries are joint speeds, found by finite difference between this tick and
        /// prePos over the cycle time. The last two are the E1 and E2 profile speeds.
        /// </summary>
        private decimal[] CalcNextAxisSpeed(Position nextPosition, decimal cycleTime, decimal elapsedTime)
        {
            var axisSpds = new decimal[8];
            var currentAxisValue = nextPosition.AxisVal;
            // On the first tick prePos is the start pose, so its joint values are the ones checked
            // in StartCore.
            var preAxisValue = this.prePos.AxisVal;

            for (int i = 0; i < 6; i++)
            {
                decimal speed = 0;
                // Joints beyond the solved array's length report zero speed.
                if (currentAxisValue.Length > i)
                {
                    speed = (decimal)(currentAxisValue[i] - preAxisValue[i]) / cycleTime;
                }
                axisSpds[i] = speed;
            }

            var e1AxisValue = this.CalcNextSpeed((decimal)this.e1Speed, (decimal)this.e1Acc, (decimal)this.e1Dec, elapsedTime);
            var e2AxisValue = this.CalcNextSpeed((decimal)this.e2Speed, (decimal)this.e2Acc, (decimal)this.e2Dec, elapsedTime);

            axisSpds[6] = e1AxisValue;
            axisSpds[7] = e2AxisValue;
            return axisSpds;
        }
    }
}
