/*
 * Solves forward and inverse kinematics for an arm whose first axis is a linear slide along x and
 * whose next three rotary joints swing links in the y-z plane. Failures come back as a RobotError
 * with NaN-filled results. GetAxisValue maps a pose to joint values, and GetEndPositionValue maps
 * joints back using the same offset terms, so a pose from one can be fed back into the other. The
 * user coordinate offset is added on the way in and subtracted on the way out.
 * GetPositionAfterMovingInToolCoordinate chains the two: forward to the current pose, a step along
 * a tool axis, then inverse again.
 */
namespace Robot.RobotInfo.Domain
{
    using Robot.RobotInfo.Interface;
    using System;

    public class ArmOfBaseLinearData : BaseArmData
    {
        public ArmOfBaseLinearData(int subType, string name, Func<float> GetBaseHeight, Func<float[]> GetLinkLengths,
            Func<float[]> GetArmDirOffset, Func<float[]> GetJointOffsets, Func<float[]> GetExtendOffsets,
            Func<float[]> GetToolOffset, Func<float> GetBaseOffset, Func<(float x, float y, float z)> GetUesrCoordinateOfs)
            : base(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset,
                  GetBaseOffset, GetUesrCoordinateOfs)
        {
        }

        /// <summary>
        /// 获得各个关节的值
        /// </summary>
        /// <param name="axisValues">y/mm</param>
        /// <returns>关节值/度</returns>
        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz,
            bool isInterpolationOperation)
        {

            // Shift into the base frame first; every check below, including the zero-radius test,
            // works on the shifted values.
            x = x + UserCoordinateOfs.x;
            y = y + UserCoordinateOfs.y;
            z = z + UserCoordinateOfs.z;

            // 非法范围
            if (x == 0 && y == 0)
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN },
                    RobotError.out_range);
            }

            // Fixed x offset of the slide: joint 0 is simply x minus this sum, so it never reaches
            // the angle range checks.
            double ax = JointOffsets[0] + JointOffsets[1] + JointOffsets[2] + ToolOffset[0];
            double by = (rx * Math.PI) / 180.0;
            // g and h are the wrist point in the y-z plane, found by removing the last link plus
            // tool from the target along the tool angle rx; GetEndPositionValue adds the same
            // terms back.
            double g = y - (LinkLengths[2] + ToolOffset[2]) * Math.Sin(by) - ToolOffset[1] * Math.Cos(by) - ArmDirOffset[0];
            double h = z - ToolOffset[1] * Math.Sin(by) + (LinkLengths[2] + ToolOffset[2]) * Math.Cos(by) - BaseHeight;

            double a2 = Math.Pow(LinkLengths[0], 2);
            double b2 = Math.Pow(LinkLengths[1], 2);
            double g1 = Math.Pow(g, 2);
            double h1 = Math.Pow(h, 2);

            // Law of cosines: cx1 is the angle between the two links and cx the angle between the
            // first link and the line to the wrist. When the wrist is out of reach the cosine
            // leaves [-1, 1] and Acos yields NaN, caught below. Example: links 100 and 100 with
            // g²+h² = 20000 give cx1 = Acos(0) = 90°, so joint 2 becomes 90°.
            double cx1 = Math.Acos((a2 + b2 - g1 - h1) / (2 * LinkLengths[0] * LinkLengths[1]));
            double cx = Math.Acos((a2 - b2 + g1 + h1) / (2 * LinkLengths[0] * Math.Sqrt(g1 + h1)));
            // Atan2(g, h) measures the wrist direction from the z axis, matching the Sin/Cos roles
            // in GetEndPositionValue.
            double cy = Math.Atan2(g, h);

            double ax1 = x - ax;
            double by1 = cy - cx;
            double gw = Math.PI - cx1;
            // Joint 3 takes what remains so that the three rotary angles plus rx sum to 180°,
            // which is how GetEndPositionValue recovers rx.
            double b = Math.PI - by1 - gw - by;

            // NaN here means the target is out of reach; this is reported before any per-joint
            // range error.
            if (double.IsNaN(ax1) || double.IsNaN(by1) || double.IsNaN(gw) || double.IsNaN(b))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN },
                    RobotError.out_range);
            }

            double a = by1 * 180 / Math.PI;
            double b1 = gw * 180 / Math.PI;
            double c = b * 180 / Math.PI;
            if (!CheckAngle(a))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN },
                   RobotError.ax_out_of_range_ax2);
            }

            if (!CheckAngle(b1))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN },
                   RobotError.ax_out_of_range_ax3);
            }

            if (!CheckAngle(c))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN },
                   RobotError.ax_out_of_range_ax4);
            }

            //大臂小臂allow范围内
            if (isInterpolationOperation)
            {
                // During interpolation, joint 2 at or below 15° is treated as a singularity even
                // though it passed the ±170° check.
                if (b1 <= 15)
                {
                    return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN },
                        RobotError.singularity_region);
                }
            }

            // Index 0 is the slide position in the input's length unit, indexes 1 to 3 are
            // degrees, and the last two stay zero.
            return (new float[]
            { (float)ax1, (float)a, (float)b1, (float)c, 0 , 0 }, RobotError.no_error);
        }

        /// <summary>
        /// Open interval: exactly 170 or -170 fails, 169.9 passes.
        /// </summary>
        private bool CheckAngle(double angleDeg)
        {
            if (angleDeg <= -170f || angleDeg >= 170f)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 根据关节值获得末端坐标
        /// </summary>
        /// <param name="axisValues">关节值</param>
        /// <returns>XYZ,角度</returns>
        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValues)
        {
            // Joints are checked in order, so only the first failing joint is reported.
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

            //关节值转换为弧度
            double x1 = axisValues[0];
            double xangle = (axisValues[1] * Math.PI) / 180;
            double yangle = (axisValues[2] * Math.PI) / 180;
            double zangle = (axisValues[3] * Math.PI) / 180;

            double asum = JointOffsets[0] + JointOffsets[1] + JointOffsets[2] + ToolOffset[0] + x1;
            double bsum = xangle + yangle;
            double csum = bsum + zangle;

            // Cos(π - sum) is the cosine of the tool angle rx, so ToolOffset[1] enters here the
            // same way the inverse removes it.
            double leng = ArmDirOffset[0] + LinkLengths[0] * Math.Sin(xangle) + LinkLengths[1] * Math.Sin(bsum) +
                (LinkLengths[2] + ToolOffset[2]) * Math.Sin(csum) + ToolOffset[1] * Math.Cos(Math.PI - xangle - yangle - zangle);

            double z = BaseHeight + LinkLengths[0] * Math.Cos(xangle) + LinkLengths[1] * Math.Cos(bsum) +
                (LinkLengths[2] + ToolOffset[2]) * Math.Cos(csum) + ToolOffset[1] * Math.Sin(Math.PI - xangle - yangle - zangle);

            // rx in degrees; ry and rz are always returned as zero for this arm.
            double rx = (Math.PI - xangle - yangle - zangle) * 180 / Math.PI;

            return ((
                (float)asum - UserCoordinateOfs.x,
                (float)leng - UserCoordinateOfs.y,
                (float)z - UserCoordinateOfs.z,
                (float)rx, 0, 0),
                RobotError.no_error);
        }

        /// <summary>
        /// 检查插补操作是否位置异常
        /// </summary>
        /// <param name="axisValues"></param>
        /// <returns></returns>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            //上伸位置时不可进行插补操作
            if (axisValues[2] < 0f)
            {
                // Negative joint 2 is tested first, so it reports init_pos rather than the
                // singularity error the next test would also give.
                return RobotError.init_pos;
            }
            //第二轴位置不可小于15°
            if (axisValues[2] < 15f)
            {
                return RobotError.singularity_region;
            }
            return RobotError.no_error;
        }

        public override ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(
                float[] startAxValue, float distance, ToolCoordinate toolCoordinate)
        {
            // The returned error comes from the final GetAxisValue call, not from this forward
            // step.
            var p = GetEndPositionValue(startAxValue);
            (float x, float y, float z, float rx, float ry, float rz) = (p.Item1.Item1, p.Item1.Item2, p.Item1.Item3, p.Item1.Item4, p.Item1.Item5, p.Item1.Item6);
            // b is the tool angle rx in radians. Ty and Tz move along two perpendicular directions
            // in the y-z plane rotated by b, while Tx is a plain x step. Example: rx = 0 makes Ty
            // a pure +y step and Tz a pure -z step. Any other ToolCoordinate value leaves the pose
            // unchanged.
            double b = p.Item1.Item4 / 180f * Math.PI;
            switch (toolCoordinate)
            {
                case ToolCoordinate.Tx:
                    x += distance;
                    break;

                case ToolCoordinate.Ty:
                    y += distance * (float)Math.Cos(b);
                    z += distance * (float)Math.Sin(b);
                    break;

                case ToolCoordinate.Tz:
                    y += distance * (float)Math.Sin(b);
                    z -= distance * (float)Math.Cos(b);
                    break;
            }

            // Solved as an interpolation move, so the 15° singularity band applies to the target.
            var r = GetAxisValue(x, y, z, rx, ry, rz, true);
            return ((x, y, z, rx, ry, rz, r.Item1), r.Item2);
        }
    }
}
