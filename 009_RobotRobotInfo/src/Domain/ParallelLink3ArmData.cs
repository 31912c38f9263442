/*
 * Computes the kinematics of a three-arm parallel robot that has no wrist axis. GetAxisValue turns
 * a Cartesian target into three arm angles in closed form, with one arcsine expression per arm.
 * GetEndPositionValue goes the other way by finding the common point of three spheres centred on
 * the arm tips. The two methods apply the user-coordinate and tool offsets in opposite directions.
 * Both reject any angle outside the open range (-170, 170) degrees.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{

    public class ParallelLink3ArmData : BaseParallelData
    {

        public ParallelLink3ArmData(int subType, string name, Func<float> GetBaseHeight, Func<float[]> GetLinkLengths, Func<float[]> GetArmDirOffset, Func<float[]> GetJointOffsets, Func<float[]> GetExtendOffsets, Func<float[]> GetToolOffset, Func<float> GetBaseOffset, Func<(float, float, float)> GetUesrCoordinateOfs) : base(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs)
        {
        }

        /// <summary>
        /// Inverse solution: returns three arm angles in degrees followed by zeros, or NaN values
        /// together with the error from the first check that fails.
        /// </summary>
        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            x = x + UserCoordinateOfs.Item1;
            y = y + UserCoordinateOfs.Item2;
            z = z + UserCoordinateOfs.Item3;

            //机器人
            float a = ArmDirOffset[0]; //base上的3个点偏移，三角函数外边
            float b = ArmDirOffset[1];
            float L = LinkLengths[0]; //L
            float l = LinkLengths[1]; //l
            float H = BaseHeight; //工具位置高度
            //伸出的ee长度处理,需要将x,y,z调整到arm出来的接口处
            var tempX = x - ToolOffset[0];
            var tempY = y - ToolOffset[1];
            var tempZ = z + ToolOffset[2];
            var formatX = tempX;
            var formatY = tempY;
            var formatZ = tempZ - H;

            // The target must lie strictly below the base plane, so formatZ of 0 or more is
            // out_range before any trigonometry runs.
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
            // Each angle is the difference of two arcsines. When the target is out of an arm's
            // reach, the first argument leaves [-1, 1] and Math.Asin returns NaN.
            var m1 = -Math.Asin((C - C2 * formatY) / (2 * L * Math.Sqrt(C0 * C0 + formatZ * formatZ))) + Math.Asin(C0 / Math.Sqrt(C0 * C0 + formatZ * formatZ));
            var m2 = -Math.Asin((C + C1 * formatY - d * formatX) / (L * Math.Sqrt(C3 * C3 + 4 * formatZ * formatZ))) + Math.Asin(C3 / Math.Sqrt(C3 * C3 + 4 * formatZ * formatZ));
            var m3 = -Math.Asin((C + C1 * formatY + d * formatX) / (L * Math.Sqrt(C4 * C4 + 4 * formatZ * formatZ))) + Math.Asin(C4 / Math.Sqrt(C4 * C4 + 4 * formatZ * formatZ));
            if (double.IsNaN(m1) || double.IsNaN(m2) || double.IsNaN(m3))
            {
                //找不到  反解
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }
            var seta1 = m1 * 180 / Math.PI;
            var seta2 = m2 * 180 / Math.PI;
            var seta3 = m3 * 180 / Math.PI;

            // The checks run in arm order, so only the first bad angle is reported: θ1 175 with θ3
            // -171 gives ax_out_of_range_ax1.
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
            return (new float[] { (float)seta1, (float)seta2, (float)seta3, 0, 0, 0 }, RobotError.no_error);
        }

        /// <summary>
        /// Open interval: exactly ±170 fails and 169.9 passes.
        /// </summary>
        private bool CheckAngle(double angleDeg)
        {
            if (angleDeg <= -170 || angleDeg >= 170)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Forward solution: checks the angles, then builds each arm tip from L, the angle and the
        /// difference of a and b. It finds the point at distance l from all three tips, which gives
        /// x, y and z with zero rotations.
        /// </summary>
        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValues)
        {
            //超过轴最大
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
            var ax1Rad = axisValues[0] * Math.PI / 180;
            var ax2Rad = axisValues[1] * Math.PI / 180;
            var ax3Rad = axisValues[2] * Math.PI / 180;

            var ratio = (float)Math.Sqrt(3);
            float H = BaseHeight;
            float eex = ToolOffset[0];
            float eey = ToolOffset[1];
            float eez = ToolOffset[2];
            float L = LinkLengths[0];
            float l_0 = LinkLengths[1];
            float l = l_0 * l_0;
            float a = ArmDirOffset[0];
            float a_2 = a / 2;
            float a_basefix = a * ratio;
            float b = ArmDirOffset[1];
            float b_2 = b / 2;
            float b_basefix = b * ratio;
            // In this method the z_ values hold the second horizontal coordinate and the y_ values
            // the vertical one. Arms 2 and 3 are arm 1's formula rotated by ±120°, which is where
            // the √3/2 and 1/2 factors come from.
            float x1 = (float)Math.Cos(ax1Rad);
            float x2 = (float)Math.Cos(ax2Rad);
            float x3 = (float)Math.Cos(ax3Rad);
            float x_1f = 0;
            float x_2f = b_2 - a_2 - ratio * L * x2 / 2;
            float x_3f = a_2 - b_2 + ratio * L * x3 / 2;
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
            // Subtracting the sphere equations in pairs cancels the squared unknowns. The two
            // linear equations that remain are solved by Cramer's rule with determinant k, which
            // makes each horizontal coordinate n + m·t in the vertical coordinate t.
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
            // Putting these into arm 1's sphere gives A·t² + 2B·t + C = 0, so d is a quarter of
            // the discriminant.
            float A = m1 * m1 + m2 * m2 + 1;
            float B = m1 * (n1 - x_1f) + m2 * (n2 - z_1) - y_1f;
            float C = (n1 - x_1f) * (n1 - x_1f) + (n2 - z_1) * (n2 - z_1) + y_1f * y_1f - l;
            var d = B * B - A * C;
            if (d < 0)
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.out_range);
            }
            // Takes the larger root, since A ≥ 1. The vertical output is -t, so this is the lower
            // of the two points.
            var tmp = (((float)Math.Sqrt(d)) - B) / A;
            // Adds the tool offset back and flips and shifts the vertical axis by H, undoing
            // GetAxisValue. formatZ becomes the returned y and formatY the returned z.
            var formatX = n1 + m1 * tmp + eex;
            var formatZ = n2 + m2 * tmp + eey;
            var formatY = -1 * tmp - eez + H;
            return ((formatX - UserCoordinateOfs.Item1, formatZ - UserCoordinateOfs.Item2, formatY - UserCoordinateOfs.Item3, 0, 0, 0), RobotError.no_error);
        }

        /// <summary>
        /// Gives init_pos when any of the three angles is below -90, so -90 passes and -90.5 fails.
        /// </summary>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {

            if (axisValues[0] < -90 || axisValues[1] < -90 || axisValues[2] < -90)
            {
                return RobotError.init_pos;
            }
            return RobotError.no_error;
        }
    }
}
