/*
 * Converts between a Cartesian pose and axis values for an arm with three rotary joints turning in
 * the XY plane and a linear Z axis, where the tool yaw rz equals the sum of the three joint
 * angles. GetAxisValue solves the inverse problem, GetEndPositionValue the forward one, and
 * GetPositionAfterMovingInToolCoordinate chains them to jog along a tool axis. Both directions use
 * the same link lengths, tool, extend, base and user-frame offsets from the base class, so a pose
 * round-trips in user coordinates. GetAxisValue takes its elbow branch from the inherited
 * handSystem field, and GetHandSystem classifies axis values by the same elbow-sign rule. Every
 * failure returns six NaNs with a RobotError code.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    public class OVR3041K3H14Data : BaseScalarData
    {
        public OVR3041K3H14Data(int subType, string name, Func<float> GetBaseHeight,
            Func<float[]> GetLinkLengths, Func<float[]> GetArmDirOffset, Func<float[]> GetJointOffsets,
            Func<float[]> GetExtendOffsets, Func<float[]> GetToolOffset, Func<float> GetBaseOffset,Func<(float,float,float)> GetUesrCoordinateOfs)
            : base(subType, name, GetBaseHeight,
                  GetLinkLengths, GetArmDirOffset, GetJointOffsets,
                  GetExtendOffsets, GetToolOffset, GetBaseOffset,GetUesrCoordinateOfs)
        {
        }

        /// <summary>
        /// Sorts by the sign of axis 1, the elbow: negative is Right, zero or positive is Left.
        /// This matches GetAxisValue, whose Left branch yields an elbow in [0°, 180°] and whose
        /// Right branch yields one in [-180°, 0°].
        /// </summary>
        public override HandSystem GetHandSystem(float[] axisVal)
        {
            var system = HandSystem.Left;

            if (axisVal[1] < 0)
            {
                system = HandSystem.Right;
            }

            return system;
        }

        /// <summary>
        /// 根据XYZRxRyRz计算出对应的轴值
        /// </summary>
        /// <param name="x"> 笛卡尔X</param>
        /// <param name="y">笛卡尔Y</param>
        /// <param name="z">笛卡尔坐Z</param>
        /// <param name="rx">Rx</param>
        /// <param name="ry">Ry</param>
        /// <param name="rz">Rz</param>
        /// <param name="isInterpolationOperation">是否为插补运算</param>
        /// <returns></returns>
        public override
            (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            // Moves the user-frame target into the base frame; GetEndPositionValue subtracts the
            // same offset.
            x += UserCoordinateOfs.x;
            y += UserCoordinateOfs.y;
            z += UserCoordinateOfs.z;

            var xyRadius = 50;

            // Only during interpolation, a target within 50 units of the base axis in XY is
            // rejected; e.g. x=30, y=30 gives 1800 < 2500.
            if (((x * x + y * y) < (xyRadius * xyRadius)) && isInterpolationOperation)  // 触碰到范围
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);

            double angle1 = 0;
            double angle2 = 0;

            // Holds rz in radians; rz is the tool yaw, which the forward equations treat as the
            // sum of the three joint angles.
            double ry_rad = rz / 180 * Math.PI;

            // Removes the tool and extend offsets, rotated by the yaw, to get the wrist point at
            // the end of the second link; these are the same terms GetEndPositionValue adds.
            double realX = x - ToolOffset[0] * Math.Cos(ry_rad) - (ExtendOffsets[0] + ToolOffset[1]) * Math.Sin(ry_rad);
            double realY = y - (ExtendOffsets[0] + ToolOffset[1]) * Math.Cos(ry_rad) + ToolOffset[0] * Math.Sin(ry_rad);

            // With x and y swapped, Atan2 measures the wrist direction from +Y, positive toward
            // +X, matching the sin-for-x, cos-for-y forward equations.
            var angle1_ry = Math.Atan2(realX, realY); // 大臂与y轴形成的夹角，y轴从小臂指向大臂
            // Law of cosines: cosine of the interior elbow angle between the two links for wrist
            // distance r = sqrt(realX² + realY²).
            var part1 = (Math.Pow(LinkLengths[0], 2) + Math.Pow(LinkLengths[1], 2) - Math.Pow(realX, 2) - Math.Pow(realY, 2))
                        / (2 * LinkLengths[0] * LinkLengths[1]);

            // Acos gives NaN when part1 leaves [-1, 1], i.e. r exceeds L0+L1 or falls below
            // |L0-L1|; the NaN check below reports that as out_range.
            var angle_2_1 = Math.Acos(part1);

            // Cosine of the angle between the first link and the base-to-wrist line. Example: L0 =
            // L1 = 200 and wrist (0, 200) give 0.5 here and in part1, so both angles are 60°.
            var angle2_1 = (Math.Pow(LinkLengths[0], 2) - Math.Pow(LinkLengths[1], 2) + Math.Pow(realX, 2) + Math.Pow(realY, 2))
                / (2 * LinkLengths[0] * Math.Sqrt(Math.Pow(realX, 2) + Math.Pow(realY, 2)));
            double angle2_2 = Math.Acos(angle2_1);


            // Continuing the example: Left gives angle1 = 0-60 = -60° and angle2 = 180-60 = 120°,
            // and Right mirrors it to +60° and -120°. As a check, the forward x = 200·sin(-60°) +
            // 200·sin(60°) = 0 and y = 200·cos(-60°) + 200·cos(60°) = 200.
            if (handSystem == HandSystem.Left)
            {
                angle1 = angle1_ry - angle2_2;

                angle2 = Math.PI - angle_2_1;
            }
            else if (handSystem == HandSystem.Right)
            {
                angle1 = angle1_ry + angle2_2;
                angle2 = -Math.PI + angle_2_1;
            }

            // NaN comes from an unreachable wrist or from r = 0, which makes angle2_1's
            // denominator zero.
            if (double.IsNaN(angle1) || double.IsNaN(angle2))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }

            // 计算出大臂的值
            var angleDeg1 = Math.IEEERemainder(angle1 * 180 / Math.PI, 360);
            // 计算出小臂的值
            var angleDeg2 = angle2 * 180 / Math.PI;

            // IEEERemainder wraps into [-180, 180]; e.g. 190 becomes -170. The end joint gets
            // whatever yaw the first two joints leave, and the elbow needs no wrapping because
            // acos bounds it.
            var angleDeg3 = Math.IEEERemainder(rz - angleDeg1 - angleDeg2, 360);

            // Linear axis: z relative to the base offset, with the tool's Z offset added back.
            var axthree = (float)(z - BaseOffset + ToolOffset[2]);


            // 检查机械角度
            if (!CheckAngle(angleDeg1))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax1);
            }
            if (!CheckAngle(angleDeg2))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax2);
            }
            if (!CheckAngle(angleDeg3))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax3);
            }

            var angles = new double[] { angleDeg1, angleDeg2, angleDeg3 };
            // CheckAngle has already rejected ±170 and beyond for the first and third joints, so
            // here only the elbow's ±140 limit can still fail.
            var checkOVR3041K3Herror = CheckAngle_OVR3041K3H(angles);

            if (checkOVR3041K3Herror != RobotError.no_error)
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, checkOVR3041K3Herror);
            }

            // 插补过程中小臂接近伸直（奇异位置）
            if (isInterpolationOperation)
            {
                // Bounds are inclusive, so exactly ±15° is rejected; outside interpolation these
                // poses are returned normally.
                if (angleDeg2 <= 15 && angleDeg2 >= -15)
                {
                    return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
                }
            }

            // Order is shoulder, elbow, end joint, linear Z; the last two slots are always 0.
            return (new float[] { (float)angleDeg1, (float)angleDeg2, (float)angleDeg3, axthree, 0, 0 },
                   RobotError.no_error);
        }


        /// <summary>
        /// 检查角度是否符合规范（机械不能达到±170度）
        /// </summary>
        /// <param name="angleDeg"></param>
        /// <returns></returns>
        private bool CheckAngle(double angleDeg)
        {
            // Exclusive bounds: exactly ±170 fails here, so it reports ax_out_of_range rather than
            // a mechanical-stopper error.
            if (angleDeg <= -170 || angleDeg >= 170)
            {
                return false;
            }

            return true;
        }


        public override
            ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValues)
        {


            // Checks the three rotary axes in order and reports only the first failure; axisValues
            // needs at least four entries because index 3 is read below.
            if (!CheckAngle(axisValues[0]))
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax1);
            }
            else if (!CheckAngle(axisValues[1]))
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax2);
            }
            else if (!CheckAngle(axisValues[2]))
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax3);
            }

            var angles = new double[] { axisValues[0], axisValues[1], axisValues[2] };
            var checkOVR3041K3Herror = CheckAngle_OVR3041K3H(angles);
            if (checkOVR3041K3Herror != RobotError.no_error)
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), checkOVR3041K3Herror);
            }


            double angle1Rad = axisValues[0] * Math.PI / 180;//大臂
            double angle2Rad = axisValues[1] * Math.PI / 180;//小臂
            double angle3Rad = axisValues[2] * Math.PI / 180;//末端


            // Inverse of GetAxisValue's Z mapping: adds the base offset back and removes the tool
            // Z offset.
            var axthree = (double)axisValues[3] + BaseOffset - ToolOffset[2];

            // Adds both link vectors and the offsets rotated by the total joint angle; angles run
            // from +Y, hence sin for x and cos for y.
            double x = LinkLengths[0] * Math.Sin(angle1Rad) + LinkLengths[1] * Math.Sin(angle1Rad + angle2Rad)
                + (ExtendOffsets[0] + ToolOffset[1]) * Math.Sin(angle1Rad + angle2Rad + angle3Rad)
                + ToolOffset[0] * Math.Cos(angle1Rad + angle2Rad + angle3Rad);

            double y = LinkLengths[0] * Math.Cos(angle1Rad) + LinkLengths[1] * Math.Cos(angle1Rad + angle2Rad)
                + (ExtendOffsets[0] + ToolOffset[1]) * Math.Cos(angle1Rad + angle2Rad + angle3Rad)
                - ToolOffset[0] * Math.Sin(angle1Rad + angle2Rad + angle3Rad);

            // The yaw is the unwrapped sum, so it can pass ±180; e.g. joints 100, 100, 100 give
            // 300.
            var angleDeg = axisValues[0] + axisValues[1] + axisValues[2];

            // rx and ry are always 0; subtracting the user offset gives the pose back in the user
            // frame.
            return ((((float)x - UserCoordinateOfs.x), ((float)y - UserCoordinateOfs.y), (float)axthree - UserCoordinateOfs.z, 0, 0, angleDeg), RobotError.no_error);

        }

        /// <summary>
        /// 检查是否可以做插补运算
        /// </summary>
        /// <param name="axisValues">起点/中间点/终点</param>
        /// <returns></returns>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            // Performs no check: every input gets no_error.
            return RobotError.no_error;
        }



        /// <summary>
        /// 工具坐标系下移动
        /// </summary>
        /// <param name="startAxValue"></param>
        /// <param name="distance"></param>
        /// <param name="toolCoordinate"></param>
        /// <returns></returns>
        public override ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, ToolCoordinate toolCoordinate)
        {
            // Its error code is not examined; NaN start coordinates flow into GetAxisValue, which
            // then reports out_range.
            var getEndPosi = GetEndPositionValue(startAxValue);

            float x = getEndPosi.Item1.Item1;
            float y = getEndPosi.Item1.Item2;
            float z = getEndPosi.Item1.Item3;
            float rx = getEndPosi.Item1.Item4;
            float ry = getEndPosi.Item1.Item5;
            float rz = getEndPosi.Item1.Item6;

            // Tool axes in the world frame for yaw θ: Tx is (cos θ, -sin θ) and Ty is (sin θ, cos
            // θ), the directions the tool offsets take in the forward equations. Example: θ = 90°
            // with Tx and distance 10 changes y by -10.
            var ryRad = (getEndPosi.Item1.Item6 / 180) * Math.PI;

            if (toolCoordinate == ToolCoordinate.Tx)
            {
                x += distance * (float)Math.Cos(ryRad);
                y -= distance * (float)Math.Sin(ryRad);
            }
            else if (toolCoordinate == ToolCoordinate.Ty)
            {
                x += distance * (float)Math.Sin(ryRad);
                y += distance * (float)Math.Cos(ryRad);
            }
            else if (toolCoordinate == ToolCoordinate.Tz)
            {
                // Tz moves opposite to world Z.
                z -= distance;
            }


            // Always runs as an interpolation, so the near-base and near-straight-elbow checks
            // apply; the moved pose is returned even when the axes come back NaN.
            var getAxis = GetAxisValue(x, y, z, rx, ry, rz, true);

            return ((x, y, z, rx, ry, rz, getAxis.Item1), getAxis.Item2);
        }




        /// <summary>
        /// Mechanical limits, with inclusive bounds: ±170 for the first and third joints and ±140
        /// for the elbow. The first joint that fails decides the error.
        /// </summary>
        private RobotError CheckAngle_OVR3041K3H(double[] angleDegs)
        {
            if (angleDegs[0] < -170 || angleDegs[0] > 170)
            {
                return RobotError.ax_mech_stopper_ax1;
            }

            if (angleDegs[1] < -140 || angleDegs[1] > 140)
            {
                return RobotError.ax_mech_stopper_ax2;
            }


            if (angleDegs[2] < -170 || angleDegs[2] > 170)
            {
                return RobotError.ax_mech_stopper_ax3;
            }

            return RobotError.no_error;
        }

    }

}
