/*
 * Converts between Cartesian end positions and axis values for an arm with a lift axis, a base
 * rotation, a horizontal extension and an end rotation about Z. GetAxisValue removes the user
 * offset and the tool offset turned by rz, solves base angle and extension from the horizontal
 * distance, and sets the end rotation so base plus end angle equals rz. GetEndPositionValue runs
 * the same geometry forward. GetPositionAfterMovingInToolCoordinate chains them: forward to a
 * pose, shift it along one tool axis, then solve back with the singularity check on.
 */
using System;
using Robot.RobotInfo.Interface;

namespace Robot.RobotInfo.Domain
{
    /// <summary>
    /// 极坐标圆柱旋转类型机械手
    /// </summary>
    public class PolarCylindricalRzData : BasePolarData
    {
        public PolarCylindricalRzData(int subType, string name, Func<float> GetBaseHeight, Func<float[]> GetLinkLengths, Func<float[]> GetArmDirOffset, Func<float[]> GetJointOffsets, Func<float[]> GetExtendOffsets, Func<float[]> GetToolOffset, Func<float> GetBaseOffset, Func<(float, float, float)> GetUesrCoordinateOfs)
           : base(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs)
        {

        }

        /// <summary>
        /// 通过桌面机械手直线坐标值， 得到电机轴的值
        /// x, y, z
        /// ax1：绕Z轴旋转 度、ax2：水平长度 mm、ax3：升降长度 mm、ax4：绕z轴旋转 度, ax5：水平长度 mm, ax6：升降长度 mm 
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        /// <param name="rx"></param>
        /// <param name="ry"></param>
        /// <param name="rz"></param>
        /// <param name="isInterpolationOperation"></param>
        /// <returns></returns>
        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            // The user offset is added here and subtracted again in GetEndPositionValue, so the
            // two conversions stay inverse to each other.
            x += UserCoordinateOfs.Item1;
            y += UserCoordinateOfs.Item2;
            z += UserCoordinateOfs.Item3;
            double rZRad = rz * Math.PI / 180;  //绕Z轴弧度 
            // Removes the tool offset turned by rz, leaving the point in front of the tool.
            // Example: ToolOffset (10, 0), rz 0, x 200 gives tempX 190 and tempY equal to y.
            double tempX = x - ToolOffset[0] * Math.Cos(rZRad) - ToolOffset[1] * Math.Sin(rZRad);//note: 当Z轴平移时，工具坐标系与底盘及机械手坐标系不平行
            double tempY = y + ToolOffset[0] * Math.Sin(rZRad) - ToolOffset[1] * Math.Cos(rZRad);

            double W = 50;        //奇异域半径
            // Only interpolated moves are stopped inside the 50 mm radius; a single point
            // conversion passes straight on.
            if (((tempX * tempX) + (tempY * tempY) < W * W) && isInterpolationOperation)  //XY坐标小于距离 且 插补计算 进入奇异域
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
            }

            #region 计算ax1 ax2 ax3
            //桌面XYZ空间 直线可以转换不同的关节空间角度和转向 同一XYZ点有不同关节正逆解
            //计算ax1 ax2 ax3
            float L1b = ArmDirOffset[0] + ArmDirOffset[1] + ArmDirOffset[2];    //向量F方向总长度
            float L2b = JointOffsets[0] + JointOffsets[1] + JointOffsets[2];    //向量L方向总长度
            // Lift value; it inverts Z = BaseOffset + ax1 - ToolOffset[2] in GetEndPositionValue.
            float L5 = z - BaseOffset + ToolOffset[2];   //向量E类型的总长度


            // The squared horizontal distance minus L2b squared is the squared reach along the arm
            // direction; the fixed part L1b is then taken off. A point closer than L2b makes the
            // root NaN. Example: L1b 0, L2b 30, tempX 50, tempY 0 gives sqrt(2500 - 900) = 40, so
            // ax2 is 40.
            double ax2 = -L1b + Math.Sqrt(tempX * tempX + tempY * tempY - L2b * L2b);  //T轴水平长度 
            // Continuing the example: -atan2(0, 50) is 0 and atan2(40, 30) is about 53.13°, so ax1
            // is about 53.13°. Forward check: 30·cos + 40·sin = 18 + 32 = 50 and -30·sin + 40·cos
            // = -24 + 24 = 0.
            double ax1 = -Math.Atan2(tempY, tempX) + Math.Atan2(L1b + ax2, L2b);
            if (ax1 > Math.PI)
            {
                // A full-turn shift when the angle passes +180°. ax3 below uses the shifted value, so
                // ax1 + ax3 still equals rz.
                ax1 -= Math.PI * 2;
            }
            double ax1Deg = ax1 * 180 / Math.PI;  //角度

