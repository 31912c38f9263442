/*
 * Solves inverse and forward kinematics for a mechanism with one linear axis along X and two
 * rotary joints working in the Y–Z plane. It converts between user-frame Cartesian points and a
 * six-element axis array whose last three entries are zero. GetAxisValue removes the user offset,
 * tool offset and offset sums, then solves the two links with the law of cosines.
 * GetEndPositionValue runs the same geometry forward. GetPositionAfterMovingInToolCoordinate
 * chains the forward solution, a step along a tool axis, and an inverse solve with interpolation
 * checks on.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    /// <summary>
    /// 平行2轴机器人坐标移动型机构数据类
    /// </summary>
    public class ArmOf2PararrelBaseLinearData : BaseArmData
    {
        /// <summary>
        /// Passes every geometry accessor straight to the base class, which supplies the offsets,
        /// link lengths and base height read below.
        /// </summary>
        public ArmOf2PararrelBaseLinearData(int subType, string name, Func<float> GetBaseHeight, Func<float[]> GetLinkLengths, Func<float[]> GetArmDirOffset, Func<float[]> GetJointOffsets, Func<float[]> GetExtendOffsets, Func<float[]> GetToolOffset, Func<float> GetBaseOffset, Func<(float, float, float)> GetUesrCoordinateOfs)
             : base(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs)
        {
        }

        /// <summary>
        /// Returns the axis array and an error code, and on any error all six entries are NaN. rx,
        /// ry and rz are accepted but not read.
        /// </summary>
        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation /* 是否为插补运算 */)
        {

            // The user-frame offset is added here and subtracted again at the end of
            // GetEndPositionValue.
            x += UserCoordinateOfs.Item1;
            y += UserCoordinateOfs.Item2;
            z += UserCoordinateOfs.Item3;
            // The test runs on the offset-adjusted point, so a user point that maps to X = Y = 0
            // is reported as out_range.
            if (x == 0 && y == 0)
            {

                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }

            //机构参数
            double d1 = JointOffsets[0] + JointOffsets[1] + JointOffsets[2];
            double d3 = ArmDirOffset[0] + ArmDirOffset[1] + ArmDirOffset[2];
            // XT1 is the linear axis value itself: the X target minus the tool X offset and the
            // joint-offset sum d1.
            double XT1 = x - ToolOffset[0]- d1;
            double YT1 = y - ToolOffset[1]- d3;
            float ZT1 = z + LinkLengths[2] - BaseHeight + ToolOffset[2];
            double YT11 = Math.Pow(YT1, 2);
            double ZT11 = Math.Pow(ZT1, 2);
            double l11 = Math.Pow(LinkLengths[0], 2);
            double l22 = Math.Pow(LinkLengths[1], 2);
            // Law of cosines with reach r = sqrt(YT1² + ZT1²). When r exceeds LinkLengths[0] +
            // LinkLengths[1], the Acos argument goes above 1 and yields NaN. For example, links
            // 300 and 200 with r = 600 give (90000 − 40000 + 360000) / (2·300·600) ≈ 1.14.
            double theta1 = Math.PI / 2 - Math.Atan2(ZT1, YT1) - Math.Acos((l11 - l22 + YT11 + ZT11) / (2 * LinkLengths[0] * Math.Sqrt(YT11 + ZT11)));
            double theta3 = Math.PI / 2 + theta1 - Math.Acos((l11 + l22 - YT11 - ZT11) / (2 * LinkLengths[0] * LinkLengths[1]));
            // NaN from either Acos means the point cannot be reached, and it is reported as
            // out_range before any angle limit is checked.
            if (double.IsNaN(theta1)|| double.IsNaN(theta3))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }
            double theta1RealVal = theta1 * 180.0 / Math.PI;
            double theta3RealVal = theta3 * 180.0 / Math.PI;

            if (!CheckAngle(theta1RealVal))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax2);
            }
            if (!CheckAngle(theta3RealVal))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax3);
            }
            // A difference theta1 − theta3 from 75 to 105 degrees inclusive is rejected only for
            // interpolated moves; point-to-point solutions in that band are still returned.
            if (isInterpolationOperation && theta1RealVal - theta3RealVal >= 75 && theta1RealVal - theta3RealVal <= 105)
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
            }
            return (new float[] { (float)XT1, (float)theta1RealVal, (float)theta3RealVal, 0, 0, 0 }, RobotError.no_error);
        }

        /// <summary>
        /// The limit is exclusive: 169.9 passes, while 170 and −170 fail.
        /// </summary>
        private bool CheckAngle(double angleDeg)
        {
            if ((angleDeg <= -170) || (angleDeg >= 170))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Needs at least three entries. Only indices 1 and 2 are angle-checked, and the rotation
        /// outputs are always zero.
        /// </summary>
        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValues)
        {
            #region   先判断轴的角度是否超范围     
            // Axis 1 is linear and not angle-limited.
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
            double theta1Rad = (axisValues[1] * Math.PI / 180.0);
            double theta3Rad = (axisValues[2] * Math.PI / 180.0);

            //机构参数
            double d1 = JointOffsets[0] + JointOffsets[1] + JointOffsets[2];
            double d3 = ArmDirOffset[0] + ArmDirOffset[1] + ArmDirOffset[2];

            // Adds back d1 and the tool X offset that GetAxisValue removed from the linear axis.
            var X1 = axisValues[0]+d1+ToolOffset[0];
            var Y1 = LinkLengths[0] * Math.Sin(theta1Rad) + LinkLengths[1] * Math.Cos(theta3Rad) + d3+ToolOffset[1];
            var Z = LinkLengths[0] * Math.Cos(theta1Rad) - LinkLengths[1] * Math.Sin(theta3Rad) + BaseHeight - LinkLengths[2] - ToolOffset[2];


            return (( (float)X1 - UserCoordinateOfs.Item1, (float)Y1 - UserCoordinateOfs.Item2, (float)Z - UserCoordinateOfs.Item3, 0, 0, 0), RobotError.no_error);
        }
         
        /// <summary>
        /// Classifies axis 1 minus axis 2. Above 90 gives init_pos, 75 to 90 gives
        /// singularity_region, and lower gives no_error; for example, 80 gives singularity_region
        /// and 95 gives init_pos.
        /// </summary>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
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

        public override ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, ToolCoordinate toolCoordinate)
        {
            var ret = GetEndPositionValue(startAxValue);

            var x = ret.Item1.Item1;
            var y = ret.Item1.Item2;
            var z = ret.Item1.Item3;
            var rx = ret.Item1.Item4;
            var ry = ret.Item1.Item5;
            var rz = ret.Item1.Item6;
            // GetEndPositionValue returns rz = 0 for this mechanism, so tempRZ is 0, Tx shifts
            // only x by distance and Ty shifts only y.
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
                // A positive distance along Tz lowers z; any other ToolCoordinate value leaves the
                // pose unchanged.
                z = z - distance;
            }
            // Interpolation checks are enabled, so the singular band is rejected. The result pairs
            // the moved pose with the new axes and their error.
            var ret2 = GetAxisValue(x, y, z, rx, ry, rz, true);
            return ((x, y, z, rx, ry, rz,ret2.Item1), ret2.Item2);
        }
    }
}
