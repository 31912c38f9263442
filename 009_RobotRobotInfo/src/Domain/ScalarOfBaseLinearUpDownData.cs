/*
 * Converts between joint values and tool poses for an arm with a linear carriage along X (axis 1),
 * rotary axes 2 and 4 in the horizontal plane, and a vertical axis 3. GetAxisValue solves joints
 * from a pose and GetEndPositionValue does the reverse: the user offset is added on the way in and
 * subtracted on the way out. GetPositionAfterMovingInToolCoordinate runs forward, steps along a
 * tool axis, then solves back with interpolation on. The sign of axis 2 follows the inherited
 * handSystem setting, which GetHandSystem reads back from a joint vector.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    public class ScalarOfBaseLinearUpDownData : BaseScalarData
    {
        /// <summary>
        /// Passes every geometry getter to the base class unchanged.
        /// </summary>
        public ScalarOfBaseLinearUpDownData(int subType, string name, Func<float> GetBaseHeight, Func<float[]> GetLinkLengths, Func<float[]> GetArmDirOffset, Func<float[]> GetJointOffsets, Func<float[]> GetExtendOffsets, Func<float[]> GetToolOffset, Func<float> GetBaseOffset, Func<(float, float, float)> GetUesrCoordinateOfs) : base(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs) { }

        public override HandSystem GetHandSystem(float[] axisVal)
        {
            HandSystem handSystem = HandSystem.Left;
            // Positive axis 2 is Right, matching the +acos that GetAxisValue uses for Right; zero
            // reads as Left.
            if (axisVal[1] > 0)
                handSystem = HandSystem.Right;
            return handSystem;
        }

        /// <summary>
        /// The carriage absorbs any X, so link 0's reach alone must cover Y: Py / LinkLengths[0]
        /// has to lie in [-1, 1]. Returns {carriage, ax2°, height, ax4°, 0, 0}, or six NaN values
        /// with an error.
        /// </summary>
        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            x += UserCoordinateOfs.Item1;
            y += UserCoordinateOfs.Item2;
            z += UserCoordinateOfs.Item3;


            double Px, Py;
            double ax2;
            double u;
            // Despite its name, this holds the tool heading rz in radians, not a joint angle.
            double ax4 = rz * Math.PI / 180;

            // Wrist point: the target with the second link and tool offset removed, turned by rz
            // from +Y.
            Px = x - (LinkLengths[1] + ToolOffset[1]) * Math.Sin(ax4) - ToolOffset[0] * Math.Cos(ax4);
            Py = y - (LinkLengths[1] + ToolOffset[1]) * Math.Cos(ax4) + ToolOffset[0] * Math.Sin(ax4);

            if (handSystem == HandSystem.Right)
            {
                // Example: links 200 and 100, no offsets, rz 0, target (300, 200). Then Py = 100
                // and acos(0.5) gives ±60°.
                ax2 = Math.Acos(Py / LinkLengths[0]);
            }
            else
            {
                ax2 = -Math.Acos(Py / LinkLengths[0]);
            }

            // The ±5° band is rejected on every call, interpolated or not. A NaN ax2 fails both
            // comparisons and falls through to out_range below.
            double temp= ax2 * 180 / Math.PI;
            if(temp<=5&&temp>=-5)
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);

            // Joint 4 supplies the rest of the heading: in the example 0 - 60 = -60°. It is not
            // wrapped, so rz 170 with ax2 -20 gives 190 and fails the limit.
            u = ax4 - ax2;
            if (Double.IsNaN(ax2) || Double.IsNaN(u))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }
            // The carriage takes whatever X link 0 leaves: 300 - 200·sin 60° ≈ 126.8.
            double ax1 = Px - LinkLengths[0] * Math.Sin(ax2);
            // The height uses only ToolOffset[2]; GetEndPositionValue subtracts it back.
            float ax3 = z + ToolOffset[2];
            double ax4_temp = u * 180 / Math.PI;
            //检查关节角度
            if (!CheckAngle(temp))
            {
                //axis 2 out of range
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax2);
            }
            if (!CheckAngle(ax4_temp))
            {
                //axis 4 out of range 
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax4);
            }
            return (new float[] { (float)ax1, (float)temp, ax3, (float)ax4_temp, 0, 0 }, RobotError.no_error);
        }

        /// <summary>
        /// The limit is open: exactly ±170 fails.
        /// </summary>
        private bool CheckAngle(double angleDeg)
        {
            if (angleDeg <= -170 || angleDeg >= 170)
                return false;
            return true;
        }

        /// <summary>
        /// Axes 1 and 3 are lengths and are not range checked. Example: {126.8, 60, h, -60} with
        /// the earlier geometry gives back (300, 200) and Rz 0.
        /// </summary>
        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValues)
        {
            //检查关节角度
            if (!CheckAngle(axisValues[1]))
            {
                //axis 2 out of range
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax2);
            }

            if (!CheckAngle(axisValues[3]))
            {
                //axis 4 out of range 
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax4);
            }

            double ax2 = axisValues[1] * Math.PI / 180;
            double ax4 = axisValues[3] * Math.PI / 180;
            double ax3 = (double)axisValues[2] - (double)ToolOffset[2];
            double Px = (double)LinkLengths[0] * Math.Sin(ax2) + (double)(LinkLengths[1] + ToolOffset[1]) * Math.Sin(ax2 + ax4) + (double)ToolOffset[0] * Math.Cos(ax2 + ax4) + axisValues[0];
            double Py = LinkLengths[0] * Math.Cos(ax2) + (LinkLengths[1] + ToolOffset[1]) * Math.Cos(ax2 + ax4) - (double)ToolOffset[0] * Math.Sin(ax2 + ax4);
            float Rz = axisValues[1] + axisValues[3];
            return (((float)Px - UserCoordinateOfs.Item1, (float)Py - UserCoordinateOfs.Item2, (float)ax3 - UserCoordinateOfs.Item3, 0, 0, Rz), RobotError.no_error);
        }

        /// <summary>
        /// Accepts every joint vector without checks.
        /// </summary>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            return RobotError.no_error;
        }

        public override ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, ToolCoordinate toolCoordinate)
        {
            //1. 计算末端位置值
            ((float, float, float, float, float, float), RobotError) endPositionValue = GetEndPositionValue(startAxValue);
            float x = endPositionValue.Item1.Item1;
            float y = endPositionValue.Item1.Item2;
            float z = endPositionValue.Item1.Item3;
            float rx = endPositionValue.Item1.Item4;
            float ry = endPositionValue.Item1.Item5;
            float rz = endPositionValue.Item1.Item6;


            //2. 跟据偏移方向计算出xyz的偏移
            double angle = endPositionValue.Item1.Item6 / 180 * Math.PI;
            if (toolCoordinate == ToolCoordinate.Tx)
            {
                x += distance * (float)Math.Cos(angle);
                y -= distance * (float)Math.Sin(angle);
            }
            else if (toolCoordinate == ToolCoordinate.Ty)
            {
                x += distance * (float)Math.Sin(angle);
                y += distance * (float)Math.Cos(angle);
            }
            else if (toolCoordinate == ToolCoordinate.Tz)
            {
                z -= distance;
            }


            //4. 计算偏移后的坐标
            // 重新计算从末端运动后的起始位置 
            (float[] t, RobotError error) = GetAxisValue(x, y, z, rx, ry, rz, true);

            // Returns the moved pose with its joints, all NaN on failure.
            return ((x, y, z, rx, ry, rz, t), error);

        }
    }
}
