/*
 * Converts between a Cartesian tool pose and the joint angles of an arm with a rotating base, and
 * back again. GetAxisValue solves J1 to J5 in degrees from a target position plus rx and rz, and
 * GetEndPositionValue rebuilds the pose from joint angles. GetPositionAfterMovingInToolCoordinate
 * chains the two: it runs the forward solve, shifts the point along one tool axis, then runs the
 * inverse solve with interpolation checks on. Every geometry value is read from inherited members
 * on each call. Failures come back as a RobotError paired with a NaN-filled array, not as
 * exceptions.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    /// <summary>
    /// 底端旋转Rz
    /// </summary>
    public class ArmOfBaseRotationRzData : BaseArmData
    {
        /// <summary>
        /// 转弯基座旋转Rz构造方法
        /// </summary>
        /// <param name="subType">子类型：</param>
        public ArmOfBaseRotationRzData(int subType, string name,
          Func<float> GetBaseHeight,
          Func<float[]> GetLinkLengths,
          Func<float[]> GetArmDirOffset,
          Func<float[]> GetJointOffsets,
          Func<float[]> GetExtendOffsets,
          Func<float[]> GetToolOffset,
          Func<float> GetBaseOffset,
          Func<(float x, float y, float z)> GetUesrCoordinateOfs)
          : base(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs)
        {
        }
        /// <summary>
        /// 根据笛卡尔坐标系（测量坐标系）坐标获得工具坐标系角度
        /// </summary>
        /// <param name="x">测量空间笛卡尔坐标系中的X轴</param>
        /// <param name="y">测量空间笛卡尔坐标系中的Y轴</param>
        /// <param name="z">测量空间笛卡尔坐标系中的Z轴</param>
        /// <param name="rx">机器人DH标准中X轴的旋转角度</param>
        /// <param name="ry">机器人DH标准中Y轴的旋转角度</param>
        /// <param name="rz">机器人DH标准中Z轴的旋转角度</param>
        /// <param name="isInterpolationOperation">是否是插补运算</param>
        /// <returns>返回工具坐标系的角度值</returns>
        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            // The user coordinate offset is added before solving, and GetEndPositionValue
            // subtracts it again, so the two methods remain inverses of each other.
            x = x + UserCoordinateOfs.x;
            y = y + UserCoordinateOfs.y;
            z = z + UserCoordinateOfs.z;
            // On the Z axis the base direction from Atan2 is undefined, so the target is rejected.
            // This check sees the position after the user offset has been added.
            if (x == 0 && y == 0)
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }
            // Angles arrive in degrees. rz becomes J6_Arc and later gives J5 = rz - J1.
            double rx_Arc = (rx * Math.PI) / 180;
            double J6_Arc = (rz * Math.PI) / 180;
            //关节偏移量的合计
            float r25 = JointOffsets[0] + JointOffsets[1] + JointOffsets[2];
            //J4Offset偏移量
            float r22 = ArmDirOffset[0];
            //延长偏移量
            float r28 = ExtendOffsets[0];
            //基座的高度
            float baseHeight = BaseHeight;
            // leftMaxR is |r25| + 50, the radius of a cylinder around the base axis. For example,
            // r25 = -30 gives leftMaxR = 80, so an interpolated target at x = 60, y = 0 is refused
            // as singular.
            double leftMaxR = 0;
            if (r25 < 0)
            {

                leftMaxR = ((-1) * r25) + 50;
            }
            else
            {
                leftMaxR = r25 + 50;
            }
            // The cylinder test applies only to interpolation. Other calls continue and fail only
            // if the point lies within |r25| of the axis (see somethingPower below).
            if (x * x + y * y < (leftMaxR * leftMaxR) && isInterpolationOperation == true)
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
            }
            //绕X轴旋转的sin值
            double sinRx = Math.Sin(rx_Arc);
            //绕X轴旋转的cos值
            double cosRx = Math.Cos(rx_Arc);
            //笛卡尔坐标系X轴的值
            float cZ_X = x;
            //笛卡尔坐标系Y轴的值
            float cZ_Y = y;
            //减去基座高度后的Z值
            float cZ_Z_minusBaseHeight = z - baseHeight;
            // r3 adds the tool Z offset to the third link, so the solve places the tool tip rather
            // than the flange.
            float r1 = LinkLengths[0];
            float r2 = LinkLengths[1];
            //第三节长度加上工具Z偏移量合计
            float r3 = LinkLengths[2] + ToolOffset[2];
            float r1_2 = r1 * r1;
            float r2_2 = r2 * r2;

            //根据X和Y计算水平面上的朝向角
            double axis1 = Math.Atan2(cZ_Y, cZ_X);
            // Atan2 returns values in (-π, π]. Angles below -π/2 are lifted by 2π, so axis1 falls
            // in [-π/2, 3π/2). For example, -3π/4 becomes 5π/4.
            if (axis1 < (-0.5 * Math.PI))
            {
                axis1 = axis1 + (2 * Math.PI);
            }
            //水平面上点到基座中心距离的平方减去偏移量r25的平方
            float somethingPower = (cZ_X * cZ_X + cZ_Y * cZ_Y) - (r25 * r25);
            // somethingPower is the squared tangent length from the point to a circle of radius
            // r25. When it is zero or negative the lateral offset cannot be reached, and the later
            // Sqrt would have no real root.
            if (0 >= somethingPower)
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }
            //计算J1角度
            double axis2 = 0.5 * Math.PI - axis1 - Math.Atan2(r25, Math.Sqrt(somethingPower));

            // axis2, which is J1, is measured from the +Y axis: π/2 - axis1 minus the angle that
            // the offset r25 subtends. With r25 = 0, a target on +Y (axis1 = π/2) gives J1 = 0.
            double sinAxis2 = Math.Sin(axis2);
            double cosAxis2 = Math.Cos(axis2);
            // ty is the reach along the arm direction that comes from the wrist (r3, r28) plus the
            // fixed r22 shift. Removing it and r25 leaves px, py, pz as the vector from the
            // shoulder to the end of link 2. This matches the forward sums in GetEndPositionValue,
            // where rx = π - (J2 + J3 + J4).
            double ty = r3 * sinRx + r28 * cosRx + r22;
            double px = cZ_X - r25 * cosAxis2 - ty * sinAxis2;
            double px_2 = px * px;
            double py = cZ_Y + r25 * sinAxis2 - ty * cosAxis2;
            double py_2 = py * py;
            double pz = cZ_Z_minusBaseHeight + r3 * cosRx - r28 * sinRx;
            double pz_2 = pz * pz;

            //偏移量平方和
            double r2_2_px_2 = px_2 + py_2 + pz_2;

            // The squared shoulder-to-wrist distance divides num3 through its square root, so zero
            // is rejected first.
            if (0 == r2_2_px_2)
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }

            // num3 is the law-of-cosines cosine of the shoulder angle between link 1 and the
            // shoulder-to-wrist line. With r1 = r2 = 100 and distance 100√2, num3 ≈ 0.7071, so
            // Acos gives π/4.
            double num3 = (r1_2 - r2_2 + r2_2_px_2) / (2.0F * r1 * Math.Sqrt(r2_2_px_2));
            //计算J2角度
            double axis4 = 0.5 * Math.PI - Math.Atan2(pz, px * sinAxis2 + py * cosAxis2) - Math.Acos(num3);

            // num4 is the cosine of the elbow angle between r1 and r2, and J3 = π minus that
            // angle, so a straight arm gives J3 = 0. In the same example, num4 = 0 and J3 = 90°.
            double num4 = (r1_2 + r2_2 - r2_2_px_2) / (2f * r1 * r2);
            //计算J3角度
            double axis5 = Math.PI - Math.Acos(num4);
            // If the target lies beyond |r1 - r2| … r1 + r2, num3 or num4 leaves [-1, 1] and Acos
            // yields NaN. This test reports that case as out_range.
            if (num3 < -1 || num3 > 1 || num4 < -1 || num4 > 1)
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }
            // J4 makes J2 + J3 + J4 = π - rx, so the wrist pitch follows rx. J5 = rz - J1 keeps
            // the tool rotation equal to J1 + J5, matching the forward rZ.
            double q4 = Math.PI - rx_Arc - (axis4 + axis5);
            double q5 = J6_Arc - axis2;
            // This catches NaN from any earlier step, for example NaN inputs, before the values
            // are converted to degrees.
            if (double.IsNaN(axis2) || double.IsNaN(axis4) || double.IsNaN(axis5) || double.IsNaN(q4) || double.IsNaN(q5))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }
            //转换角度
            double J1Angle = Math.IEEERemainder((axis2 * 180) / Math.PI, 360);
            // Only J1 is wrapped, by IEEERemainder, into [-180, 180]. For example, 190° becomes
            // -170°. The other angles are converted without wrapping.
            double J2Angle = (axis4 * 180) / Math.PI;
            double J3Angle = (axis5 * 180) / Math.PI;
            double J4Angle = (q4 * 180) / Math.PI;
            double J5Angle = (q5 * 180) / Math.PI;
            // J1 to J4 must lie strictly inside ±170°, and each failure reports its own axis code.
            // J5 is not range-checked.
            if (CheckAngle(J1Angle) == false) { return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax1); };
            if (CheckAngle(J2Angle) == false) { return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax2); };
            if (CheckAngle(J3Angle) == false) { return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax3); };
            if (CheckAngle(J4Angle) == false) { return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax4); };
            // During interpolation, J3 at or below 15° (arm nearly straight) counts as the
            // singular region.
            if ((isInterpolationOperation == true) && J3Angle <= 15)
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
            }
            // The sixth slot is always 0. Callers get six values on success.
            return (
                new float[]{(float)J1Angle, (float)J2Angle, (float)J3Angle, (float)J4Angle, (float)J5Angle, 0},
                RobotError.no_error
                );
        }
        /// <summary>
        ///  检查指定角度参数是否允许角度。
        /// </summary>
        private bool CheckAngle(double angleDeg)
        {
            //允许范围为-170到170度
            if (angleDeg <= -170 || angleDeg >= 170)
            {
                // The limits are exclusive: exactly ±170° fails.
                return false;
            }

            return true;
        }
        /// <summary>
        /// 根据工具坐标系坐标获得测量坐标系角度
        /// </summary>
        /// <param name="axisValues">工具坐标系的X，Y，Z，J4，J5的值</param>
        /// <returns>测量坐标系的X，Y，Z，rx，ry，rz的值</returns>
        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValues)
        {
            // J1 to J4 are checked against ±170°, but axisValues[4] (J5) is used without a check,
            // so the array needs at least five elements.
            if (CheckAngle(axisValues[0]) == false) { return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax1); }
            if (CheckAngle(axisValues[1]) == false) { return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax2); }
            if (CheckAngle(axisValues[2]) == false) { return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax3); }
            if (CheckAngle(axisValues[3]) == false) { return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax4); }

            double J1Rad = (axisValues[0] * Math.PI) / 180;
            double J2Rad = (axisValues[1] * Math.PI) / 180;
            double J3Rad = (axisValues[2] * Math.PI) / 180;
            double J4Rad = (axisValues[3] * Math.PI) / 180;
            double J5Rad = (axisValues[4] * Math.PI) / 180;
            float r1 = LinkLengths[0];
            float r2 = LinkLengths[1];
            float r3 = LinkLengths[2] + ToolOffset[2];
            float r25 = JointOffsets[0] + JointOffsets[1] + JointOffsets[2];
            float r22 = ArmDirOffset[0];
            float r28 = ExtendOffsets[0];
            float baseHeigth = BaseHeight;
            // q3 and q4 are cumulative absolute angles measured from vertical: link 2 at J2 + J3,
            // and the wrist at J2 + J3 + J4. With J2 = 0 and J3 = 90°, link 2 is horizontal.
            double q1 = J1Rad;
            double q2 = J2Rad;
            double q3 = J3Rad + J2Rad;
            double q4 = J4Rad + J3Rad + J2Rad;

            double cosq1 = Math.Cos(q1);
            double sinq1 = Math.Sin(q1);
            double cosq2 = Math.Cos(q2);
            double sinq2 = Math.Sin(q2);
            double cosq3 = Math.Cos(q3);
            double sinq3 = Math.Sin(q3);
            double cosq4 = Math.Cos(q4);
            double sinq4 = Math.Sin(q4);

            // px is the reach along the arm direction in the vertical plane, and py is the height
            // above the base. r28 acts perpendicular to the wrist link.
            double px = r22 + r1 * sinq2 + r2 * sinq3 + r3 * sinq4 - r28 * cosq4;
            double py = r1 * cosq2 + r2 * cosq3 + r3 * cosq4 + r28 * sinq4;
            // Rotates (r25, px) by J1 into world X and Y. J1 = 0 gives X = r25 and Y = px.
            double X = (r25 * cosq1 + sinq1 * px);
            double Y = (-1 * r25 * sinq1 + cosq1 * px);
            double Z = py + baseHeigth;
            // rX = 180 - (J2 + J3 + J4) in degrees, the inverse of q4 in GetAxisValue. rY is
            // always 0 and rZ = J1 + J5.
            double rX = ((Math.PI - J2Rad - J3Rad - J4Rad) * 180) / Math.PI;
            float rY = 0;
            float rZ = axisValues[0] + axisValues[4];
            return (((float)X - UserCoordinateOfs.x, (float)Y - UserCoordinateOfs.y, (float)Z - UserCoordinateOfs.z, (float)rX, rY, rZ), RobotError.no_error);
        }

        /// <summary>
        /// 检查利用轴空间进行插补运算是否可能
        /// </summary>
        /// <param name="axisValues">注意这里的值不是末端笛卡尔坐标系的值，而是机械臂的角度值。
        /// J3角度小于15度时视为奇异区域。
        /// </param>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            // Negative J3 reports init_pos. J3 in [0, 15) reports singular. A J3 of exactly 15
            // passes here, while GetAxisValue's interpolation test uses ≤ 15.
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
        /// 根据当前机械臂角度获取在工具坐标移动一段距离后点位的各种状态
        /// </summary>
        /// <param name="startAxValue">当前角度</param>
        /// <param name="distance">移动的距离</param>
        /// <param name="toolCoordinate">工具坐标{0：工具坐标X，1：工具坐标Y，2: 工具坐标Z}</param>
        public override ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, ToolCoordinate toolCoordinate)
        {
            // The start pose comes from the forward solve. Its error code is not examined here.
            var startEndValue = GetEndPositionValue(startAxValue);
            float x = startEndValue.Item1.Item1;
            float y = startEndValue.Item1.Item2;
            float z = startEndValue.Item1.Item3;
            float rx = startEndValue.Item1.Item4;
            float ry = startEndValue.Item1.Item5;
            float rz = startEndValue.Item1.Item6;

            // Tx and Ty directions depend on rz and rx, while Tz uses J1 and rx. With rz = 0, Tx
            // moves pure +X. With rz = rx = 0, Ty moves +Y and Tz lowers z by distance.
            double radrx = startEndValue.Item1.Item4 / 180f * Math.PI;
            double radrz = startEndValue.Item1.Item6 / 180f * Math.PI;
            double radJ1 = startAxValue[0] / 180f * Math.PI;

            if (toolCoordinate == ToolCoordinate.Tx)//tx方向
            {
                x = x + distance * (float)Math.Cos(radrz);
                y = y - distance * (float)Math.Sin(radrz) * (float)Math.Cos(radrx);
                z = z - distance * (float)Math.Sin(radrz) * (float)Math.Sin(radrx);
            }
            else if (toolCoordinate == ToolCoordinate.Ty)//ty方向
            {
                x = x + distance * (float)Math.Sin(radrz);
                y = y + distance * (float)Math.Cos(radrz) * (float)Math.Cos(radrx);
                z = z + distance * (float)Math.Cos(radrz) * (float)Math.Sin(radrx);
            }
            else if (toolCoordinate == ToolCoordinate.Tz)//tz方向
            {
                x = x + distance * (float)Math.Sin(radJ1) * (float)Math.Sin(radrx);
                y = y + distance * (float)Math.Cos(radJ1) * (float)Math.Sin(radrx);
                z = z - distance * (float)Math.Cos(radrx);
            }
            // The shifted pose is solved with interpolation checks on. The returned pose is the
            // requested one even when the solve fails.
            var axisValueAfterMove = GetAxisValue(x, y, z, rx, ry, rz, true);
            return ((x, y, z, rx, ry, rz, axisValueAfterMove.Item1), axisValueAfterMove.Item2);
        }
    }
}
