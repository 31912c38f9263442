/*
 * Converts between a tool pose and joint values for a SCARA-type arm on a slide along x, with two
 * rotary links and a vertical axis. GetAxisValue finds the first rotary joint from the y reach,
 * lets the slide cover the remaining x and sets the vertical axis from z. GetEndPositionValue is
 * its inverse, and both shift by UserCoordinateOfs in opposite directions. GetHandSystem reports
 * which Acos branch a joint set lies on. GetPositionAfterMovingInToolCoordinate chains forward
 * kinematics, a step along a tool axis and inverse kinematics.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    /// <summary>
    /// 전체 축 스칼라 로봇
    /// 
    /// 설명 : 이동축과 회전축이 기저좌표계에서 결정. 로봇의 이동축과 팔이 배치가 평행하지 않음.
    /// </summary>
    public class ScalarOfBaseLinearRotationData : BaseScalarData
    {
        public ScalarOfBaseLinearRotationData(int subType, string name, Func<float> GetBaseHeight, Func<float[]> GetLinkLengths, Func<float[]> GetArmDirOffset, Func<float[]> GetJointOffsets, Func<float[]> GetExtendOffsets, Func<float[]> GetToolOffset, Func<float> GetBaseOffset, Func<(float, float, float)> GetUesrCoordinateOfs) : base(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs)
        {
        }

        /// <inheritdoc cref="BaseScalarData.GetHandSystem(float[])" />
        public override HandSystem GetHandSystem(float[] axisVal)
        {
            // axisVal[1] is the first rotary joint. A positive value means Right, matching the
            // positive Acos branch in GetAxisValue; zero counts as Left.
            double val = axisVal[1];
            HandSystem hand;
            if (val > 0.0f)
            {
                hand = HandSystem.Right;
            }
            else
            {
                hand = HandSystem.Left;
            }
            return hand;
        }

        /// <inheritdoc cref="BaseScalarData.GetAxisValue(float, float, float, float, float, float, bool)" />
        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            // The user-frame offset is added here and subtracted again in GetEndPositionValue.
            x = x + UserCoordinateOfs.Item1;
            y = y + UserCoordinateOfs.Item2;
            z = z + UserCoordinateOfs.Item3;

            double lengthBetweenAxis12 = LinkLengths[0];
            double lengthBetweenAxis23 = LinkLengths[1];
            double value1 = 0.0f;
            double value2Rad = rz * Math.PI / 180f;
            // value2J and value2K are the x and y of the first link's end. They are found by
            // taking off the target the second link plus ToolOffset[1] along the heading rz, and
            // ToolOffset[0] across it.
            double value2J = x - (lengthBetweenAxis23 + ToolOffset[1]) * Math.Sin(value2Rad) - ToolOffset[0] * Math.Cos(value2Rad);
            double value2K = y - (lengthBetweenAxis23 + ToolOffset[1]) * Math.Cos(value2Rad) + ToolOffset[0] * Math.Sin(value2Rad);

            // Only the first link can cover y, so its angle is ±acos(value2K / LinkLengths[0]).
            // Example: a link of 100 and value2K of 70.71 give 45° for Right and -45° for Left. If
            // |value2K| exceeds the link length, the result is NaN.
            if (handSystem == HandSystem.Right)
            {
                value1 = Math.Acos(value2K / lengthBetweenAxis12);
            }
            else
            {
                value1 = -Math.Acos(value2K / lengthBetweenAxis12);
            }
            double value1Deg = value1 * 180f / Math.PI;
            // A first joint within ±5° is rejected for every move. A NaN angle fails both
            // comparisons and falls through to the NaN check.
            if (value1Deg <= 5.0f && value1Deg >= -5.0f)
            {
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
            }
            // The second joint is relative to the first: rz 0 with a first joint of 45° gives
            // -45°.
            double value2 = value2Rad - value1;
            if (double.IsNaN(value1) || double.IsNaN(value2))
            {
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }
            // The slide covers the x left after the first link: value2J 200 gives 200 - 100·sin
            // 45° = 129.29.
            double value4 = value2J - lengthBetweenAxis12 * Math.Sin(value1);
            // The vertical axis is z plus ToolOffset[2], and GetEndPositionValue subtracts that
            // again. For example, z 30 with no tool offset gives 30.
            float value5Deg = z + ToolOffset[2];
            // The second joint is range-checked without folding into ±180.
            double value3Deg = value2 * 180.0f / Math.PI;
            if (CheckAngle(value1Deg) == false)
            {
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax2);
            }
            if (CheckAngle(value3Deg) == false)
            {
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax3);
            }

            // Layout: slide position, two joint angles in degrees, vertical axis, then two zeros.
            return (new float[6] { (float)value4, (float)value1Deg, (float)value3Deg, value5Deg, 0.0f, 0.0f }, RobotError.no_error);
        }

        /// <inheritdoc cref="BaseScalarData.CheckAngle(double)" />
        bool CheckAngle(double angleDeg)
        {
            // The limits are exclusive, so exactly ±170 fails.
            if (angleDeg <= -170.0f || angleDeg >= 170.0f)
            {
                return false;
            }
            return true;
        }

        /// <inheritdoc cref="BaseScalarData.GetEndPositionValue(float[])" />
        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValues)
        {
            // Only the two rotary joints are range-checked. The slide and vertical values are read
            // without a check, so the array needs at least four entries.
            if (CheckAngle(axisValues[1]) == false)
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax2);
            }
            if (CheckAngle(axisValues[2]) == false)
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax3);
            }
            double value1Rad = axisValues[1] * Math.PI / 180f;
            double value2Rad = axisValues[2] * Math.PI / 180f;
            double value5Deg = axisValues[3] - ToolOffset[2];
            // The slide adds straight to x. With links 100 and 50 and no tool offset, the
            // example's 129.29, 45, -45 gives (200, 120.71).
            double px = LinkLengths[0] * Math.Sin(value1Rad) + (LinkLengths[1] + ToolOffset[1]) * Math.Sin(value1Rad + value2Rad) + ToolOffset[0] * Math.Cos(value1Rad + value2Rad) + axisValues[0];
            double py = LinkLengths[0] * Math.Cos(value1Rad) + (LinkLengths[1] + ToolOffset[1]) * Math.Cos(value1Rad + value2Rad) - ToolOffset[0] * Math.Sin(value1Rad + value2Rad);
            // rz is the sum of the two rotary joints and is not folded.
            float pRz = axisValues[1] + axisValues[2];

            // rx and ry are always 0 for this arm.
            return (((float)px - UserCoordinateOfs.Item1, (float)py - UserCoordinateOfs.Item2, (float)value5Deg - UserCoordinateOfs.Item3, 0.0f, 0.0f, pRz), RobotError.no_error);
        }

        /// <inheritdoc cref="BaseScalarData.CheckIsPossibleInterpolationOperation(float[])" />
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            // Every joint set is accepted here.
            return RobotError.no_error;
        }

        /// <inheritdoc cref="BaseScalarData.GetPositionAfterMovingInToolCoordinate(float[], float, ToolCoordinate)" />
        public override ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, ToolCoordinate toolCoordinate)
        {
            // Only the error code of the final GetAxisValue call is returned.
            var pos = GetEndPositionValue(startAxValue);
            float x = pos.Item1.Item1;
            float y = pos.Item1.Item2;
            float z = pos.Item1.Item3;
            float rx = pos.Item1.Item4;
            float ry = pos.Item1.Item5;
            float rz = pos.Item1.Item6;

            // Tx steps along (cos rz, -sin rz), Ty along (sin rz, cos rz), and Tz lowers z by
            // distance. Example: rz 0 with Ty and distance 10 adds 10 to y. Any other value leaves
            // the pose as it is.
            double radDegValue = pos.Item1.Item6 / 180.0f * Math.PI;

            if (toolCoordinate == ToolCoordinate.Tx)
            {
                x += (float)(distance * Math.Cos(radDegValue));
                y += (float)(-distance * Math.Sin(radDegValue));
            }
            else if (toolCoordinate == ToolCoordinate.Ty)
            {
                x += distance * (float)Math.Sin(radDegValue);
                y += distance * (float)Math.Cos(radDegValue);
            }
            else if (toolCoordinate == ToolCoordinate.Tz)
            {
                z += -distance;
            }

            // The interpolation flag is set, but this solver's ±5° singularity check applies
            // either way.
            var axVal = GetAxisValue(x, y, z, rx, ry, rz, true);

            return ((x, y, z, rx, ry, rz, axVal.Item1), axVal.Item2);
        }
    }
}
