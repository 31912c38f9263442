/*
 * Maps a Cartesian pose to axis values and back for an arm whose axis 0 is a linear Z stroke and
 * whose axes 1–3 are rotary joints in the XY plane; the tool yaw rz is the sum of those three
 * joints. GetAxisValue solves two-link inverse kinematics on the wrist point, GetEndPositionValue
 * sums the link vectors forward, and GetPositionAfterMovingInToolCoordinate runs forward, shifts
 * along a tool axis, then inverts. The inherited handSystem field picks the elbow branch, and all
 * geometry and the user-frame offset come from the base class. Failures return six NaNs with an
 * error code numbered by the rotary axes' indices.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    public class OVR3041K3H15Data : BaseScalarData
    {

        public OVR3041K3H15Data(int subType, string name, Func<float> GetBaseHeight, 
            Func<float[]> GetLinkLengths, Func<float[]> GetArmDirOffset, Func<float[]> GetJointOffsets,
            Func<float[]> GetExtendOffsets, Func<float[]> GetToolOffset, Func<float> GetBaseOffset,Func<(float,float,float)> GetUesrCoordinateOfs) 
            : base(subType, name, GetBaseHeight, 
                  GetLinkLengths, GetArmDirOffset ,GetJointOffsets, 
                  GetExtendOffsets, GetToolOffset, GetBaseOffset,GetUesrCoordinateOfs)
        {
        }


        /// <summary>
        /// Uses axis 2, the elbow in this layout: negative is Right, otherwise Left, matching the
        /// sign each branch of GetAxisValue gives the elbow.
        /// </summary>
        public override HandSystem GetHandSystem(float[] axisVal)
        {
            var system = HandSystem.Left;

            if (axisVal[2] < 0)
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
            // Converts user-frame input to the base frame; GetEndPositionValue reverses it.
            x += UserCoordinateOfs.x;
            y += UserCoordinateOfs.y;
            z += UserCoordinateOfs.z;

            var xyRadius = 50;

            // During interpolation only, targets within 50 units of the Z axis in XY are refused;
            // e.g. (40, 20) gives 2000 < 2500.
            if (((x * x + y * y) < (xyRadius * xyRadius)) &&  isInterpolationOperation )  // 触碰到范围
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN },RobotError.singularity_region);

            double angle1 = 0;
            double angle2 = 0;

            // Holds rz in radians; it is the tool yaw, which the forward equations treat as the
            // three joint angles summed.
            double ry_rad = rz / 180 * Math.PI;

            // Subtracts the tool and extend offsets, rotated by the yaw, to get the wrist point,
            // mirroring the offset terms added in GetEndPositionValue.
            double realX = x - ToolOffset[0] * Math.Cos(ry_rad) - (ExtendOffsets[0]+ ToolOffset[1]) * Math.Sin(ry_rad);
            double realY = y - (ExtendOffsets[0]+ ToolOffset[1]) * Math.Cos(ry_rad) + ToolOffset[0] * Math.Sin(ry_rad);

            // Swapped Atan2 arguments measure the direction from +Y toward +X, matching the
            // sin-for-x forward form.
            var angle1_ry = Math.Atan2(realX, realY); // 大臂与y轴形成的夹角，y轴从小臂指向大臂
            // Law of cosines for the interior elbow angle; e.g. L0 = 300, L1 = 200 and wrist (0,
            // 400) give (90000+40000-160000)/120000 = -0.25.
            var part1 = (Math.Pow(LinkLengths[0], 2) + Math.Pow(LinkLengths[1], 2) - Math.Pow(realX, 2) - Math.Pow(realY, 2))
                        / (2 * LinkLengths[0] * LinkLengths[1]);

            // Acos of -0.25 is about 104.48°. An argument outside [-1, 1] means the wrist is out
            // of reach and yields NaN, reported below as out_range.
            var angle_2_1 = Math.Acos(part1);

            // Angle between the first link and the base-to-wrist line; in the example
            // (90000-40000+160000)/240000 = 0.875, about 28.96°.
            var angle2_1 = (Math.Pow(LinkLengths[0], 2)-Math.Pow(LinkLengths[1], 2)+Math.Pow(realX, 2)+Math.Pow(realY, 2))
                / (2 * LinkLengths[0] * Math.Sqrt(Math.Pow(realX, 2)+Math.Pow(realY, 2)));
            double angle2_2 = Math.Acos(angle2_1);


            // Example: Left gives angle1 = 0-28.96 = -28.96° and angle2 = 180-104.48 = 75.52°, and
            // Right gives +28.96° and -75.52°. As a check, the forward x = 300·sin(-28.96°) +
            // 200·sin(46.56°) ≈ 0 and y = 262.5 + 137.5 = 400.
            if (handSystem == HandSystem.Left)
            {
                angle1 = angle1_ry-angle2_2;
                
                angle2 = Math.PI - angle_2_1;
            }
            else if(handSystem== HandSystem.Right)
            {
                angle1 = angle1_ry + angle2_2;
                angle2 = -Math.PI + angle_2_1;
            }

            // Reached for unreachable wrists and for r = 0, where angle2_1 divides by zero.
            if (double.IsNaN(angle1) || double.IsNaN(angle2))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN },RobotError.out_range);
            }

            // Linear stroke from the base offset with the tool Z offset added back.
            var axOne = (float)(z - BaseOffset + ToolOffset[2]);
            // 计算出大臂的值
            var angleDeg1 = Math.IEEERemainder(angle1 * 180 / Math.PI, 360);
            // 计算出小臂的值
            var angleDeg2 = angle2 * 180 / Math.PI;

            // The first joint and the end joint are wrapped into [-180, 180]; the end joint takes
            // the yaw the first two leave.
            var angleDeg3 = Math.IEEERemainder(rz - angleDeg1- angleDeg2, 360);


            // 检查机械角度
            if (!CheckAngle(angleDeg1))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax2);
            }
            else if (!CheckAngle(angleDeg2))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax3);
            }
            else if (!CheckAngle(angleDeg3))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax4);
            }


            // After CheckAngle, only the elbow's ±140 limit can still fail here.
            var angles = new double[] { angleDeg1, angleDeg2, angleDeg3 };
            var checkOVR3041K3Herror = CheckAngle_OVR3041K3H(angles);

            if (checkOVR3041K3Herror != RobotError.no_error)
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, checkOVR3041K3Herror);
            }

            // 插补过程中小臂接近伸直（奇异位置）
            if (isInterpolationOperation)
            {
                // Inclusive, so ±15° itself counts as a singularity; ignored outside
                // interpolation.
                if (angleDeg2 <= 15 && angleDeg2 >= -15)
                {
                    return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
                }
            }

            // Order is linear stroke, shoulder, elbow, end joint, then two zeros.
            return (new float[] { axOne, (float)angleDeg1, (float)angleDeg2, (float)angleDeg3, 0, 0 },
                   RobotError.no_error);
        }


        /// <summary>
        /// 检查角度是否符合规范（机械不能达到±170度）
        /// </summary>
        /// <param name="angleDeg"></param>
        /// <returns></returns>
        private bool CheckAngle(double angleDeg) {
            // Exclusive bounds: ±170 itself fails, so it is reported as out of range rather than
            // as a mechanical stopper.
            if (angleDeg <= -170 || angleDeg >=170)
            {
                return false;
            }

            return true;
        }


        public override
            ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValues)
        {

           
            // Index 0 is the linear axis, so the rotary checks start at index 1; only the first
            // failure is reported.
            if (!CheckAngle(axisValues[1]))
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax2);
            }
            else if (!CheckAngle(axisValues[2]))
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax3);
            }
            else if (!CheckAngle(axisValues[3]))
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax4);
            }

            var angles = new double[] { axisValues[1], axisValues[2], axisValues[3] };
            var checkOVR3041K3Herror = CheckAngle_OVR3041K3H(angles);
            if (checkOVR3041K3Herror != RobotError.no_error)
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), checkOVR3041K3Herror);
            }


            double angle1Rad = axisValues[1] * Math.PI / 180;//大臂
            double angle2Rad = axisValues[2] * Math.PI / 180;//小臂
            double angle3Rad = axisValues[3] * Math.PI / 180;//末端

            // Reverses the stroke mapping: adds the base offset back and removes the tool Z
            // offset.
            var axthree = axisValues[0]+ BaseOffset - ToolOffset[2];

            // Link vectors plus offsets rotated by the total angle, measured from +Y (sin gives x,
            // cos gives y).
            double x = LinkLengths[0] * Math.Sin(angle1Rad) + LinkLengths[1] * Math.Sin(angle1Rad + angle2Rad)
                + (ExtendOffsets[0]+ ToolOffset[1]) * Math.Sin(angle1Rad + angle2Rad + angle3Rad)
                + ToolOffset[0] * Math.Cos(angle1Rad + angle2Rad + angle3Rad);

            double y= LinkLengths[0] * Math.Cos(angle1Rad) + LinkLengths[1] * Math.Cos(angle1Rad + angle2Rad)
                + (ExtendOffsets[0] + ToolOffset[1]) * Math.Cos(angle1Rad + angle2Rad + angle3Rad)
                -ToolOffset[0] * Math.Sin(angle1Rad + angle2Rad + angle3Rad);

            // Unwrapped sum, so it can exceed ±180.
            var angleDeg = axisValues[1]+ axisValues[2]+axisValues[3];

            // rx and ry are always 0; the user offset is subtracted to return the user frame.
            return ((((float)x - UserCoordinateOfs.x), ((float)y - UserCoordinateOfs.y), (float)axthree - UserCoordinateOfs.z, 0, 0, angleDeg), RobotError.no_error);
         
        }

        /// <summary>
        /// 检查是否可以做插补运算
        /// </summary>
        /// <param name="axisValues">起点/中间点/终点</param>
        /// <returns></returns>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            // Performs no checks; always reports no_error.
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
            // The forward error code is ignored; NaN coordinates pass through and GetAxisValue
            // then returns out_range.
            var getEndPosi = GetEndPositionValue(startAxValue);

            float x = getEndPosi.Item1.Item1;
            float y = getEndPosi.Item1.Item2;
            float z = getEndPosi.Item1.Item3;
            float rx = getEndPosi.Item1.Item4;
            float ry = getEndPosi.Item1.Item5;
            float rz = getEndPosi.Item1.Item6;

            // For yaw θ, Tx moves along (cos θ, -sin θ) and Ty along (sin θ, cos θ); e.g. θ = 0
            // with Ty and distance 5 moves y by +5.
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
                // Tz moves against world Z.
                z -= distance;
            }


            // Inverts as an interpolation, so the singularity checks apply; the shifted pose is
            // returned even when the axes are NaN.
            var getAxis = GetAxisValue(x, y, z, rx, ry, rz, true);

            return ((x, y, z, rx, ry, rz, getAxis.Item1), getAxis.Item2);
        }




        /// <summary>
        /// Joint limits with inclusive bounds, ±170, ±140 and ±170, reported under the axis 2–4
        /// codes; the first failing joint decides the error.
        /// </summary>
        private RobotError CheckAngle_OVR3041K3H(double[] angleDegs)
        {
            if (angleDegs[0] < -170 || angleDegs[0] > 170)
            {
                return RobotError.ax_mech_stopper_ax2;
            }

            if (angleDegs[1] < -140 || angleDegs[1] > 140)
            {
                return RobotError.ax_mech_stopper_ax3;
            }


            if (angleDegs[2] < -170 || angleDegs[2] > 170)
            {
                return RobotError.ax_mech_stopper_ax4;
            }

            return RobotError.no_error;
        }



    }
}
