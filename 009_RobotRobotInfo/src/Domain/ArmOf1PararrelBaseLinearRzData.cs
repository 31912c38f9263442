/*
 * Uses the same kinematics as ArmOf1PararrelBaseLinearData: a linear x axis, a planar two-link
 * chain in y–z, wrist pitch and rz. GetAxisValue maps a pose to joints and GetEndPositionValue
 * maps joints back to a pose. Both use the BaseArmData geometry and apply the user coordinate
 * offset in opposite directions. GetPositionAfterMovingInToolCoordinate runs forward kinematics,
 * shifts the pose along a tool axis, then runs inverse kinematics. CheckAngle enforces the ±170°
 * limit shared by both directions.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{

    /// <summary>
    /// Joint arrays hold a linear position at index 0, degrees at indices 1 to 4, and 0 at index 5
    /// in inverse results.
    /// </summary>
    public class ArmOf1PararrelBaseLinearRzData : BaseArmData
    {
        /// <summary>
        /// Forwards all geometry getters to BaseArmData and keeps no state of its own.
        /// </summary>
        public ArmOf1PararrelBaseLinearRzData(int subType, string name, Func<float> GetBaseHeight, Func<float[]> GetLinkLengths,
            Func<float[]> GetArmDirOffset, Func<float[]> GetJointOffsets, Func<float[]> GetExtendOffsets, Func<float[]> GetToolOffset,
            Func<float> GetBaseOffset, Func<(float, float, float)> GetUesrCoordinateOfs)
            : base(subType, name,
                GetBaseHeight, GetLinkLengths,
                GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset,
                GetBaseOffset, GetUesrCoordinateOfs)
        {

        }

        /// <summary>
        /// Inverse kinematics: remove the tool and last link to reach the wrist point, solve the
        /// two-link triangle for joints 1 and 2, then set joint 3 from rx. It returns six joint
        /// values with no_error, or NaN values with the first error found.
        /// </summary>
        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            // This offset is added here and subtracted at the end of GetEndPositionValue, so both
            // methods work in the same user frame.
            x += UserCoordinateOfs.Item1;
            y += UserCoordinateOfs.Item2;
            z += UserCoordinateOfs.Item3;

            // If x and y are both 0 after the offset, the target is rejected as out_range before
            // any angle is computed.
            if (x == 0 && y == 0) return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);

            double rx_rad = (rx * Math.PI) / 180;
            double sinRx = Math.Sin(rx_rad);
            double cosRx = Math.Cos(rx_rad);

            double rz_rad = (rz * Math.PI) / 180;
            double sinRz = Math.Sin(rz_rad);
            double cosRz = Math.Cos(rz_rad);

            // The linear axis zero is the sum of three joint offsets, and the last link includes
            // the tool's z offset.
            float ax0_position_to_zero = JointOffsets[0] + JointOffsets[1] + JointOffsets[2];
            float ax1_position_to_zero = ArmDirOffset[0];
            float ax2_position_to_zero = ExtendOffsets[0];
            float mechanism_length_02 = LinkLengths[0];
            float mechanism_length_03 = LinkLengths[1];
            float mechanism_length_04 = LinkLengths[2] + ToolOffset[2];

            // ax0 is the linear travel, and ax1/ax2 are the wrist point's y and z once the last
            // link, extend offset and tool offset are removed using rx and rz.
            double ax0 = x - ax0_position_to_zero - (ToolOffset[0] * cosRz + ToolOffset[1] * sinRz);
            double ax1 = y - mechanism_length_04 * sinRx - ax2_position_to_zero * cosRx
                - (ToolOffset[1] * cosRx * cosRz - ToolOffset[0] * cosRx * sinRz);
            double ax2 = z + mechanism_length_04 * cosRx - ax2_position_to_zero * sinRx
                - (ToolOffset[1] * sinRx * cosRz - ToolOffset[0] * sinRx * sinRz);

            float l_1 = ax1_position_to_zero;
            float l_2 = BaseHeight;

            // This is the shoulder-to-wrist vector, with the shoulder at (ArmDirOffset[0],
            // BaseHeight).
            double l_a = ax1 - l_1;
            double l_b = ax2 - l_2;
            double l_a_power = Math.Pow(l_a, 2);
            double l_b_power = Math.Pow(l_b, 2);
            double l_1_power = Math.Pow(LinkLengths[0], 2);
            double l_2_power = Math.Pow(LinkLengths[1], 2);

            // Law of cosines. For links of 100 and a wrist at (100, 100), both Atan2 and Acos give
            // 45°, so theta2 = 0. If the wrist is out of reach, for example d = 250, the Acos
            // argument is 1.25, the result is NaN, and ax_out_of_range_ax2 follows.
            double theta2 = (Math.PI / 2) - Math.Atan2(l_b, l_a) - Math.Acos((l_1_power - l_2_power + l_a_power + l_b_power) / (2 * mechanism_length_02 * Math.Sqrt(l_a_power + l_b_power)));
            // Elbow term: for the same example the argument is 0, Acos gives 90°, and theta3 = 0.
            double theta3 = (Math.PI / 2) + theta2 - Math.Acos((l_1_power + l_2_power - l_a_power - l_b_power) / (2 * mechanism_length_02 * mechanism_length_03));
            // Chosen so that 90° − (joint 2 + joint 3) = rx, which is the relation
            // GetEndPositionValue inverts.
            double theta4 = (Math.PI / 2) - (rx_rad + theta3);

            double ax1_degree = theta2 * 180 / Math.PI;
            double ax2_degree = theta3 * 180 / Math.PI;
            double ax3_degree = theta4 * 180 / Math.PI;
            // rz becomes the last rotary joint unchanged.
            float ax4_degree = rz;

            // The first failing joint ends the method. Error names run one above the joint index.
            if (!CheckAngle(ax1_degree)) return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax2);
            if (!CheckAngle(ax2_degree)) return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax3);
            if (!CheckAngle(ax3_degree)) return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax4);
            if (!CheckAngle(ax4_degree)) return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax5);

            // Interpolated moves are refused while joint 1 minus joint 2 lies within 75–105°. For
            // example, 100 − 10 = 90 is refused.
            if (isInterpolationOperation && ax1_degree - ax2_degree >= 75 && ax1_degree - ax2_degree <= 105)
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);

            // Index 0 stays a length and index 5 is always 0.
            return (new float[] { (float)ax0, (float)ax1_degree, (float)ax2_degree, (float)ax3_degree, ax4_degree, 0 }, RobotError.no_error);
        }

        /// <summary>
        /// The range is open: ±170° and NaN fail, while 169.9° passes.
        /// </summary>
        private bool CheckAngle(double angleDeg)
        {
            if (double.IsNaN(angleDeg) || angleDeg <= -170 || angleDeg >= 170)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Forward kinematics on at least five joint values. Joints 1 to 4 are limit-checked; the
        /// linear axis is not.
        /// </summary>
        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValues)
        {
            // 에러 검증 로직
            if (!CheckAngle(axisValues[1])) return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax2);
            if (!CheckAngle(axisValues[2])) return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax3);
            if (!CheckAngle(axisValues[3])) return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax4);
            if (!CheckAngle(axisValues[4])) return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax5);

            double ax1_degree_rad = (axisValues[1] * Math.PI) / 180;
            double ax2_degree_rad = (axisValues[2] * Math.PI) / 180;
            double ax3_degree_rad = (axisValues[3] * Math.PI) / 180;
            double ax4_degree_rad = (axisValues[4] * Math.PI) / 180;

            // These are the same derived lengths as in GetAxisValue.
            float ax0_position_to_zero = JointOffsets[0] + JointOffsets[1] + JointOffsets[2];
            float ax1_position_to_zero = ArmDirOffset[0];
            float ax2_position_to_zero = ExtendOffsets[0];
            float mechanism_length_02 = LinkLengths[0];
            float mechanism_length_03 = LinkLengths[1];
            float mechanism_length_04 = LinkLengths[2] + ToolOffset[2];

            double cos1 = Math.Cos(ax1_degree_rad);
            double sin1 = Math.Sin(ax1_degree_rad);

            double cos2 = Math.Cos(ax2_degree_rad);
            double sin2 = Math.Sin(ax2_degree_rad);

            double cos23 = Math.Cos(ax2_degree_rad + ax3_degree_rad);
            double sin23 = Math.Sin(ax2_degree_rad + ax3_degree_rad);

            // rx = 90° − (joint 2 + joint 3), ry is fixed at 0, and rz equals joint 4.
            double theta4_rad = ((Math.PI / 2) - ax2_degree_rad - ax3_degree_rad);
            double rx = theta4_rad * 180 / Math.PI;

            float ry = 0;
            float rz = axisValues[4];

            double theta4_sin = Math.Sin(theta4_rad);
            double theta4_cos = Math.Cos(theta4_rad);

            double theta_rz_rad = (rz * Math.PI / 180);
            double theta_rz_rad_sin = Math.Sin(theta_rz_rad);
            double theta_rz_rad_cos = Math.Cos(theta_rz_rad);

            // x is the linear value plus its zero offset plus the tool offset rotated by rz.
            double x = axisValues[0] + ax0_position_to_zero + (ToolOffset[1] * theta_rz_rad_sin + ToolOffset[0] * theta_rz_rad_cos);
            // Planar chain: with links of 100 and joints 1 and 2 at 0, y and z each come to 100
            // from the shoulder, matching the inverse example.
            double y = ax1_position_to_zero + mechanism_length_02 * sin1 + mechanism_length_03 * cos2
                + mechanism_length_04 * cos23 + ax2_position_to_zero * sin23
                + (ToolOffset[1] * theta4_cos * theta_rz_rad_cos - ToolOffset[0] * theta4_cos * theta_rz_rad_sin);
            double z = BaseHeight + mechanism_length_02 * cos1 - mechanism_length_03 * sin2
                - mechanism_length_04 * sin23 + ax2_position_to_zero * cos23
                + (ToolOffset[1] * theta4_sin * theta_rz_rad_cos - ToolOffset[0] * theta4_sin * theta_rz_rad_sin);

            // This undoes the user offset added in GetAxisValue.
            x -= UserCoordinateOfs.Item1;
            y -= UserCoordinateOfs.Item2;
            z -= UserCoordinateOfs.Item3;

            return ((
                    (float)x, (float)y, (float)z, (float)rx, ry, rz
                    ),
                RobotError.no_error);
        }


        /// <summary>
        /// Compares joint 1 minus joint 2: above 90 returns init_pos, 75 to 90 returns
        /// singularity_region, and below 75 returns no_error. For example, 80 gives
        /// singularity_region.
        /// </summary>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            var subtractResult = axisValues[1] - axisValues[2];
            if (subtractResult > 90) return RobotError.init_pos;
            if (subtractResult >= 75) return RobotError.singularity_region;

            return RobotError.no_error;
        }

        /// <summary>
        /// Moves the tool a distance along one tool axis by combining forward kinematics, a shift
        /// and inverse kinematics. A ToolCoordinate other than Tx, Ty or Tz leaves the pose
        /// unchanged.
        /// </summary>
        public override ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, Robot.RobotInfo.Interface.ToolCoordinate toolCoordinate)
        {
            // The start pose comes from forward kinematics on the starting joints.
            var deskPosition = GetEndPositionValue(startAxValue);

            float x = deskPosition.Item1.Item1;
            float y = deskPosition.Item1.Item2;
            float z = deskPosition.Item1.Item3;
            float rx = deskPosition.Item1.Item4;
            float ry = deskPosition.Item1.Item5;
            float rz = deskPosition.Item1.Item6;
            // The tilt used by the shifts is taken from the pose's rx (Item4) and converted to
            // radians, alongside rz.
            double ry_rad = deskPosition.Item1.Item4 / 180.0f * Math.PI;
            double rz_rad = deskPosition.Item1.Item6 / 180.0f * Math.PI;
            // The rail is linear and the base does not rotate, so the Tz jog has no heading angle.
            double ax0値_rad = 0;

            // Example: with rz = 0, a Tx jog changes only x, by the full distance.
            if (toolCoordinate == ToolCoordinate.Tx)
            {
                x += distance * (float)Math.Cos(rz_rad);
                y -= distance * (float)Math.Sin(rz_rad) * (float)Math.Cos(ry_rad);
                z -= distance * (float)Math.Sin(rz_rad) * (float)Math.Sin(ry_rad);
            }
            else if (toolCoordinate == ToolCoordinate.Ty)
            {
                x += distance * (float)Math.Sin(rz_rad);
                y += distance * (float)Math.Cos(rz_rad) * (float)Math.Cos(ry_rad);
                z += distance * (float)Math.Cos(rz_rad) * (float)Math.Sin(ry_rad);
            }
            else if (toolCoordinate == ToolCoordinate.Tz)
            {
                // With ax0値_rad at 0, x is unchanged. At tilt 0, only z moves, decreasing by the
                // distance.
                x += distance * (float)Math.Sin(ax0値_rad) * (float)Math.Sin(ry_rad);
                y += distance * (float)Math.Cos(ax0値_rad) * (float)Math.Sin(ry_rad);
                z -= distance * (float)Math.Cos(ry_rad);
            }

            // Solved as an interpolated move, so the singularity band is enforced on the target.
            var axisValues = GetAxisValue(x, y, z, rx, ry, rz, true);

            // The shifted pose is returned even when the inverse solution reports an error.
            return ((x, y, z, rx, ry, rz, axisValues.Item1), axisValues.Item2);
        }
    }
}
