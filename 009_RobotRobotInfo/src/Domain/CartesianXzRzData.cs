/*
 * Maps between the tool-tip pose and the axis positions of an X-Z gantry with an Rz rotation. Here
 * the tool offset shifts X and Z without rotating with Rz. Axis arrays are [X, Z, Rz]: y is
 * ignored on input and reported as 0 on output. Tool moves use the base-class version.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    /// <summary>
    /// 这是提供水平机械臂的数据
    /// ToolOffset:工具偏移量：0表示X方向偏移，2表示Z方向偏移
    /// X是横向移动，Z是上下移动，仅仅XZRz的RZ轴
    /// 指的是绕垂直轴线进行旋转运动
    /// </summary>
    public class CartesianXzRzData : BaseCartesianData
    {
        public CartesianXzRzData(int subType, string name,
           Func<float[]> GetLinkLengths,
           Func<float[]> GetJointOffsets,
           Func<float[]> GetToolOffset,
           Func<(float x, float y, float z)> GetUesrCoordinateOfs)
           : base(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs)
        {
        }

        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            //吸盘的偏差
            float up1_2_axt_offset = ToolOffset[0];
            float up1_2_axz_offset = ToolOffset[2];

            // Example: offsets X = 10 and Z = 20 with target x = 100, z = 50 give axes 90 and 70,
            // whatever rz is.
            float new_x = x - up1_2_axt_offset;
            float new_z = z + up1_2_axz_offset;

            // The Rz limit is exclusive at ±170°. y, rx, ry and the interpolation flag are
            // ignored.
            if (!CheckAngle(rz)) { return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax3); };
            // Z sits at index 1 and Rz at index 2 of the returned array.
            return (new float[] { new_x + UserCoordinateOfs.x, new_z + UserCoordinateOfs.z, rz }, RobotError.no_error);
        }

        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValue)
        {
            if (!CheckAngle(axisValue[2])) { return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax3); };
            float dusk_x = ToolOffset[0];
            float dusk_z = ToolOffset[2];

            // Adding the X offset and subtracting the Z offset undoes GetAxisValue. In the
            // example, 90 and 70 map back to 100 and 50.
            float new_x = axisValue[0] + dusk_x;
            float new_z = axisValue[1] - dusk_z;

            return ((new_x - UserCoordinateOfs.x, 0, new_z - UserCoordinateOfs.z, 0, 0, axisValue[2]), RobotError.no_error);
        }
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues) { return RobotError.no_error; }
        /// <summary>
        ///  检查指定角度参数是否允许角度。
        /// </summary>
        private bool CheckAngle(double angleDeg)
        {
            // Exactly ±170° fails.
            if (angleDeg <= -170 || angleDeg >= 170)
            {
                return false;
            }

            return true;
        }
    }
}
