/*
 * Converts between joint values and tool poses for an arm with two links turning in the horizontal
 * plane (axes 1 and 2), a vertical axis 3 and a rotating tool axis 4. GetAxisValue solves joints
 * from a pose and GetEndPositionValue the pose from joints, adding and then subtracting
 * UserCoordinateOfs so that a round trip returns the input. GetPositionAfterMovingInToolCoordinate
 * runs forward from the start joints, steps along a tool axis, and solves back with interpolation
 * checks on. The elbow side is taken from the inherited handSystem setting, and GetHandSystem
 * reads that side back from the sign of axis 2.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    public class ScalarOfBaseRotationRzData : BaseScalarData
    {
        /// <summary>
        /// Passes every geometry getter to the base class unchanged.
        /// </summary>
        public ScalarOfBaseRotationRzData(int subType, string name, Func<float> GetBaseHeight, Func<float[]> GetLinkLengths, Func<float[]> GetArmDirOffset, Func<float[]> GetJointOffsets, Func<float[]> GetExtendOffsets, Func<float[]> GetToolOffset, Func<float> GetBaseOffset, 
            Func<(float, float, float)> GetUesrCoordinateOfs) : 
            base(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs) { }

        /// <summary>
        /// Left elbows come out as π - u and Right ones as -π + u, with u in [0, π], so negative
        /// axis 2 means Right. Zero reads as Left.
        /// </summary>
        public override HandSystem GetHandSystem(float[] axisVal)
        {
            HandSystem handSystem=HandSystem.Left;
            if(axisVal[1] < 0)
                handSystem = HandSystem.Right;
            return handSystem;
        }

        /// <summary>
        /// On success returns {ax1, ax2, height, ax4, 0, 0} in degrees. On failure returns six NaN
        /// values with the first error met, checked in the order shown. rx and ry are not used.
        /// </summary>
        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            // Moves the target from the user frame to the base frame; GetEndPositionValue
            // subtracts the same offsets.
            x += UserCoordinateOfs.Item1;
            y += UserCoordinateOfs.Item2;
            z += UserCoordinateOfs.Item3;
            //Check if it is within the singularity region
            double radi = 50;

            // Only interpolated moves reject targets within 50 units of the base axis.
            if (x * x + y * y < radi * radi && isInterpolationOperation)
            {
                //在奇异区域内
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
            }
            double O = 0;
            double N = 0;
            double t = rz / 180.0 * Math.PI;
            // Wrist point: the target minus the tool offset turned by rz. Angles run from +Y, so
            // sin feeds X and cos feeds Y.
            double Px = x - ToolOffset[0] * Math.Cos(t) - ToolOffset[1] * Math.Sin(t);
            double Py = y - ToolOffset[1] * Math.Cos(t) + ToolOffset[0] * Math.Sin(t);
            // Atan2 takes the X term first, giving the bearing from +Y; its arguments are the same
            // expressions as Px and Py.
            double fai = Math.Atan2(x - ToolOffset[0] * Math.Cos(t) - ToolOffset[1] * Math.Sin(t), y - ToolOffset[1] * Math.Cos(t) + ToolOffset[0] * Math.Sin(t));
            // Law of cosines: u is the angle between the links, and deltaFai is the angle between
            // link 0 and the line to the wrist. Acos gives NaN when the wrist is out of reach or
            // too close, which becomes out_range below. Example with links 200 and 200, no
            // offsets, target (0, 282.84) and rz 0: fai 0, u π/2, deltaFai π/4.
            double u = Math.Acos((Math.Pow(LinkLengths[0], 2) + Math.Pow(LinkLengths[1], 2) - Math.Pow(Px, 2) - Math.Pow(Py, 2))
                     / (2 * LinkLengths[0] * LinkLengths[1]));
            double deltaFai = Math.Acos((Math.Pow(LinkLengths[0], 2) - Math.Pow(LinkLengths[1], 2) + Math.Pow(Px, 2) + Math.Pow(Py, 2))
                               / (2 * LinkLengths[0] * Math.Sqrt((Math.Pow(Px, 2) + Math.Pow(Py, 2)))));


            // Left gives O = -45° and N = 90° in the example; Right mirrors both.
            if (handSystem == HandSystem.Left)
            {
                O = fai - deltaFai;
                N = Math.PI - u;
            }
            else if (handSystem == HandSystem.Right)
            {
                O = fai + deltaFai;
                N = -Math.PI + u;
            }
            if (Double.IsNaN(O) || Double.IsNaN(N))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }
            // Wrapped into [-180, 180] by IEEERemainder; N needs no wrap since it lies within ±π.
            double ax1 = Math.IEEERemainder(O * 180 / Math.PI, 360);
            double ax2 = N * 180 / Math.PI;
            // Vertical axis; GetEndPositionValue undoes this with ax3 + BaseOffset -
            // ToolOffset[2].
            float ax3 = z - BaseOffset + ToolOffset[2];
            // The tool joint supplies the rest of the heading: in the example 0 - (-45) - 90 =
            // -45, after wrapping.
            double ax4 = Math.IEEERemainder(rz - ax1 - ax2, 360);
            //检查关节角度
            if (!CheckAngle(ax1))
            {
                //axis 1 out of range

                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax1);
            }
            if (!CheckAngle(ax2))
            {
                //axis 2 out of range
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax2);
            }
            if (!CheckAngle(ax4))
            {
                //axis 4 out of range 
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax4);
            }

            // A nearly straight elbow (|ax2| ≤ 15°) is rejected only for interpolated moves, after
            // the range checks.
            if (isInterpolationOperation && (ax2 <= 15) && (ax2 >= -15))//插补安全区判定
            {
                //奇异区
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
            }

            return (new float[] { (float)ax1, (float)ax2, ax3, (float)ax4, 0, 0 }, RobotError.no_error);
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
        /// Reverses GetAxisValue: {-45, 90, h, -45} with links 200 and 200 and no offsets gives (0,
        /// 282.84) and Rz 0. rx and ry are always returned as 0.
        /// </summary>
        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValues)
        {
            //检查关节角度
            if (!CheckAngle(axisValues[0]))
            {
                //axis 1 out of range
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax1);
            }
            if (!CheckAngle(axisValues[1]))
            {
                //axis 2 out of range
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax2);
            }
            // Axis 3 is converted as a length below, so the angle limit does not apply to it;
            // the rotary axis 4 gets the ±170 limit, as in GetAxisValue.
            if (!CheckAngle(axisValues[3]))
            {
                //axis 4 out of range
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax4);
            }

            double ax1 = axisValues[0] * Math.PI / 180;
            double ax2 = axisValues[1] * Math.PI / 180;
            double ax3 = (double)axisValues[2] + BaseOffset - ToolOffset[2];
            double ax4 = axisValues[3] * Math.PI / 180;
            double Px = LinkLengths[0] * Math.Sin(ax1) + LinkLengths[1] * Math.Sin(ax1 + ax2) + ToolOffset[1] * Math.Sin(ax1 + ax2 + ax4) + ToolOffset[0] * Math.Cos(ax1 + ax2 + ax4);
            double Py = LinkLengths[0] * Math.Cos(ax1) + LinkLengths[1] * Math.Cos(ax1 + ax2) + ToolOffset[1] * Math.Cos(ax1 + ax2 + ax4) - ToolOffset[0] * Math.Sin(ax1 + ax2 + ax4);
            // Rz is the unwrapped sum of the three rotary joints in degrees.
            float Rz = axisValues[0] + axisValues[1] + axisValues[3];
            return (((float)Px - UserCoordinateOfs.Item1, (float)Py - UserCoordinateOfs.Item2, (float)ax3 - UserCoordinateOfs.Item3, 0, 0, Rz), RobotError.no_error);
        }

        /// <summary>
        /// Accepts every joint vector; the interpolation limits live in GetAxisValue.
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

            // Returns the moved pose with its joints, all NaN whenever error is not no_error.
            return ((x, y, z, rx, ry, rz, t), error);

        }
    }
}
