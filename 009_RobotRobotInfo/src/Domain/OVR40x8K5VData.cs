/*
 * Solves and checks joint angles for a four-axis arm: a base rotation about the vertical axis, two
 * links in the arm plane and a final tool angle. GetAxisValue removes the tool offset using the
 * requested rz, finds the base angle around a side offset d2, projects the remaining reach onto
 * the arm plane and solves both links with the law of cosines; the last angle makes base plus tool
 * angle equal rz. Results pass a ±170 check, then per-axis mechanical limits, then, for
 * interpolation, a singular band. GetEndPositionValue is the forward counterpart;
 * GetPositionAfterMovingInToolCoordinate steps along tool axes between them.
 */
using System;

namespace Robot.RobotInfo.Domain
{
    /// <summary>
    /// OVR40x8K5V전용 정보
    /// </summary>
    public class OVR40x8K5VData : BaseArmData
    {
        #region 생성자
        public OVR40x8K5VData(int subType, string name, Func<float> GetBaseHeight, Func<float[]> GetLinkLengths,
                Func<float[]> GetArmDirOffset, Func<float[]> GetJointOffsets, Func<float[]> GetExtendOffsets,
                Func<float[]> GetToolOffset, Func<float> GetBaseOffset, Func<(float, float, float)> GetUesrCoordinateOfs)
                : base(subType,name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, 
                      GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs) { }
        #endregion

        #region 가상메서드 오버라이드
        /// <summary>
        /// Returns base angle, two link angles and tool angle; the last two slots stay 0, and all
        /// six are NaN on failure.
        /// </summary>
        public override (float[], Interface.RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            x += UserCoordinateOfs.Item1;
            y += UserCoordinateOfs.Item2;
            z += UserCoordinateOfs.Item3;

            // 조인트 1축에 특이점(중앙 상단부분)에 해당하는 범위 체크
            if (x == 0 && y == 0)
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, Interface.RobotError.out_range);

            // d2 is the summed side offset; the singular radius is |d2| + 50, e.g. d2 = -20 gives
            // 70, so interpolated targets closer than 70 to the vertical axis are refused.
            double d2 = (JointOffsets[0] + JointOffsets[1] + JointOffsets[2]);
            double singularityLimit = 0;
            if (d2 < 0)
                singularityLimit = -1 * d2 + 50;
            else
                singularityLimit = d2 + 50;
            if (x * x + y * y < singularityLimit * singularityLimit && isInterpolationOperation)
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, Interface.RobotError.singularity_region);
            // 아암 방향 오프셋의 총합
            double offsetSum2 = (ArmDirOffset[0] + ArmDirOffset[1] + ArmDirOffset[2]);

            // 로봇 좌표계 기준 툴의 회전값을 계산
            double tb = rz / 180f * Math.PI;

            //두번째 링크 길이 계산을 위한 벡터를 구함
            double x1 = x - ToolOffset[0] * Math.Cos(tb) - ToolOffset[1] * Math.Sin(tb);
            // Together with x1, removes ToolOffset[0] and [1] rotated by the requested angle tb,
            // giving the point the links must reach.
            double y1 = y + ToolOffset[0] * Math.Sin(tb) - ToolOffset[1] * Math.Cos(tb);

            //// 2번축 관절각 계산
            double θ2_4 = Math.Atan2(y1, x1);
            // Maps Atan2's (-π, π] into [-π/2, 3π/2) so targets with negative x and y continue
            // past +π instead of jumping to -π; e.g. -3π/4 becomes 5π/4.
            θ2_4 = θ2_4 < -Math.PI / 2 ? θ2_4 + 2 * Math.PI : θ2_4;

            // The angle whose sine is d2 over the radius sqrt(x1² + y1²), turning the base so the
            // side offset lines up; a radius below |d2| makes Sqrt return NaN, θ2 becomes NaN and
            // the call returns out_range.
            double θ2_2 = Math.Atan2(d2, Math.Sqrt(x1 * x1 + y1 * y1 - Math.Pow(d2, 2)));
            //링크2 각도 계산
            double θ2 = (Math.PI / 2 - θ2_4) - θ2_2;

            // 2번축 끝 위치
            double x2 = x1 - d2 * Math.Cos(θ2) - offsetSum2 * Math.Sin(θ2);
            // With x2, steps back from that point by d2 across and the arm-direction offsets along
            // the base direction θ2.
            double y2 = y1 + d2 * Math.Sin(θ2) - offsetSum2 * Math.Cos(θ2);

            // 툴 1축 높이의 절대좌표 위치
            float zz = z + LinkLengths[2] - BaseHeight + ToolOffset[2];

            // 1축,3축 관절각 계산
            double x2_sqr = Math.Pow(x2, 2);
            double y2_sqr = Math.Pow(y2, 2);
            double zz_sqr = Math.Pow(zz, 2);
            double l1_sqr = Math.Pow(LinkLengths[0], 2);
            double l2_sqr = Math.Pow(LinkLengths[1], 2);

