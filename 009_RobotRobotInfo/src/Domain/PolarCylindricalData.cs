using System;
using Robot.RobotInfo.Interface;

namespace Robot.RobotInfo.Domain
{
    /// <summary>
    /// 极坐标圆柱类型机械手 
    /// </summary>
    public class PolarCylindricalData : BasePolarData
    {
        /// <summary>
        /// All configuration arrives as getters passed on to the base class. The offset arrays are
        /// indexed up to [2] below, so each must hold at least three values.
        /// </summary>
        public PolarCylindricalData(int subType, string name, Func<float> GetBaseHeight, Func<float[]> GetLinkLengths, Func<float[]> GetArmDirOffset, Func<float[]> GetJointOffsets, Func<float[]> GetExtendOffsets, Func<float[]> GetToolOffset, Func<float> GetBaseOffset, Func<(float, float, float)> GetUesrCoordinateOfs)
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
            // The user frame offset is added here and subtracted again in GetEndPositionValue.
            // Both conversions must change together to stay inverse.
            x += UserCoordinateOfs.Item1;
            y += UserCoordinateOfs.Item2;
            z += UserCoordinateOfs.Item3;
            double W = 50;        //奇异域半径
            // The centre check only applies while interpolating. A direct call with a point inside
            // the 50 mm radius still goes on to the formulas.
            if (((x * x) + (y * y) < W * W) && isInterpolationOperation)  //XY坐标小于距离 且 插补计算 进入奇异域
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
            }

            #region 计算ax1 ax2 ax3
            //桌面XYZ空间 直线可以转换不同的关节空间角度和转向 同一XYZ点有不同关节正逆解
            //计算ax1 ax2 ax3
            float L1b = ArmDirOffset[0] + ArmDirOffset[1] + ArmDirOffset[2] + ToolOffset[1];    //向量F方向总长度
            // The tool offset is folded into both arm sums because this type has no tool rotation
            // axis. The tool therefore always keeps the same heading relative to the arm.
            float L2b = JointOffsets[0] + JointOffsets[1] + JointOffsets[2] + ToolOffset[0];    //向量L方向总长度
            // This is the inverse of Z in GetEndPositionValue (Z = BaseOffset + lift -
            // ToolOffset[2]). For example, z = 300, BaseOffset = 100 and ToolOffset[2] = 20 give a
            // lift of 220.
            float L5 = z - BaseOffset + ToolOffset[2];   //向量E类型的总长度
            // If x² + y² is smaller than L2b², Math.Sqrt returns NaN. The angle check below then
            // rejects it, because every comparison with NaN is false.
            double ax2 = -L1b + Math.Sqrt(x * x + y * y - L2b * L2b);  //T轴水平长度 
            // Worked example: with L2b = 0, L1b = 100 and the target at (0, 300), ax2 = 200 and
            // ax1 = 0. Angle 0 points the arm along +Y, matching the forward formulas.
            double ax1 = -Math.Atan2(y, x) + Math.Atan2(L1b + ax2, L2b);
            if (ax1 > Math.PI)
            {
                // Above half a turn the raw angle is shifted by one full turn. The pose is
                // unchanged and only the reported angle moves toward the range CheckAngle accepts.
                ax1 -= Math.PI * 2;
            }
            double ax1Deg = ax1 * 180 / Math.PI;  //角度  
            if (!CheckAngle(ax1Deg))   //在位位置不在外侧
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax1);
            }
            #endregion
            // The output order is lift, rotation in degrees, then extension. This must match the
            // index order GetEndPositionValue reads.
            return (new float[] { L5, (float)(ax1Deg), (float)(ax2), 0, 0, 0 }, RobotError.no_error);
        }

        /// <summary>
        /// 检测是否是极限位置
        /// </summary>
        /// <param name="angleDeg"></param>
        /// <returns></returns>
        bool CheckAngle(double angleDeg)
        {
            // The bounds are strict, so exactly ±170 is rejected. NaN is also rejected.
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
        /// axis[3] X：0轴长度的补偿偏移 （暂时不使用）
        /// axis[4] Y：0轴长度的补偿偏移  （暂时不使用）
        /// axis[5] Z：0轴长度的补偿偏移  （暂时不使用）
        /// </summary>
        /// <param name="axisValues"></param>
        /// <returns></returns>
        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValues)
        {
            // Only the rotation at index 1 is range-checked. The lift and extension values are
            // used as given.
            if (!CheckAngle(axisValues[1]))  //底盘转动角度判断
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax1);//外侧同理NaN
            }

            //通过电机轴值计算得到X、Y、Z 比如1轴已知道底盘基座的水平位移长度
            //2轴已知的第一节长度的旋转角度，3轴已知的R[i]长度的旋转角度，加上底盘旋转，END点的机器人坐标x,y,z
            float ax1 = axisValues[0]; double ax1Rad = axisValues[1] * Math.PI / 180; float ax2 = axisValues[2];
            // The perpendicular offset term runs along the cosine and the extension along the
            // sine, so at angle 0 the extension points along +Y.
            double X = (JointOffsets[0] + JointOffsets[1] + JointOffsets[2] + ToolOffset[0]) * Math.Cos(ax1Rad) + (ArmDirOffset[0] + ArmDirOffset[1] + ArmDirOffset[2] + ax2 + ToolOffset[1]) * Math.Sin(ax1Rad);
            double Y = -(JointOffsets[0] + JointOffsets[1] + JointOffsets[2] + ToolOffset[0]) * Math.Sin(ax1Rad) + (ArmDirOffset[0] + ArmDirOffset[1] + ArmDirOffset[2] + ax2 + ToolOffset[1]) * Math.Cos(ax1Rad);
            double Z = BaseOffset + ax1 - ToolOffset[2];

            // Rotations are always reported as 0 because this type has no tool rotation axis.
            return (((float)X - UserCoordinateOfs.Item1, (float)Y - UserCoordinateOfs.Item2, (float)Z - UserCoordinateOfs.Item3, 0, 0, 0), RobotError.no_error);
        }


        /// <summary>
        /// 可以检测是否插补 可以就返回true 插补可能导致奇异情况下是可以进行一些算法转换防止零界情况
        /// 零界情况奇异情况下 不能检测奇异区域不让后续接着插补计算
        /// </summary>
        /// <param name="axisValues"></param>
        /// <returns></returns>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            // This always reports success. The centre check only happens inside GetAxisValue.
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
            // The tool heading is taken from the base rotation at index 1, since the tool has no
            // axis of its own.
            double rzRad = startAxValue[1] / 180 * Math.PI;

            if (toolCoordinate == ToolCoordinate.Tx)
            {
                // At heading 0, Tx moves along +X and Ty along +Y. The minus sign follows the
                // clockwise angle convention of the forward formulas.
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
                // Tz moves against +Z, so a positive distance lowers the tool.
                z -= distance;
            }
            // The new point is solved with interpolation on, so ending near the centre returns
            // singularity_region. The moved Cartesian point is returned even when solving fails.
            var axisValue = GetAxisValue(x, y, z, rx, ry, rz, true);
            return ((x, y, z, rx, ry, rz, axisValue.Item1), axisValue.Item2);
        }
    }
}
