/*
 * Solves inverse and forward kinematics for an arm whose first axis is linear along x, followed by
 * a two-link arm in the y–z plane and a rotation rz. The tool offset, rotated by rz, is removed
 * first. The summed joint and arm-direction offsets then place the arm, and whatever x remains
 * becomes the linear axis. GetEndPositionValue reverses each step, and
 * GetPositionAfterMovingInToolCoordinate chains forward kinematics, a tool-axis shift and inverse
 * kinematics with interpolation checks.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    public class ArmOf2PararrelBaseLinearRzData : BaseArmData
    {
        public ArmOf2PararrelBaseLinearRzData(int subType, string name, Func<float> GetBaseHeight, Func<float[]> GetLinkLengths, Func<float[]> GetArmDirOffset, Func<float[]> GetJointOffsets, Func<float[]> GetExtendOffsets, Func<float[]> GetToolOffset, Func<float> GetBaseOffset, Func<(float, float, float)> GetUesrCoordinateOfs)
            : base(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs)
        {

        }

        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            x += UserCoordinateOfs.Item1;
            y += UserCoordinateOfs.Item2;
            z += UserCoordinateOfs.Item3;

            // Here the NaN array for x and y both zero has six elements.
            if (x == 0 && y == 0)
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);//后面判断无角度结果值时直接返回

            double a = JointOffsets[0] + JointOffsets[1] + JointOffsets[2];//4轴+5轴+6轴的距离
            double d = ArmDirOffset[0] + ArmDirOffset[1] + ArmDirOffset[2];
            double angle_ax4 = rz / 180 * Math.PI;
            // Undoes the tool offset rotated by rz; GetEndPositionValue adds the same terms back.
            // Example: rz = 0 gives x - ToolOffset[0] and y - ToolOffset[1].
            double dx_end = x - ToolOffset[0] * Math.Cos(angle_ax4) - ToolOffset[1] * Math.Sin(angle_ax4);
            double dy_end = y + ToolOffset[0] * Math.Sin(angle_ax4) - ToolOffset[1] * Math.Cos(angle_ax4);

            // The x left after the joint offsets becomes the linear axis in slot 0, with no range
            // check. dy and dz are the wrist's reach and height from the shoulder, with
            // LinkLengths[2] and ToolOffset[2] below the arm.
            double dx = dx_end - a;
            double dy = dy_end - d;
            float dz = z + LinkLengths[2] - BaseHeight + ToolOffset[2];

            //a.错误判断：b.转换角度。
            double pow1 = Math.Pow(dy, 2);
            double pow2 = Math.Pow(dz, 2);
            double pow3 = Math.Pow(LinkLengths[0], 2);
            double pow4 = Math.Pow(LinkLengths[1], 2);

            // Law of cosines: ax2 is measured from vertical, and ax3 is the absolute angle of link
            // 2. Example: both links 100 with dy = dz = 100 give 0 for each angle.
            double armAngle1 = Math.PI / 2 - Math.Atan2(dz, dy) - Math.Acos((pow3 - pow4 + pow1 + pow2) / (2 * LinkLengths[0] * Math.Sqrt(pow1 + pow2)));

            double armAngle2 = Math.PI / 2 + armAngle1 - Math.Acos((pow3 + pow4 - pow1 - pow2) / (2 * LinkLengths[0] * LinkLengths[1]));

            // This CheckAngle has no NaN test, and NaN comparisons are false. So this line is what
            // turns an Acos argument outside [-1, 1] into out_range.
            if (double.IsNaN(armAngle1) || double.IsNaN(armAngle2))
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);//后面判断无角度结果值时直接返回

            double angleDeg_ax2 = armAngle1 * 180 / Math.PI;
            double angleDeg_ax3 = armAngle2 * 180 / Math.PI;
            // Axis 4 is rz itself, with nothing to solve.
            float angleDeg_ax4 = rz;

            if (!CheckAngle(angleDeg_ax2))
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax2);//后面判断无角度结果值时直接返回
            if (!CheckAngle(angleDeg_ax3))
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax3);//后面判断无角度结果值时直接返回
            if (!CheckAngle(angleDeg_ax4))
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax4);//后面判断无角度结果值时直接返回

            //处于图中黄色三角形内部区域，此时2轴和3轴角度结果为3或6个单位坐标
            if (isInterpolationOperation && angleDeg_ax2 - angleDeg_ax3 >= 75 && angleDeg_ax2 - angleDeg_ax3 <= 105)
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);//后面判断无角度结果值时直接返回

            // Reached only outside the interpolation band 75 ≤ ax2 - ax3 ≤ 105. Slots 4 and 5 are
            // 0.
            return (new float[] { (float)dx, (float)angleDeg_ax2, (float)angleDeg_ax3, angleDeg_ax4, 0, 0 }, RobotError.no_error);
        }
        /// <summary>
        /// Open interval (-170, 170) in degrees; NaN passes this check.
        /// </summary>
        private bool CheckAngle(double angleDeg)
        {
            if (angleDeg <= -170 || angleDeg >= 170)//工作域为正负170度
            {
                return false;
            }
            return true;
        }

        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValues)
        {
            // axisValues[0] is linear and skipped.
            if (!CheckAngle(axisValues[1]))
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax2);//后面判断无角度结果值时直接返回
            if (!CheckAngle(axisValues[2]))
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax3);//后面判断无角度结果值时直接返回
            if (!CheckAngle(axisValues[3]))
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax4);//后面判断无角度结果值时直接返回

            double angleRadian_ax2 = axisValues[1] * Math.PI / 180;
            double angleRadian_ax3 = axisValues[2] * Math.PI / 180;
            double angleRadian_ax4 = axisValues[3] * Math.PI / 180;
            // Converts back to degrees, equal to axisValues[3] up to rounding. It is returned as
            // rz, while rx and ry are 0.
            double angleDeg_ax4 = angleRadian_ax4 * 180 / Math.PI;
            double a = JointOffsets[0] + JointOffsets[1] + JointOffsets[2];
            double d = ArmDirOffset[0] + ArmDirOffset[1] + ArmDirOffset[2];

            // Reverses GetAxisValue term by term. x is the linear axis plus joint offsets plus the
            // rotated tool offset. y is the link reach plus the arm-direction offset. z is
            // BaseHeight minus LinkLengths[2] and ToolOffset[2].
            double dx = axisValues[0] + a + ToolOffset[0] * Math.Cos(angleRadian_ax4) + ToolOffset[1] * Math.Sin(angleRadian_ax4);
            double dy = LinkLengths[0] * Math.Sin(angleRadian_ax2) + LinkLengths[1] * Math.Cos(angleRadian_ax3) + d - ToolOffset[0] * Math.Sin(angleRadian_ax4) + ToolOffset[1] * Math.Cos(angleRadian_ax4);
            double dz = LinkLengths[0] * Math.Cos(angleRadian_ax2) - LinkLengths[1] * Math.Sin(angleRadian_ax3) + BaseHeight - LinkLengths[2] - ToolOffset[2];

            return (((float)dx - UserCoordinateOfs.Item1, (float)dy - UserCoordinateOfs.Item2, (float)dz - UserCoordinateOfs.Item3, 0f, 0f, (float)angleDeg_ax4), RobotError.no_error);
        }

        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            // Screens start joints using ax2 - ax3: above 90 returns init_pos, and 75 to 90
            // returns singularity_region.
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

            // Only rz orients the shift: Tx and Ty move in x–y, and Tz lowers z by distance.
            // Example: at rz = 0, Tx adds distance to x. Because rz is unchanged, the tool
            // correction in GetAxisValue stays the same, so the linear axis grows by exactly
            // distance.
            double angleRadian_Rz = rz / 180f * Math.PI;

            if (toolCoordinate == ToolCoordinate.Tx)
            {
                x += distance * (float)Math.Cos(angleRadian_Rz);
                y -= distance * (float)Math.Sin(angleRadian_Rz);
            }
            else if (toolCoordinate == ToolCoordinate.Ty)
            {
                x += distance * (float)Math.Sin(angleRadian_Rz);
                y += distance * (float)Math.Cos(angleRadian_Rz);
            }
            else if (toolCoordinate == ToolCoordinate.Tz)
            {
                z -= distance;
            }

            (float[] axValue, RobotError robotErroCode) = GetAxisValue(x, y, z, rx, ry, rz, true);
            // Returns the shifted pose with GetAxisValue's joints and error; rx, ry and rz pass
            // through unchanged.
            return ((x, y, z, rx, ry, rz, axValue), robotErroCode);
        }
    }
}
