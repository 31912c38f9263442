/*
 * Maps between the tool-tip pose and the axis positions of an X-Y-Z gantry with an Rz rotation.
 * The X/Y tool offset rotates with Rz, while the Z offset (ToolOffset[2]) is a plain shift: added
 * in the inverse and subtracted in the forward. Axis arrays are [X, Y, Z, Rz], and Rz failures
 * report axis 4. Tool moves follow Rz in the horizontal plane, and Tz lowers Z.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    /// <summary>
    /// 这是提供水平机械臂的数据
    /// ToolOffset:工具偏移量：0表示X方向偏移，1表示Y方向偏移，2表示Z方向偏移
    /// X是横向移动，Y是纵向移动，Z是上下移动，Rz
    /// 指的是绕垂直轴线进行旋转运动
    /// </summary>
    public class CartesianXyzRzData : BaseCartesianData
    {
        public CartesianXyzRzData(int subType, string name, Func<float[]> GetLinkLengths, Func<float[]> GetJointOffsets, Func<float[]> GetToolOffset, Func<(float x, float y, float z)> GetUesrCoordinateOfs)
            : base(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs)
        { }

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
            // The X/Y offset is rotated by rz, while the Z offset is not rotated.
            float dust_z = ToolOffset[2];
            //吸盘偏移量随Rz旋转后对位置的影响
            double rx_arc = rz * Math.PI / 180;
            double sinRx = Math.Sin(rx_arc);
            double cosRx = Math.Cos(rx_arc);
            // Example: offset (10, 0, 20), rz = 0, target (100, 50, 100). This gives axes X = 90,
            // Y = 50, Z = 120 before the user offset is applied.
            float new_x = (float)(x - (dust_x * cosRx + dust_y * sinRx));
            float new_y = (float)(y + (dust_x * sinRx - dust_y * cosRx));
            float new_z = z + dust_z;
            // The Rz limit is checked after the offset math, with an exclusive ±170°. rx, ry and
            // the interpolation flag are ignored.
            if (!CheckAngle(rz)) { return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax4); }
            // The returned array has four elements, with the user offset added to X, Y and Z.
            return (new float[] { new_x + UserCoordinateOfs.x, new_y + UserCoordinateOfs.y, new_z + UserCoordinateOfs.z, rz }, RobotError.no_error);
        }

        /// <summary>
        /// 根据工具坐标系坐标获得测量坐标系角度
        /// </summary>
        /// <param name="axisValue">X，Y，Z，Rz的值</param>
        /// <returns>测量坐标系的X，Y，Z，rx，ry，rz的值</returns>
        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValue)
        {
            // Rz is axisValue[3], so the array needs at least four elements.
            if (!CheckAngle(axisValue[3])) { return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax4); }
            float dusk_x = ToolOffset[0];
            float dusk_y = ToolOffset[1];
            float dusk_z = ToolOffset[2];
            double rx_arc = axisValue[3] * Math.PI / 180;
            double sinRx = Math.Sin(rx_arc);
            double cosRx = Math.Cos(rx_arc);
            float new_x = (float)(axisValue[0] + dusk_x * cosRx + dusk_y * sinRx);
            float new_y = (float)(axisValue[1] - dusk_x * sinRx + dusk_y * cosRx);
            // Subtracting dust_z undoes the z + dust_z of GetAxisValue. In the example, 120 maps
            // back to 100.
            float new_z = axisValue[2] - dusk_z;

            // rx and ry are always 0 here.
            return ((new_x - UserCoordinateOfs.x, new_y - UserCoordinateOfs.y, new_z - UserCoordinateOfs.z, 0, 0, axisValue[3]), RobotError.no_error);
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
        /// 根据当前机械臂角度获取在工具坐标移动一段距离后点位的各种状态
        /// </summary>
        /// <param name="startAxValue">当前角度</param>
        /// <param name="distance">移动的距离</param>
        /// <param name="toolCoordinate">工具坐标{0：工具坐标X，1：工具坐标Y，2: 工具坐标Z}</param>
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

            // Tx and Ty follow the Rz-rotated tool axes. With rz = 90°, Tx moves -Y. A positive Tz
            // distance lowers z.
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
            else if (toolCoordinate == ToolCoordinate.Tz)//tz方向
            {
                z = z - distance;
            }

            // The inverse solve runs with the interpolation flag set, which this class ignores.
            var axisValueAfterMove = GetAxisValue(x, y, z, rx, ry, rz, true);
            return ((x, y, z, rx, ry, rz, axisValueAfterMove.Item1), axisValueAfterMove.Item2);
        }
    }
}
