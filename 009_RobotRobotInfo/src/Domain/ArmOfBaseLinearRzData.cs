/*
 * Converts between a Cartesian tool pose and the axes of an arm on a linear base track: one linear
 * axis, two links in a vertical plane, a wrist pitch and a tool roll. The track is the first axis
 * and holds a position, not an angle. GetAxisValue removes the tool and sideways offsets to find
 * the track position, then solves the two links in the y–z plane with the law of cosines.
 * GetEndPositionValue rebuilds the pose from the same constants.
 * GetPositionAfterMovingInToolCoordinate runs forward, shifts the pose along one tool axis and
 * solves again with the interpolation checks.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    public class ArmOfBaseLinearRzData:BaseArmData
    {
        /// <summary>
        /// Every getter goes straight to BaseArmData; this class keeps no state of its own.
        /// </summary>
        public ArmOfBaseLinearRzData(int subType, string name,
            Func<float> GetBaseHeight,
            Func<float[]> GetLinkLengths,
            Func<float[]> GetArmDirOffset,
            Func<float[]> GetJointOffsets,
            Func<float[]> GetExtendOffsets,
            Func<float[]> GetToolOffset,
            Func<float> GetBaseOffset,
            Func<(float, float, float)> GetUesrCoordinateOfs
            ):base(subType,name, GetBaseHeight,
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
        /// Returns the track position, four angles in degrees and a trailing 0, or NaN values with
        /// an error. rx sets the pitch and rz the roll; ry is not read.
        /// </summary>
        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            x += UserCoordinateOfs.Item1;
            y += UserCoordinateOfs.Item2;
            z += UserCoordinateOfs.Item3;

            // A pose whose x and y are both zero is refused as out of range before any geometry is
            // done.
            if (x == 0 && y == 0)
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }

            float deltaH = this.JointOffsets[0] + this.JointOffsets[1] + this.JointOffsets[2];
            float deltaY1 = this.ArmDirOffset[0];
            float deltaY2 = this.ExtendOffsets[0];
            float H = this.BaseHeight;
            float xt = this.ToolOffset[0];
            float yt = this.ToolOffset[1];

            float xOrg = x;
            float yOrg = y;
            float zOrg = z;

            double theta8_rad = rx * Math.PI / 180;
            double theta9_rad = rz * Math.PI / 180;

            float l1 = this.LinkLengths[0];
            float l2 = this.LinkLengths[1];
            float l3 = this.LinkLengths[2] + this.ToolOffset[2];

            double sin1 = Math.Sin(theta8_rad);
            double cos1 = Math.Cos(theta8_rad);
            double sin2 = Math.Sin(theta9_rad);
            double cos2 = Math.Cos(theta9_rad);

            // x2 is the track position. It is the target x minus the sideways offset and the
            // tool's x/y offset rotated by rz. For example, with zero offsets, x = 250 gives a
            // track position of 250.
            double x2 = xOrg - deltaH - (xt * cos2 + yt * sin2);
            // y2 and z2 locate the wrist relative to the first link's pivot. They remove the tool
            // length, the extension, the arm offset, the base height and the tool offset as
            // rotated by rx and rz.
            double y2 = yOrg - l3 * sin1 - deltaY2 * cos1 - deltaY1 - (yt * cos1 * cos2 - xt * cos1 * sin2);
            double z2 = zOrg - H + l3 * cos1 - deltaY2 * sin1 - (yt * sin1 * cos2 - xt * sin1 * sin2);

            var y_2 = y2 * y2;
            var z_2 = z2 * z2;
            // If the wrist sits exactly on the pivot, the distance is zero and the cosine below
            // would divide by zero.
            if (0.0 == y2 && 0.0 == z2)
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }
            {
                 // Both cosines are tested before Acos is called, so an out-of-reach wrist gives
                 // out_range rather than NaN angles.
                 var theta2_cos =  (l1 * l1 - l2 * l2 + (y_2 + z_2)) / ( 2 * l1 * Math.Sqrt(y_2 + z_2));
                 var theta3_cos = (l1 * l1 + l2 * l2 - (y_2 + z_2)) / (2 * l1 * l2);
                if (theta2_cos<-1 || 1<theta2_cos || theta3_cos<-1 || 1< theta3_cos)
                {
                    return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
                }

            }
            // The first link angle is 90° minus the direction to the wrist, minus the pivot's
            // interior angle from the law of cosines.
            double theta2_rad = Math.PI / 2 - Math.Atan2(z2, y2) - Math.Acos((l1 * l1 - l2 * l2 + (y_2 + z_2)) / (2 * l1 * Math.Sqrt(y_2 + z_2)));
            // theta3 measures the bend away from a straight arm. With l1 = l2 = 300 and the wrist
            // 600 away, the cosine is (90000 + 90000 - 360000) / 180000 = -1, Acos gives π, and
            // theta3 is 0.
            double theta3_rad = Math.PI - Math.Acos((l1 * l1 + l2 * l2 - (y_2 + z_2)) / (2 * l1 * l2));
            // The pitch joint takes up whatever is needed so that the three joint angles sum to
            // 180° - rx. GetEndPositionValue inverts that sum.
            double theta4_rad = Math.PI - theta8_rad - (theta2_rad + theta3_rad);
            // The roll axis equals rz directly.
            double theta5_rad = theta9_rad;

            double theta2_deg = theta2_rad * 180 / Math.PI;
            double theta3_deg = theta3_rad * 180 / Math.PI;
            double theta4_deg = theta4_rad * 180 / Math.PI;
            double theta5_deg = theta5_rad * 180 / Math.PI;

            // 范围检测
            if (!CheckAngle(theta2_deg))
            {
                // Only the four angles are range-checked; the track position x2 has no limit here.
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax2);
            }
            if (!CheckAngle(theta3_deg))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax3);
            }
            if (!CheckAngle(theta4_deg))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax4);
            }
            if (!CheckAngle(theta5_deg))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax5);
            }

            //奇异点检测
            if (isInterpolationOperation && theta3_deg <= 15)
            {
                // A bend of 15° or less means the arm is nearly straight, and during interpolation
                // that counts as singular.
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
            }

           

            // Index 0 carries the track position in length units, not degrees.
            return (new float[] { (float)x2, (float)theta2_deg, (float)theta3_deg, (float)theta4_deg, (float)theta5_deg, 0 }, RobotError.no_error);
        }

        /// <summary>
        /// The accepted range is the open interval (-170, 170).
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
        /// Index 0 is a track position and index 4 the roll; neither is range-checked. ry always
        /// comes back as 0.
        /// </summary>
        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValues)
        {
            // 检查各轴角度范围
            if (!CheckAngle(axisValues[1]))
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax2);
            if (!CheckAngle(axisValues[2]))
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax3);
            if (!CheckAngle(axisValues[3]))
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax4);


            double x1 = axisValues[0];
            double theta2 = axisValues[1] * Math.PI / 180.0;
            double theta3 = axisValues[2] * Math.PI / 180.0;
            double theta4 = axisValues[3] * Math.PI / 180.0;
            double theta5 = axisValues[4] * Math.PI / 180.0;

            float l1 = this.LinkLengths[0];
            float l2 = this.LinkLengths[1];
            float l3 = this.LinkLengths[2] + this.ToolOffset[2];

            float deltaH = this.JointOffsets[0] + this.JointOffsets[1] + this.JointOffsets[2];
            float deltaY1 = this.ArmDirOffset[0];
            float deltaY2 = this.ExtendOffsets[0];
            float H = this.BaseHeight;
            float xt = this.ToolOffset[0];
            float yt = this.ToolOffset[1];

            // Trigonometric expressions
            double c2 = Math.Cos(theta2);
            double s2 = Math.Sin(theta2);
            double c23 = Math.Cos(theta2 + theta3);
            double s23 = Math.Sin(theta2 + theta3);
            double c234 = Math.Cos(theta2 + theta3 + theta4);
            double s234 = Math.Sin(theta2 + theta3 + theta4);
            // cxr and sxr are the cosine and sine of the tool pitch rx, which is π minus the joint
            // sum. They are used to rotate the tool's x/y offset.
            double cxr = -1 * c234;
            double sxr = s234;

            double cyr = Math.Cos(theta5);
            double syr = Math.Sin(theta5);

            // The in-plane chain gives yy as the horizontal reach and xx as the height, including
            // the tool length and the extension.
            double yy = deltaY1 + l1 * s2 + l2 * s23 + l3 * s234 - deltaY2 * c234;
            double xx = l1 * c2 + l2 * c23 + l3 * c234 + deltaY2 * s234;

            // x adds the track position, the sideways offset and the tool offset rotated by the
            // roll, undoing the step in GetAxisValue.
            var x = x1 + deltaH + (xt * cyr + yt * syr);
            var y = yy + (yt * cxr * cyr - xt * cxr * syr);

            double z = xx + H + (yt * sxr * cyr - xt * sxr * syr);

            // 姿态角
            double rx1 = (Math.PI - (theta2 + theta3 + theta4)) * 180 / Math.PI;
            // The pose's rx is 180° minus the three joint angles. ry is fixed at 0.
            float ry1 = 0;

            var rz1 = (theta5) * 180 / Math.PI;

            // The user offset is subtracted to match the addition in GetAxisValue.
            return (((float)x - UserCoordinateOfs.Item1, (float)y - UserCoordinateOfs.Item2, (float)z - UserCoordinateOfs.Item3, (float)rx1, ry1, (float)rz1), RobotError.no_error);
        }

        /// <summary>
        /// A negative bend gives init_pos and a bend below 15° gives singularity_region. For
        /// example, -5 gives init_pos, 10 gives singularity, and 30 is allowed.
        /// </summary>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            if (axisValues[2] < 0)
            {
                return RobotError.init_pos;
            }
            else if (axisValues[2] < 15)
            {
                return RobotError.singularity_region;
            }
            return RobotError.no_error;
        }

        /// <summary>
        /// Moves the current tool pose by the given distance along one tool axis, then re-solves
        /// the joints with the interpolation checks enabled. An error from the forward solve is
        /// returned as is, together with NaN values.
        /// </summary>
        public override ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, ToolCoordinate toolCoordinate)
        {
            // The current pose comes from the joints, so the move starts from where the arm is.
            var(cmdvalue, err) = this.GetEndPositionValue(startAxValue);
            if (err != RobotError.no_error)
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }), err);
            }

            var x = cmdvalue.Item1;
            var y = cmdvalue.Item2;
            var z = cmdvalue.Item3;
            var wx = cmdvalue.Item4;
            var wy = cmdvalue.Item5;
            var wz = cmdvalue.Item6;

            // The pose angles are in degrees and must be converted before the trigonometry.
            var wx_rad = cmdvalue.Item4 / 180 * Math.PI;
            var wz_rad = cmdvalue.Item6 / 180 * Math.PI;

            if (toolCoordinate == Interface.ToolCoordinate.Tx)
            {

                // With rz = 0, a Tx step changes only x, because the track runs along x.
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
                // The Tz step stays in the y–z plane and is split by rx. With rx = 0, z decreases
                // by the full distance.
                y += distance * (float)Math.Sin(wx_rad);
                z -= distance * (float)Math.Cos(wx_rad);
            }

            // The step keeps the orientation. A move that ends near a straight arm or out of reach
            // returns that error together with the shifted pose.
            var ret = this.GetAxisValue(x, y, z, wx, wy, wz, true);
            return ((x, y, z, wx, wy, wz, ret.Item1), ret.Item2);
        }
    }
}
