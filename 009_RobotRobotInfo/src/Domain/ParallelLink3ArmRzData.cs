/*
 * Computes the kinematics of a three-arm parallel robot that has a fourth rotation axis.
 * GetAxisValue solves the three arm angles in closed form and copies rz into axis 4.
 * GetEndPositionValue intersects three spheres centred on the arm tips and returns axis 4 as rz.
 * Both methods rotate the tool offset by that angle in matching directions. The tool-coordinate
 * move shifts x and y along the rotated tool axes and then re-solves. Every axis is limited to the
 * open range (-170, 170) degrees.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{

    public class ParallelLink3ArmRzData : BaseParallelData
    {

        public ParallelLink3ArmRzData(int subType, string name, Func<float> GetBaseHeight, Func<float[]> GetLinkLengths, Func<float[]> GetArmDirOffset, Func<float[]> GetJointOffsets, Func<float[]> GetExtendOffsets, Func<float[]> GetToolOffset, Func<float> GetBaseOffset, Func<(float, float, float)> GetUesrCoordinateOfs) : base(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs)
        {
        }

        /// <summary>
        /// 3-link parallel robot with rotation axis: inverse solution
        /// </summary>
        /// <param name="x">x position</param>
        /// <param name="y">y position</param>
        /// <param name="z">z position</param>
        /// <param name="rx">rx position degree</param>
        /// <param name="ry">ry position degree</param>
        /// <param name="rz">rz position degree</param>
        /// <returns>
        /// joint values [ax1 ax2 ax3 ax4 0 0] or NaN, and the error
        /// </returns>
        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            // The user-coordinate offset is added here and subtracted at the end of
            // GetEndPositionValue, so both methods work in the same robot frame.
            x = x + UserCoordinateOfs.Item1;
            y = y + UserCoordinateOfs.Item2;
            z = z + UserCoordinateOfs.Item3;

            //robot
            float a = ArmDirOffset[0]; //base上的3个点偏移，三角函数外边
            float b = ArmDirOffset[1];
            float L = LinkLengths[0]; //L
            float l = LinkLengths[1]; //l
            float H = BaseHeight; //工具位置高度
            //伸出的ee长度处理,需要将x,y,z调整到arm出来的接口处
            var rzRad = rz * Math.PI / 180;
            var tempX = x - (ToolOffset[0] * Math.Cos(rzRad) + ToolOffset[1] * Math.Sin(rzRad));
            var tempY = y - (-ToolOffset[0] * Math.Sin(rzRad) + ToolOffset[1] * Math.Cos(rzRad));
            var tempZ = z + ToolOffset[2];
            var formatX = tempX;
            var formatY = tempY;
            // H moves the origin to the base plane, and formatZ of 0 or more is out_range before
            // any trigonometry runs.
            var formatZ = tempZ - H;
            if (formatZ >= 0)
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }
            var d = a - b;
            var lhs = l * l - L * L - (a - b) * (a - b) / 3;
            var C1 = 1.0d / Math.Sqrt(3) * (a - b);
            var C2 = 2 / Math.Sqrt(3) * (a - b);
            var C = lhs - formatX * formatX - formatY * formatY - formatZ * formatZ;
            var C0 = C1 + formatY;
            var C3 = C2 + Math.Sqrt(3) * formatX - formatY;
            var C4 = C2 - Math.Sqrt(3) * formatX - formatY;
            // Each angle is the difference of two arcsines. An unreachable target pushes an
            // argument outside [-1, 1], and Math.Asin then returns NaN.
            var m1 = -Math.Asin((C - C2 * formatY) / (2 * L * Math.Sqrt(C0 * C0 + formatZ * formatZ))) + Math.Asin(C0 / Math.Sqrt(C0 * C0 + formatZ * formatZ));
            var m2 = -Math.Asin((C + C1 * formatY - d * formatX) / (L * Math.Sqrt(C3 * C3 + 4 * formatZ * formatZ))) + Math.Asin(C3 / Math.Sqrt(C3 * C3 + 4 * formatZ * formatZ));
            var m3 = -Math.Asin((C + C1 * formatY + d * formatX) / (L * Math.Sqrt(C4 * C4 + 4 * formatZ * formatZ))) + Math.Asin(C4 / Math.Sqrt(C4 * C4 + 4 * formatZ * formatZ));
            // A NaN from any arm is reported as out_range, before any range check.
            if (double.IsNaN(m1) || double.IsNaN(m2) || double.IsNaN(m3))
            {
                //找不到  反解
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }
            var seta1 = m1 * 180 / Math.PI;
            var seta2 = m2 * 180 / Math.PI;
            var seta3 = m3 * 180 / Math.PI;
            // Axis 4 is not solved but copied from rz in degrees, so it only has to pass the same
            // range check as the arms.
            var axValue = rz;
            // The checks run in axis order with axis 4 last, so only the first bad axis is
            // reported: θ2 172 with rz 180 gives ax_out_of_range_ax2.
            if (!CheckAngle(seta1))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax1);
            }
            if (!CheckAngle(seta2))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax2);
            }
            if (!CheckAngle(seta3))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax3);
            }
            if (!CheckAngle(axValue))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax4);
            }
            return (new float[] { (float)seta1, (float)seta2, (float)seta3, axValue, 0f, 0f }, RobotError.no_error);
        }

        private bool CheckAngle(double angleDeg)
        {
            // Open interval: exactly ±170 fails and 169.9 passes.
            if (angleDeg <= -170 || angleDeg >= 170)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 3-link type robot with rotation axis: forward solution
        /// </summary>
        /// <param name="axisValues"></param>
        /// <returns></returns>
        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValues)
        {
            // All four axes are checked before any geometry is computed, so an out-of-range axis 4
            // fails even when the arm angles are valid.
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
            if (!CheckAngle(axisValues[3]))
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax4);
            }
            var ax1Rad = axisValues[0] * Math.PI / 180;
            var ax2Rad = axisValues[1] * Math.PI / 180;
            var ax3Rad = axisValues[2] * Math.PI / 180;
            // Axis 4 in radians, which rotates the tool offset back in the same way GetAxisValue
            // rotated it.
            var ee = axisValues[3] * Math.PI / 180;
            var C2 = (float)Math.Sqrt(3);
            float H = BaseHeight;
            float eex = ToolOffset[0];
            float eey = ToolOffset[1];
            float eez = ToolOffset[2];
            float L = LinkLengths[0];
            float l_0 = LinkLengths[1];
            float l = l_0 * l_0;
            float a = ArmDirOffset[0];
            float a_2 = a / 2;
            float a_basefix = a * C2;
            float b = ArmDirOffset[1];
            float b_2 = b / 2;
            float b_basefix = b * C2;
            // In this method the z_ values hold the second horizontal coordinate and the y_ values
            // the vertical one. Arms 2 and 3 are arm 1's formula rotated by ±120°, which gives the
            // √3/2 and 1/2 factors.
            float x1 = (float)Math.Cos(ax1Rad);
            float x2 = (float)Math.Cos(ax2Rad);
            float x3 = (float)Math.Cos(ax3Rad);
            float x_1f = 0;
            float x_2f = b_2 - a_2 - C2 * L * x2 / 2;
            float x_3f = a_2 - b_2 + C2 * L * x3 / 2;
            float z_1 = (b_basefix - a_basefix) / 3 - L * x1;
            float z_2 = L * x2 / 2 - (b_basefix - a_basefix) / 6;
            float z_3 = L * x3 / 2 - (b_basefix - a_basefix) / 6;
            float y_1f = L * (float)Math.Sin(ax1Rad);
            float y_2f = L * (float)Math.Sin(ax2Rad);
            float y_3f = L * (float)Math.Sin(ax3Rad);
            float x01 = x_2f - x_1f;
            float x02 = x_3f - x_1f;
            float z01 = z_2 - z_1;
            float z02 = z_3 - z_1;
            float y01 = y_2f - y_1f;
            float y02 = y_3f - y_1f;
            // e_2 and e_3 are l minus each tip's squared norm. Pairwise differences give two
            // linear equations, solved by Cramer's rule with determinant k, for the horizontal
            // coordinates as n + m·t.
            float e = l - (x_1f * x_1f + z_1 * z_1 + y_1f * y_1f);
            float e_2 = l - (x_2f * x_2f + z_2 * z_2 + y_2f * y_2f);
            float e_3 = l - (x_3f * x_3f + z_3 * z_3 + y_3f * y_3f);
            float e_er2 = (e - e_2) / 2;
            float e_er3 = (e - e_3) / 2;
            float k = x01 * z02 - z01 * x02;
            float n1 = (e_er2 * z02 - e_er3 * z01) / k;
            float m1 = (z01 * y02 - z02 * y01) / k;
            float n2 = (e_er3 * x01 - e_er2 * x02) / k;
            float m2 = (x02 * y01 - x01 * y02) / k;
            // Putting these into arm 1's sphere gives A·t² + 2B·t + C = 0 in the vertical
            // coordinate t, so d = B² - A·C is a quarter of the discriminant.
            float A = m1 * m1 + m2 * m2 + 1;
            float B = m1 * (n1 - x_1f) + m2 * (n2 - z_1) - y_1f;
            float C = (n1 - x_1f) * (n1 - x_1f) + (n2 - z_1) * (n2 - z_1) + y_1f * y_1f - l;
            var d = B * B - A * C;
            // A negative d means the three spheres share no point, which is reported as out_range.
            if (d < 0)
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.out_range);
            }
            // Takes the larger root, since A ≥ 1, so the negated vertical output is the lower of
            // the two points.
            var tmp = (((float)Math.Sqrt(d)) - B) / A;
            // Adds back the tool offset rotated by axis 4. Example: axis 4 at 90 with ToolOffset
            // (10, 0) adds 0 to x and -10 to y, which matches the +10 that GetAxisValue applied.
            var formatX = n1 + m1 * tmp + (eex * Math.Cos(ee) + eey * Math.Sin(ee));
            var formatZ = n2 + m2 * tmp + (-eex * Math.Sin(ee) + eey * Math.Cos(ee));
            var formatY = -1 * tmp - eez + H;
            // Item6 carries axis 4, so the tool-coordinate move can recover the rotation from the
            // forward pose.
            return (((float)formatX - UserCoordinateOfs.Item1, (float)formatZ - UserCoordinateOfs.Item2, formatY - UserCoordinateOfs.Item3, 0, 0, axisValues[3]), RobotError.no_error);
        }

        /// <summary>
        /// check interpolation command range is reachable
        /// </summary>
        /// <param name="axisValues"></param>
        /// <returns></returns>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            // Only the three arm angles are tested, and any value below -90 gives init_pos. Axis 4
            // is not part of this check.
            if (axisValues[0] < -90 || axisValues[1] < -90 || axisValues[2] < -90)
            {
                return RobotError.init_pos;
            }
            return RobotError.no_error;
        }

        /// <summary>
        /// Unlike the base version, Tx and Ty move along the tool axes rotated by the fourth axis,
        /// and Tz still subtracts distance from z.
        /// </summary>
        public override ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, ToolCoordinate toolCoordinate)
        {
            var endPosition = GetEndPositionValue(startAxValue);
            float x = endPosition.Item1.Item1;
            float y = endPosition.Item1.Item2;
            float z = endPosition.Item1.Item3;
            float rx = endPosition.Item1.Item4;
            float ry = endPosition.Item1.Item5;
            float rz = endPosition.Item1.Item6;
            // The rotation comes from Item6 of the forward pose, which GetEndPositionValue fills
            // with axis 4.
            var rzRad = endPosition.Item1.Item6 / 180f * Math.PI;
            if (toolCoordinate == ToolCoordinate.Tx)
            {
                // Example: rotation 90 and distance 10 leaves x almost unchanged and lowers y by
                // 10. At rotation 0 the move matches the base class's x + distance.
                x = x + distance * (float)Math.Cos(rzRad);
                y = y - distance * (float)Math.Sin(rzRad);
            }
            else if (toolCoordinate == ToolCoordinate.Ty)
            {
                // Example: rotation 90 and distance 10 raises x by 10 and leaves y almost
                // unchanged.
                x = x + distance * (float)Math.Sin(rzRad);
                y = y + distance * (float)Math.Cos(rzRad);
            }
            else if (toolCoordinate == ToolCoordinate.Tz)
            {
                z = z - distance;
            }
            // Re-solved with isInterpolationOperation set to true, using the rz from the forward
            // pose, so axis 4 stays as it was.
            var axisValues = GetAxisValue(x, y, z, rx, ry, rz, true);
            return ((x, y, z, rx, ry, rz, axisValues.Item1), axisValues.Item2);
        }
    }
}
