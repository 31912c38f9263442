/*
 * Inverse and forward kinematics for a planar two-link arm with a rotating end joint and no
 * third-link length, so the tool point lies only a two-part tool offset from that joint.
 * GetAxisValue removes the tool offset at angle rz, solves the two links with the law of cosines
 * and gives the end joint what remains of rz; GetEndPositionValue adds the same vectors back. The
 * user coordinate offset is added going in and subtracted coming out.
 * GetPositionAfterMovingInToolCoordinate steps a forward pose along a tool axis and solves it
 * again.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    /// <summary>
    /// 【【正規3軸同軸アーム】型番：OVR3041-K3H12-3軸なし部分改造】
    /// </summary>
    public class ScalarOf2LinkOnlyRzData : BaseScalarData
    {
        /// <summary>
        /// Getters pass straight to the base; the kinematics below read LinkLengths[0] and [1],
        /// ToolOffset and the user coordinate offset.
        /// </summary>
        public ScalarOf2LinkOnlyRzData(int subType, string name, Func<float> GetBaseHeight, Func<float[]> GetLinkLengths
             , Func<float[]> GetArmDirOffset, Func<float[]> GetJointOffsets, Func<float[]> GetExtendOffsets
             , Func<float[]> GetToolOffset, Func<float> GetBaseOffset, Func<(float, float, float)> GetUesrCoordinateOfs)
             : base(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs) { }
        /// <summary>
        /// Negative axis 2 means Right, zero or positive Left, matching the sign of θ2 each branch
        /// of GetAxisValue produces.
        /// </summary>
        public override HandSystem GetHandSystem(float[] axisVal)
        {
            HandSystem handSystem = HandSystem.Left;
            if (axisVal[1] < 0)
            {
                handSystem = HandSystem.Right;
            }
            return handSystem;
        }
        /// <summary>
        /// On success returns three joint angles and then three zeros; every failure returns six
        /// NaN values with the error of the first failing check: near-origin singularity, reach,
        /// ±170° per joint, then the axis-2 singularity band.
        /// </summary>
        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {

            // Adds the user offset to reach the base frame; GetEndPositionValue subtracts it
            // again.
            x += UserCoordinateOfs.Item1;
            y += UserCoordinateOfs.Item2;
            z += UserCoordinateOfs.Item3;

            // 特異領域の範囲：50以下で特異領域
            double tokuiFukuo = 50;
            // 特異領域のエラー　※原点からの距離が50[mm]未満で特異領域とみなす
            if ((x * x + y * y) < (tokuiFukuo * tokuiFukuo)
                && isInterpolationOperation)
            {
                // Interpolated moves only: a target inside a 50 mm radius of the base axis,
                // measured before the tool offset is removed, is refused.
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
            }

            double θ1 = 0;
            double θ2 = 0;

            // 角度[rad]に変換する
            double deg_rz = (rz / 180d) * Math.PI;

            // プログラムの座標から2Dの座標値に変換
            double x_ = x - ToolOffset[0] * Math.Cos(deg_rz) - ToolOffset[1] * Math.Sin(deg_rz);
            // With no third link, the end-joint centre is the target minus ToolOffset[1] along
            // (sin rz, cos rz) and ToolOffset[0] along (cos rz, −sin rz); with both offsets zero
            // it is the target itself. θb runs from +Y toward +X because Atan2 takes x first.
            double y_ = y - ToolOffset[1] * Math.Cos(deg_rz) + ToolOffset[0] * Math.Sin(deg_rz);

            // 余弦定理を用いてθ1とθ2を算出
            // ・θ1：実際の関節の値
            // ・θ2：実際の関節の値
            // ・θ3：別の計算で算出

            // 図の中心の角度θb
            double θb = Math.Atan2(x - ToolOffset[0] * Math.Cos(deg_rz) - ToolOffset[1] * Math.Sin(deg_rz), y - ToolOffset[1] * Math.Cos(deg_rz) + ToolOffset[0] * Math.Sin(deg_rz));

            // 「テコ」のパーツ配置と関節軸iの角度の計算
            // 余弦定理 - Wikipedia https://ja.wikipedia.org/wiki/%E4%BD%99%E5%BC%A6%E5%AE%9A%E7%90%86

            // ⇒articulated第２軸の値として使用
            double Radian_acos1 = Math.Acos((Math.Pow(LinkLengths[0], 2) + Math.Pow(LinkLengths[1], 2) - Math.Pow(x_, 2) - Math.Pow(y_, 2))
                / (2 * LinkLengths[0] * LinkLengths[1]));

            // ⇒articulated第１軸の値として使用する
            double Radian_acos2 = Math.Acos((Math.Pow(LinkLengths[0], 2) - Math.Pow(LinkLengths[1], 2) + Math.Pow(x_, 2) + Math.Pow(y_, 2))
                / (2 * LinkLengths[0] * Math.Sqrt(Math.Pow(x_, 2) + Math.Pow(y_, 2))));

            // 左手系、右手系の場合分け
            if (handSystem == HandSystem.Left)
            {
                // The branch follows the handSystem state held by the base. Example with links 300
                // and 200 and the centre at (0, 500): full reach, so the elbow interior angle is
                // 180° and the shoulder offset 0°, giving θ1 0° and θ2 0° in either hand system.
                θ1 = (θb - Radian_acos2);
                θ2 = Math.PI - Radian_acos1;
            }
            else if (handSystem == HandSystem.Right)
            {
                θ1 = (θb + Radian_acos2);
                θ2 = -Math.PI + Radian_acos1;
            }
            // NaN means the centre lies beyond the links' sum, inside their difference, or exactly
            // on the base axis.
            if (double.IsNaN(θ1) || double.IsNaN(θ2))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }

            // IEEERemainder folds axis 1 into −180..180, so −200° becomes 160°; Acos already
            // bounds axis 2.
            double axT1 = Math.IEEERemainder(θ1 * 180 / Math.PI, 360);
            double axT2 = (θ2) * 180 / Math.PI;

            // The end joint takes rz minus the first two angles, folded the same way, and is
            // returned in the third array slot.
            double axT4 = Math.IEEERemainder(rz - axT1 - axT2, 360);

            // 角度確認------------------------
            if (!CheckAngle(axT1))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax1);
            }
            if (!CheckAngle(axT2))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax2);
            }
            // This slot reports ax_out_of_range_ax4 here, while GetEndPositionValue reports the
            // same slot as ax_out_of_range_ax3.
            if (!CheckAngle(axT4))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax4);
            }


            // Interpolated moves also refuse axis 2 within ±15° inclusive, in either hand system.
            if (isInterpolationOperation
                && axT2 <= 15 && axT2 >= -15)
            {
                // 直交補間、円弧補間で第２軸が-15°～15°の場合
                // 左手系、右手系ともにエラーを返す
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
            }

            return (new float[] { (float)axT1, (float)axT2, (float)axT4, 0, 0, 0 }, RobotError.no_error);
        }

        /// <summary>
        /// Open bounds: exactly ±170° fails. This is the only joint limit applied in this class.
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
        /// Forward kinematics: validates each joint with CheckAngle, then sums the link vectors; on
        /// success z, rx and ry are 0 and rz is the unfolded sum of the three angles.
        /// </summary>
        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValues)
        {
            // ------------------
            // 数値の有効性チェックを行う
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


            // 角度[rad]に変換する
            double Radian_axis1 = axisValues[0] * Math.PI / 180;
            double Radian_axis2 = axisValues[1] * Math.PI / 180;
            double Radian_axis4 = axisValues[2] * Math.PI / 180;

            // 図の座標の場合で、プログラム座標のx,y,zを求める計算式
            double Px = LinkLengths[0] * Math.Sin(Radian_axis1)
                + LinkLengths[1] * Math.Sin((Radian_axis1 + Radian_axis2))
                + ToolOffset[1] * Math.Sin((Radian_axis1 + Radian_axis2 + Radian_axis4))
                + ToolOffset[0] * Math.Cos((Radian_axis1 + Radian_axis2 + Radian_axis4));

            // With every joint at 0° the tool point is at (ToolOffset[0], L0 + L1 +
            // ToolOffset[1]).
            double Py = LinkLengths[0] * Math.Cos(Radian_axis1)
                + LinkLengths[1] * Math.Cos((Radian_axis1 + Radian_axis2))
                + ToolOffset[1] * Math.Cos((Radian_axis1 + Radian_axis2 + Radian_axis4))
                - ToolOffset[0] * Math.Sin((Radian_axis1 + Radian_axis2 + Radian_axis4));

            // Not folded: 100, 90 and 60 give rz 250, which GetAxisValue accepts because it folds
            // the end-joint remainder.
            float rz = axisValues[0] + axisValues[1] + axisValues[2];


            // Subtracting the user offset undoes the addition made in GetAxisValue.
            return (((float)Px - UserCoordinateOfs.Item1, (float)Py - UserCoordinateOfs.Item2, 0, 0, 0, rz), RobotError.no_error);
        }

        /// <summary>
        /// No extra precondition for interpolation: every axis set passes.
        /// </summary>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            return RobotError.no_error;
        }

        /// <summary>
        /// Takes the forward pose of startAxValue, shifts it distance along tool X (cos rz, −sin
        /// rz) or tool Y (sin rz, cos rz), then solves it with interpolation checks; the shifted
        /// pose comes back with the solution or NaN values. Other ToolCoordinate values leave it in
        /// place.
        /// </summary>
        public override ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, ToolCoordinate toolCoordinate)
        {
            // If the forward step fails, its NaN coordinates flow on and GetAxisValue returns
            // out_range.
            var endPosition = GetEndPositionValue(startAxValue);
            float x = endPosition.Item1.Item1;
            float y = endPosition.Item1.Item2;
            float z = endPosition.Item1.Item3;
            float rx = endPosition.Item1.Item4;
            float ry = endPosition.Item1.Item5;
            float rz = endPosition.Item1.Item6;
            double deg_rz = (endPosition.Item1.Item6 / 180) * Math.PI;
            if (toolCoordinate == ToolCoordinate.Tx)
            {
                x += distance * (float)Math.Cos(deg_rz);
                y -= distance * (float)Math.Sin(deg_rz);
            }
            else if (toolCoordinate == ToolCoordinate.Ty)
            {
                x += distance * (float)Math.Sin(deg_rz);
                y += distance * (float)Math.Cos(deg_rz);
            }
            var ret = GetAxisValue(x, y, z, rx, ry, rz, true);
            return ((x, y, z, rx, ry, rz, ret.Item1), ret.Item2);
        }
    }
}
