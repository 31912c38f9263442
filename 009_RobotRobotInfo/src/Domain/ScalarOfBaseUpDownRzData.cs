/*
 * Solves kinematics for an arm with a vertical slide as joint 0 and three rotary joints about
 * vertical axes that place the tool in the x-y plane with heading rz. GetAxisValue offers two
 * elbow solutions, chosen by the handSystem value. GetHandSystem tells which solution a joint set
 * belongs to from the sign of joint 2. GetEndPositionValue reverses the mapping with the same
 * tool-offset terms. GetPositionAfterMovingInToolCoordinate goes forward, steps along a tool axis,
 * then solves inverse again.
 */
namespace Robot.RobotInfo.Domain
{
    using Robot.RobotInfo.Interface;
    using System;

    public class ScalarOfBaseUpDownRzData : BaseScalarData
    {
        public ScalarOfBaseUpDownRzData(int subType, string name, Func<float> GetBaseHeight, Func<float[]> GetLinkLengths,
            Func<float[]> GetArmDirOffset, Func<float[]> GetJointOffsets, Func<float[]> GetExtendOffsets,
            Func<float[]> GetToolOffset, Func<float> GetBaseOffset, Func<(float x, float y, float z)> GetUesrCoordinateOfs)
            : base(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset,
                  GetBaseOffset, GetUesrCoordinateOfs)
        {
        }

        /// <summary>
        /// 获取使用左手系或右手系
        /// </summary>
        /// <param name="axisVal"></param>
        /// <returns></returns>
        public override HandSystem GetHandSystem(float[] axisVal)
        {
            // Left unless joint 2 is negative: -30 gives Right, 0 gives Left, matching the sign of
            // ay in GetAxisValue's two branches.
            HandSystem handSystem = HandSystem.Left;
            if (axisVal[2] < 0)
            {
                handSystem = HandSystem.Right;
            }
            return handSystem;
        }

