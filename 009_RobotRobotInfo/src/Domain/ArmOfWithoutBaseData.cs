/*
 * Planar kinematics for an arm with no base rotation, whose three joints all turn in one vertical
 * plane. GetAxisValue solves joint angles from a pose, GetEndPositionValue turns the first three
 * axis values back into a pose, and GetPositionAfterMovingInToolCoordinate chains the two to step
 * along a tool axis. Both directions read the geometry exposed by BaseArmData. The forward
 * solution subtracts UserCoordinateOfs and the inverse adds it back, so poses stay in user
 * coordinates. Failures come back as NaN values paired with a RobotError.
 */
using Robot.RobotInfo.Domain;
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    /// <summary>
    /// 实体关节臂数据类型
    /// </summary>
    public class ArmOfWithoutBaseData : BaseArmData
    {
        public ArmOfWithoutBaseData(int subType, string name, Func<float> GetBaseHeight, Func<float[]> GetLinkLengths, Func<float[]> GetArmDirOffset, Func<float[]> GetJointOffsets, Func<float[]> GetExtendOffsets, Func<float[]> GetToolOffset, Func<float> GetBaseOffset, Func<(float, float, float)> GetUesrCoordinateOfs) : base(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs)
        {
        }

        /// <summary>
        /// Takes y as horizontal reach, z as height and rx as tool pitch in degrees; x matters only
        /// for the origin and keep-out checks. The result is [ax2, ax3, ax4, 0, 0, 0] in degrees.
        /// </summary>
        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            x += UserCoordinateOfs.Item1;
            y += UserCoordinateOfs.Item2;
            z += UserCoordinateOfs.Item3;
            if (x == 0 && y == 0)
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }
            double endJointExtendLength = JointOffsets[0] + JointOffsets[1] + JointOffsets[2] + ToolOffset[0];

            // Keep-out radius is the absolute summed joint and tool offset plus 50. For example,
            // offsets summing to -30 give R = 80, so an interpolated target with x² + y² < 6400 is
            // rejected as singular.
            double R = 0;
            if (endJointExtendLength < 0)
            {
                R = (-1 * endJointExtendLength + 50);
            }
            else
            {
                R = (endJointExtendLength + 50);
            }
            if (x * x + y * y < R * R && isInterpolationOperation)
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
            }
            double angleRx = (rx * Math.PI / 180);

            double angleRz = Math.Atan2(y, x);
            angleRz = angleRz < -(Math.PI / 2) ? angleRz + Math.PI * 2 : angleRz;
            int baseF1JointToArmSpace = 0;

            // Step back from the tool point to the wrist by removing the last link plus tool
            // length along pitch rx, the tool side offset, ArmDirOffset and BaseHeight, which
            // leaves yy and zz relative to the shoulder.
            double yy = y - ((LinkLengths[2] + ToolOffset[2]) * Math.Sin(Math.PI - angleRx) + ToolOffset[1] * Math.Cos(angleRx) + ArmDirOffset[0]);
            double zz = z + (LinkLengths[2] + ToolOffset[2]) * Math.Cos(angleRx) - ToolOffset[1] * Math.Sin(angleRx) - BaseHeight;
            
            double L2 = Math.Pow(baseF1JointToArmSpace, 2);
            double L3 = Math.Pow(yy, 2);
            double L4 = Math.Pow(zz, 2);
            double L1S2 = Math.Pow(LinkLengths[0], 2);
            double L2S2 = Math.Pow(LinkLengths[1], 2);
            // Law of cosines on the two links with d² = yy² + zz². For L1 = L2 = 100 and yy = zz =
            // 100, d ≈ 141.4 and both the atan2 and the acos term are 45°, so ax2 = 0 and ax3 =
            // 180° − 90° = 90°.
            double ax2 = Math.PI / 2 - Math.Atan2(zz, yy) - (Math.Acos((L1S2 - L2S2 + L2 + L3 + L4) / (2 * LinkLengths[0] * Math.Sqrt(L2 + L3 + L4))));
            double ax3 = Math.PI - Math.Acos((L1S2 + L2S2 - L2 - L3 - L4) / (2 * LinkLengths[0] * LinkLengths[1]));
            // The wrist angle makes ax2 + ax3 + ax4 = 180° − rx, the inverse of rotationX in
            // GetEndPositionValue; rx = 90 in the example gives ax4 = 0.
            double ax4 = Math.PI - angleRx - (ax2 + ax3);
            // An acos argument outside [-1, 1], meaning a wrist point beyond reach, yields NaN and
            // is reported as out_range.
            if (double.IsNaN(ax2) || double.IsNaN(ax2) || double.IsNaN(ax3))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }
            // 轴的值
            // 弧度转角度
            ax2 = ax2 * 180 / Math.PI;
            ax3 = ax3 * 180 / Math.PI;
            ax4 = ax4 * 180 / Math.PI;

            if (!CheckAngle(ax2))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax2);
            }
            if (!CheckAngle(ax3))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax3);
            }
            if (!CheckAngle(ax4))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax4);
            }
            // A nearly straight elbow (ax3 ≤ 15°) is refused for interpolated moves.
            if (isInterpolationOperation && ax3 <= 15)
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
            }

            return (new float[] { (float)ax2, (float)ax3, (float)ax4, 0, 0, 0 }, RobotError.no_error);
        }

        /// <summary>
        /// The soft limit is the open interval (-170, 170) degrees, so exactly ±170 fails.
        /// </summary>
        private bool CheckAngle(double angleDeg)
        {
            if (angleDeg <= -170 || angleDeg >= 170)
            {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Sums the joint angles in the plane: reach comes from sines, height from cosines plus
        /// BaseHeight, and rx is 180° minus their sum. Output order is (0, reach, height) before
        /// user offsets. With axes (0, 90, 0), L1 = L2 = 100 and zero third link, tool and offsets,
        /// this gives reach 100, height 100 + BaseHeight and rx 90, which is the pose of the
        /// GetAxisValue example.
        /// </summary>
        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValues)
        {
            if (!CheckAngle(axisValues[0]))
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax1);
            }
            if (!CheckAngle(axisValues[1]))
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax2);
            }
            if (!CheckAngle(axisValues[2]))
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax3);
            }
            double rjt0 = (axisValues[0] * Math.PI / 180);
            double rjt1 = (axisValues[1] * Math.PI / 180);
            double rjt2 = (axisValues[2] * Math.PI / 180);

            float L1 = LinkLengths[0];
            float L2 = LinkLengths[1];
            float L3 = LinkLengths[2] + ToolOffset[2];
            float endJointOfs = JointOffsets[0] + JointOffsets[1] + JointOffsets[2] + ToolOffset[0];
            // 增加机械手手爪的偏差与末端的法兰盘相连
            // 增加机械点位上下位置的偏差、左右位置的偏差
            float baseF1JointToArmSpace = ArmDirOffset[0];
            float baseHeight = BaseHeight;

            double rjt234 = rjt0 + rjt1;
            double rSjt234 = rjt234 + rjt2;
            double y_ = (L1 * Math.Sin(rjt0) + L2 * Math.Sin(rjt234) + L3 * Math.Sin(rSjt234) + baseF1JointToArmSpace + ToolOffset[1] * Math.Cos(Math.PI - rjt0 - rjt1 - rjt2));
            float z = 0;
            double x = y_;
            double y = (L1 * Math.Cos(rjt0) + L2 * Math.Cos(rjt234) + L3 * (Math.Cos(rSjt234)) +  ToolOffset[1] * Math.Sin(Math.PI - rjt0 - rjt1 - rjt2)) + baseHeight;
            double rotationX = (Math.PI - rjt0 - rjt1 - rjt2) * 180 / Math.PI;
            return (((float)z - UserCoordinateOfs.Item1, (float)x - UserCoordinateOfs.Item2, (float)y - UserCoordinateOfs.Item3, (float)rotationX, 0, 0), RobotError.no_error);
        }

        /// <summary>
        /// Judges the elbow value axisValues[1]: a negative value is init_pos, and a value under 15
        /// is singularity_region.
        /// </summary>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            if (axisValues[1] < 0)
            {
                return RobotError.init_pos;
            }
            if (axisValues[1] < 15)
            {
                return RobotError.singularity_region;
            }
            return RobotError.no_error;
        }

        /// <summary>
        /// Ty and Tz both lie in the arm plane and are turned by pitch rx; any other ToolCoordinate
        /// leaves the pose unchanged. At rx = 90, Ty adds distance to height and Tz adds it to
        /// reach. The target is solved with the interpolation checks on.
        /// </summary>
        public override ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, ToolCoordinate toolCoordinate)
        {
            var pos = GetEndPositionValue(startAxValue);
            float x = pos.Item1.Item1;
            float y = pos.Item1.Item2;
            float z = pos.Item1.Item3;
            float rx = pos.Item1.Item4;
            float ry = pos.Item1.Item5;
            float rz = pos.Item1.Item6;

            double rxn = pos.Item1.Item4 / 180.0f * Math.PI;
            if (toolCoordinate == ToolCoordinate.Ty)
            {
                y = y + distance * (float)Math.Cos(rxn);
                z = z + distance * (float)Math.Sin(rxn);
            }
            else if (toolCoordinate == ToolCoordinate.Tz)
            {
                y = y + distance * (float)Math.Sin(rxn);
                z = z - distance * (float)Math.Cos(rxn);
            }
            var axisValue = GetAxisValue(x, y, z, rx, ry, rz, true);
            return ((x, y, z, rx, ry, rz, axisValue.Item1), axisValue.Item2);
        }
    }
}