            // End rotation is rz minus the base angle, in degrees; with rz 90 and ax1 53.13° it is
            // 36.87°.
            double ax3 = (rZRad - ax1) * 180 / Math.PI;
            //检测 机械手是否可以到达目标点位
            if (!CheckAngle(ax1Deg))   //在位位置不在外侧
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax1);
            }
            else if (!CheckAngle(ax3))  //在位位置不在外侧
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax4);
            }
            #endregion
            // Output order is lift, base angle, extension, end rotation, then two zeros;
            // GetEndPositionValue reads the same slots 0 to 3.
            return (new float[] { L5, (float)(ax1Deg), (float)(ax2), (float)ax3, 0, 0 }, RobotError.no_error);
        }

        /// <summary>
        /// 检测是否是极限位置
        /// </summary>
        /// <param name="angleDeg"></param>
        /// <returns></returns>
        bool CheckAngle(double angleDeg)
        {
            // Open interval: exactly ±170° is rejected, and so is NaN, since every comparison with
            // NaN is false.
            if (angleDeg > -170 && angleDeg < 170)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 通过电机轴data STP坐标值 计算 当前位置   
        /// axis[0] 1轴升降长度   
        /// axis[1] 2轴和底座绕Z轴旋转角度
        /// axis[2] 3轴水平移动距离
        /// axis[3] 4轴绕Z轴旋转角度
        /// axis[4] Y：0轴长度的补偿偏移  （暂时不使用）
        /// axis[5] Z：0轴长度的补偿偏移  （暂时不使用）
        /// </summary>
        /// <param name="axisValues"></param>
        /// <returns></returns>
        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValues)
        {
            // Slots 1 and 3 hold degrees; their failures are reported as ax1 and ax4.
            if (!CheckAngle(axisValues[1]))  //底盘转动角度判断
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax1);//外侧同理NaN
            }
            else if (!CheckAngle(axisValues[3]))
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax4);
            }

            //通过电机轴值计算得到X、Y、Z 比如1轴已知道底盘基座的水平位移长度
            //2轴已知的第一节长度的旋转角度，3轴已知的R[i]长度的旋转角度，加上底盘旋转，END点的机器人坐标x,y,z

            float ax1 = axisValues[0]; double ax1Rad = axisValues[1] * Math.PI / 180; float ax2 = axisValues[2]; double ax3Rad = axisValues[3] * Math.PI / 180;
            // Base part uses the base angle alone; the tool part turns by the summed angle ax1 +
            // ax3, matching the tool subtraction in GetAxisValue.
            double X = (JointOffsets[0] + JointOffsets[1] + JointOffsets[2]) * Math.Cos(ax1Rad) + (ArmDirOffset[0] + ArmDirOffset[1] + ArmDirOffset[2] + ax2) * Math.Sin(ax1Rad) + ToolOffset[0] * Math.Cos(ax1Rad + ax3Rad) + ToolOffset[1] * Math.Sin(ax1Rad + ax3Rad);
            double Y = -(JointOffsets[0] + JointOffsets[1] + JointOffsets[2]) * Math.Sin(ax1Rad) + (ArmDirOffset[0] + ArmDirOffset[1] + ArmDirOffset[2] + ax2) * Math.Cos(ax1Rad) - ToolOffset[0] * Math.Sin(ax1Rad + ax3Rad) + ToolOffset[1] * Math.Cos(ax1Rad + ax3Rad);
            float Z = BaseOffset + ax1 - ToolOffset[2];
            double rZRad = ax1Rad + ax3Rad;

            // The returned rz is ax1 + ax3 with no wrapping, so it can lie outside ±180°.
            return (((float)X - UserCoordinateOfs.Item1, (float)Y - UserCoordinateOfs.Item2, (float)Z - UserCoordinateOfs.Item3, 0, 0, (float)(rZRad * 180 / Math.PI)), RobotError.no_error);
        }


        /// <summary>
        /// 可以检测是否插补 可以就返回true 插补可能导致奇异情况下是可以进行一些算法转换防止零界情况
        /// 零界情况奇异情况下 不能检测奇异区域不让后续接着插补计算
        /// </summary>
        /// <param name="axisValues"></param>
        /// <returns></returns>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            // Always reports no error, for any input.
            return RobotError.no_error;
        }

        /// <summary>
        /// 获取按照工具坐标走一定距离后机械手的轴位置状态
        /// </summary>
        /// <param name="startAxValue"></param>
        /// <param name="distance"></param>
        /// <param name="toolCoordinate"></param>
        /// <returns></returns>
        public override ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, ToolCoordinate toolCoordinate)
        {
            //先求当前位置的X Y  RZ坐标
            var pos = GetEndPositionValue(startAxValue);
            var x = pos.Item1.Item1;
            var y = pos.Item1.Item2;
            var z = pos.Item1.Item3;
            var rx = pos.Item1.Item4;
            var ry = pos.Item1.Item5;
            var rz = pos.Item1.Item6;
            // If the start axes were out of range, pos holds NaN and NaN flows through to
            // GetAxisValue.
            double rzRad = rz / 180 * Math.PI;

            if (toolCoordinate == ToolCoordinate.Tx)
            {
                // Tx moves along (cos rz, -sin rz), the same sign sense as the forward formulas.
                x += distance * (float)Math.Cos(rzRad);
                y -= distance * (float)Math.Sin(rzRad);
            }
            else if (toolCoordinate == ToolCoordinate.Ty)
            {
                x += distance * (float)Math.Sin(rzRad);
                y += distance * (float)Math.Cos(rzRad);
            }
            else if (toolCoordinate == ToolCoordinate.Tz)
            {
                // Tz lowers z by distance; x, y and rz stay as they were.
                z -= distance;
            }

            // Passing true makes the singularity radius apply to the shifted point.
            var axisValue = GetAxisValue(x, y, z, rx, ry, rz, true);
            return ((x, y, z, rx, ry, rz, axisValue.Item1), axisValue.Item2);
        }
    }
}
