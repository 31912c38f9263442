/*
 * Converts between a Cartesian tool pose (x, y, z plus rx, ry, rz in degrees) and joint angles for
 * an arm with a rotating base, two links in a vertical plane, a wrist pitch and a tool roll.
 * GetAxisValue solves the joints: it picks the base angle from the plan position and the sideways
 * offset, then solves the two links with the law of cosines. GetEndPositionValue runs the same
 * geometry forward. Both add or subtract the user coordinate offset, so the pose stays in one
 * frame. GetPositionAfterMovingInToolCoordinate chains the forward solve, a shift along one tool
 * axis and the inverse solve. Singular-region rejections happen only when the interpolation flag
 * is set.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    public class ArmOf1PararrelBaseRotationRzData : BaseArmData
    {
        /// <summary>
        /// The constructor hands every getter to BaseArmData unchanged and adds no state, so link
        /// lengths, offsets and base height are read through the base class properties.
        /// </summary>
        public ArmOf1PararrelBaseRotationRzData(int subType, string name,
            Func<float> GetBaseHeight,
            Func<float[]> GetLinkLengths,
            Func<float[]> GetArmDirOffset,
            Func<float[]> GetJointOffsets,
            Func<float[]> GetExtendOffsets,
            Func<float[]> GetToolOffset,
            Func<float> GetBaseOffset,
            Func<(float, float, float)> GetUesrCoordinateOfs
            ) : base(subType, name, GetBaseHeight,
        GetLinkLengths,
        GetArmDirOffset,
        GetJointOffsets,
        GetExtendOffsets,
        GetToolOffset,
        GetBaseOffset,
        GetUesrCoordinateOfs
        )
        {
            
        }

        /// <summary>
        /// Returns six values on success: base angle, two link angles, wrist pitch, tool roll and a
        /// trailing 0, all in degrees. On failure it returns NaN values with the error. rx and rz
        /// are read in degrees; ry is not used.
        /// </summary>
        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            // The user offset is added here and subtracted again in GetEndPositionValue, so a pose
            // passed through both methods comes back in the same frame.
            x += UserCoordinateOfs.Item1;
            y += UserCoordinateOfs.Item2;
            z += UserCoordinateOfs.Item3;
            // With x and y both zero, the point lies on the base axis and the plan position gives
            // no base direction, so the pose is rejected as out of range.
            if (x == 0 && y == 0)
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }
            
            double theta5_rad = rx * Math.PI / 180;
            var sin1 = Math.Sin(theta5_rad);
            var cos1 = Math.Cos(theta5_rad);

            var theta6_rad = rz * Math.PI / 180;

            // deltaH is the summed sideways offset of the arm plane from the base axis. It feeds
            // both the base-angle solve and the size of the no-go cylinder below.
            float deltaH = this.JointOffsets[0] + this.JointOffsets[1] + this.JointOffsets[2];
            float deltaY1 = this.ArmDirOffset[0];
            float deltaY2 = this.ExtendOffsets[0];
            

            float l1 = this.LinkLengths[0];
            float l2 = this.LinkLengths[1];
            float l3 = this.LinkLengths[2] + this.ToolOffset[2];



            // The radius is |deltaH| + 50. For example, deltaH = -20 gives 70, so during
            // interpolation x = 30, y = 40 (30² + 40² = 2500 < 4900) is refused.
            double offset = 0.0;
            if (deltaH < 0)
            {
                offset = -1 * deltaH + 50;
            }
            else
            {
                offset = deltaH + 50;
            }

            if ((x * x + y * y < offset * offset )&& isInterpolationOperation)
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
            }

            
            // 连杆2方位角
            double beta = Math.Sqrt(x * x + y * y - deltaH * deltaH);
            // beta is the in-plane reach once the sideways offset is removed. Example: x = 300, y
            // = 400, deltaH = 0 gives beta = 500 and alpha = atan2(500, 0) - atan2(400, 300) ≈
            // 1.571 - 0.927 = 0.644 rad, about 36.9°. If x² + y² < deltaH², beta is NaN and the
            // range check rejects it.
            double alpha = Math.Atan2(beta, deltaH) - Math.Atan2(y, x);
            // atan2(beta, deltaH) lies in [0, π] and atan2(y, x) in (-π, π], so alpha can reach
            // 2π. Subtracting 2π brings it back into (-π, π]; for example 5π/4 becomes -3π/4.
            if (alpha > Math.PI) alpha -= 2 * Math.PI;

            // This backs off from the tool point to the wrist. It removes the tool length l3 and
            // the extension deltaY2 along the direction set by rx, within the arm plane.
            double _0_x_Offset = beta - l3 * sin1 - deltaY2 * cos1;
            double _1_y_Offset = z + l3 * cos1 - deltaY2 * sin1;

            // Shifting by the arm-direction offset and the base height makes the wrist point
            // relative to the first link's pivot, which the two-link solve below needs.
            float _x_Offset = deltaY1;
            float _y_Offset = this.BaseHeight;
            double _0_x = _0_x_Offset - _x_Offset;
            double _1_y = _1_y_Offset - _y_Offset;

            double _2_x = Math.Pow(_0_x, 2);
            double _2_y = Math.Pow(_1_y, 2);

            double _3_r1 = Math.Pow(this.LinkLengths[0], 2);
            double _3_r2 = Math.Pow(this.LinkLengths[1], 2);

            // Law of cosines on the triangle pivot–elbow–wrist with sides l1, l2 and the
            // pivot-to-wrist distance. If the wrist is out of reach, the Acos argument leaves [-1,
            // 1], the result is NaN, and CheckAngle rejects it.
            double xLink1 = Math.PI / 2 - Math.Atan2(_1_y, _0_x) - Math.Acos((_3_r1 - _3_r2 + _2_x + _2_y) / (2 * l1 * Math.Sqrt(_2_x + _2_y)));


            // The second link angle builds on xLink1, so it is not measured independently. The
            // Acos gives the elbow's interior angle.
            double xLink2 = Math.PI / 2 + xLink1 - Math.Acos((_3_r1 + _3_r2 - _2_x - _2_y) / (2 * l1 * l2));
            // The wrist pitch is chosen so that the wrist pitch plus the second link angle equals
            // 90° - rx. GetEndPositionValue recovers rx from that sum.
            double xLink3 = Math.PI / 2 - (theta5_rad + xLink2);
            // The tool roll is rz minus the base angle. The forward solve adds output index 0 and
            // index 4 back together, so rz comes out unchanged.
            double xLink4 = theta6_rad - alpha;

            // The output slots are shifted against the local names: index 0 is alpha, index 1 is
            // xLink1, and so on up to index 4, which is xLink4.
            double xLink1_deg = alpha * 180 / Math.PI;
            double xLink2_deg = xLink1 * 180 / Math.PI;
            double xLink3_deg = xLink2 * 180 / Math.PI;
            double xLink4_deg = xLink3 * 180 / Math.PI;
            double xLink5_deg = xLink4 * 180 / Math.PI;

            // 范围检测
            if (!CheckAngle(xLink1_deg))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax1);
            }
            if (!CheckAngle(xLink2_deg))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax2);
            }
            if (!CheckAngle(xLink3_deg))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax3);
            }
            if (!CheckAngle(xLink4_deg))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax4);
            }
            // A NaN angle fails CheckAngle as well.
            if (!CheckAngle(xLink5_deg))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax5);
            }

            // 奇异点检测
            if (isInterpolationOperation && xLink2_deg - xLink3_deg >= 75 && xLink2_deg - xLink3_deg <= 105)
            {
                // During interpolation, a difference of 75° to 105° between output index 1 and
                // index 2 is treated as singular. For example, 40° and -45° (difference 85) is
                // refused.
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
            }

            return (new float[] { (float)xLink1_deg, (float)xLink2_deg, (float)xLink3_deg, (float)xLink4_deg, (float)xLink5_deg, 0 }, RobotError.no_error);
        }

        /// <summary>
        /// The accepted range is the open interval (-170, 170). Exactly ±170 is rejected.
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
        /// Only indices 0 to 4 are range-checked and read; index 5 is ignored. The rotations after
        /// ry always come back as 0.
        /// </summary>
        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValues)
        {
            // 检查各轴角度范围
            if (!CheckAngle(axisValues[0]))
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax1);
            if (!CheckAngle(axisValues[1]))
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax2);
            if (!CheckAngle(axisValues[2]))
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax3);
            if (!CheckAngle(axisValues[3]))
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax4);
            if (!CheckAngle(axisValues[4]))
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax5);

            double xLink1_radOfBase = axisValues[0] * Math.PI / 180;
            double xLink2_rad = axisValues[1] * Math.PI / 180;
            double xLink3_rad = axisValues[2] * Math.PI / 180;
            double xLink4_rad = axisValues[3] * Math.PI / 180;
            double xLink5_rad = axisValues[4] * Math.PI / 180;


            float l1 = this.LinkLengths[0];
            float l2 = this.LinkLengths[1];
            float l3 = this.LinkLengths[2] + this.ToolOffset[2];

            // These are the same geometry constants as in GetAxisValue, so the forward and inverse
            // solutions agree.
            float deltaH = this.JointOffsets[0] + this.JointOffsets[1] + this.JointOffsets[2];
            float deltaY1 = this.ArmDirOffset[0];
            float deltaY2 = this.ExtendOffsets[0];
            float H = this.BaseHeight;

            double c1 = Math.Cos(xLink1_radOfBase);
            double s1 = Math.Sin(xLink1_radOfBase);
            double c2 = Math.Cos(xLink2_rad);
            double s2 = Math.Sin(xLink2_rad);
            double c3 = Math.Cos(xLink3_rad);
            double s3 = Math.Sin(xLink3_rad);
            double c34 = Math.Cos(xLink3_rad + xLink4_rad);
            double s34 = Math.Sin(xLink3_rad + xLink4_rad);

            // xTemp is the horizontal reach and yTemp the height within the arm plane. Both are
            // built from the link chain, the tool length l3 and the extension deltaY2.
            double xTemp = deltaY1 + l1 * s2 + l2 * c3 + l3 * c34 + deltaY2 * s34;
            double yTemp = l1 * c2 - l2 * s3 - l3 * s34 + deltaY2 * c34;
            // This rotates the in-plane reach and the sideways offset by the base angle. At a base
            // angle of 0, x = deltaH and y = xTemp.
            double x = deltaH * c1 + xTemp * s1;
            double y = -1 * deltaH * s1 + xTemp * c1;

            double z = yTemp + H;

            // rx is 90° minus the sum of the second and third input angles, which mirrors the
            // wrist-pitch rule in GetAxisValue.
            double xLink5_degOfBase = (Math.PI / 2 - xLink3_rad - xLink4_rad) * 180 / Math.PI;
            float xLink5_degOfDirRotation = 0;
            // rz is the base angle plus the tool roll. For example, 30° and 15° give rz = 45.
            float xLink6_deg = axisValues[0] + axisValues[4];


            // The user offset is subtracted here because GetAxisValue adds it.
            return (((float)x - UserCoordinateOfs.Item1, (float)y - UserCoordinateOfs.Item2, (float)z - UserCoordinateOfs.Item3, (float)xLink5_degOfBase, xLink5_degOfDirRotation, (float)xLink6_deg), RobotError.no_error);
        }

        /// <summary>
        /// The check uses the same axis-1 minus axis-2 difference as the singularity test. A
        /// difference above 90 gives init_pos, 75 to 90 gives singularity_region, and anything else
        /// is allowed. For example, 95 gives init_pos, 80 gives singularity, and 60 is allowed.
        /// </summary>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            float detal = axisValues[1] - axisValues[2];
            if (detal > 90)
            {
                return RobotError.init_pos;
            }
            else if (detal >= 75)
            {
                return RobotError.singularity_region;
            }
            return RobotError.no_error;
        }

        public override ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, ToolCoordinate toolCoordinate)
        {
            var (cmdvalue, err) = this.GetEndPositionValue(startAxValue);
            if (err != RobotError.no_error)
            {
                // On a forward-solve error, the pose fields are the NaN values GetEndPositionValue
                // returned.
                return ((cmdvalue.Item1, cmdvalue.Item2, cmdvalue.Item3, cmdvalue.Item4, cmdvalue.Item5, cmdvalue.Item6, new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }), err);
            }

            var x = cmdvalue.Item1;
            var y = cmdvalue.Item2;
            var z = cmdvalue.Item3;
            var wx = cmdvalue.Item4;
            var wy = cmdvalue.Item5;
            var wz = cmdvalue.Item6;

            // The forward pose holds degrees, so rx and rz are converted here. The base angle is
            // taken from the input joints for the Tz case.
            var wx_rad = cmdvalue.Item4 / 180 * Math.PI;
            var wz_rad = cmdvalue.Item6 / 180 * Math.PI;
            var wrobot_rad = startAxValue[0] / 180 * Math.PI;

            // For Tx with rz = 0, only x moves, by the full distance. As rz grows, the step turns
            // into y and z, split by rx.
            if (toolCoordinate == Interface.ToolCoordinate.Tx)
            {

                x += distance * (float)Math.Cos(wz_rad);
                y -= distance * (float)Math.Sin(wz_rad) * (float)Math.Cos(wx_rad);
                z -= distance * (float)Math.Sin(wz_rad) *(float)Math.Sin(wx_rad) ;
            }
            else if (toolCoordinate == Interface.ToolCoordinate.Ty)
            {
                x += distance * (float)Math.Sin(wz_rad);
                y += distance * (float)Math.Cos(wz_rad) * (float)Math.Cos(wx_rad);
                z += distance * (float)Math.Cos(wz_rad) * (float)Math.Sin(wx_rad);
            }
            else if (toolCoordinate == Interface.ToolCoordinate.Tz)
            {


                // The Tz step uses the base joint angle rather than rz to set its plan direction.
                // The z part is scaled by cos(rx).
                x += distance * (float)Math.Sin(wrobot_rad) * (float)Math.Sin(wx_rad) ;
                y += distance * (float)Math.Cos(wrobot_rad) * (float)Math.Sin(wx_rad) ;
                z -= distance * (float)Math.Cos(wx_rad);
            }

            // The orientation is kept and only the position moves. The re-solve runs with
            // interpolation checks on, so a step into a singular region fails.
            var ret = this.GetAxisValue(x, y, z, wx, wy, wz, true);
            return ((x, y, z, wx, wy, wz, ret.Item1), ret.Item2);
        }
    }
}
