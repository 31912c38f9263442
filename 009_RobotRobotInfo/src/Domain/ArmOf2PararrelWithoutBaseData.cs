/*
 * Converts between a target position and two joint angles for an arm whose geometry here uses only
 * y and z, and back again. GetAxisValue shifts the target by the user-coordinate offset, solves
 * both angles with the law of cosines and rejects unreachable, out-of-stopper or, during
 * interpolation, singular results. GetEndPositionValue runs the same geometry forward.
 * GetPositionAfterMovingInToolCoordinate chains forward, a tool-axis step, then inverse.
 * LinkLengths, ArmDirOffset, ToolOffset, BaseHeight and UserCoordinateOfs are inherited from
 * BaseArmData.
 */
using System;

namespace Robot.RobotInfo.Domain
{
    /// <summary>
    /// Ty만 있는 2축 전용 데이터(수직 절대값)
    /// </summary>
    public class ArmOf2PararrelWithoutBaseData : BaseArmData
    {
        #region 생성자
        public ArmOf2PararrelWithoutBaseData(int subType, string name, Func<float> GetBaseHeight, Func<float[]> GetLinkLengths,
                Func<float[]> GetArmDirOffset, Func<float[]> GetJointOffsets, Func<float[]> GetExtendOffsets,
                Func<float[]> GetToolOffset, Func<float> GetBaseOffset, Func<(float, float, float)> GetUesrCoordinateOfs)
                : base(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets,
                      GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs) { }
        #endregion

        #region 가상메서드 오버라이드
        /// <summary>
        /// Only the first two of the six returned values are filled; on any failure all six are NaN
        /// and the error names the first check that failed.
        /// </summary>
        public override (float[], Interface.RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            // These offsets are subtracted again in GetEndPositionValue, so the two methods
            // round-trip in the same frame.
            x += UserCoordinateOfs.Item1;
            y += UserCoordinateOfs.Item2;
            z += UserCoordinateOfs.Item3;

            // 조인트 1축에 특이점(중앙 상단부분)에 해당하는 범위 체크
            if (x == 0 && y == 0)
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, Interface.RobotError.out_range);

            // Unlike the zero test above, this radius-50 test applies only to interpolated moves,
            // so a direct move to (30, 0) still passes while an interpolated one does not.
            double singularityLimit = 50;
            if (x * x + y * y < singularityLimit * singularityLimit && isInterpolationOperation)
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, Interface.RobotError.singularity_region);

            // 아암 방향 오프셋의 총합
            double offsetSum2 = (ArmDirOffset[0] + ArmDirOffset[1] + ArmDirOffset[2]);


            // Horizontal reach comes from y alone, less the tool and arm-direction offsets; x
            // takes part only in the two checks above, never in the angles.
            double x2 = y - ToolOffset[1] - offsetSum2;
            // 툴 1축 높이의 절대좌표 위치
            float z2 = z + LinkLengths[2] - BaseHeight + ToolOffset[2];

            // 1축,3축 관절각 계산
            double x2_sqr = Math.Pow(x2, 2);
            double z2_sqr = Math.Pow(z2, 2);
            double l1_sqr = Math.Pow(LinkLengths[0], 2);
            double l2_sqr = Math.Pow(LinkLengths[1], 2);

