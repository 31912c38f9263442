/*
 * Converts between joint values and tool poses for an arm with one vertical axis (axis 1) and
 * three axes that turn in the horizontal plane through LinkLengths[0], [1] and [2]. GetAxisValue
 * solves joints from a pose. GetEndPositionValue solves the pose from joints, so a round trip
 * returns the input: the first adds UserCoordinateOfs and the second subtracts it.
 * GetPositionAfterMovingInToolCoordinate chains the two: forward from the start joints, a step
 * along a tool axis, then back to joints with the interpolation checks on. The elbow side in
 * GetAxisValue comes from the inherited handSystem setting, and GetHandSystem reads that side back
 * from a joint vector.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    public class ScalarOf3LinkBaseUpDownData : BaseScalarData
    {
        /// <summary>
        /// Passes every geometry getter to the base class unchanged; this class keeps no state of
        /// its own.
        /// </summary>
        public ScalarOf3LinkBaseUpDownData(int subType, string name, Func<float> GetBaseHeight, Func<float[]> GetLinkLengths, Func<float[]> GetArmDirOffset, Func<float[]> GetJointOffsets, Func<float[]> GetExtendOffsets, Func<float[]> GetToolOffset, Func<float> GetBaseOffset, 
            Func<(float, float, float)> GetUesrCoordinateOfs) : 
            base(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs) { }

        /// <summary>
        /// Reads the side from the sign of axis 3. GetAxisValue gives Left an elbow of π - u and
        /// Right -π + u, with u in [0, π], so Left elbows are never negative and Right ones never
        /// positive. An elbow of exactly 0 reads as Left.
        /// </summary>
        public override HandSystem GetHandSystem(float[] axisVal)
        {
            HandSystem handSystem = HandSystem.Left;
            if (axisVal[2] < 0)
                handSystem = HandSystem.Right;
            return handSystem;
        }

        /// <summary>
        /// On success returns {height, ax2, ax3, ax4 in degrees, 0, 0}. On failure returns six NaN
        /// values with the first error met, in the order checked below. rx and ry are not used.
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

            // Only interpolated moves reject targets within 50 units of the base axis;
            // point-to-point moves still get a solution there.
            if (x * x + y * y < radi * radi && isInterpolationOperation)
            {
                //在奇异区域内
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
            }
            double O = 0;
            double N = 0;
            double t = rz / 180.0 * Math.PI;
            // Wrist point: the target minus the third link and tool offset, turned by rz. Angles
            // are measured from +Y (sin gives X, cos gives Y), as in the forward formulas.
            double Px = x - ToolOffset[0] * Math.Cos(t) - (LinkLengths[2] + ToolOffset[1]) * Math.Sin(t);
            double Py = y - (LinkLengths[2] + ToolOffset[1]) * Math.Cos(t) + ToolOffset[0] * Math.Sin(t);
            // Atan2 takes the X term first, so fai is the bearing of the wrist point measured from
            // +Y. Its two arguments are the same expressions as Px and Py.
            double fai = Math.Atan2(x - ToolOffset[0] * Math.Cos(t) - (LinkLengths[2] + ToolOffset[1]) * Math.Sin(t), y - (LinkLengths[2] + ToolOffset[1]) * Math.Cos(t) + ToolOffset[0] * Math.Sin(t));
            // Law of cosines: u is the angle between the two links and deltaFai the angle between
            // link 0 and the line to the wrist. Acos gives NaN when the wrist is beyond L0+L1 or
            // inside |L0-L1|, which becomes out_range below. Example with links 200, 200, 0, no
            // offsets, target (0, 282.84) and rz 0: fai 0, u π/2, deltaFai π/4.
            double u = Math.Acos((Math.Pow(LinkLengths[0], 2) + Math.Pow(LinkLengths[1], 2) - Math.Pow(Px, 2) - Math.Pow(Py, 2))
                     / (2 * LinkLengths[0] * LinkLengths[1]));
            double deltaFai = Math.Acos((Math.Pow(LinkLengths[0], 2) - Math.Pow(LinkLengths[1], 2) + Math.Pow(Px, 2) + Math.Pow(Py, 2))
                               / (2 * LinkLengths[0] * Math.Sqrt((Math.Pow(Px, 2) + Math.Pow(Py, 2)))));


            // Left bends the elbow positive and Right mirrors it. In the example, Left gives O =
            // -45° and N = 90°.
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
            // Vertical axis; GetEndPositionValue undoes this with ax1 + BaseOffset -
            // ToolOffset[2].
            float ax1 = z - BaseOffset + ToolOffset[2];
            // IEEERemainder wraps the result into [-180, 180]. The elbow needs no wrap, since N
            // already lies within ±π.
            double ax2 = Math.IEEERemainder(O * 180 / Math.PI, 360);
            double ax3 = N * 180 / Math.PI;
            // The last joint supplies the rest of the heading: in the example 0 - (-45) - 90 =
            // -45.
            double ax4 = Math.IEEERemainder(rz - ax2 - ax3, 360);
            //检查关节角度
            if (!CheckAngle(ax2))
            {
                //axis 2 out of range
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax2);
            }
            if (!CheckAngle(ax3))
            {
                //axis 3 out of range 
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax3);
            }
            if (!CheckAngle(ax4))
            {
                //axis 4 out of range 
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax4);
            }

            // A nearly straight elbow (|ax3| ≤ 15°) is rejected only for interpolated moves, and
            // only after the range checks pass.
            if (isInterpolationOperation && (ax3 <= 15) && (ax3 >= -15))//插补安全区判定
            {
                //奇异区
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
            }

            return (new float[] { ax1, (float)ax2, (float)ax3, (float)ax4, 0, 0 }, RobotError.no_error);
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
        /// Axis 1 is a height and is not range checked. Example: {h, -45, 90, -45} with links 200,
        /// 200, 0 and no offsets gives (0, 282.84) and Rz 0, reversing GetAxisValue. rx and ry come
        /// back as 0.
        /// </summary>
        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValues)
        {
            //检查关节角度
            if (!CheckAngle(axisValues[1]))
            {
                //axis 2 out of range
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax2);
            }
            if (!CheckAngle(axisValues[2]))
            {
                //axis 3 out of range 
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax3);
            }

            if (!CheckAngle(axisValues[3]))
            {
                //axis 4 out of range 
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax4);
            }

            double ax2 = axisValues[1] * Math.PI / 180;
            double ax3 = axisValues[2] * Math.PI / 180;
            double ax4 = axisValues[3] * Math.PI / 180;
            double Px = LinkLengths[0] * Math.Sin(ax2) + LinkLengths[1] * Math.Sin(ax2 + ax3) + (LinkLengths[2] + ToolOffset[1]) * Math.Sin(ax2 + ax3 + ax4) + ToolOffset[0] * Math.Cos(ax2 + ax3 + ax4);
            double Py = LinkLengths[0] * Math.Cos(ax2) + LinkLengths[1] * Math.Cos(ax2 + ax3) + (LinkLengths[2] + ToolOffset[1]) * Math.Cos(ax2 + ax3 + ax4) - ToolOffset[0] * Math.Sin(ax2 + ax3 + ax4);
            float Pz = axisValues[0] + BaseOffset - ToolOffset[2];
            // Rz is the plain sum in degrees and is not wrapped.
            float Rz = axisValues[1] + axisValues[2] + axisValues[3];
            return (((float)Px - UserCoordinateOfs.Item1, (float)Py - UserCoordinateOfs.Item2, Pz - UserCoordinateOfs.Item3, 0, 0, Rz), RobotError.no_error);
        }

        /// <summary>
        /// Accepts every joint vector; the interpolation limits are applied inside GetAxisValue
        /// instead.
        /// </summary>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            return RobotError.no_error;
        }
        /// <summary>
        /// The error from the forward step is not examined; its coordinates are used as returned.
        /// </summary>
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

            // Returns the moved pose with the joints solved for it; those joints are all NaN
            // whenever error is not no_error.
            return ((x, y, z, rx, ry, rz, t), error);

        }
    }
}