            // In-plane reach is x2·sinθ2 + y2·cosθ2 against height zz; the Acos uses the full 3D
            // distance and gives NaN for out-of-reach targets.
            double θ2_1 = Math.PI / 2 - Math.Atan2(zz, x2 * Math.Sin(θ2) + y2 * Math.Cos(θ2)) - Math.Acos((l1_sqr - l2_sqr + x2_sqr + y2_sqr + zz_sqr) / (2 * LinkLengths[0] * Math.Sqrt(x2_sqr + y2_sqr + zz_sqr)));
            double θ2_3 = Math.PI / 2 + θ2_1 - Math.Acos((l1_sqr + l2_sqr - x2_sqr - y2_sqr - zz_sqr) / (2 * LinkLengths[0] * LinkLengths[1]));
            // 포트 각
            double θ2_5 = tb - θ2;

            // 에러가 발생했는지 체크하고 리턴
            if (double.IsNaN(θ2) || double.IsNaN(θ2_1) || double.IsNaN(θ2_3) || double.IsNaN(θ2_5))
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN },Interface.RobotError.out_range);
            // 라디안 x 180 / pi 는 deg가 되므로 변환
            double d_θ2 = θ2 * 180 / Math.PI;
            // Round trip: the tool angle is tb - θ2, and GetEndPositionValue reports rz as base
            // plus tool angle, giving back tb.
            double d_θ2_1 = θ2_1 * 180 / Math.PI;
            double d_θ2_3 = θ2_3 * 180 / Math.PI;
            double d_θ2_5 = θ2_5 * 180 / Math.PI;

            // 변환한 관절값들에 스토퍼 위배 체크
            if (!CheckAngle(d_θ2))
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, Interface.RobotError.ax_out_of_range_ax1);
            if (!CheckAngle(d_θ2_1))
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, Interface.RobotError.ax_out_of_range_ax2);
            if (!CheckAngle(d_θ2_3))
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, Interface.RobotError.ax_out_of_range_ax3);
            if (!CheckAngle(d_θ2_5))
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, Interface.RobotError.ax_out_of_range_ax4);

            // The ±170 checks above run first with ax_out_of_range errors; only then do the
            // mechanical limits narrow axes 2 and 3.
            double[] ds_θ2 = { d_θ2 , d_θ2_1 , d_θ2_3 , d_θ2_5 };
            var result = CheckAngle_OVR40x8K5V(ds_θ2);

            if (result != Interface.RobotError.no_error)
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, result);

            // 조인트 좌표 2-3축(90도),3-4축(0도) 중 관절구간을 벗어났는지 체크(보간 연산만)(75 ~ 105도)
            if (isInterpolationOperation && d_θ2_1 - d_θ2_3 >= 75 && d_θ2_1 - d_θ2_3 <= 105)
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, Interface.RobotError.singularity_region);

            // 에러가 없다면 각 축의 각도 반환
            return (new float[6] { (float)d_θ2, (float)d_θ2_1, (float)d_θ2_3, (float)d_θ2_5 ,0 ,0 }, Interface.RobotError.no_error);
        }
        /// <summary>
        /// Inclusive bounds: exactly ±170 passes, unlike the two-axis arm's check.
        /// </summary>
        private bool CheckAngle(double angleDeg)
        {
            if (angleDeg < -170 || angleDeg > 170)
                return false;
            return true;
        }
        /// <summary>
        /// Reads only the first four entries, checking each against ±170 and the mechanical limits
        /// before computing.
        /// </summary>
        public override ((float, float, float, float, float, float), Interface.RobotError) GetEndPositionValue(float[] axisValues)
        {
            if (!CheckAngle(axisValues[0]))
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), Interface.RobotError.ax_out_of_range_ax1);
            if (!CheckAngle(axisValues[1]))
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), Interface.RobotError.ax_out_of_range_ax2);
            if (!CheckAngle(axisValues[2]))
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), Interface.RobotError.ax_out_of_range_ax3);
            if (!CheckAngle(axisValues[3]))
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), Interface.RobotError.ax_out_of_range_ax4);

            double[] dAxisValues = new double[] { axisValues[0], axisValues[1], axisValues[2], axisValues[3] };
            var result = CheckAngle_OVR40x8K5V(dAxisValues);
            if (result != Interface.RobotError.no_error)
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), result);
            // 라디안 변환
            double rad_θ1 = axisValues[0] * Math.PI / 180;
            double rad_θ2 = axisValues[1] * Math.PI / 180;
            double rad_θ3 = axisValues[2] * Math.PI / 180;
            double rad_θ5 = axisValues[3] * Math.PI / 180;

            // 허리관절 각
            double rad_θ2_5 = rad_θ1 + rad_θ5;

            // 조인트 오프셋의 총합
            double offsetSumArm_2 = JointOffsets[0] + JointOffsets[1] + JointOffsets[2];

            // 아암 방향 오프셋의 총합
            double toolOffsetSum = ArmDirOffset[0] + ArmDirOffset[1] + ArmDirOffset[2];

            // 최종벡터 계산
            double tB = rad_θ2_5 * 180 / Math.PI;
            // x is the radial reach in the arm plane and y is the height, returned as Z.
            double x = LinkLengths[0] * Math.Sin(rad_θ2) + LinkLengths[1] * Math.Cos(rad_θ3) + toolOffsetSum;
            double y = LinkLengths[0] * Math.Cos(rad_θ2) - LinkLengths[1] * Math.Sin(rad_θ3) + BaseHeight - LinkLengths[2] - ToolOffset[2];
            // sum_x and sum_y rotate reach and side offset by the base angle and add the tool
            // offset rotated by the combined angle, undoing the removal in GetAxisValue.
            double sum_x = x * Math.Sin(rad_θ1) + offsetSumArm_2 * Math.Cos(rad_θ1) + ToolOffset[0] * Math.Cos(rad_θ2_5) + ToolOffset[1] * Math.Sin(rad_θ2_5);
            double sum_y = x * Math.Cos(rad_θ1) - offsetSumArm_2 * Math.Sin(rad_θ1) - ToolOffset[0] * Math.Sin(rad_θ2_5) + ToolOffset[1] * Math.Cos(rad_θ2_5);

            // rz equals axisValues[0] + axisValues[3] in degrees, e.g. 30 and 15 give 45; rx and
            // ry are always 0.
            return (((float)sum_x - UserCoordinateOfs.Item1, (float)sum_y - UserCoordinateOfs.Item2, (float)y - UserCoordinateOfs.Item3, 0, 0, (float)tB),Interface.RobotError.no_error);
        }
        /// <summary>
        /// Same classification as the two-axis arm, applied to the two link angles, axis 2 minus
        /// axis 3.
        /// </summary>
        public override Interface.RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            // 앞 쪽으로 90 도 끝 좌표를 계산
            float θ2_3_ofs = axisValues[1] - axisValues[2];
            if (θ2_3_ofs > 90)
                return Interface.RobotError.init_pos;
            if (θ2_3_ofs >= 75)
                return Interface.RobotError.singularity_region;

            return Interface.RobotError.no_error;
        }
        /// <summary>
        /// a is rz in radians, so Tx and Ty follow the tool's turned axes: with rz = 90, Tx moves y
        /// by -distance and Ty moves x by +distance; Tz lowers z. Any other value leaves the point
        /// unchanged.
        /// </summary>
        public override ((float, float, float, float , float , float, float[]), Interface.RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, Interface.ToolCoordinate toolCoordinate)
        {
            var GetData = GetEndPositionValue(startAxValue);
            float x = GetData.Item1.Item1;
            float y = GetData.Item1.Item2;
            float z = GetData.Item1.Item3;
            var rx = GetData.Item1.Item4;
            var ry = GetData.Item1.Item5;
            var rz = GetData.Item1.Item6;

            double a = (GetData.Item1.Item6 / 180) * Math.PI;

            if(toolCoordinate == Interface.ToolCoordinate.Tx)
            {
                x = x + distance * (float)Math.Cos(a);
                y = y - distance * (float)Math.Sin(a);
            }
            else if(toolCoordinate == Interface.ToolCoordinate.Ty)
            {
                x = x + distance * (float)Math.Sin(a);
                y = y + distance * (float)Math.Cos(a);
            }
            else if(toolCoordinate == Interface.ToolCoordinate.Tz)
            {
                z = z - distance;
            }

            // rz is passed unchanged, so the tool keeps its angle; interpolation checks apply and
            // the error comes from this call.
            var axisData = GetAxisValue(x, y, z, rx, ry, rz, true);

            return ((x, y, z, rx, ry, rz, axisData.Item1), axisData.Item2);
        }
        #endregion

        #region private 메서드
        /// <summary>
        /// Axes 1 and 4 within ±170, axis 2 within [-27, 80], axis 3 bounded only below at -35,
        /// leaving its upper bound to CheckAngle's 170.
        /// </summary>
        private Interface.RobotError CheckAngle_OVR40x8K5V(double[] angleDegs)
        {
            if (angleDegs[0] < -170 || angleDegs[0] > 170)
                return Interface.RobotError.ax_mech_stopper_ax1;

            if (angleDegs[1] < -27 || angleDegs[1] > 80)
                return Interface.RobotError.ax_mech_stopper_ax2;

            if (angleDegs[2] < -35)
                return Interface.RobotError.ax_mech_stopper_ax3;

            if (angleDegs[3] < -170 || angleDegs[3] > 170)
                return Interface.RobotError.ax_mech_stopper_ax4;
            return Interface.RobotError.no_error;
        }
        #endregion
    }
}
