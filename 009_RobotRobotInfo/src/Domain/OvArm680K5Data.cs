using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    /// <summary>
    /// OVArm680K5: four-axis parallel-link arm. J1 turns the base, J2 tilts the first link from
    /// vertical, J3 is the second link's own angle below horizontal (the parallel link keeps it
    /// apart from J2), and the wrist stays level and turns with J4, so the tool always points down.
    /// From the end of the second link the wrist sits ExtendOffsets[0] forward and
    /// LinkLengths[2] + ToolOffset[2] down; ToolOffset[0] and [1] turn with the tool yaw.
    /// </summary>
    public class OvArm680K5Data : BaseArmData
    {
        public OvArm680K5Data(int subType, string name, Func<float> GetBaseHeight, Func<float[]> GetLinkLengths, Func<float[]> GetArmDirOffset, Func<float[]> GetJointOffsets, Func<float[]> GetExtendOffsets, Func<float[]> GetToolOffset, Func<float> GetBaseOffset, Func<(float, float, float)> GetUesrCoordinateOfs) : base(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs)
        {
        }

        /// <summary>
        /// Returns four joint angles and two zeros; rx and ry are not used.
        /// </summary>
        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            float[] nan = { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN };
            double angleRz = rz * Math.PI / 180;
            // From the tool tip back to the flange, then into base coordinates.
            x += UserCoordinateOfs.x - (float)(ToolOffset[0] * Math.Cos(angleRz) + ToolOffset[1] * Math.Sin(angleRz));
            y += UserCoordinateOfs.y + (float)(ToolOffset[0] * Math.Sin(angleRz) - ToolOffset[1] * Math.Cos(angleRz));
            z += UserCoordinateOfs.z;
            if (x == 0 && y == 0)
            {
                return (nan, RobotError.out_range);
            }
            float endJointExtendLength = JointOffsets[0] + JointOffsets[1] + JointOffsets[2];
            double R = Math.Abs(endJointExtendLength) + 50;
            if (x * x + y * y < R * R && isInterpolationOperation)
            {
                return (nan, RobotError.singularity_region);
            }
            float L1 = LinkLengths[0];
            float L2 = LinkLengths[1];
            float L = x * x + y * y - endJointExtendLength * endJointExtendLength;
            if (L <= 0)
            {
                return (nan, RobotError.out_range);
            }
            double thetaRZ = Math.Atan2(y, x);
            if (thetaRZ < -Math.PI / 2) thetaRZ += Math.PI * 2;
            double thetaZ = Math.PI / 2 - thetaRZ - Math.Atan2(endJointExtendLength, Math.Sqrt(L));
            double cosZ = Math.Cos(thetaZ);
            double sinZ = Math.Sin(thetaZ);

            // Wrist point: the end of the second link, in the arm plane.
            double P = ArmDirOffset[0] + ExtendOffsets[0];
            double x22 = x - endJointExtendLength * cosZ - P * sinZ;
            double y22 = y + endJointExtendLength * sinZ - P * cosZ;
            double reach = x22 * sinZ + y22 * cosZ;
            double height = z - BaseHeight + LinkLengths[2] + ToolOffset[2];
            double sqSum = reach * reach + height * height;
            if (0 == sqSum)
            {
                return (nan, RobotError.out_range);
            }
            double thetaG = (L1 * L1 - L2 * L2 + sqSum) / (2 * L1 * Math.Sqrt(sqSum));
            double thetaF = (L1 * L1 + L2 * L2 - sqSum) / (2 * L1 * L2);
            if (thetaG < -1d || 1d < thetaG || thetaF < -1d || 1d < thetaF)
            {
                return (nan, RobotError.out_range);
            }
            double thetaRE = Math.PI / 2 - Math.Atan2(height, reach) - Math.Acos(thetaG);
            double thetaJ = Math.PI - Math.Acos(thetaF);
            double ax1 = thetaZ * 180 / Math.PI;
            double ax2 = thetaRE * 180 / Math.PI;
            // The second link points thetaRE + thetaJ from vertical, that is J3 below horizontal.
            double ax3 = (thetaRE + thetaJ - Math.PI / 2) * 180 / Math.PI;
            double ax4 = rz - ax1;
            double[] ags = { ax1, ax2, ax3, ax4 };
            for (int i = 0; i < ags.Length; i++)
            {
                if (!CheckAngle(ags[i]))
                {
                    return (nan, RobotError.ax_out_of_range_ax1 + i);
                }
            }
            // An elbow of 15° or less is nearly straight, so interpolated moves are refused there.
            if (isInterpolationOperation && thetaJ * 180 / Math.PI <= 15)
            {
                return (nan, RobotError.singularity_region);
            }
            return (new float[] { (float)ax1, (float)ax2, (float)ax3, (float)ax4, 0, 0 }, RobotError.no_error);
        }

        private bool CheckAngle(double angleDeg)
        {
            if (angleDeg <= -170 || angleDeg >= 170)
            {
                return false;
            }
            return true;
        }

        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValues)
        {
            for (int i = 0; i < 4; i++)
            {
                if (!CheckAngle(axisValues[i]))
                {
                    return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax1 + i);
                }
            }
            double rjt0 = axisValues[0] * Math.PI / 180;
            double rjt1 = axisValues[1] * Math.PI / 180;
            double rjt2 = axisValues[2] * Math.PI / 180;
            float endJointOfs = JointOffsets[0] + JointOffsets[1] + JointOffsets[2];

            double x_ = ArmDirOffset[0] + LinkLengths[0] * Math.Sin(rjt1) + LinkLengths[1] * Math.Cos(rjt2) + ExtendOffsets[0];
            double y_ = LinkLengths[0] * Math.Cos(rjt1) - LinkLengths[1] * Math.Sin(rjt2) - LinkLengths[2] - ToolOffset[2];
            float angleRz = axisValues[0] + axisValues[3];
            double rz = angleRz * Math.PI / 180;
            double x = endJointOfs * Math.Cos(rjt0) + Math.Sin(rjt0) * x_ + ToolOffset[0] * Math.Cos(rz) + ToolOffset[1] * Math.Sin(rz);
            double y = -endJointOfs * Math.Sin(rjt0) + Math.Cos(rjt0) * x_ - ToolOffset[0] * Math.Sin(rz) + ToolOffset[1] * Math.Cos(rz);
            double z = y_ + BaseHeight;
            return (((float)x - UserCoordinateOfs.x, (float)y - UserCoordinateOfs.y, (float)z - UserCoordinateOfs.z, 0, 0, angleRz), RobotError.no_error);
        }

        /// <summary>
        /// The elbow between the two links is 90° + J3 - J2; below 0 it is init_pos, below 15° it
        /// is singular.
        /// </summary>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            float elbow = 90 + axisValues[2] - axisValues[1];
            if (elbow < 0)
            {
                return RobotError.init_pos;
            }
            if (elbow < 15)
            {
                return RobotError.singularity_region;
            }
            return RobotError.no_error;
        }

        /// <summary>
        /// The tool points down, so Tx and Ty move in the horizontal plane turned by rz and Tz
        /// moves down.
        /// </summary>
        public override ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, ToolCoordinate toolCoordinate)
        {
            var ((x, y, z, rx, ry, rz), _) = GetEndPositionValue(startAxValue);
            double radrz = rz / 180.0f * Math.PI;
            if (toolCoordinate == ToolCoordinate.Tx)
            {
                x += distance * (float)Math.Cos(radrz);
                y -= distance * (float)Math.Sin(radrz);
            }
            else if (toolCoordinate == ToolCoordinate.Ty)
            {
                x += distance * (float)Math.Sin(radrz);
                y += distance * (float)Math.Cos(radrz);
            }
            else if (toolCoordinate == ToolCoordinate.Tz)
            {
                z -= distance;
            }
            var sol = GetAxisValue(x, y, z, rx, ry, rz, true);
            return ((x, y, z, rx, ry, rz, sol.Item1), sol.Item2);
        }
    }
}
