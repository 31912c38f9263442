/*
 * Converts between a tool pose and joint values for a SCARA-type arm whose base is fixed and whose
 * horizontal position comes from three rotating links plus a vertical axis. GetAxisValue solves
 * the inverse kinematics, picking the elbow branch from the handSystem setting, and
 * GetEndPositionValue is its forward counterpart. Both measure angles from the +y axis and shift
 * by UserCoordinateOfs in opposite directions, so the two round-trip. GetHandSystem maps a joint
 * set back to its branch, and GetPositionAfterMovingInToolCoordinate chains forward kinematics, a
 * step along a tool axis and inverse kinematics.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    /// <summary>
    /// 전체 축 스칼라 로봇
    /// 
    /// 설명 : 이동축의 위치는 베이스에 고정. 3개의 팔 링크의 회전축으로 팔의 위치를 결정.
    /// </summary>
    public class ScalarOf3LinkBaseRotationData : BaseScalarData
    {
        /// <param name="name">로봇의 이름</param>
        public ScalarOf3LinkBaseRotationData(int subType, string name, Func<float> GetBaseHeight, Func<float[]> GetLinkLengths, Func<float[]> GetArmDirOffset, Func<float[]> GetJointOffsets, Func<float[]> GetExtendOffsets, Func<float[]> GetToolOffset, Func<float> GetBaseOffset, Func<(float, float, float)> GetUesrCoordinateOfs) : base(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs)
        {
        }

        /// <inheritdoc cref="BaseScalarData.GetHandSystem(float[])" />
        public override HandSystem GetHandSystem(float[] axisVal)
        {
            // axisVal[1] is the second joint in degrees. A negative value means Right, which
            // matches the Right branch of GetAxisValue, where the second joint is -π + N and so is
            // never positive; zero counts as Left.
            double val = axisVal[1];
            HandSystem hand;
            if (val < 0.0f)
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
            // The user-frame offset is added here and subtracted again at the end of
            // GetEndPositionValue.
            x = x + UserCoordinateOfs.Item1;
            y = y + UserCoordinateOfs.Item2;
            z = z + UserCoordinateOfs.Item3;

            // Every error path returns this all-NaN array together with its error code.
            float[] retVal = new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN };

            double zeroAxyThr = 50.0f; // 0 축의 y값 임계치
            // During interpolated motion, a target within 50 of the base axis in the x-y plane is
            // rejected; point-to-point moves skip this check.
            if (x * x + y * y < zeroAxyThr * zeroAxyThr && isInterpolationOperation == true)
            {
                return (retVal, RobotError.singularity_region);
            }
            double value1 = 0.0f;
            double value2 = 0.0f;
            double value3 = rz * Math.PI / 180f;
            // J and K are the x and y of the second link's far end. They are found by taking off
            // the target the third link plus ToolOffset[1] along the heading rz, and ToolOffset[0]
            // across it.
            double J = x - ToolOffset[0] * Math.Cos(value3) - (LinkLengths[2] + ToolOffset[1]) * Math.Sin(value3);
            double K = y - (LinkLengths[2] + ToolOffset[1]) * Math.Cos(value3) + ToolOffset[0] * Math.Sin(value3);
            // M is the direction from the base to (J, K), measured from the +y axis because the x
            // term is Atan2's first argument.
            double M = Math.Atan2(x - ToolOffset[0] * Math.Cos(value3) - (LinkLengths[2] + ToolOffset[1]) * Math.Sin(value3), y - (LinkLengths[2] + ToolOffset[1]) * Math.Cos(value3) + ToolOffset[0] * Math.Sin(value3));
            // N is the elbow's interior angle by the law of cosines, and O is the angle between
            // the first link and the line to (J, K). An out-of-reach point pushes the Acos
            // argument outside [-1, 1] and gives NaN. Example: links 100, 100, 0, no tool offset,
            // rz 0 and target (0, 141.42) give M = 0, N = 90° and O = 45°.
            double N = Math.Acos((Math.Pow(LinkLengths[0], 2) + Math.Pow(LinkLengths[1], 2f) - Math.Pow(J, 2) - Math.Pow(K, 2)) / (2 * LinkLengths[0] * LinkLengths[1]));
            double O = Math.Acos((Math.Pow(LinkLengths[0], 2) - Math.Pow(LinkLengths[1], 2f) + Math.Pow(J, 2) + Math.Pow(K, 2)) / (2 * LinkLengths[0] * Math.Sqrt(Math.Pow(J, 2) + Math.Pow(K, 2))));


            // Continuing the example, Left gives value1 = -45° and value2 = 90°, and Right gives
            // 45° and -90°. If handSystem is neither value, both stay 0.
            if (handSystem == HandSystem.Left)
            {
                value1 = M - O; // 경우 1
                value2 = Math.PI - N; // 경우 1
            }
            else if (handSystem == HandSystem.Right)
            {
                value1 = M + O; // 경우 2
                value2 = -Math.PI + N; // 경우 2
            }

            // NaN can only come from the Acos in N or O, so it means the target is unreachable.
            if (double.IsNaN(value1) || double.IsNaN(value2))
            {
                return (retVal, RobotError.out_range);
            }
            // IEEERemainder folds the first joint into [-180, 180], so 190 becomes -170. value2
            // needs no folding because π - N already lies in that range.
            double value1Deg = Math.IEEERemainder(value1 * 180f / Math.PI, 360);
            double value2Deg = value2 * 180f / Math.PI;
            // The third joint makes the three angles add up to rz; in the example 0 - (-45) - 90 =
            // -45.
            double value3Deg = Math.IEEERemainder(rz - value1Deg - value2Deg, 360);
            // The vertical axis takes z minus BaseOffset plus ToolOffset[2], and
            // GetEndPositionValue reverses this.
            float value5 = z - BaseOffset + ToolOffset[2];
            if (CheckAngle(value1Deg) == false)
            {
                return (retVal, RobotError.ax_out_of_range_ax1);
            }
            if (CheckAngle(value2Deg) == false)
            {
                return (retVal, RobotError.ax_out_of_range_ax2);
            }
            if (CheckAngle(value3Deg) == false)
            {
                // A third-joint failure is reported with the ax4 code.
                return (retVal, RobotError.ax_out_of_range_ax4);
            }

            // For interpolated moves only, a nearly straight elbow, with the second joint within
            // ±15°, is rejected as a singularity.
            if (isInterpolationOperation && value2Deg <= 15.0f && value2Deg >= -15.0f) // 보간 운전시 2축 회전각이 15에서 -15도 사이에 들어가면 Error
            {
                return (retVal, RobotError.singularity_region);
            }

            // Layout: three joint angles in degrees, the vertical axis, then two zeros.
            retVal = new float[6] { (float)value1Deg, (float)value2Deg, (float)value3Deg, value5, 0.0f, 0.0f };

            return (retVal, RobotError.no_error);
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
            // Only the three rotary joints are range-checked; axisValues[3] is read without a
            // check, so the array needs at least four entries.
            if (CheckAngle(axisValues[0]) == false)
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax1);
            }
            if (CheckAngle(axisValues[1]) == false)
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax2);
            }
            if (CheckAngle(axisValues[2]) == false)
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax3);
            }
            double value1Rad = axisValues[0] * Math.PI / 180f;
            double value2Rad = axisValues[1] * Math.PI / 180f;
            double value3Rad = axisValues[2] * Math.PI / 180f;
            double value5Deg = axisValues[3] + BaseOffset - ToolOffset[2];
            // Each link adds its length along the running sum of angles, using sin for x and cos
            // for y. The example's -45, 90, -45 gives (0, 141.42).
            double px = LinkLengths[0] * Math.Sin(value1Rad) + LinkLengths[1] * Math.Sin(value1Rad + value2Rad) + (LinkLengths[2] + ToolOffset[1]) * Math.Sin(value1Rad + value2Rad + value3Rad) + ToolOffset[0] * Math.Cos(value1Rad + value2Rad + value3Rad);
            double py = LinkLengths[0] * Math.Cos(value1Rad) + LinkLengths[1] * Math.Cos(value1Rad + value2Rad) + (LinkLengths[2] + ToolOffset[1]) * Math.Cos(value1Rad + value2Rad + value3Rad) - ToolOffset[0] * Math.Sin(value1Rad + value2Rad + value3Rad);
            // rz is the plain sum of the three angles and is not folded into ±180.
            float pRz = axisValues[0] + axisValues[1] + axisValues[2];

            return (((float)px - UserCoordinateOfs.Item1, (float)py - UserCoordinateOfs.Item2, (float)value5Deg - UserCoordinateOfs.Item3, 0.0f, 0.0f, pRz), RobotError.no_error);
        }

        /// <inheritdoc cref="BaseScalarData.CheckIsPossibleInterpolationOperation(float[])" />
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            // Every joint set is accepted here; the interpolation limits are enforced inside
            // GetAxisValue instead.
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

            // The step follows the tool heading rz: Tx moves along (cos rz, -sin rz), Ty along
            // (sin rz, cos rz), and Tz lowers z. Example: rz 90° with Tx and distance 10 moves y
            // by -10 and leaves x unchanged. Any other ToolCoordinate leaves the pose as it is.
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

            // The moved pose is solved with interpolation checks on. The result holds that pose
            // plus the joint array, which is all NaN on error.
            var axVal = GetAxisValue(x, y, z, rx, ry, rz, true);

            return ((x, y, z, rx, ry, rz, axVal.Item1), axVal.Item2);
        }
    }
}
