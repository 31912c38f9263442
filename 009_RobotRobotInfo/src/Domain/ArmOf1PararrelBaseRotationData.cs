/*
 * Solves inverse and forward kinematics for an arm with a rotating base, a two-link arm in a
 * vertical plane and a wrist pitch. Results come back as joint angles in degrees or as a Cartesian
 * pose, each with a RobotError code. GetAxisValue maps a pose to joints, and GetEndPositionValue
 * maps joints back using the same groupings of inherited link, joint, extend and tool offsets.
 * GetPositionAfterMovingInToolCoordinate chains them: forward kinematics, then a shift along one
 * tool axis, then inverse kinematics with interpolation checks on. Any failed check returns NaN
 * values with the matching error.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    public class ArmOf1PararrelBaseRotationData : BaseArmData
    {
        public ArmOf1PararrelBaseRotationData(int subType, string name, Func<float> GetBaseHeight, Func<float[]> GetLinkLengths, Func<float[]> GetArmDirOffset, Func<float[]> GetJointOffsets, Func<float[]> GetExtendOffsets, Func<float[]> GetToolOffset, Func<float> GetBaseOffset, Func<(float, float, float)> GetUesrCoordinateOfs)
            : base(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs)
        {

        }

        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            // The user coordinate offset is added here and subtracted again at the end of
            // GetEndPositionValue, so the two methods round-trip in the same frame.
            x += UserCoordinateOfs.Item1;
            y += UserCoordinateOfs.Item2;
            z += UserCoordinateOfs.Item3;

            // A target on the base axis gives no usable base angle. This exit returns a
            // four-element NaN array, while the later exits return six elements.
            if (x == 0 && y == 0)
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);//后面判断无角度结果值时直接返回

            double angleRadian = rx * Math.PI / 180;//有必要加负号值得考虑，加不加已经测试过了。
            double sinValue = Math.Sin(angleRadian);
            double cosValue = Math.Cos(angleRadian);

            // a is the offset that the radius step below removes across the arm plane, d is the
            // shoulder's horizontal offset, and e and h are the offsets that get rotated by the
            // pitch. GetEndPositionValue builds the same four values.
            float a = JointOffsets[0] + JointOffsets[1] + JointOffsets[2] + ToolOffset[0];
            float d = ArmDirOffset[0];
            float e = ExtendOffsets[0] + ToolOffset[1];

            float f = LinkLengths[0]; float g = LinkLengths[1]; float h = LinkLengths[2] + ToolOffset[2];

            double threshold = 0.0;
            // threshold is |a| + 50, so interpolation refuses targets this close to the base axis.
            // For example, a = -20 gives a limit of 70.
            if (a < 0)
                threshold = -1 * a + 50;
            else
                threshold = a + 50;
            if (x * x + y * y < threshold * threshold && isInterpolationOperation)
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);//后面判断无角度结果值时直接返回


            //计算angleDeg_ax4_1与angleDeg_ax6的半径
            double radius = Math.Sqrt(x * x + y * y - a * a);
            // Base angle turns the target into the arm plane; the result is wrapped into ±180
            // before the ±170 check.
            double angleRadian_ax4_1 = Math.Atan2(radius, a) - Math.Atan2(y,x);
            // Atan2(radius, a) lies in [0, π] and Atan2(y, x) in (-π, π], so one subtraction of 2π
            // is enough. If x² + y² < a², radius is NaN and CheckAngle reports axis 1. Example: a
            // = 0, x = 100, y = 0 gives π/2 - 0, which is 90°.
            if (angleRadian_ax4_1 > Math.PI) angleRadian_ax4_1 -= 2 * Math.PI;

            // Steps back from the tool point to the wrist by removing h and e rotated by the pitch
            // rx. m and n then measure from the shoulder, which sits d out and BaseHeight up.
            double dx = radius - h * sinValue - e * cosValue;
            double dy = z + h * cosValue - e * sinValue;

            float offset1 = d;
            float offset2 = BaseHeight;

            double m = dx - offset1;
            double n = dy - offset2;
            //a.错误判断：b.转换角度。
            double pow1 = Math.Pow(m, 2);
            double pow2 = Math.Pow(n, 2);
            double pow3 = Math.Pow(LinkLengths[0], 2);
            double pow4 = Math.Pow(LinkLengths[1], 2);

            // Law of cosines: the Acos term is the angle between link f and the shoulder-to-wrist
            // line, so ax2 is measured from vertical. An unreachable target pushes the Acos
            // argument outside [-1, 1], which gives NaN. Example: f = g = 100 and m = n = 100 give
            // Atan2 = π/4 and Acos(0.7071) = π/4, so armAngle1 = 0.
            double armAngle1 = Math.PI / 2 - Math.Atan2(n, m) - Math.Acos((pow3 - pow4 + pow1 + pow2) / (2 * f * Math.Sqrt(pow1 + pow2)));

            // armAngle2 is the absolute angle of link g, not an angle relative to f. With the same
            // numbers, Acos(0) = π/2 gives 0. Forward kinematics then yields 100 out and 100 up,
            // ignoring h and e.
            double armAngle2 = Math.PI / 2 + armAngle1 - Math.Acos((pow3 + pow4 - pow1 - pow2) / (2 * f * g));

            // This wrist angle makes the tool pitch equal rx; GetEndPositionValue inverts it as rx
            // = 90° - ax3 - ax6.
            double armAngle3 = Math.PI / 2 - (angleRadian + armAngle2);

            double angleDeg_ax1 = angleRadian_ax4_1 * 180 / Math.PI;
            double angleDeg_ax2 = armAngle1 * 180 / Math.PI;
            double angleDeg_ax3 = armAngle2 * 180 / Math.PI;
            double angleDeg_ax6 = armAngle3 * 180 / Math.PI;


            // CheckAngle also rejects NaN, so an unreachable target shows up as an axis range
            // error. The fourth joint reports ax_out_of_range_ax4.
            if (!CheckAngle(angleDeg_ax1))
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax1);//后面判断无角度结果值时直接返回
            if (!CheckAngle(angleDeg_ax2))
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax2);//后面判断无角度结果值时直接返回
            if (!CheckAngle(angleDeg_ax3))
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax3);//后面判断无角度结果值时直接返回
            if (!CheckAngle(angleDeg_ax6))
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax4);//后面判断无角度结果值时直接返回

            //处于图中黄色三角形内部区域，此时2轴和3轴角度结果为3或6个单位坐标
            if (isInterpolationOperation && angleDeg_ax2 - angleDeg_ax3 >= 75 && angleDeg_ax2 - angleDeg_ax3 <= 105)
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);//后面判断无角度结果值时直接返回

            // Reached only outside the interpolation band 75 ≤ ax2 - ax3 ≤ 105. Slots 4 and 5 are
            // always 0.
            return (new float[] { (float)angleDeg_ax1, (float)angleDeg_ax2, (float)angleDeg_ax3, (float)angleDeg_ax6, 0, 0 }, RobotError.no_error);
        }
        /// <summary>
        /// Open interval (-170, 170) in degrees. The IsNaN test is needed because every NaN
        /// comparison is false.
        /// </summary>
        private bool CheckAngle(double angleDeg)
        {
            if (double.IsNaN(angleDeg) || angleDeg <= -170 || angleDeg >= 170)//工作域为正负170度
            {
                return false;
            }
            return true;
        }

        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValues)
        {
            // The first four axes are checked in order, so the first bad axis sets the error.
            if (!CheckAngle(axisValues[0]))
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax1);//后面判断无角度结果值时直接返回
            if (!CheckAngle(axisValues[1]))
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax2);//后面判断无角度结果值时直接返回
            if (!CheckAngle(axisValues[2]))
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax3);//后面判断无角度结果值时直接返回
            if (!CheckAngle(axisValues[3]))
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax4);//后面判断无角度结果值时直接返回


            double angleRadian_ax1 = axisValues[0] * Math.PI / 180;
            double angleRadian_ax2 = axisValues[1] * Math.PI / 180;
            double angleRadian_ax3 = axisValues[2] * Math.PI / 180;
            double angleRadian_ax6 = axisValues[3] * Math.PI / 180;

            float f = LinkLengths[0]; float g = LinkLengths[1]; float h = LinkLengths[2] + ToolOffset[2];
            float a = JointOffsets[0] + JointOffsets[1] + JointOffsets[2] + ToolOffset[0];
            float d = ArmDirOffset[0];
            float e = ExtendOffsets[0] + ToolOffset[1];

            float k = BaseHeight;

            double cosValue_ax1 = Math.Cos(angleRadian_ax1);
            double sinValue_ax1 = Math.Sin(angleRadian_ax1);

            double cosValue_ax2 = Math.Cos(angleRadian_ax2);
            double sinValue_ax2 = Math.Sin(angleRadian_ax2);

            double cosValue_ax3 = Math.Cos(angleRadian_ax3);
            double sinValue_ax3 = Math.Sin(angleRadian_ax3);

            // Uses ax3 + ax6 because ax3 is already an absolute link angle, so their sum is the
            // wrist's absolute angle.
            double cosValue_ax6 = Math.Cos(angleRadian_ax3 + angleRadian_ax6);
            double sinValue_ax6 = Math.Sin(angleRadian_ax3 + angleRadian_ax6);

            double dxx = d + f * sinValue_ax2 + g * cosValue_ax3 + h * cosValue_ax6 + e * sinValue_ax6;
            double dy = f * cosValue_ax2 - g * sinValue_ax3 - h * sinValue_ax6 + e * cosValue_ax6;

            // Rotates the sideways offset a and the in-plane reach dxx by the base angle. At ax1 =
            // 0 the result is (a, dxx), which GetAxisValue maps back to a base angle of 0. dz is
            // returned as the y coordinate.
            double dx = a * cosValue_ax1 + dxx * sinValue_ax1;
            double dz = -a * sinValue_ax1 + dxx * cosValue_ax1;

            double z = dy + k;

            double angleDeg_ax6 = (Math.PI / 2 - angleRadian_ax3 - angleRadian_ax6) * 180 / Math.PI;

            float rx = (float)angleDeg_ax6;
            float ry = 0;
            // rz reports the base angle, and ry is always 0.
            float rz = axisValues[0];
            return (((float)dx - UserCoordinateOfs.Item1, (float)dz - UserCoordinateOfs.Item2, (float)z - UserCoordinateOfs.Item3, rx, ry, rz), RobotError.no_error);
        }
        /// <summary>
        /// Screens start joints before interpolated motion using ax2 - ax3: above 90 returns
        /// init_pos, and 75 to 90 returns singularity_region. For example, 80 - 0 gives
        /// singularity_region and 100 - 0 gives init_pos.
        /// </summary>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            float angle_Ax2_Ax3 = axisValues[1] - axisValues[2];
            if (angle_Ax2_Ax3 > 90)
            {
                return RobotError.init_pos;
            }
            if (angle_Ax2_Ax3 >= 75)
            {
                return RobotError.singularity_region;
            }
            return RobotError.no_error;//计算结果点应该位于工作空间内部，且不处于显示轴承(1轴和2轴，1轴和3轴)的共线附近区域，（61方向和52方向上的突变只出现在两两共线的附近）
        }

        public override ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, ToolCoordinate toolCoordinate)
        {
            ((float x, float y, float z, float rx, float ry, float rz), RobotError endPositionErrorCode) = GetEndPositionValue(startAxValue);
            // A forward-kinematics error returns at once with a NaN pose and a six-element NaN
            // joint array.
            if (endPositionErrorCode != RobotError.no_error)
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }), endPositionErrorCode);

            // rz from GetEndPositionValue equals startAxValue[0], so angleRadian_Ry and
            // angleRadian_Rz both hold the base angle in radians.
            double angleRadian_Rx = rx / 180f * Math.PI;
            double angleRadian_Ry = rz / 180f * Math.PI;
            double angleRadian_Rz = startAxValue[0] / 180f * Math.PI;

            // Each branch moves only the position, and any other toolCoordinate leaves it
            // unchanged. Example: with base angle 0 and rx 0, Tx adds distance to x, Ty adds it to
            // y, and Tz subtracts it from z.
            if (toolCoordinate == ToolCoordinate.Tx)
            {
                x += distance * (float)Math.Cos(angleRadian_Ry);
                y -= distance * (float)Math.Sin(angleRadian_Ry) * (float)Math.Cos(angleRadian_Rx);
                z -= distance * (float)Math.Sin(angleRadian_Ry) * (float)Math.Sin(angleRadian_Rx);
            }
            else if (toolCoordinate == ToolCoordinate.Ty)
            {
                x += distance * (float)Math.Sin(angleRadian_Ry);
                y += distance * (float)Math.Cos(angleRadian_Ry) * (float)Math.Cos(angleRadian_Rx);
                z += distance * (float)Math.Cos(angleRadian_Ry) * (float)Math.Sin(angleRadian_Rx);
            }
            else if (toolCoordinate == ToolCoordinate.Tz)
            {
                x += distance * (float)Math.Sin(angleRadian_Rz) * (float)Math.Sin(angleRadian_Rx);
                y += distance * (float)Math.Cos(angleRadian_Rz) * (float)Math.Sin(angleRadian_Rx);
                z -= distance * (float)Math.Cos(angleRadian_Rx);
            }

            (float[] axValue, RobotError robotErroCode) = GetAxisValue(x, y, z, rx, ry, rz, true);
            // The joints come from GetAxisValue with interpolation checks on, so its range and
            // singularity errors return with the shifted pose.
            return ((x, y, z, rx, ry, rz, axValue), robotErroCode);
        }
    }
}
