/*
 * Solves inverse and forward kinematics for a planar arm with two links and a rotating third
 * joint, where the tool point sits an extend offset plus a two-part tool offset beyond that joint.
 * GetAxisValue removes the offsets at angle rz, solves the two-link triangle with the law of
 * cosines and gives joint 3 what remains of rz; GetEndPositionValue adds the same vectors back.
 * The user coordinate offset is added on the way in and subtracted on the way out, so the pair
 * round-trips. GetPositionAfterMovingInToolCoordinate chains both around a step along a tool axis.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    // 【正规3軸同軸アーム】型番：OVR3041-K3H13
    public class OVR3041K3H13Data : BaseScalarData
    {
        /// <summary>
        /// Every geometry getter passes to the base unchanged; the class keeps no state of its own
        /// and only overrides the kinematics.
        /// </summary>
        public OVR3041K3H13Data(int subType, string name, Func<float> GetBaseHeight, Func<float[]> GetLinkLengths
             , Func<float[]> GetArmDirOffset, Func<float[]> GetJointOffsets, Func<float[]> GetExtendOffsets
             , Func<float[]> GetToolOffset, Func<float> GetBaseOffset, Func<(float, float, float)> GetUesrCoordinateOfs)
             : base(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs) { }
        /// <summary>
        /// A negative axis 2 means Right and zero or positive means Left, matching GetAxisValue,
        /// where Left yields a non-negative θ2 and Right a non-positive one.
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
        /// On success returns three joint angles in degrees and then three zeros; every failure
        /// returns six NaN values with the error of the first failing check: near-origin
        /// singularity, reach, ±170° per axis, the ±140° axis-2 stopper, then the axis-2
        /// singularity band.
        /// </summary>
        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            // Shifts the target into the base frame; GetEndPositionValue subtracts the same
            // offset.
            x += UserCoordinateOfs.Item1;
            y += UserCoordinateOfs.Item2;
            z += UserCoordinateOfs.Item3;

            // 特異領域の範囲：50以下で特異領域
            double tokuiFukuo = 50;
            // 特異領域のエラー　※原点からの距離が50[mm]未満で特異領域とみなす
            if ((x * x + y * y) < (tokuiFukuo * tokuiFukuo)
                && isInterpolationOperation)
            {
                // Only interpolated moves reject a target within 50 mm of the base axis, measured
                // before the tool offset is removed; point-to-point moves skip this test.
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
            }

            double θ1 = 0;
            double θ2 = 0;

            // 角度[rad]に変換する
            double deg_rz = (rz / 180d) * Math.PI;

            // プログラムの座標から2Dの座標値に変換
            double x_ = x - ToolOffset[0] * Math.Cos(deg_rz) - (ExtendOffsets[0] + ToolOffset[1]) * Math.Sin(deg_rz);
            // x_ and y_ are the third-joint centre: the target minus extend plus ToolOffset[1]
            // along (sin rz, cos rz) and ToolOffset[0] along (cos rz, −sin rz), the same vectors
            // GetEndPositionValue adds. θb uses Atan2(x, y), so angles run from +Y toward +X.
            double y_ = y - (ExtendOffsets[0] + ToolOffset[1]) * Math.Cos(deg_rz) + ToolOffset[0] * Math.Sin(deg_rz);

            // 余弦定理を用いてθ1とθ2を算出
            // ・θ1：実際の関節の値
            // ・θ2：実際の関節の値
            // ・θ3：別の計算で算出

            // 図の中心の角度θb
            double θb = Math.Atan2(x - ToolOffset[0] * Math.Cos(deg_rz) - (ExtendOffsets[0] + ToolOffset[1]) * Math.Sin(deg_rz), y - (ExtendOffsets[0] + ToolOffset[1]) * Math.Cos(deg_rz) + ToolOffset[0] * Math.Sin(deg_rz));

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
                // The branch follows the handSystem state held by the base. Example with both
                // links 200 and centre (200, 200): r² is 80000, the elbow interior angle is 90°,
                // the shoulder offset 45° and θb 45°, so Left gives θ1 0° and θ2 90°, and Right
                // gives θ1 90° and θ2 −90°; both map back to (200, 200).
                θ1 = (θb - Radian_acos2);
                θ2 = Math.PI - Radian_acos1;
            }
            else if (handSystem == HandSystem.Right)
            {
                θ1 = (θb + Radian_acos2);
                θ2 = -Math.PI + Radian_acos1;
            }
            // Acos returns NaN when its argument leaves [−1, 1]: the centre is farther than the
            // two links together, nearer than their difference, or on the base axis itself, where
            // the second ratio divides by zero.
            if (double.IsNaN(θ1) || double.IsNaN(θ2))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }

            // IEEERemainder folds the shoulder angle into −180..180, so 190° becomes −170°; axis 2
            // needs no fold because Acos keeps it within ±180°.
            double axT1 = Math.IEEERemainder(θ1 * 180 / Math.PI, 360);
            double axT2 = (θ2) * 180 / Math.PI;

            // rz is the sum of the three joint angles, so joint 3 takes the remainder, folded the
            // same way: rz 0 with 100 and 120 gives −220, folded to 140.
            double axT3 = Math.IEEERemainder(rz - axT1 - axT2, 360);

            // 角度確認------------------------
            if (!CheckAngle(axT1))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax1);
            }
            if (!CheckAngle(axT2))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax2);
            }
            if (!CheckAngle(axT3))
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax3);
            }
            // Axes 1 and 3 have already passed the stricter ±170° test, so this call narrows axis
            // 2 to ±140°: 150° on axis 2 passes CheckAngle but returns ax_mech_stopper_ax2.
            double[] degs = { axT1, axT2, axT3 };
            RobotError errorCode = CheckAngle_OVR3041K3H(degs);
            if (errorCode != RobotError.no_error)
            {
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, errorCode);
            }

            // Interpolated moves also reject a nearly straight elbow, axis 2 within ±15°
            // inclusive, in either hand system.
            if (isInterpolationOperation
                && axT2 <= 15 && axT2 >= -15)
            {
                // 直交補間、円弧補間で第２軸が-15°～15°の場合
                // 左手系、右手系ともにエラーを返す
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
            }

            return (new float[] { (float)axT1, (float)axT2, (float)axT3, 0, 0, 0 }, RobotError.no_error);
        }

        /// <summary>
        /// Open bounds: exactly ±170° already fails here.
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
        /// Forward kinematics: validates the three angles with the same limits as GetAxisValue,
        /// then sums the link vectors; on success z, rx and ry are 0 and rz is the unfolded sum of
        /// the three angles.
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
            double[] degs = { axisValues[0], axisValues[1], axisValues[2] };
            RobotError errorCode = CheckAngle_OVR3041K3H(degs);
            if (errorCode != RobotError.no_error)
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), errorCode);
            }

            // 角度[rad]に変換する
            double Radian_axis1 = axisValues[0] * Math.PI / 180;
            double Radian_axis2 = axisValues[1] * Math.PI / 180;
            double Radian_axis3 = axisValues[2] * Math.PI / 180;

            // 図の座標の場合で、プログラム座標のx,y,zを求める計算式
            double Px = LinkLengths[0] * Math.Sin(Radian_axis1)
                + LinkLengths[1] * Math.Sin((Radian_axis1 + Radian_axis2))
                + (ExtendOffsets[0] + ToolOffset[1]) * Math.Sin((Radian_axis1 + Radian_axis2 + Radian_axis3))
                + ToolOffset[0] * Math.Cos((Radian_axis1 + Radian_axis2 + Radian_axis3));

            // Each link adds its length times (sin, cos) of its cumulative angle, so 0° on every
            // axis puts the tool point at (ToolOffset[0], L0 + L1 + extend + ToolOffset[1]).
            double Py = LinkLengths[0] * Math.Cos(Radian_axis1)
                + LinkLengths[1] * Math.Cos((Radian_axis1 + Radian_axis2))
                + (ExtendOffsets[0] + ToolOffset[1]) * Math.Cos((Radian_axis1 + Radian_axis2 + Radian_axis3))
                - ToolOffset[0] * Math.Sin((Radian_axis1 + Radian_axis2 + Radian_axis3));

            // Not folded: 150, 130 and 100 give 380, which GetAxisValue still accepts because it
            // folds the joint-3 remainder.
            float rz = axisValues[0] + axisValues[1] + axisValues[2];

            // Subtracting the user offset undoes the addition made in GetAxisValue.
            return (((float)Px - UserCoordinateOfs.Item1, (float)Py - UserCoordinateOfs.Item2, 0, 0, 0, rz), RobotError.no_error);
        }
        /// <summary>
        /// This arm adds no interpolation precondition: every axis set passes.
        /// </summary>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            return RobotError.no_error;
        }

        /// <summary>
        /// Takes the forward pose of startAxValue, moves it distance along tool X or Y at that rz,
        /// then solves it with interpolation checks on; the moved pose is returned whether or not
        /// solving succeeds.
        /// </summary>
        public override ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, ToolCoordinate toolCoordinate)
        {
            // A failed forward step leaves NaN coordinates, which GetAxisValue then reports as
            // out_range.
            var endPosition = GetEndPositionValue(startAxValue);
            float x = endPosition.Item1.Item1;
            float y = endPosition.Item1.Item2;
            float z = endPosition.Item1.Item3;
            float rx = endPosition.Item1.Item4;
            float ry = endPosition.Item1.Item5;
            float rz = endPosition.Item1.Item6;
            double deg_rz = (endPosition.Item1.Item6 / 180) * Math.PI;
            // Tx uses (cos rz, −sin rz) and Ty (sin rz, cos rz), the same directions as
            // ToolOffset[0] and ToolOffset[1]; at rz 0 a Ty step of 10 adds 10 to y. Any other
            // ToolCoordinate leaves the pose unchanged.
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


        /// <summary>
        /// Mechanical stopper limits, inclusive at the bounds: ±170° for axes 1 and 3 and ±140° for
        /// axis 2, checked in axis order so the first failing axis decides the error.
        /// </summary>
        private RobotError CheckAngle_OVR3041K3H(double[] angleDegs)
        {
            if (angleDegs[0] < -170 || angleDegs[0] > 170) return RobotError.ax_mech_stopper_ax1;
            if (angleDegs[1] < -140 || angleDegs[1] > 140) return RobotError.ax_mech_stopper_ax2;
            if (angleDegs[2] < -170 || angleDegs[2] > 170) return RobotError.ax_mech_stopper_ax3;
            return RobotError.no_error;

        }
    }
}