        /// <summary>
        /// 获得各个关节的值
        /// </summary>
        /// <param name="axisValues">y/mm</param>
        /// <returns>关节值/度</returns>
        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz,
            bool isInterpolationOperation)
        {
            x = x + UserCoordinateOfs.x;
            y = y + UserCoordinateOfs.y;
            z = z + UserCoordinateOfs.z;

            // 非法范围
            // 2022-03-18 修改半径为50
            if (((x * x + y * y) < (50 * 50)) && isInterpolationOperation)
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN },
                            RobotError.singularity_region);
            }

            double ax = 0;
            double ay = 0;

            // 换算夹具坐标
            double gj = (rz / 180) * Math.PI;
            // s and t are the wrist point: the target minus the tool offset rotated by rz. a2 is
            // its direction, measured from the y axis because Atan2 takes x first.
            double s = x - ToolOffset[0] * Math.Cos(gj) - ToolOffset[1] * Math.Sin(gj);
            double t = y - ToolOffset[1] * Math.Cos(gj) + ToolOffset[0] * Math.Sin(gj);
            double a2 = Math.Atan2(
                x - ToolOffset[0] * Math.Cos(gj) - ToolOffset[1] * Math.Sin(gj),
                y - ToolOffset[1] * Math.Cos(gj) + ToolOffset[0] * Math.Sin(gj));
            //使用余弦公式计算角
            double a4 = Math.Acos((
                Math.Pow(LinkLengths[0], 2) + Math.Pow(LinkLengths[1], 2) - Math.Pow(s, 2) - Math.Pow(t, 2)
                ) / (2 * LinkLengths[0] * LinkLengths[1]));
            //由余弦定理计算角，然后根据三角形内角和为180算出另一个角
            double a3 = Math.Acos((
                Math.Pow(LinkLengths[0], 2) - Math.Pow(LinkLengths[1], 2) + Math.Pow(s, 2) + Math.Pow(t, 2)
                ) / (2 * LinkLengths[0] * Math.Sqrt(Math.Pow(s, 2) + Math.Pow(t, 2))));

            // Left and Right give the two elbow solutions: Left sets joint 2 to π minus the
            // inter-link angle, and Right mirrors both signs. Any other handSystem value leaves ax
            // and ay at zero. Example: links 100 and 100 with s²+t² = 20000 give a4 = 90° and a3 =
            // 45°, so Left yields ay = 90° and ax = a2 - 45°.
            switch (handSystem)
            {
                case HandSystem.Left:
                    ax = a2 - a3;
                    ay = Math.PI - a4;
                    break;

                case HandSystem.Right:
                    ax = a2 + a3;
                    ay = -Math.PI + a4;
                    break;
            }

            // NaN means Acos got a cosine outside [-1, 1], so the wrist is out of reach.
            if (double.IsNaN(ax) || double.IsNaN(ay))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN },
                    RobotError.out_range);
            }

            // Joints 1 and 3 are wrapped into [-180, 180] by IEEERemainder, so 200 becomes -160.
            // Joint 2 is not wrapped.
            double a = Math.IEEERemainder(ax * 180 / Math.PI, 360);
            double b = ay * 180 / Math.PI;
            // Joint 0 is the slide height; GetEndPositionValue inverts it with axis0 + BaseOffset
            // - ToolOffset[2].
            float c = (float)(z - BaseOffset + ToolOffset[2]);
            // Joint 3 takes what is left so the three rotary angles sum to rz, which is how
            // GetEndPositionValue computes rz.
            double w = Math.IEEERemainder(rz - a - b, 360);

            if (!CheckAngle(a))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN },
                   RobotError.ax_out_of_range_ax2);
            }

            if (!CheckAngle(b))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN },
                   RobotError.ax_out_of_range_ax3);
            }

            if (!CheckAngle(w))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN },
                   RobotError.ax_out_of_range_ax4);
            }

            if (isInterpolationOperation)
            {
                // For interpolation, joint 2 within ±15° counts as a singularity on either elbow
                // side.
                if (b <= 15 && b >= -15)
                {
                    return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN },
                                RobotError.singularity_region);
                }
            }

            // Slide value first, then the three rotary angles in degrees; the last two entries are
            // zero.
            return (new float[]
            { c, (float)a, (float)b, (float)w, 0, 0 }, RobotError.no_error);
        }

        /// <summary>
        /// Open interval: exactly ±170 fails.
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
            double ax = (axisValues[1] * Math.PI) / 180;
            double by = (axisValues[2] * Math.PI) / 180;
            // Inverse of the slide formula in GetAxisValue.
            double cz = (double)axisValues[0] + BaseOffset - ToolOffset[2];
            double gw = (axisValues[3] * Math.PI) / 180;

            // x uses Sin and y uses Cos, matching the Atan2(x, y) convention of the inverse.
            double tx = LinkLengths[0] * Math.Sin(ax) + LinkLengths[1] * Math.Sin(ax + by) +
                ToolOffset[1] * Math.Sin(ax + by + gw) + ToolOffset[0] * Math.Cos(ax + by + gw);
            double ty = LinkLengths[0] * Math.Cos(ax) + LinkLengths[1] * Math.Cos(ax + by) +
                ToolOffset[1] * Math.Cos(ax + by + gw) - ToolOffset[0] * Math.Sin(ax + by + gw);
            // Plain sum of the rotary joints in degrees, not wrapped; rx and ry are returned as
            // zero.
            float rz = (float)(axisValues[1] + axisValues[2] + axisValues[3]);
            return ((
                (float)tx - UserCoordinateOfs.x,
                (float)ty - UserCoordinateOfs.y,
                (float)cz - UserCoordinateOfs.z,
                0, 0, rz),
                RobotError.no_error
                );
        }

        /// <summary>
        /// 检查插补操作是否位置异常
        /// </summary>
        /// <param name="axisValue"></param>
        /// <returns></returns>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            // Every joint set is accepted here; the radius and ±15° checks happen inside
            // GetAxisValue instead.
            return RobotError.no_error;
        }

        public override ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(
                float[] startAxValue, float distance, ToolCoordinate toolCoordinate)
        {
            var p = GetEndPositionValue(startAxValue);
            (float x, float y, float z, float rx, float ry, float rz) = (p.Item1.Item1, p.Item1.Item2, p.Item1.Item3, p.Item1.Item4, p.Item1.Item5, p.Item1.Item6);
            // b is the heading rz in radians. Tx steps along (cos b, -sin b) and Ty along (sin b,
            // cos b) in x-y, while Tz lowers z by distance. Example: rz = 0 makes Tx a +x step and
            // Ty a +y step. Any other ToolCoordinate value leaves the pose unchanged.
            double b = p.Item1.Item6 / 180f * Math.PI;
            switch (toolCoordinate)
            {
                case ToolCoordinate.Tx:
                    x += distance * (float)Math.Cos(b);
                    y -= distance * (float)Math.Sin(b);
                    break;

                case ToolCoordinate.Ty:
                    x += distance * (float)Math.Sin(b);
                    y += distance * (float)Math.Cos(b);
                    break;

                case ToolCoordinate.Tz:
                    z -= distance;
                    break;
            }
            // Solved as interpolation, so the radius-50 and ±15° checks apply; the returned error
            // comes from this call.
            var r = GetAxisValue(x, y, z, rx, ry, rz, true);
            return ((x, y, z, rx, ry, rz, r.Item1), r.Item2);
        }
    }


}
