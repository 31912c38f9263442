/*
 * Converts between a point in the XY plane and the two joint angles of a two-link arm, in both
 * directions. GetAxisValue adds the inherited user-coordinate offset and picks the elbow solution
 * from the inherited handSystem setting. It converts the result to degrees and returns an all-NaN
 * array with a RobotError when the target is unreachable, beyond ±170° or, for interpolated moves,
 * near a singularity. GetEndPositionValue applies the forward formulas and subtracts the same
 * offset, so the two methods round-trip. CheckAngle is the joint limit that both directions share.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    /// <summary>
    /// アームの種類 : 2リンク専用
    /// ベースの回転、アームが2リンクのロボット
    /// 30
    /// </summary>
    public class ScalarOf2LinkOnly : BaseScalarData
    {
        public ScalarOf2LinkOnly(int subType, string name,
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
            // A negative second joint angle means Right, and zero or positive means Left; with
            // ToolOffset[0] at 0, the Right branch of GetAxisValue gives ax2 ≤ 0.
            HandSystem resultval = HandSystem.Left;

            if (axisVal[1] < 0)
            {
                resultval = HandSystem.Right;
            }

            return resultval;
        }

        /// <summary>
        /// 関数概要:変換処理を行う(직교좌표→축각도)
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
            // The 50-unit radius around the base axis is refused only for interpolated moves; a
            // plain move at x = y = 0 goes on and ends as out_range, because the divisions by r
            // below give NaN.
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
            // Atan2 gives (-π, π]; lifting values below -π/2 by 2π keeps π/2 minus this bearing,
            // which is the angle from +y toward +x used below, inside (-π, π].
            ry_angle2 = ry_angle2 < -Math.PI / 2 ? ry_angle2 + 2 * Math.PI : ry_angle2;

            //우측계
            if (handSystem == HandSystem.Right)
            {
                // This is the law of cosines at the base, with H1 = ToolOffset[0], H2 =
                // ToolOffset[1] and D² = H1² + (L2 + H2)² the squared reach from joint 2 to the
                // tool tip. Example with L1 = L2 = 100, zero tool offsets and target (100, 100):
                // arccos(20000 / 28284) = 45°, the bearing term is 45°, so ax1 = 90°.
                ax1 = Math.PI / 2 - ry_angle2 + Math.Acos(
                        (pow2_x + pow2_y + pow2_L1 - pow2_L2 - pow2_H1 - pow2_H2 - 2 * LinkLengths[1] * ToolOffset[1]) /
                        (2 * LinkLengths[0] * Math.Sqrt(pow2_x + pow2_y)));

                // The elbow angle of the effective link is turned back to link 2 by atan2(H1, L2 +
                // H2); the example gives -arccos(0) = -90°.
                ax2 = -Math.Atan2(ToolOffset[0], LinkLengths[1] + ToolOffset[1]) - Math.Acos(
                      (pow2_x + pow2_y - pow2_L1 - pow2_H1 - (Math.Pow(LinkLengths[1] + ToolOffset[1], 2)))
                                                                       /
                       ((2 * LinkLengths[0]) * Math.Sqrt(pow2_H1 + (Math.Pow(LinkLengths[1] + ToolOffset[1], 2))))
                                                                                              );
            } // 좌측계
            else
            {
                // Mirror solution: the same example gives ax1 = 0° and ax2 = 90°, which reaches
                // the same point.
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
                // NaN means an arccosine argument fell outside [-1, 1]: the target lies farther
                // than L1 + D or nearer than |L1 - D|.
                return (new[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }

            //라디안 각도->도
            double axDeg1 = Math.IEEERemainder(ax1 * 180 / (Math.PI), 360);
            // Only axis 1 is wrapped, with IEEERemainder mapping for example 215° to -145°; axis 2
            // is left as computed.
            double axDeg2 = ax2 * 180 / (Math.PI);

            //축 이동범위 오버체크
            if (CheckAngle(axDeg1) == false)
            {
                return (new[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax1);
            }
            if (CheckAngle(axDeg2) == false)
            {
                return (new[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax2);
            }


            //특이점 체크 (-15도~15도)
            if (axDeg2 <= 15.0 && axDeg2 >= -15.0 && isInterpolationOperation == true)
            {
                // A second joint within ±15° keeps the links nearly straight; only interpolated
                // moves are refused here.
                return (new[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
            }

            return (new float[]
            {
                (float)axDeg1,(float)axDeg2, 0, 0, 0, 0
            }, RobotError.no_error);
        }

        /// <summary>
        /// 관절각도 범위를 체크한다.(-170~170도사이 값만허용%)
        /// </summary>
        /// <returns>참:이상 없음, 거짓:이동 범위 오버</returns>
        private bool CheckAngle(double angleDeg)
        {
            // The bounds are exclusive, so exactly ±170° fails.
            if (angleDeg <= -170 || angleDeg >= 170)
            {
                return false;
            }
            return true;
        }

        //축각도에서 직교좌표 
        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValues)
        {
            //축 이동범위 오버체크
            if (CheckAngle(axisValues[0]) == false)
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax1);
            }
            if (CheckAngle(axisValues[1]) == false)
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax2);
            }

            //축각도를 라디안 값으로 변경
            double ax1 = axisValues[0] * (Math.PI) / 180;
            double ax2 = axisValues[1] * (Math.PI) / 180;

            // There is no vertical axis here, so height starts at 0 and only the user offset
            // changes it.
            int z = 0;

            // Angles run from +y toward +x, so x uses sine and y uses cosine; the lateral tool
            // offset ToolOffset[0] sits 90° from link 2.
            double x = (LinkLengths[0] * Math.Sin(ax1))
                       + ((LinkLengths[1] + ToolOffset[1]) * Math.Sin(ax1 + ax2))
                       + (ToolOffset[0] * Math.Cos(ax1 + ax2));

            double y = (LinkLengths[0] * Math.Cos(ax1))
                       + ((LinkLengths[1] + ToolOffset[1]) * Math.Cos(ax1 + ax2))
                       - (ToolOffset[0] * Math.Sin(ax1 + ax2));

            // Subtracting the offset undoes the addition in GetAxisValue.
            return (((float)x - UserCoordinateOfs.Item1, (float)y - UserCoordinateOfs.Item2,
                    z - UserCoordinateOfs.Item3, 0, 0, 0), RobotError.no_error);
        }

        /// <summary>
        /// 関数概要:保間動作が可能か確認する
        /// </summary>
        /// <returns>결과</returns>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            // Reports no_error for every input.
            return RobotError.no_error;
        }

        public override ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, ToolCoordinate toolCoordinate)
        {
            // Returns the position of the start angles, with startAxValue unchanged and no_error,
            // without moving it.
            var (xyz_Value, error) = GetEndPositionValue(startAxValue);

            var (x, y, z, rx, ry, rz) = (xyz_Value.Item1, xyz_Value.Item2, xyz_Value.Item3, xyz_Value.Item4, xyz_Value.Item5, xyz_Value.Item6);

            return ((x, y,
                     z, rx, ry, rz, startAxValue), RobotError.no_error);
        }
    }
}
