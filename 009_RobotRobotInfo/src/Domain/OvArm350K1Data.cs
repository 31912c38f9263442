/*
 * Kinematics for a five-axis arm: axis 1 turns the arm plane about the vertical, axes 2 to 4 bend
 * within that plane, and axis 5 rolls the tool. GetAxisValue solves axis values from a pose,
 * GetEndPositionValue computes the pose from axis values, and
 * GetPositionAfterMovingInToolCoordinate chains the two to step along a tool axis. Both directions
 * validate with CheckAngle's soft limit before the stopper ranges of CheckAngle_OVR350K1, and both
 * read the geometry of BaseArmData. Poses are in user coordinates, and failures return NaN values
 * with a RobotError.
 */
using Robot.RobotInfo.Domain;
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    public class OvArm350K1Data : BaseArmData
    {
        public OvArm350K1Data(int subType, string name, Func<float> GetBaseHeight, Func<float[]> GetLinkLengths, Func<float[]> GetArmDirOffset,Func<float[]> GetJointOffsets, Func<float[]> GetExtendOffsets, Func<float[]> GetToolOffset, Func<float> GetBaseOffset, Func<(float, float, float)> GetUesrCoordinateOfs) : base(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs)
        {
        }

        /// <summary>
        /// rx is tool pitch and rz tool heading, both in degrees. The result is [ax1, ax2, ax3,
        /// ax4, ax5, 0] in degrees, and isInterpolationOperation adds the keep-out and elbow
        /// singularity checks.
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
            double angleRx = (rx * Math.PI / 180);
            double angleRz = (rz * Math.PI / 180);
            float endJointExtendLength = JointOffsets[0] + JointOffsets[1] + JointOffsets[2];// 延长线总长
            float baseF1JointToArmSpace = ArmDirOffset[0];// 大臂与c接口之间的距离
            float BaseHeight = this.BaseHeight;// 机座的高度
            double R = 0;// 第一轴的外圆
            if (endJointExtendLength < 0)
            {
                R = (-1 * endJointExtendLength + 50);
            }
            else
            {
                R = (endJointExtendLength + 50);
            }
            // The keep-out circle has radius equal to the absolute lateral offset plus 50; for
            // example, an offset of 40 gives R = 90.
            if (x * x + y * y < R * R && isInterpolationOperation)
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
            }

            double sinRx = Math.Sin(angleRx);
            double cosRx = Math.Cos(angleRx);

            float x2 = x;
            float y2 = y;
            float z2 = z - BaseHeight;
            float L1 = LinkLengths[0];
            float L2 = LinkLengths[1];
            float L3 = LinkLengths[2] + ToolOffset[2];
            float L1P2 = L1 * L1;
            float L2P2 = L2 * L2;

            // 计算位置值
            double thetaRZ = Math.Atan2(y2, x2);
            // atan2 gives (-π, π]; shifting values below -π/2 by 2π yields [-π/2, 3π/2), so
            // headings near -X stay continuous.
            if (thetaRZ < -Math.PI / 2) thetaRZ += Math.PI * 2;
            // The squared horizontal distance left after the lateral offset endJointExtendLength;
            // the target must lie strictly outside the circle of that radius.
            float L = x2 * x2 + y2 * y2 - endJointExtendLength * endJointExtendLength;
            if (L <= 0)
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }
            // The base angle is measured from +Y and corrected for the lateral offset. With zero
            // offset, a target on +Y gives 0 and one on +X gives 90°, matching the rotation in
            // GetEndPositionValue, where ax1 = 90 maps reach onto +X.
            double thetaZ = Math.PI / 2 - thetaRZ - Math.Atan2(endJointExtendLength, Math.Sqrt(L));
            
            double cosZ = Math.Cos(thetaZ);
            double sinZ = Math.Sin(thetaZ);

            // P is the horizontal reach of the last link plus tool at pitch rx, plus ArmDirOffset.
            // Removing it along the arm direction and the lateral offset across it, and adding
            // back the last link's vertical part, gives the wrist point x22, y22, z22 relative to
            // the shoulder.
            double P = L3 * sinRx + baseF1JointToArmSpace;
            double x22 = x2 - endJointExtendLength * cosZ - P * sinZ;
            double x222 = x22 * x22;
            double y22 = y2 + endJointExtendLength * sinZ - P * cosZ;
            double y222 = y22 * y22;
            double z22 = z2 + L3 * cosRx;
            double z222 = z22 * z22;
            double sqSum = x222 + y222 + z222;
            // A wrist point exactly at the shoulder would divide by zero in thetaG.
            if (0 == sqSum)
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }
            // These are the cosines of the shoulder and elbow angles from the law of cosines. A
            // value outside [-1, 1] means L1 and L2 cannot reach the wrist point.
            double thetaG = (L1P2 - L2P2 + sqSum) / (2 * L1 * Math.Sqrt(sqSum));
            double thetaF = (L1P2 + L2P2 - sqSum) / (2 * L1 * L2);
            if (thetaG < -1d || 1d < thetaG || thetaF < -1d || 1d < thetaF)
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }
            // x22·sinZ + y22·cosZ is the wrist point's reach along the rotated arm plane, so this
            // is its elevation angle seen from the shoulder.
            double thetaREpslion = Math.Atan2(z22, x22 * sinZ + y22 * cosZ);
            double thetaG2 = Math.Acos(thetaG);
            double thetaRE = Math.PI / 2 - thetaREpslion - thetaG2;
            double thetaF2 = Math.Acos(thetaF);
            double thetaJ = Math.PI - thetaF2;
            // The wrist pitch makes ax2 + ax3 + ax4 = 180° − rx, and the roll ax5 = rz − ax1, so
            // GetEndPositionValue's angleRx and angleRz = ax1 + ax5 reproduce rx and rz.
            double thetaRY = Math.PI - angleRx - (thetaRE + thetaJ);
            double thetaRX2 = angleRz - thetaZ;
            // 轴的值
            if (double.IsNaN(thetaZ) || double.IsNaN(thetaRE) || double.IsNaN(thetaJ) || double.IsNaN(thetaRY) || double.IsNaN(thetaRX2))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }
            double ax1 = thetaZ * 180 / Math.PI;
            double ax2 = thetaRE * 180 / Math.PI;
            double ax3 = thetaJ * 180 / Math.PI;
            double ax4 = thetaRY * 180 / Math.PI;
            double ax5 = thetaRX2 * 180 / Math.PI;


            // Every axis first faces the open ±170 limit and then the stopper ranges. For example,
            // ax2 = 120 passes the first test and fails with ax_mech_stopper_ax2, while ax2 = 175
            // fails earlier with ax_out_of_range_ax2.
            if (!CheckAngle(ax1))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax1);
            }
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
            if (!CheckAngle(ax5))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax5);
            }
            double[] ags = { ax1, ax2, ax3, ax4, ax5 };
            var res = CheckAngle_OVR350K1(ags);
            if (res != RobotError.no_error)
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, res);
            }

            // A nearly straight elbow (ax3 ≤ 15°) is refused for interpolated moves.
            if (isInterpolationOperation && ax3 <= 15)
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
            }

            return (new float[] { (float)ax1, (float)ax2, (float)ax3, (float)ax4, (float)ax5, 0 }, RobotError.no_error);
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
        /// The ranges are inclusive at both ends, and the array needs at least five entries. The
        /// first axis out of range decides the error code.
        /// </summary>
        private RobotError CheckAngle_OVR350K1(double[] angleDegs)
        {
            if (angleDegs[0] < -170 || angleDegs[0] > 170)
            {
                return RobotError.ax_mech_stopper_ax1;
            }
            if (angleDegs[1] < -55 || angleDegs[1] > 105)
            {
                return RobotError.ax_mech_stopper_ax2;
            }
            if (angleDegs[2] < -115 || angleDegs[2] > 145)
            {
                return RobotError.ax_mech_stopper_ax3;
            }
            if (angleDegs[3] < -90 || angleDegs[3] > 125)
            {
                return RobotError.ax_mech_stopper_ax4;
            }
            if (angleDegs[4] < -170 || angleDegs[4] > 170)
            {
                return RobotError.ax_mech_stopper_ax5;
            }
            return RobotError.no_error;
        }

        /// <summary>
        /// Validates like GetAxisValue, then computes x_ as reach in the arm plane including
        /// ArmDirOffset and y_ as height above the shoulder. Rotating by ax1 with the lateral
        /// offset endJointOfs gives world x and y. Example: all axes at 0 give x = endJointOfs, y =
        /// ArmDirOffset[0], z = L1 + L2 + L3 + BaseHeight, rx = 180 and rz = 0, before user
        /// offsets.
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
            if (!CheckAngle(axisValues[3]))
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax4);
            }
            if (!CheckAngle(axisValues[4]))
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax5);
            }
            double[] ags = { axisValues[0], axisValues[1], axisValues[2], axisValues[3], axisValues[4] };
            var res = CheckAngle_OVR350K1(ags);
            if (res != RobotError.no_error)
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), res);
            }
            double rjt0 = (axisValues[0] * Math.PI / 180);
            double rjt1 = (axisValues[1] * Math.PI / 180);
            double rjt2 = (axisValues[2] * Math.PI / 180);
            double rjt3 = (axisValues[3] * Math.PI / 180);
            double rjt4 = (axisValues[4] * Math.PI / 180);

            float L1 = LinkLengths[0];
            float L2 = LinkLengths[1];
            float L3 = LinkLengths[2] + ToolOffset[2];
            float endJointOfs = JointOffsets[0] + JointOffsets[1] + JointOffsets[2];// 延长线总长
            float baseF1JointToArmSpace = ArmDirOffset[0];// 大臂与c接口之间的距离
            float baseHeight = BaseHeight;// 机座的高度

            double cosRJT0 = Math.Cos(rjt0);
            double sinRJT0 = Math.Sin(rjt0);
            double sin2 = Math.Sin(rjt1 + rjt2);
            double cos2 = Math.Cos(rjt1 + rjt2);
            double sin3 = Math.Sin(rjt1 + rjt2 + rjt3);
            double cos3 = Math.Cos(rjt1 + rjt2 + rjt3);
            double x_ = baseF1JointToArmSpace + (L1 * Math.Sin(rjt1) + L2 * sin2 + L3 * sin3);
            double y_ = (L1 * Math.Cos(rjt1) + L2 * cos2 + L3 * cos3);
            double x = endJointOfs * cosRJT0 + sinRJT0 * x_;
            double y = -1 * endJointOfs * sinRJT0 + cosRJT0 * x_;
            double z = y_ + baseHeight;

            double angleRx = (Math.PI - (double)rjt1 - (double)rjt2 - (double)rjt3) * 180 / Math.PI;
            // 计算姿态
            float angleRy = 0;
            float angleRz = axisValues[0] + axisValues[4];
            return (((float)x - UserCoordinateOfs.Item1, (float)y - UserCoordinateOfs.Item2, (float)z - UserCoordinateOfs.Item3, (float)angleRx, angleRy, angleRz), RobotError.no_error);
        }

        /// <summary>
        /// Judges the elbow value axisValues[2]: a negative value is init_pos, and a value under 15
        /// is singularity_region.
        /// </summary>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            if (axisValues[2] < 0)
            {
                return RobotError.init_pos;
            }
            if (axisValues[2] < 15)
            {
                return RobotError.singularity_region;
            }
            return RobotError.no_error;
        }

        /// <summary>
        /// Steps distance along a tool axis from the pose of startAxValue. Tx and Ty are turned by
        /// the sixth pose component rz (held in ryn) and, in y and z, by pitch rx; Tz uses base
        /// angle startAxValue[0] and rx. Any other ToolCoordinate leaves the pose unchanged. At the
        /// all-zero pose (rx = 180), Tz raises z by distance and leaves x and y unchanged. The
        /// target is solved with the interpolation checks on.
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
            double ryn = pos.Item1.Item6 / 180.0f * Math.PI;
            double rzn = startAxValue[0] / 180.0f * Math.PI;
            if (toolCoordinate == ToolCoordinate.Tx)
            {
                x = x + distance * (float)Math.Cos(ryn);
                y = y - distance * (float)Math.Sin(ryn) * (float)Math.Cos(rxn);
                z = z - distance * (float)Math.Sin(ryn) * (float)Math.Sin(rxn);
            }
            else if (toolCoordinate == ToolCoordinate.Ty)
            {
                x = x + distance * (float)Math.Sin(ryn);
                y = y + distance * (float)Math.Cos(ryn) * (float)Math.Cos(rxn);
                z = z + distance * (float)Math.Cos(ryn) * (float)Math.Sin(rxn);
            }
            else if (toolCoordinate == ToolCoordinate.Tz)
            {
                x = x + distance * (float)Math.Sin(rzn) * (float)Math.Sin(rxn);
                y = y + distance * (float)Math.Cos(rzn) * (float)Math.Sin(rxn);
                z = z - distance * (float)Math.Cos(rxn);
            }
            var sol = GetAxisValue(x, y, z, rx, ry, rz, true);
            return ((x, y, z, rx,ry,rz, sol.Item1), sol.Item2);
        }
    }
}
