/*
 * Maps between the tool-tip position and the axis positions of an X-Y gantry with an Rz rotation.
 * The X/Y tool offset (ToolOffset[0] and [1]) rotates with Rz, so the inverse subtracts the
 * rotated offset and the forward adds it back. Axis arrays are [X, Y, Rz]. Cartesian poses report
 * z, rx and ry as 0, and the user offset is added on the way in and subtracted on the way out.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    /// <summary>
    /// 这是提供水平机械臂的数据
    /// ToolOffset:工具偏移量：0表示X方向偏移，1表示Y方向偏移
    /// X是横向移动，Y是纵向移动，仅仅XYRz的RZ轴
    /// 指的是绕垂直轴线进行旋转运动
    /// </summary>
    public class CartesianXyRzData : BaseCartesianData
    {
        public CartesianXyRzData(int subType, string name,
           Func<float[]> GetLinkLengths,
           Func<float[]> GetJointOffsets,
           Func<float[]> GetToolOffset,
           Func<(float x, float y, float z)> GetUesrCoordinateOfs)
           : base(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs)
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
            //吸盘的偏差
            float dust_x = ToolOffset[0];
            float dust_y = ToolOffset[1];
            //吸盘偏移量随Rz旋转后对位置的影响
            double rx_arc = rz * Math.PI / 180;
            // Rz is converted to radians and used to rotate the offset. With offset (10, 0) and rz
            // = 90°, new_x = x and new_y = y + 10. The forward step then gives y - 10, so the two
            // cancel.
            double sinRx = Math.Sin(rx_arc);
            double cosRx = Math.Cos(rx_arc);
            float new_x = (float)(x - (dust_x * cosRx + dust_y * sinRx));
            float new_y = (float)(y + (dust_x * sinRx - dust_y * cosRx));
            // The Rz limit is checked after the offset math, with an exclusive ±170°. z, rx, ry
            // and isInterpolationOperation do not affect the result.
            if (!CheckAngle(rz)) { return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax3); };
            // On success the array has three elements, with the user offset added to X and Y.
            return (new float[] { new_x + UserCoordinateOfs.x, new_y + UserCoordinateOfs.y, rz }, RobotError.no_error);
        }

        /// <summary>
        /// 根据工具坐标系坐标获得测量坐标系角度
        /// </summary>
        /// <param name="axisValue">X，Y，Rz的值</param>
        /// <returns>测量坐标系的X，Y，Z，rx，ry，rz的值</returns>
        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValue)
        {
            // The Rz limit is checked before axisValue is read further. The array needs at least
            // three elements.
            if (!CheckAngle(axisValue[2])) { return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax3); };
            float dusk_x = ToolOffset[0];
            float dusk_y = ToolOffset[1];
            double rx_arc = axisValue[2] * Math.PI / 180;
            double sinRx = Math.Sin(rx_arc);
            double cosRx = Math.Cos(rx_arc);

            float new_x = (float)(axisValue[0] + dusk_x * cosRx + dusk_y * sinRx);
            float new_y = (float)(axisValue[1] - dusk_x * sinRx + dusk_y * cosRx);

            // z, rx and ry are always 0 here, and rz is the Rz axis value unchanged.
            return ((new_x - UserCoordinateOfs.x, new_y - UserCoordinateOfs.y, 0, 0, 0, axisValue[2]), RobotError.no_error);
        }
        /// <summary>
        /// 检查利用轴空间进行插补运算是否可能
        /// </summary>
        /// <param name="axisValues">注意这里的值不是末端笛卡尔坐标系的值，而是机械臂的轴值</param>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues) { return RobotError.no_error; }

        /// <summary>
        ///  检查指定角度参数是否允许角度。
        /// </summary>
        private bool CheckAngle(double angleDeg)
        {
            //允许范围为-170到170度
            if (angleDeg <= -170 || angleDeg >= 170)
            {
                // Exactly ±170° fails.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Tx and Ty move along tool axes rotated by Rz. With rz = 0, Tx is +X. With rz = 90°, Tx
        /// is -Y and Ty is +X. Tz is not handled, so z stays unchanged.
        /// </summary>
        public override ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, ToolCoordinate toolCoordinate)
        {
            var startEndPosition = GetEndPositionValue(startAxValue);
            if (startEndPosition.Item2 != RobotError.no_error) { return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }), startEndPosition.Item2); }
            float x = startEndPosition.Item1.Item1;
            float y = startEndPosition.Item1.Item2;
            float z = startEndPosition.Item1.Item3;
            float rx = startEndPosition.Item1.Item4;
            float ry = startEndPosition.Item1.Item5;
            float rz = startEndPosition.Item1.Item6;

            double radrz = startEndPosition.Item1.Item6 / 180f * Math.PI;

            if (toolCoordinate == ToolCoordinate.Tx)//tx方向
            {
                x = x + distance * (float)Math.Cos(radrz);
                y = y - distance * (float)Math.Sin(radrz);
            }
            else if (toolCoordinate == ToolCoordinate.Ty)//ty方向
            {
                x = x + distance * (float)Math.Sin(radrz);
                y = y + distance * (float)Math.Cos(radrz);
            }

            // The inverse solve runs with the interpolation flag set, but this class's inverse
            // ignores that flag.
            var axisValueAfterMove = GetAxisValue(x, y, z, rx, ry, rz, true);
            return ((x, y, z, rx, ry, rz, axisValueAfterMove.Item1), axisValueAfterMove.Item2);
        }
    }
}
