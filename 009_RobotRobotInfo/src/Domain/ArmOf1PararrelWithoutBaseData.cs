/*
 * Solves inverse and forward kinematics for a planar two-link arm with a wrist pitch and no base
 * rotation. Joints depend only on the y–z position and the pitch rx, and forward kinematics places
 * the tool at x = 0 before the user offset is applied. GetAxisValue and GetEndPositionValue use
 * the same link and tool geometry and invert each other: the user coordinate offset is added on
 * input and subtracted on output. GetPositionAfterMovingInToolCoordinate runs forward kinematics,
 * shifts the point along a tool axis and solves it back. Failed checks return NaN values with a
 * RobotError.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    public class ArmOf1PararrelWithoutBaseData : BaseArmData
    {
        public ArmOf1PararrelWithoutBaseData(int subType, string name, Func<float> GetBaseHeight, Func<float[]> GetLinkLengths, Func<float[]> GetArmDirOffset, Func<float[]> GetJointOffsets, Func<float[]> GetExtendOffsets, Func<float[]> GetToolOffset, Func<float> GetBaseOffset, Func<(float, float, float)> GetUesrCoordinateOfs)
            : base(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs)
        {

        }

        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            x += UserCoordinateOfs.Item1;
            y += UserCoordinateOfs.Item2;
            z += UserCoordinateOfs.Item3;

            // x enters only this check and the threshold test; the joint angles come from y and z.
            // This exit returns four NaNs, while the others return six.
            if (x == 0 && y == 0)
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);//后面判断无角度结果值时直接返回

            double angleRadian = rx * Math.PI / 180;//有必要加负号值得考虑，加不加已经测试过了。
            double sinValue = Math.Sin(angleRadian);
            double cosValue = Math.Cos(angleRadian);

            float a = LinkLengths[0]; float b = LinkLengths[1]; float c = LinkLengths[2] + ToolOffset[2];

            // A fixed radius of 50 around the z axis is refused during interpolation.
            double threshold = 50;

            if (x * x + y * y < threshold * threshold && isInterpolationOperation)
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);//后面判断无角度结果值时直接返回

            // Removes the tool offsets c and ToolOffset[1], rotated by the pitch rx, to get the
            // wrist point in the y–z plane.
            double dx = y - c * sinValue - ToolOffset[1] * cosValue;
            double dy = z + c * cosValue - ToolOffset[1] * sinValue;

            int offset1 = 0;//当y == 0时计算得1角度为180度（或负180度），去与逆解后正运动自动计算的角度校验
            float offset2 = BaseHeight;

            double m = dx - offset1;
            double n = dy - offset2;
            //a.错误判断：b.转换角度。
            double pow1 = Math.Pow(m, 2);
            double pow2 = Math.Pow(n, 2);
            double pow3 = Math.Pow(LinkLengths[0], 2);
            double pow4 = Math.Pow(LinkLengths[1], 2);

            // Law of cosines: Acos gives the angle between link a and the shoulder-to-wrist line.
            // An unreachable point yields NaN, which CheckAngle reports as axis 1 out of range.
            // Example: a = b = 100 and m = n = 100 give π/2 - π/4 - π/4 = 0.
            double armAngle1 = Math.PI / 2 - Math.Atan2(n, m) - Math.Acos((pow3 - pow4 + pow1 + pow2) / (2 * a * Math.Sqrt(pow1 + pow2)));

            // armAngle2 is the absolute angle of link b. With the same numbers, Acos(0) = π/2
            // gives 0. Forward kinematics then yields y = 100 and a height of 100 above
            // BaseHeight, ignoring the tool.
            double armAngle2 = Math.PI / 2 + armAngle1 - Math.Acos((pow3 + pow4 - pow1 - pow2) / (2 * a * b));

            // This wrist angle makes the tool pitch equal rx; GetEndPositionValue inverts it as rx
            // = 90° - ax2 - ax3.
            double armAngle3 = Math.PI / 2 - (angleRadian + armAngle2);

            double angleDeg_ax1 = armAngle1 * 180 / Math.PI;
            double angleDeg_ax2 = armAngle2 * 180 / Math.PI;
            double angleDeg_ax3 = armAngle3 * 180 / Math.PI;


            if (!CheckAngle(angleDeg_ax1))
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax1);//后面判断无角度结果值时直接返回
            if (!CheckAngle(angleDeg_ax2))
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN}, RobotError.ax_out_of_range_ax2);//后面判断无角度结果值时直接返回
            if (!CheckAngle(angleDeg_ax3))
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN}, RobotError.ax_out_of_range_ax3);//后面判断无角度结果值时直接返回


            //处于图中黄色三角形内部区域，此时1轴和2轴角度结果为3或6个单位坐标
            if (isInterpolationOperation && angleDeg_ax1 - angleDeg_ax2 >= 75)
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);//后面判断无角度结果值时直接返回


            // Reached only outside the interpolation band ax1 - ax2 ≥ 75, which has no upper limit
            // here. Slots 3 to 5 stay 0.
            return (new float[] { (float)angleDeg_ax1, (float)angleDeg_ax2, (float)angleDeg_ax3, 0, 0, 0 }, RobotError.no_error);
        }
        /// <summary>
        /// Open range: exactly ±170 fails, and NaN fails too.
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
            // The three axes are checked in order, so the first failure sets the error.
            if (!CheckAngle(axisValues[0]))
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax1);//后面判断无角度结果值时直接返回
            if (!CheckAngle(axisValues[1]))
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax2);//后面判断无角度结果值时直接返回
            if (!CheckAngle(axisValues[2]))
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax3);//后面判断无角度结果值时直接返回

            double angleRadian_ax1 = axisValues[0] * Math.PI / 180;
            double angleRadian_ax2 = axisValues[1] * Math.PI / 180;
            double angleRadian_ax3 = axisValues[2] * Math.PI / 180;

            float a = LinkLengths[0]; float b = LinkLengths[1]; float c = LinkLengths[2] + ToolOffset[2];

            float e = BaseHeight;

            double cosValue_ax1 = Math.Cos(angleRadian_ax1);
            double sinValue_ax1 = Math.Sin(angleRadian_ax1);

            double cosValue_ax2 = Math.Cos(angleRadian_ax2);
            double sinValue_ax2 = Math.Sin(angleRadian_ax2);

            // Uses ax2 + ax3 because ax2 is already an absolute link angle.
            double cosValue_ax3 = Math.Cos(angleRadian_ax2 + angleRadian_ax3);
            double sinValue_ax3 = Math.Sin(angleRadian_ax2 + angleRadian_ax3);

            double dx = a * sinValue_ax1 + b * cosValue_ax2 + c * cosValue_ax3 + ToolOffset[1] * sinValue_ax3;
            double dy = a * cosValue_ax1 - b * sinValue_ax2 - c * sinValue_ax3 + ToolOffset[1] * cosValue_ax3;

            // x before the offset is always 0, so the returned x is minus the first offset item,
            // and GetAxisValue adds it back to 0.
            float x = 0;
            double y = dx;
            double z = dy + e;

            double angleDeg_ax6 = (Math.PI / 2 - angleRadian_ax2 - angleRadian_ax3) * 180 / Math.PI;
            float rx = (float)angleDeg_ax6;
            float ry = 0;
            // ry and rz are always 0.
            float rz = 0;
            return ((x - UserCoordinateOfs.Item1, (float)y- UserCoordinateOfs.Item2, (float)z- UserCoordinateOfs.Item3, rx, ry, rz), RobotError.no_error);
        }
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            // Screens start joints using ax1 - ax2: above 90 returns init_pos, 75 to 90 returns
            // singularity_region, and below that returns no_error. For example, 60 - 0 passes.
            float angle_Ax1_Ax2 = axisValues[0] - axisValues[1];
            if (angle_Ax1_Ax2 > 90)
            {
                return RobotError.init_pos;
            }
            if (angle_Ax1_Ax2 >= 75)
            {
                return RobotError.singularity_region;
            }
            return RobotError.no_error;//计算结果点应该位于工作空间内部，且不处于显示轴承(1轴和2轴，1轴和3轴)的共线附近区域，（61方向和52方向上的突变只出现在两两共线的附近）
        }

        /// <summary>
        /// Moves the tool by distance along one tool axis, then solves the new joint angles with
        /// interpolation checks on. A forward-kinematics error is returned with NaN values.
        /// </summary>
        public override ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, ToolCoordinate toolCoordinate)
        {
            ((float x, float y, float z, float rx, float ry, float rz), RobotError endPositionErrorCode) = GetEndPositionValue(startAxValue);
            if (endPositionErrorCode != RobotError.no_error)
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }), endPositionErrorCode);

            // rz from GetEndPositionValue is always 0, so angleRadian_Ry and angleRadian_Rz are
            // both 0. Tx then adds distance to x only. Ty adds distance·cos rx to y and
            // distance·sin rx to z. Tz adds distance·sin rx to y and subtracts distance·cos rx
            // from z.
            double angleRadian_Rx = rx / 180f * Math.PI;
            double angleRadian_Ry = rz / 180f * Math.PI;
            double angleRadian_Rz = rz / 180f * Math.PI;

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
            // Returns the shifted pose with GetAxisValue's joints and error; rx, ry and rz pass
            // through unchanged.
            return ((x, y, z, rx, ry, rz, axValue), robotErroCode);
        }
    }
}
