/*
 * Solves inverse and forward kinematics for a mechanism whose first axis turns the arm in the X–Y
 * plane, followed by two rotary joints in the arm's plane. It converts between user-frame points
 * plus rz and a six-element axis array with zeros in the last three places. GetAxisValue removes
 * the user offset and a tool offset rotated by rz, finds the base angle from the horizontal
 * position and the offset d1, then solves the two links with the law of cosines.
 * GetEndPositionValue rotates the planar result back by axis 0 and reports that angle as rz.
 * GetPositionAfterMovingInToolCoordinate chains the forward solution, a tool-frame step and an
 * inverse solve.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    /// <summary>
    /// 平行2轴机器人回转型数据类
    /// </summary>
    public class ArmOf2PararrelBaseRotationData : BaseArmData
    {
        /// <summary>
        /// Passes all geometry accessors straight to the base class.
        /// </summary>
        public ArmOf2PararrelBaseRotationData(int subType, string name, Func<float> GetBaseHeight, Func<float[]> GetLinkLengths, Func<float[]> GetArmDirOffset, Func<float[]> GetJointOffsets, Func<float[]> GetExtendOffsets, Func<float[]> GetToolOffset, Func<float> GetBaseOffset, Func<(float, float, float)> GetUesrCoordinateOfs)
             : base(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs)
        {
        }

        /// <summary>
        /// rz (in degrees) orients the tool offset, while rx and ry are not read. On any error all
        /// six entries are NaN.
        /// </summary>
        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation /* 是否为插补运算 */)
        {

            x += UserCoordinateOfs.Item1;
            y += UserCoordinateOfs.Item2;
            z += UserCoordinateOfs.Item3;
            if (x == 0 && y == 0)
            {

                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }
            //机构参数
            double d1 = JointOffsets[0] + JointOffsets[1] + JointOffsets[2];
            // The keep-out radius d2 is |d1| plus 50. For example, d1 = −30 gives d2 = 80, so
            // during interpolation an adjusted target at (50, 50) fails because 5000 < 6400.
            double Z = d1;
            double d2;   //%偏置2                                  %原点到一轴法兰盘上奇异点的距离    
            //求解关节值    
            if (Z < 0)
            {
                d2 = -(Z) + 50;               //%提醒奇异点  至少50mm的裕量
            }
            else
            {
                d2 = Z + 50;           //%提醒奇异点  至少50mm的裕量
            }
            // Compares squared distances; only interpolated moves are blocked inside the circle.
            if ((x * x + y * y < d2 * d2) && isInterpolationOperation) //至少50mm裕量
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
            }

            //1轴 回转
            //求JT1 的驱动关节角以及肘节关节角
            double d3 = ArmDirOffset[0] + ArmDirOffset[1] + ArmDirOffset[2];
            double X;
            // The tool X/Y offset is rotated by rz before it is removed from the target.
            double angle = rz / 180f * Math.PI;
            X = x - (ToolOffset[0] * Math.Cos(angle)) - (ToolOffset[1] * Math.Sin(angle));
            double Y = y + (ToolOffset[0] * Math.Sin(angle)) - (ToolOffset[1] * Math.Cos(angle));
            double θ1 = Math.Atan2(Y, X);   //求出角度范围 -pi - pi
            // Angles from Atan2 below −π/2 get 2π added, so −120° becomes 240°.
            θ1 = θ1 < -Math.PI / 2 ? θ1 + 2 * Math.PI : θ1;
            // θ3 is the base angle: the bearing minus the angle d1 subtends at the horizontal
            // radius. A radius smaller than |d1| makes the square root NaN, and the point is
            // rejected below.
            double θ3 = Math.PI / 2 - θ1 - Math.Atan2(d1, Math.Sqrt(X * X + Y * Y - Math.Pow(d1, 2)));
            // Strips d1 and d3 in the rotated frame, so the reach inside the link plane is
            // XT1·sinθ3 + YT1·cosθ3.
            double XT1 = X - d1 * Math.Cos(θ3) - d3 * Math.Sin(θ3);
            double YT1 = Y + d1 * Math.Sin(θ3) - d3 * Math.Cos(θ3);
            float ZT1 = z + LinkLengths[2] - BaseHeight + ToolOffset[2];
            double XT11 = Math.Pow(XT1, 2);
            double YT11 = Math.Pow(YT1, 2);
            double ZT11 = Math.Pow(ZT1, 2);
            double l11 = Math.Pow(LinkLengths[0], 2);
            double l22 = Math.Pow(LinkLengths[1], 2);
            double theta1;
            // Uses the same law-of-cosines solution as the linear variant, but with the 3D
            // distance sqrt(XT1² + YT1² + ZT1²) as reach; beyond the combined link lengths the
            // Acos yields NaN.
            theta1 = Math.PI / 2 - Math.Atan2(ZT1, XT1 * Math.Sin(θ3) + YT1 * Math.Cos(θ3)) - Math.Acos((l11 - l22 + XT11 + YT11 + ZT11) / (2 * LinkLengths[0] * Math.Sqrt(XT11 + YT11 + ZT11)));
            double theta3;
            theta3 = Math.PI / 2 + theta1 - Math.Acos((l11 + l22 - XT11 - YT11 - ZT11) / (2 * LinkLengths[0] * LinkLengths[1]));
            if (double.IsNaN(θ3) ||double.IsNaN( theta1)||double.IsNaN(theta3))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN },  RobotError.out_range);
            }
            // IEEERemainder folds the base angle into [−180, 180]; for example, 270° becomes −90°
            // because 270/360 rounds to 1.
            double θ3RealVal = Math.IEEERemainder(θ3 * 180.0 / Math.PI, 360);
            double theta1RealVal = theta1 * 180.0 / Math.PI;
            double theta3RealVal = theta3 * 180.0 / Math.PI;


            // Axes are checked in the order ax1, ax2, ax3, so only the first failure is reported.
            if (!CheckAngle(θ3RealVal))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax1);
            }
            if (!CheckAngle(theta1RealVal))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax2);
            }
            if (!CheckAngle(theta3RealVal))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax3);
            }

            // Applies the same inclusive 75–105 degree singular band, and only when interpolating.
            if(isInterpolationOperation && theta1RealVal-theta3RealVal>=75&&theta1RealVal - theta3RealVal <= 105)
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
            }
            return (new float[] { (float)θ3RealVal, (float)theta1RealVal, (float)theta3RealVal, 0, 0, 0 }, RobotError.no_error);
        }

        private bool CheckAngle(double angleDeg)
        {
            if ((angleDeg <= -170) || (angleDeg >= 170))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Needs at least three axis values, and all three are angle-limited here.
        /// </summary>
        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValues)
        {
            #region   先判断轴的角度是否超范围  
            if (!CheckAngle(axisValues[0]))
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax1);
            }
            if (!CheckAngle(axisValues[1]))
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax2);
            }
            if (!CheckAngle(axisValues[2]))
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax3);
            }
            #endregion 
            //将角度转化为弧度
            double θ3Rad = (axisValues[0] * Math.PI / 180.0);
            double theta1Rad = (axisValues[1] * Math.PI / 180.0);
            double theta3Rad = (axisValues[2] * Math.PI / 180.0);


            //机构参数
            double d1 = JointOffsets[0] + JointOffsets[1] + JointOffsets[2];
            double d3 = ArmDirOffset[0] + ArmDirOffset[1] + ArmDirOffset[2];

            //求末端位置
            double rz = θ3Rad * 180.0 / Math.PI;


            var Y1 = LinkLengths[0] * Math.Sin(theta1Rad) + LinkLengths[1] * Math.Cos(theta3Rad) + d3;
            // X holds the vertical coordinate and is returned as the third component.
            var X = LinkLengths[0] * Math.Cos(theta1Rad) - LinkLengths[1] * Math.Sin(theta3Rad) + BaseHeight - LinkLengths[2] - ToolOffset[2];
            // Rotates the planar reach Y1, d1 and the tool X/Y offset by the base angle into user
            // X and Y.
            var x1 = Y1 * Math.Sin(θ3Rad) + d1 * Math.Cos(θ3Rad) + ToolOffset[0] * Math.Cos(θ3Rad) + ToolOffset[1] * Math.Sin(θ3Rad);
            var y = Y1 * Math.Cos(θ3Rad) - d1 * Math.Sin(θ3Rad) - ToolOffset[0] * Math.Sin(θ3Rad) + ToolOffset[1] * Math.Cos(θ3Rad);

            return (((float)x1 - UserCoordinateOfs.Item1, (float)y - UserCoordinateOfs.Item2, (float)X - UserCoordinateOfs.Item3, 0, 0, (float)rz), RobotError.no_error);
        }

        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            // Uses the same thresholds as the linear variant: above 90 gives init_pos, and 75 to
            // 90 gives singularity_region.
            var diff = axisValues[1] - axisValues[2];
            if (diff > 90)
            {
                return RobotError.init_pos;
            }
            else if (diff >= 75)
            {
                return RobotError.singularity_region;
            }
            return RobotError.no_error;
        }

        public override ((float, float, float, float, float, float,float[]), RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, ToolCoordinate toolCoordinate)
        {
            var ret = GetEndPositionValue(startAxValue);

            var x = ret.Item1.Item1;
            var y = ret.Item1.Item2;
            var z = ret.Item1.Item3;
            var rx = ret.Item1.Item4;
            var ry = ret.Item1.Item5;
            var rz = ret.Item1.Item6;
            // Here rz is axis 0 in degrees, so tool X/Y steps follow the base rotation. With rz =
            // 90, Tx changes y by −distance and Ty changes x by +distance.
            var tempRZ = ret.Item1.Item6 / 180f * Math.PI;
            if (toolCoordinate == ToolCoordinate.Tx)//移动工具坐标系X方向的值
            {
                x = x + distance * (float)Math.Cos(tempRZ);
                y = y - distance * (float)Math.Sin(tempRZ);
            }
            else if (toolCoordinate == ToolCoordinate.Ty)//移动工具坐标系Y方向的值
            {
                x = x + distance * (float)Math.Sin(tempRZ);
                y = y + distance * (float)Math.Cos(tempRZ);
            }
            else if (toolCoordinate == ToolCoordinate.Tz)//Z方向
            {
                // Tz lowers z by distance regardless of rz.
                z = z - distance;
            }
            // Interpolation checks are on, so both the near-axis circle and the singular band
            // apply to the moved point.
            var ret2 = GetAxisValue(x, y, z, rx, ry, rz,true);
            return ((x, y, z, rx, ry, rz, ret2.Item1), ret2.Item2);
        }
    }
}