            // With r = sqrt(x2² + z2²), the Acos term is the law-of-cosines angle at the first
            // link; its argument leaves [-1, 1] when r exceeds L0+L1 or is below |L0-L1|, giving
            // NaN and out_range below. Example with L0 = L1 = 100, no offsets, x2 = z2 = 100:
            // Atan2 gives π/4, Acos(0.7071) gives π/4, so θ1 = 0.
            double θ1 = Math.PI / 2 - Math.Atan2(z2, x2) - Math.Acos((l1_sqr - l2_sqr + x2_sqr + z2_sqr) / (2 * LinkLengths[0] * Math.Sqrt(x2_sqr + z2_sqr)));
            // In the same example the Acos argument is 0, so θ2 = π/2 + 0 - π/2 = 0, matching
            // GetEndPositionValue, which maps (0, 0) back to y = 100, z = 100.
            double θ2 = Math.PI / 2 + θ1 - Math.Acos((l1_sqr + l2_sqr - x2_sqr - z2_sqr) / (2 * LinkLengths[0] * LinkLengths[1]));
            // 에러가 발생했는지 체크하고 리턴
            if (double.IsNaN(θ1) || double.IsNaN(θ2))
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, Interface.RobotError.out_range);
            // 라디안 x 180 / pi 는 deg가 되므로 변환
            double d_θ2 = θ1 * 180 / Math.PI;
            // d_θ2 holds θ1 and d_θ2_1 holds θ2, both in degrees.
            double d_θ2_1 = θ2 * 180 / Math.PI;

            // 변환한 관절값들에 스토퍼 위배 체크
            if (!CheckAngle(d_θ2))
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, Interface.RobotError.ax_out_of_range_ax1);
            if (!CheckAngle(d_θ2_1))
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, Interface.RobotError.ax_out_of_range_ax2);

            // 조인트 좌표 2-3축(90도),3-4축(0도) 중 관절구간을 벗어났는지 체크(보간 연산만)(75 ~ 105도)
            if (isInterpolationOperation && d_θ2 - d_θ2_1 >= 75 && d_θ2 - d_θ2_1 <= 105)
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, Interface.RobotError.singularity_region);

            // 에러가 없다면 각 축의 각도 반환
            return (new float[6] { (float)d_θ2, (float)d_θ2_1, 0, 0 ,0 ,0 }, Interface.RobotError.no_error);
        }
        /// <summary>
        /// Open range (-170, 170): exactly ±170 is rejected here, unlike the inclusive check in
        /// OVR40x8K5VData.
        /// </summary>
        private bool CheckAngle(double angleDeg)
        {
            if (angleDeg <= -170 || angleDeg >= 170)
                return false;
            return true;
        }
        /// <summary>
        /// Reads only axisValues[0] and [1]; X is always 0 before the user offset is removed and
        /// all rotations are 0.
        /// </summary>
        public override ((float, float, float, float, float, float), Interface.RobotError) GetEndPositionValue(float[] axisValues)
        {
            if (!CheckAngle(axisValues[0]))
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), Interface.RobotError.ax_out_of_range_ax1);
            if (!CheckAngle(axisValues[1]))
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), Interface.RobotError.ax_out_of_range_ax2);
            // 라디안 변환
            double rad_θ1 = axisValues[0] * Math.PI / 180;
            double rad_θ2 = axisValues[1] * Math.PI / 180;

            // 아암 방향 오프셋의 총합
            double offsetSumArm = ArmDirOffset[0] + ArmDirOffset[1] + ArmDirOffset[2];

            // 최종벡터 계산
            double y = LinkLengths[0] * Math.Sin(rad_θ1) + LinkLengths[1] * Math.Cos(rad_θ2) + offsetSumArm + ToolOffset[1];
            double z = LinkLengths[0] * Math.Cos(rad_θ1) - LinkLengths[1] * Math.Sin(rad_θ2) + BaseHeight - LinkLengths[2] - ToolOffset[2];

            return ((0 - UserCoordinateOfs.Item1, (float)y - UserCoordinateOfs.Item2, (float)z - UserCoordinateOfs.Item3, 0, 0, 0),Interface.RobotError.no_error);
        }
        /// <summary>
        /// On axis0 - axis1: above 90 gives init_pos, 75 to 90 gives singularity_region, anything
        /// lower passes; e.g. 80 - 0 returns singularity_region.
        /// </summary>
        public override Interface.RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            // 앞 쪽으로 90 도 끝 좌표를 계산
            float θ2_3_ofs = axisValues[0] - axisValues[1];
            if (θ2_3_ofs > 90)
                return Interface.RobotError.init_pos;
            if (θ2_3_ofs >= 75)
                return Interface.RobotError.singularity_region;

            return Interface.RobotError.no_error;
        }
        /// <summary>
        /// On success GetEndPositionValue here returns rz = 0, so a is 0: Tx adds distance to x, Ty
        /// adds it to y, Tz subtracts it from z. A Tx step changes no angle, only the zero and
        /// singularity checks.
        /// </summary>
        public override ((float, float, float, float, float, float, float[]), Interface.RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, Interface.ToolCoordinate toolCoordinate)
        {
            var GetData = GetEndPositionValue(startAxValue);
            float x = GetData.Item1.Item1;
            float y = GetData.Item1.Item2;
            float z = GetData.Item1.Item3;
            var rx = GetData.Item1.Item4;
            var ry = GetData.Item1.Item5;
            var rz = GetData.Item1.Item6;

            double a = (GetData.Item1.Item6 / 180) * Math.PI;

            if (toolCoordinate == Interface.ToolCoordinate.Tx)
            {
                x = x + distance * (float)Math.Cos(a);
                y = y - distance * (float)Math.Sin(a);
            }
            else if (toolCoordinate == Interface.ToolCoordinate.Ty)
            {
                x = x + distance * (float)Math.Sin(a);
                y = y + distance * (float)Math.Cos(a);
            }
            else if (toolCoordinate == Interface.ToolCoordinate.Tz)
            {
                z = z - distance;
            }

            // Solved as an interpolated move, so singularity checks apply; the returned error
            // comes from this call.
            var axisData = GetAxisValue(x, y, z, rx, ry, rz, true);

            return ((x, y, z, rx, ry, rz, axisData.Item1), axisData.Item2);
        }
        #endregion
    }
}
