/*
 * Computes kinematics for an arm whose first axis value is a vertical stroke and whose second and
 * third are planar joint angles. GetAxisValue solves the plane as the base-rotation arm does, then
 * returns height first and the two angles after it. As a result, every angle index and every axis
 * error code sits one place later. GetEndPositionValue reverses the height correction and the
 * planar formulas. GetPositionAfterMovingInToolCoordinate chains forward kinematics, an optional z
 * step and an interpolated inverse solve.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    /// <summary>
    /// 베이스축 상하이동하는 의 아암 데이터
    /// 2，3，4
    /// </summary>
    public class ScalarOfBaseUpDownData : BaseScalarData
    {
        public ScalarOfBaseUpDownData(int subType, string name,
            Func<float> GetBaseHeight, Func<float[]> GetLinkLengths, Func<float[]> GetArmDirOffset,
            Func<float[]> GetJointOffsets, Func<float[]> GetExtendOffsets, Func<float[]> GetToolOffset, Func<float> GetBaseOffset,
            Func<(float, float, float)> GetUesrCoordinateOfs)
            : base(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset,
                  GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs)
        { }

        /// <summary>
        /// 関数概要:取得子
        /// </summary>
        public override HandSystem GetHandSystem(float[] axisVal)
        {
            HandSystem resultval = HandSystem.Left;

            // Because index 0 holds height, the elbow angle is read from index 2: negative is
            // Right, otherwise Left.
            if (axisVal[2] < 0)
            {
                resultval = HandSystem.Right;
            }

            return resultval;
        }

        /// <summary>
        /// 関数概要:변환処理を行う(직교좌표→축각도)
        /// </summary>
        /// <returns>결과</returns>
        public override (float[], RobotError) GetAxisValue(float x, float y, float z,
                              float rx, float ry, float rz, bool isInterpolationOperation)
        {
            //유저좌표계 적용
            x += UserCoordinateOfs.Item1;
            y += UserCoordinateOfs.Item2;
            z += UserCoordinateOfs.Item3;

            //반경 요구사항에 맞춰서 50으로 임시 변경함
            double innerRadius = 50.0;
            // Interpolated moves closer than 50 to the base axis in the XY plane are refused
            // before any angle is computed.
            if (((x * x) + (y * y) < innerRadius * innerRadius) && isInterpolationOperation == true)
            {
                return (new[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }
                        , RobotError.singularity_region);
            }

            float pow2_x = x * x;
            float pow2_y = y * y;

            float pow2_L1 = LinkLengths[0] * LinkLengths[0];
            float pow2_L2 = LinkLengths[1] * LinkLengths[1];

            float pow2_H1 = ToolOffset[0] * ToolOffset[0];
            float pow2_H2 = ToolOffset[1] * ToolOffset[1];

            double ax1, ax2;
            ax1 = ax2 = 0;

            //ry축회전각 (360도회전처리)
            double ry_angle2 = Math.Atan2(y, x);
            // Keeps the bearing term π/2 - angle within (-π, π]. For example, an atan2 of -135°
            // becomes 225°, giving -135° rather than 225°.
            ry_angle2 = ry_angle2 < -Math.PI / 2 ? ry_angle2 + 2 * Math.PI : ry_angle2;

            //우측계
            if (handSystem == HandSystem.Right)
            {
                // The base-angle arccosine from the law of cosines is added for Right and
                // subtracted for Left.
                ax1 = Math.PI / 2 - ry_angle2 + Math.Acos(
                        (pow2_x + pow2_y + pow2_L1 - pow2_L2 - pow2_H1 - pow2_H2 - 2 * LinkLengths[1] * ToolOffset[1]) /
                        (2 * LinkLengths[0] * Math.Sqrt(pow2_x + pow2_y)));

                // The elbow arccosine is subtracted for Right. With L1 = L2 = 100, zero tool
                // offsets and target (100, 100), the pair is (90°, -90°) for Right and (0°, 90°)
                // for Left.
                ax2 = -Math.Atan2(ToolOffset[0], LinkLengths[1] + ToolOffset[1]) - Math.Acos(
                      (pow2_x + pow2_y - pow2_L1 - pow2_H1 - (Math.Pow(LinkLengths[1] + ToolOffset[1], 2)))
                                                                       /
                       ((2 * LinkLengths[0]) * Math.Sqrt(pow2_H1 + (Math.Pow(LinkLengths[1] + ToolOffset[1], 2))))
                                                                                              );
            } // 좌측계
            else
            {
                ax1 = Math.PI / 2 - ry_angle2 - Math.Acos(
                     (pow2_x + pow2_y + pow2_L1 - pow2_L2 - pow2_H1 - pow2_H2 - 2 * LinkLengths[1] * ToolOffset[1]) /
                                    (2 * LinkLengths[0] * Math.Sqrt((pow2_x + pow2_y))));

                ax2 = -Math.Atan2(ToolOffset[0], LinkLengths[1] + ToolOffset[1]) + Math.Acos(
                     (pow2_x + pow2_y - pow2_L1 - pow2_H1 - (Math.Pow(LinkLengths[1] + ToolOffset[1], 2)))
                                                                      /
                    ((2 * LinkLengths[0]) * Math.Sqrt(pow2_H1 + (Math.Pow(LinkLengths[1] + ToolOffset[1], 2))))
                                                                                           );
            }

            //존재하지 않는 각도
            if (double.IsNaN(ax1) || double.IsNaN(ax2))
            {
                // Arccosine arguments outside [-1, 1] mean the target is out of reach.
                return (new[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }

            //z축오차 보정值
            float z_final = z - BaseOffset + ToolOffset[2];

            //라디안 각도->도
            double axDeg1 = Math.IEEERemainder(ax1 * 180 / (Math.PI), 360);
            // Axis 1 is wrapped to [-180, 180], for example 215° to -145°; axis 2 keeps its
            // computed value.
            double axDeg2 = ax2 * 180 / (Math.PI);


            //축 이동범위 오버체크
            if (CheckAngle(axDeg1) == false)
            {
                // The first planar angle occupies the second axis slot, so its limit failure is
                // reported as ax_out_of_range_ax2 and the elbow's as ax_out_of_range_ax3.
                return (new[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax2);
            }
            if (CheckAngle(axDeg2) == false)
            {
                return (new[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax3);
            }

            //축 이동범위 오버체크
            axDeg1 = (axDeg1 <= -170 || axDeg1 >= 170) ? float.NaN : axDeg1;
            axDeg2 = (axDeg2 <= -170 || axDeg2 >= 170) ? float.NaN : axDeg2;


            //특이점 체크 (-15도~15도)
            if (axDeg2 <= 15.0 && axDeg2 >= -15.0 && isInterpolationOperation == true)
            {
                // An elbow within ±15° is refused only for interpolated moves.
                return (new[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
            }

            // Height goes first: z_final = z + user z offset - BaseOffset + ToolOffset[2]. A user
            // offset of 10, BaseOffset 20, ToolOffset[2] 5 and z of 100 give 95.
            return (new float[]
            {
                z_final,(float)axDeg1,(float)axDeg2, 0, 0, 0
            }, RobotError.no_error);
        }

        /// <summary>
        /// 관절각도 범위를 체크한다.(-170~170도사이 값만허용%)
        /// </summary>
        /// <returns>참:이상 없음, 거짓:이동 범위 오버</returns>
        private bool CheckAngle(double angleDeg)
        {
            // Exactly ±170° fails; the allowed interval is (-170, 170).
            if (angleDeg <= -170 || angleDeg >= 170)
            {
                return false;
            }
            return true;
        }

        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValues)
        {
            //축 이동범위 오버체크
            if (CheckAngle(axisValues[1]) == false)
            {
                // Index 0 is height and is not range-checked; only the two angles are.
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax2);
            }
            if (CheckAngle(axisValues[2]) == false)
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax3);
            }

            //축각도를 라디안 값으로 변경
            double ax2 = axisValues[1] * (Math.PI) / 180;
            double ax3 = axisValues[2] * (Math.PI) / 180;

            //베이스높이에서 1축까지의 길이로 한다. (부가적인 처리는 호출 페이지쪽에서 할 것)

            //1축의 초기位置를 베이스높이의 0基準으로 하기 위해
            double z = (double)axisValues[0] + (double)BaseOffset - ToolOffset[2];

            // Height undoes the inverse correction, 95 + 20 - 5 = 110, and the user offset
            // subtracted below returns 100. x and y come from the angles at indices 1 and 2,
            // measured from +y toward +x.
            double x = (LinkLengths[0] * Math.Sin(ax2))
                       + ((LinkLengths[1] + ToolOffset[1]) * Math.Sin(ax2 + ax3))
                       + (ToolOffset[0] * Math.Cos(ax2 + ax3));

            double y = (LinkLengths[0] * Math.Cos(ax2))
                        + ((LinkLengths[1] + ToolOffset[1]) * Math.Cos(ax2 + ax3))
                        - (ToolOffset[0] * Math.Sin(ax2 + ax3));



            return (((float)x - UserCoordinateOfs.Item1, (float)y - UserCoordinateOfs.Item2,
                    (float)z - UserCoordinateOfs.Item3, 0, 0, 0), RobotError.no_error);
        }

        /// <summary>
        /// 関数概要:保間動作が可能か確認する
        /// </summary>
        /// <returns>결과</returns>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            // Every input yields no_error.
            return RobotError.no_error;
        }

        public override ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, ToolCoordinate toolCoordinate)
        {
            // Out-of-range start angles give a NaN position, which GetAxisValue then reports as
            // out_range.
            var (xyz_Value, error) = GetEndPositionValue(startAxValue);

            var (x, y, z, rx, ry, rz) = (xyz_Value.Item1, xyz_Value.Item2, xyz_Value.Item3, xyz_Value.Item4, xyz_Value.Item5, xyz_Value.Item6);

            // Tz lowers z by distance; other tool axes leave the position as it was.
            if (toolCoordinate == ToolCoordinate.Tz)
            {
                z -= (float)(distance);
            }

            // This is solved as an interpolated move with the current handSystem setting, so the
            // radius and elbow singularity checks apply.
            var (axisValue, error2) = GetAxisValue(x, y, z,
                                                  rx, ry, rz, true);

            // The moved position is returned alongside the axis values whatever error2 is.
            return ((x, y,
                     z, rx, ry, rz, axisValue), error2);
        }
    }
}
