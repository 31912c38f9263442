/*
 * Converts between a target tool pose (x, y, z in mm plus rx, ry, rz in degrees) and six joint
 * angles for a six-axis arm. GetAxisValue solves the angles from a pose and GetEndPositionValue
 * rebuilds the pose from angles; both check the angles against a ±170° window and then against
 * per-axis limits, and report failure as a RobotError with all-NaN values. The user coordinate
 * offset is added before solving and subtracted after rebuilding, so output from one can be fed
 * into the other. The shared handSystem field picks the sign of the fifth angle. The tool-frame
 * move and rotate helpers build a new pose and pass it to GetAxisValue with interpolation checks
 * on.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    /// <summary>
    /// OVR6048K1Vロボットクラス
    /// </summary>
    public class OVR6048K1VData : BaseArmData, IHandsystemSupportedRobot
    {
        /// <summary>
        /// Starts as Left. GetAxisValue reads it to choose the sign of the fifth axis and the order
        /// of a cross product. Change it through SetHandSystem or ReverseHandSystem so that
        /// HandSystemChanged is raised.
        /// </summary>
        protected HandSystem handSystem = HandSystem.Left;

        /// <summary>
        /// Only forwards the delegates to the base class. Link lengths, offsets and base height are
        /// read later through base members, not stored here.
        /// </summary>
        public OVR6048K1VData(int subType, string name, Func<float> GetBaseHeight, Func<float[]> GetLinkLengths, Func<float[]> GetArmDirOffset, Func<float[]> GetJointOffsets, Func<float[]> GetExtendOffsets, Func<float[]> GetToolOffset, Func<float> GetBaseOffset, Func<(float, float, float)> GetUesrCoordinateOfs) : base(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs)
        {

        }

        /// <summary>
        /// エンドポイント値から各軸角度値を算出
        /// </summary>
        /// <param name="x">真のエンドX座標[mm]</param>
        /// <param name="y">真のエンドY座標[mm]</param>
        /// <param name="z">真のエンドZ座標[mm]</param>
        /// <param name="rx">ツールX座標[deg]</param>
        /// <param name="ry">ツールY座標[deg]</param>
        /// <param name="rz">ツールZ座標[deg]</param>
        /// <param name="isInterpolationOperation">補間動作かどうか</param>
        /// <returns></returns>
        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            // The offset is added here and subtracted again at the end of GetEndPositionValue, so
            // a pose round-trips through both methods.
            x += UserCoordinateOfs.Item1;
            y += UserCoordinateOfs.Item2;
            z += UserCoordinateOfs.Item3;

            // 特異点
            if (x == 0 && y == 0)
            {
                // A target on the base's vertical axis (x = y = 0 after the offset) leaves no
                // horizontal direction for the first axis, so it is rejected before any
                // trigonometry.
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }

            //リンク長
            // OVR6048K1V
            float l1 = LinkLengths[0];
            float l2 = LinkLengths[1];
            float l3 = LinkLengths[2];

            //腕先方向オフセット
            float d3 = ArmDirOffset[0];
            float d4 = ArmDirOffset[1];

            // 肩ひじ手首オフセット合算
            float linealSynthesisOfs = JointOffsets[0] + JointOffsets[1] + JointOffsets[2];

            //特異点による補間拒否領域を設定する
            double minLimitLength = 0;
            // MiniRT対応のため、条件分け
            if (linealSynthesisOfs < 0) //Miniの場合
            {
                // The radius is the magnitude of the summed offset plus 50 mm. For example, a sum
                // of -20 gives 70 mm.
                minLimitLength = -1 * linealSynthesisOfs + 50;
            }
            else //標準の場合
            {
                // For example, a sum of 30 gives 80 mm.
                minLimitLength = linealSynthesisOfs + 50;
            }

            // Squared lengths are compared, so no square root is needed. With an 80 mm radius, the
            // point (50, 60) gives 2500 + 3600 = 6100 < 6400 and is refused, but only for
            // interpolated moves.
            if ((x * x + y * y < minLimitLength * minLimitLength) && isInterpolationOperation)
            {
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region); // 特異点領域
            }

            // Shifts rx by 180° into the frame GetToolVecRad expects: 170 becomes -10 and -170
            // becomes 10. GetEndPositionValue and GetPositionAfterMovingInToolRotation apply the
            // same shift in reverse.
            if (rx >= 0f)
            {
                rx -= 180f;    // RXの符号反転
            }
            else if (rx < 0f)
            {
                rx += 180f;
            }

            // Paired with the negation of Z_PSI1 in GetEndPositionValue, so rz round-trips.
            rz = -rz;  // RZの符号反転

            float rxrad = (float)(rx * Math.PI / 180);
            float ryrad = (float)(ry * Math.PI / 180);
            float rzrad = (float)(rz * Math.PI / 180);

            // ツールベクトル算出
            (float[] toolXVec, float[] toolYVec, float[] toolZVec) = GetToolVecRad(rxrad, ryrad, rzrad);

            //手先位置→第6関節位置に変換
            float[] pj = new float[3];
            // Moves from the tool tip back to the flange. The tool offset is given along the
            // tool's own axes, so each component is turned into world coordinates through the
            // three tool vectors before it is subtracted.
            pj[0] = x - (ToolOffset[0] * toolXVec[0] + ToolOffset[1] * toolYVec[0] + ToolOffset[2] * toolZVec[0]);
            pj[1] = y - (ToolOffset[0] * toolXVec[1] + ToolOffset[1] * toolYVec[1] + ToolOffset[2] * toolZVec[1]);
            pj[2] = z - (ToolOffset[0] * toolXVec[2] + ToolOffset[1] * toolYVec[2] + ToolOffset[2] * toolZVec[2]);

            //第5関節位置を算出
            float[] pw = new float[3];
            for (int i = 0; i < 3; i++)
            {
                // Steps a further l3 back along the tool Z axis to reach the wrist point, which
                // depends only on the first three axes.
                pw[i] = pj[i] - l3 * toolZVec[i];
            }

            // 第1関節角度θ1を算出
            float p1pw = pw[0] * pw[0] + pw[1] * pw[1] - linealSynthesisOfs * linealSynthesisOfs;
            // p1pw is the squared horizontal reach of the wrist minus the squared lateral offset.
            // If it is not positive, the offset cannot be laid sideways. For example, offset 30
            // and wrist (20, 10) give 400 + 100 - 900 < 0, which is out_range.
            if (p1pw <= 0)
            {
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range); // 領域外
            }

            double p1p2 = Math.Sqrt(p1pw);
            // Atan2 takes x first, so the angle is measured from +Y toward +X. The second term
            // removes the angle taken up by the lateral offset. With a zero offset, a wrist at
            // (100, 0) gives π/2.
            double a1 = Math.Atan2(pw[0], pw[1]) - Math.Atan2(linealSynthesisOfs, p1p2);
            // J1が動くとo2も動くのでここで算出しないといけない

            //第2関節位置を算出
            float[] o2 = new float[3];
            // Shoulder position rotated by a1. At a1 = 0 it is (offset sum, d3, BaseHeight).
            o2[0] = (float)(d3 * Math.Sin(a1) + linealSynthesisOfs * Math.Cos(a1));
            o2[1] = (float)(d3 * Math.Cos(a1) - linealSynthesisOfs * Math.Sin(a1));
            o2[2] = BaseHeight;

            // 第2関節→第5関節ベクトル算出
            float[] p2pw = new float[3];
            for (int i = 0; i < 3; i++)
            {
                p2pw[i] = pw[i] - o2[i];
            }
            // Straight-line distance from shoulder to wrist. The two law-of-cosines steps below
            // use it.
            double p2pwnorm = Math.Sqrt(p2pw[0] * p2pw[0] + p2pw[1] * p2pw[1] + p2pw[2] * p2pw[2]);

            //第2関節ZX平面上で第5関節の位置から角度θ2, θ3を算出
            double l23 = Math.Sqrt(l2 * l2 + d4 * d4);
            float[] v0x = new float[3] { (float)Math.Sin(a1), (float)Math.Cos(a1), 0 };
            // v0x is the horizontal unit direction of the arm plane. v2pwx projects the
            // shoulder-to-wrist vector onto it, which gives the in-plane horizontal reach.
            float v2pwx = DotProduct(v0x, p2pw);

            // The law of cosines gives the elbow angle, and atan2(d4, l2) corrects for the forearm
            // offset. An unreachable wrist pushes the Acos argument outside [-1, 1], which yields
            // NaN and is caught by the NaN check below.
            double a2 = Math.Acos((p2pwnorm * p2pwnorm - (l1 * l1 + l23 * l23)) / (2 * l1 * l23)) + Math.Atan2(d4, l2); // ひじ角
            // The angle at the shoulder between the upper arm and the shoulder-to-wrist line,
            // again from the law of cosines.
            double a3 = Math.Acos((l1 * l1 + p2pwnorm * p2pwnorm - l23 * l23) / (2 * l1 * p2pwnorm));
            // Angle of the upper arm from vertical. Despite its name, a4 becomes axis 2, and a2
            // becomes axis 3.
            double a4 = Math.PI / 2 - a3 - Math.Atan2(p2pw[2], v2pwx);

            float p3x = (float)(l1 * Math.Sin(a4) - d4 * Math.Cos(a4 + a2));
            // In-plane position of the point reached after the upper arm l1 and the forearm offset
            // d4. The next lines turn it into world coordinates with a1.
            float p3z = (float)(l1 * Math.Cos(a4) + d4 * Math.Sin(a4 + a2));

            float[] o3 = new float[3];
            o3[0] = o2[0] + p3x * (float)Math.Sin(a1);
            o3[1] = o2[1] + p3x * (float)Math.Cos(a1);
            o3[2] = o2[2] + p3z;

            double al5 = Math.Sqrt((pj[0] - o3[0]) * (pj[0] - o3[0]) + (pj[1] - o3[1]) * (pj[1] - o3[1]) + (pj[2] - o3[2]) * (pj[2] - o3[2]));
            // The law of cosines over l2, l3 and the distance from o3 to the flange gives the
            // wrist bend. Left keeps it positive and Right negates it, and it becomes axis 5.
            double a3_sign = ((handSystem == HandSystem.Left ? 1 : -1)) * Math.Acos((al5 * al5 - l2 * l2 - l3 * l3) / (2 * l2 * l3));

            // ツールベクトルからの角度θ4・θ6算出
            float[] nn = new float[3] { (float)(Math.Sin(a4 + a2) * Math.Sin(a1)), (float)(Math.Sin(a4 + a2) * Math.Cos(a1)), (float)(Math.Cos(a4 + a2)) };
            // The normal to both the tool Z axis and the forearm is the wrist-bend axis. Swapping
            // the operands for Right flips it to match the negated fifth angle.
            float[] oocrossvec = handSystem == HandSystem.Left ? CrossProduct(toolZVec, nn) : CrossProduct(nn, toolZVec);
            float oocrossvecNorm = (float)Math.Sqrt(oocrossvec[0] * oocrossvec[0] + oocrossvec[1] * oocrossvec[1] + oocrossvec[2] * oocrossvec[2]);
            float[] yx = new float[3] { oocrossvec[0] / oocrossvecNorm, oocrossvec[1] / oocrossvecNorm, oocrossvec[2] / oocrossvecNorm };
            // ux is horizontal and perpendicular to v0x (their dot product is zero). It is the
            // zero reference for axis 4.
            float[] ux = new float[3] { (float)Math.Cos(-a1), (float)Math.Sin(-a1), 0 };
            // 角度θ4算出
            float dotProduct = DotProduct(ux, yx);
            // Clamping keeps float rounding just outside [-1, 1] from turning Acos into NaN.
            if (dotProduct < -1.0)
            {
                dotProduct = -1.0f;
            }
            else if (dotProduct > 1)
            {
                dotProduct = 1.0f;
            }
            oocrossvec = CrossProduct(ux, yx);
            // Acos yields only 0..π, so the sign comes from whether ux × yx points along the
            // forearm: positive means a positive angle.
            float a4dotnn = DotProduct(oocrossvec, nn);
            float a4deg = 0;
            if (a4dotnn > 0)
            {
                a4deg = (float)Math.Acos(dotProduct);
            }
            else if (a4dotnn < 0)
            {
                a4deg = -(float)Math.Acos(dotProduct);
            }
            else
            {
                // On an exact tie the two vectors are parallel, so the angle is 0 if they agree
                // and π if they oppose.
                if (DotProduct(ux, yx) > 0)
                {
                    a4deg = 0;
                }
                else
                {
                    a4deg = (float)Math.PI;
                }
            }

            // 角度θ6算出
            dotProduct = Math.Max(-1f, Math.Min(1f, DotProduct(yx, toolXVec)));
            // Same method for axis 6. The angle runs from the wrist axis to the tool X axis and is
            // signed by the projection onto tool Z. An exact zero leaves the angle at 0.
            oocrossvec = CrossProduct(yx, toolXVec);
            float a5dottool = DotProduct(oocrossvec, toolZVec);
            float a5deg = 0;
            if (a5dottool > 0)
            {
                a5deg = (float)Math.Acos(dotProduct);
            }
            else if (a5dottool < 0)
            {
                a5deg = -(float)Math.Acos(dotProduct);
            }

            // deg確認
            double a1deg = Math.IEEERemainder(180 / Math.PI * a1, 360);
            double a2deg = 180 / Math.PI * a4;
            double a3deg = 180 / Math.PI * a2;
            double a4deg_ = 180 / Math.PI * a4deg;
            double a5deg_ = 180 / Math.PI * a3_sign;
            double a6deg = 180 / Math.PI * a5deg;

            // NaN here comes from an Acos argument outside [-1, 1], meaning the pose cannot be
            // reached.
            if (double.IsNaN(a1deg) || double.IsNaN(a2deg) || double.IsNaN(a3deg) || double.IsNaN(a4deg_) || double.IsNaN(a5deg_) || double.IsNaN(a6deg))
            {
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range); // 領域外
            }

            #region 各軸可動範囲チェック
            // 1軸
            if (!CheckAngle(a1deg))
            {
                // The axes are tested in order and the first failure is reported, so a pose bad on
                // axes 2 and 5 reports only ax2.
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax1); // 領域外ax1
            }

            // 2軸
            if (!CheckAngle(a2deg))
            {
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax2); // 領域外ax2
            }

            // 3軸
            if (!CheckAngle(a3deg))
            {
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax3); // 領域外ax3
            }

            // 4軸
            if (!CheckAngle(a4deg_))
            {
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax4); // 領域外ax4
            }

            // 5軸
            if (!CheckAngle(a5deg_))
            {
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax5); // 領域外ax5
            }

            // 6軸
            if (!CheckAngle(a6deg))
            {
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax6); // 領域外ax6
            }
            #endregion

            //結果
            double[] a = new double[6] { a1deg, a2deg, a3deg, a4deg_, a5deg_, a6deg };

            //可動範囲内かチェック
            RobotError result = CheckAngle_OVR6048K1V(a);
            // The second pass applies narrower per-axis limits, and reports mech_stopper codes
            // rather than out_of_range.
            if (result != RobotError.no_error)
            {
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, result);
            }

            // 特異領域チェック
            if (isInterpolationOperation)
            {
                // 第3軸、第5軸が前後15度で特異領域
                // 特異領域内はinterpolation動作不可
                if (Math.Abs(a3deg) < 15 || Math.Abs(a5deg_) < 15)
                {
                    // Only interpolated moves apply this band. For example, axis 5 at -10° is
                    // refused, while the same pose for a non-interpolated move passes.
                    return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
                }
            }

            // Order is axes 1 to 6. Note the swap: a4 fills slot 2 and a2 fills slot 3.
            return (new float[6] { (float)a1deg, (float)a2deg, (float)a3deg, (float)a4deg_, (float)a5deg_, (float)a6deg }, RobotError.no_error);
        }

        /// <summary>
        /// 角度が動作範囲内かチェックする
        /// </summary>
        /// <param name="angleDeg"></param>
        private bool CheckAngle(double angleDeg)
        {
            // The window is open, so exactly ±170 fails here even though CheckAngle_OVR6048K1V
            // would accept ±170 for axes 1 and 4.
            if (angleDeg <= -170 || angleDeg >= 170)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 各軸角度からエンドポイント値を算出
        /// </summary>
        /// <param name="axisValues"></param>
        /// <returns></returns>
        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValues)
        {
            // 可動範囲チェック
            if (!CheckAngle(axisValues[0]))
            {
                // axisValues needs at least six elements. The same two-stage check as in
                // GetAxisValue runs before any kinematics, so angles that could not have come from
                // the solver are refused.
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax1); // 領域外ax1
            }

            // 2軸
            if (!CheckAngle(axisValues[1]))
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax2); // 領域外ax2
            }

            // 3軸
            if (!CheckAngle(axisValues[2]))
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax3); // 領域外ax3
            }

            // 4軸
            if (!CheckAngle(axisValues[3]))
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax4); // 領域外ax4
            }

            // 5軸
            if (!CheckAngle(axisValues[4]))
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax5); // 領域外ax5
            }

            // 6軸
            if (!CheckAngle(axisValues[5]))
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax6); // 領域外ax6
            }

            //結果
            double[] a = new double[6] { axisValues[0], axisValues[1], axisValues[2], axisValues[3], axisValues[4], axisValues[5] };

            //可動範囲内かチェック
            RobotError result = CheckAngle_OVR6048K1V(a);
            if (result != RobotError.no_error)
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), result);
            }


            // OVR6048K1V
            float l0 = BaseHeight;
            float l1 = LinkLengths[0];
            float l2 = LinkLengths[1];
            float l3 = LinkLengths[2];

            //腕先方向オフセット
            float d3 = ArmDirOffset[0];
            float d4 = ArmDirOffset[1];

            // 肩ひじ手首オフセット合算
            float linealSynthesisOfs = JointOffsets[0] + JointOffsets[1] + JointOffsets[2];

            // Degrees to radians. The chain below works from the tool back to the base.
            double th1 = axisValues[0] * Math.PI / 180;
            double th2 = axisValues[1] * Math.PI / 180;
            double th3 = axisValues[2] * Math.PI / 180;
            double th4 = axisValues[3] * Math.PI / 180;
            double th5 = axisValues[4] * Math.PI / 180;
            double th6 = axisValues[5] * Math.PI / 180;

            // Rotates the tool's X/Y offset by axis 6.
            double bi = ToolOffset[0] * Math.Cos(th6) + ToolOffset[1] * Math.Sin(th6);
            double ci = ToolOffset[0] * Math.Sin(th6) - ToolOffset[1] * Math.Cos(th6);

            // Everything along the final Z direction: the tool Z offset plus the wrist-to-flange
            // length l3.
            float L = ToolOffset[2] + l3;
            // f0 is the lateral component and g0 and d0 are the in-plane components after axes 4
            // to 6. With all angles at zero, f0 = toolX + offset sum, g0 = -toolY - d4 and d0 = L
            // + l2.
            double f0 = bi * Math.Cos(th4) - (L * Math.Sin(th5) + ci * Math.Cos(th5)) * Math.Sin(th4) + linealSynthesisOfs;
            double g0 = bi * Math.Sin(th4) + (L * Math.Sin(th5) + ci * Math.Cos(th5)) * Math.Cos(th4) - d4;
            double d0 = L * Math.Cos(th5) - ci * Math.Sin(th5) + l2;

            double wa0 = d0 * Math.Sin(th3) + g0 * Math.Cos(th3);
            double wb0 = d0 * Math.Cos(th3) - g0 * Math.Sin(th3) + l1;
            // Axes 3 and 2 rotate in the arm plane, adding l1 and d3. At all zeros, x0 = d3 - d4 -
            // toolY and y0 = l1 + l2 + L.
            double x0 = wb0 * Math.Sin(th2) + wa0 * Math.Cos(th2) + d3;
            double y0 = wb0 * Math.Cos(th2) - wa0 * Math.Sin(th2);

            float xx0 = (float)(x0 * Math.Sin(th1) + f0 * Math.Cos(th1));
            float yy0 = (float)(x0 * Math.Cos(th1) - f0 * Math.Sin(th1));
            // Axis 1 rotates about vertical. At all zeros z = BaseHeight + l1 + l2 + l3 + toolZ,
            // meaning the arm stands straight up.
            float zz0 = (float)(y0 + l0);

            #region ツール座標

            #region ツールベクトル算出
            // X軸
            double X42 = Math.Cos(th4) * Math.Sin(th5);
            double X74 = Math.Sin(th5) * Math.Sin(th6);
            double X72 = Math.Sin(th5) * Math.Cos(th6);
            double X71 = Math.Cos(th4) * Math.Cos(th5) * Math.Sin(th6) + Math.Sin(th4) * Math.Cos(th6);
            double X61 = -Math.Sin(th4) * Math.Cos(th5) * Math.Sin(th6) + Math.Cos(th4) * Math.Cos(th6);
            double X31 = Math.Cos(th4) * Math.Cos(th5) * Math.Cos(th6) - Math.Sin(th4) * Math.Sin(th6);

            double Z41 = Math.Sin(th3) * X71 + Math.Cos(th3) * X74;
            double Z61 = Math.Cos(th3) * X71 - Math.Sin(th3) * X74;
            double D = Math.Cos(th2) * Z61 - Math.Sin(th2) * Z41;
            double B = Math.Sin(th2) * Z61 + Math.Cos(th2) * Z41;

            double APP0 = Math.Sin(th1) * D + Math.Cos(th1) * X61;
            double OO0 = Math.Cos(th1) * D - Math.Sin(th1) * X61;

            // Z軸
            double PP = B;
            double ZX3 = 0 - Math.Cos(th2) * (Math.Sin(th3) * X31 + Math.Cos(th3) * X72) - Math.Sin(th2) * (Math.Cos(th3) * X31 - Math.Sin(th3) * X72);

            double ZY2 = 0 + Math.Cos(th2) * (Math.Cos(th3) * Math.Cos(th5) - Math.Sin(th3) * X42) - Math.Sin(th2) * (Math.Sin(th3) * Math.Cos(th5) + Math.Cos(th3) * X42);

            // Asin limits ry to [-90, 90]. Atan2 gives the other two over the full circle before
            // they are converted back to the external convention.
            double Z_FI1 = (180 / Math.PI) * Math.Atan2(ZX3, ZY2);
            double Z_TH1 = (180 / Math.PI) * Math.Asin(PP);
            double Z_PSI1 = (180 / Math.PI) * Math.Atan2(OO0, APP0);
            if (Z_FI1 > 0)
            {
                // Reverses the 180° shift in GetAxisValue. For example, 10 becomes -170, and
                // exactly 0 becomes 180.
                Z_FI1 = Z_FI1 - 180;
            }
            else if (Z_FI1 <= 0)
            {
                Z_FI1 = Z_FI1 + 180;
            }

            // Reverses the rz negation in GetAxisValue.
            Z_PSI1 = -Z_PSI1;
            #endregion
            #endregion

            return ((xx0 - UserCoordinateOfs.Item1, yy0 - UserCoordinateOfs.Item2, zz0 - UserCoordinateOfs.Item3, (float)Z_FI1, (float)Z_TH1, (float)Z_PSI1), RobotError.no_error);
        }


        #region 手系取得・設定
        /// <summary>
        /// Raised with the new value. SetHandSystem raises it only on a change, while
        /// ReverseHandSystem always raises it.
        /// </summary>
        public event Action<HandSystem> HandSystemChanged;

        /// <summary>
        /// Reads the hand system from the sign of axis 5, matching the sign rule in GetAxisValue.
        /// Zero counts as Left. The stored field is not changed.
        /// </summary>
        public HandSystem GetHandSystem(float[] axisVal)
        {
            HandSystem hs = HandSystem.Left;

            if (axisVal[4] < 0)
            {
                hs = HandSystem.Right;
            }

            return hs;
        }

        public void SetHandSystem(HandSystem handSystem)
        {
            // Setting the current value again is a no-op and raises no event.
            if (this.handSystem == handSystem)
            {
                return;
            }

            this.handSystem = handSystem;
            HandSystemChanged?.Invoke(handSystem);
        }

        /// <summary>
        /// Toggles unconditionally and notifies listeners every time.
        /// </summary>
        public void ReverseHandSystem()
        {
            if (handSystem == HandSystem.Left)
            {
                handSystem = HandSystem.Right;
            }
            else
            {
                handSystem = HandSystem.Left;
            }

            HandSystemChanged?.Invoke(handSystem);
        }
        #endregion

        #region 特異点チェック関数
        /// <summary>
        /// 特異点位置にいるか確認する
        /// </summary>
        /// <param name="axisValues"></param>
        /// <returns></returns>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            // 3軸がマイナスは初期位置処理可能領域外
            if (axisValues[2] < 0)
            {
                // Tested before the ±15° band, so axis 3 at -20 reports init_pos, whereas axis 3
                // at 10 reports singularity_region.
                return RobotError.init_pos; //　機構的特異点
            }
            // 第3軸、第5軸が前後15度で特異領域
            // 特異領域内はinterpolation動作不可
            if (Math.Abs(axisValues[2]) < 15 || Math.Abs(axisValues[4]) < 15)
            {
                return RobotError.singularity_region;
            }

            return RobotError.no_error;
        }
        #endregion

        #region 移動方向取得関数
        /// <summary>
        /// 指定した方向にdistance[mm]だけ進んだ時の姿勢座標および各軸角度を、ツール座標系に従って算出する。
        /// </summary>
        /// <param name="startAxValue"></param>
        /// <param name="distance"></param>
        /// <param name="toolCoordinate"></param>
        /// <returns></returns>
        public override ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, ToolCoordinate toolCoordinate)
        {
            (float x, float y, float z, float rx, float ry, float rz) rtnEndpoint = GetEndPositionValue(startAxValue).Item1;
            // Only the pose is taken from the forward result. If the start angles fail their
            // checks, the pose is all NaN and that NaN carries into the move.
            float rxOfs = rtnEndpoint.rx;
            float ryOfs = rtnEndpoint.ry;
            float rzOfs = rtnEndpoint.rz;

            float deltaRx = 0;
            // The same 180° shift and rz negation as in GetAxisValue, so the tool vectors match
            // what the solver will use.
            if (rtnEndpoint.rx >= 0f)
            {
                deltaRx = rtnEndpoint.rx - 180f;
            }
            else if (rtnEndpoint.rx < 0f)
            {
                deltaRx = rtnEndpoint.rx + 180f;
            }

            float deltaRy = rtnEndpoint.ry;
            float deltaRz = rtnEndpoint.rz * -1;

            float rxRad = (float)(deltaRx * Math.PI / 180);
            float ryRad = (float)(deltaRy * Math.PI / 180);
            float rzRad = (float)(deltaRz * Math.PI / 180);

            (float[] ToolXVec, float[] ToolYVec, float[] ToolZVec) = GetToolVecRad(rxRad, ryRad, rzRad);

            float[] axisVectorFromToolCoordinate = new float[3];
            // Any other ToolCoordinate leaves the zero vector, so the position stays where it is.
            switch (toolCoordinate)
            {
                case ToolCoordinate.Tx:
                    axisVectorFromToolCoordinate = ToolXVec;
                    break;

                case ToolCoordinate.Ty:
                    axisVectorFromToolCoordinate = ToolYVec;
                    break;

                case ToolCoordinate.Tz:
                    axisVectorFromToolCoordinate = ToolZVec;
                    break;
                default:
                    break;
            }

            // 指定した方向に進んだ座標値
            float moveX = rtnEndpoint.x + distance * axisVectorFromToolCoordinate[0];
            // Moves distance mm along the chosen tool axis in world coordinates. For example, 10
            // mm along a tool Z of (0, 0, -1) lowers z by 10.
            float moveY = rtnEndpoint.y + distance * axisVectorFromToolCoordinate[1];
            float moveZ = rtnEndpoint.z + distance * axisVectorFromToolCoordinate[2];

            (float[] axis, RobotError rerr) = GetAxisValue(moveX, moveY, moveZ, rxOfs, ryOfs, rzOfs, true);

            return ((moveX, moveY, moveZ, rxOfs, ryOfs, rzOfs, axis), rerr);
        }
        #endregion

        #region ツール座標回転量取得関数
        /// <summary>
        /// ツール姿勢をrotate[deg]方向に回転させた時の姿勢座標、および各軸角度情報を取得する関数
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="rotate"></param>
        /// <param name="targetAxis"></param>
        /// <returns></returns>
        public ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolRotation(float[] pos, float rotate, string targetAxis)
        {
            // pos holds x, y, z, rx, ry, rz in the external convention. The position is kept, and
            // only the orientation changes.
            float x = pos[0];
            float y = pos[1];
            float z = pos[2];

            float deltaRx = 0;
            if (pos[3] >= 0f)
            {
                deltaRx = pos[3] - 180f;
            }
            else if (pos[3] < 0f)
            {
                deltaRx = pos[3] + 180f;
            }

            float deltaRy = pos[4];
            float deltaRz = pos[5] * -1;

            float rxrad = (float)(deltaRx * Math.PI / 180);
            float ryrad = (float)(deltaRy * Math.PI / 180);
            float rzrad = (float)(deltaRz * Math.PI / 180);

            (float[] ToolXVec, float[] ToolYVec, float[] ToolZVec) = GetToolVecRad(rxrad, ryrad, rzrad);

            float[] moveAxis = new float[3];
            // Keys are the exact strings "RX", "RY" and "RZ". Any other string leaves moveAxis
            // zero, so qRot has no vector part.
            switch (targetAxis)
            {
                case "RX":
                    moveAxis = ToolXVec;
                    break;

                case "RY":
                    moveAxis = ToolYVec;
                    break;

                case "RZ":
                    moveAxis = ToolZVec;
                    break;
            }

            // axis方向にrotate[deg]ツール姿勢を変更
            double rotateRad = rotate * Math.PI / 180;
            // Axis-angle quaternion stored as (x, y, z, w). For example, 180° about (1, 0, 0)
            // gives (1, 0, 0, 0).
            float[] qRot = new float[4] { (float)(moveAxis[0] * Math.Sin(rotateRad / 2)), (float)(moveAxis[1] * Math.Sin(rotateRad / 2)), (float)(moveAxis[2] * Math.Sin(rotateRad / 2)), (float)Math.Cos(rotateRad / 2) };

            // 現状のRx,Ry,RzからQ作る
            float[] q = new float[4]
            {
                (float)(Math.Sin(rxrad/2)*Math.Cos(ryrad/2)*Math.Cos(rzrad/2) - Math.Cos(rxrad/2)*Math.Sin(ryrad/2)*Math.Sin(rzrad/2)),
                (float)(Math.Sin(rxrad/2)*Math.Cos(ryrad/2)*Math.Sin(rzrad/2) + Math.Cos(rxrad/2)*Math.Sin(ryrad/2)*Math.Cos(rzrad/2)),
                (float)(Math.Cos(rxrad/2)*Math.Cos(ryrad/2)*Math.Sin(rzrad/2) - Math.Sin(rxrad/2)*Math.Sin(ryrad/2)*Math.Cos(rzrad/2)),
                (float)(Math.Sin(rxrad/2)*Math.Sin(ryrad/2)*Math.Sin(rzrad/2)+ Math.Cos(rxrad/2)*Math.Cos(ryrad/2)*Math.Cos(rzrad/2))
            };

            // 求めたqから新しいQ2をもとめる
            // 4x4の積
            float[] q2 = new float[] {
                qRot[3] * q[0] - qRot[2] * q[1] + qRot[1] * q[2] + qRot[0] * q[3],
                qRot[2] * q[0] + qRot[3] * q[1] - qRot[0] * q[2] + qRot[1] * q[3],
                -qRot[1] * q[0] + qRot[0] * q[1] + qRot[3] * q[2] + qRot[2] * q[3],
                -qRot[0] * q[0] - qRot[1] * q[1] - qRot[2] * q[2] + qRot[3] * q[3] };

            // 求めたQ2からロボット姿勢を求める。
            float rdxx = 1 - 2 * (q2[1] * q2[1] + q2[2] * q2[2]);
            float rdxy = 2 * (q2[0] * q2[1] + q2[3] * q2[2]);
            float rdxz = 2 * (q2[0] * q2[2] - q2[3] * q2[1]);
            float rdyz = 2 * (q2[1] * q2[2] + q2[3] * q2[0]);
            float rdzz = 1 - 2 * (q2[0] * q2[0] + q2[1] * q2[1]);

            float[] rpy = new float[3] { (float)(180 / Math.PI * Math.Atan2(rdyz, rdzz)), (float)(180 / Math.PI * Math.Asin(-rdxz)), (float)(180 / Math.PI * Math.Atan2(rdxy, rdxx)) };

            // Converts back to the external convention, as GetEndPositionValue does, so the result
            // can be fed straight into GetAxisValue.
            if (rpy[0] >= 0f)
            {
                rpy[0] -= 180f;
            }
            else if (rpy[0] < 0f)
            {
                rpy[0] += 180f;
            }
            rpy[2] = -rpy[2];

            (float[] axis, RobotError rerr) = GetAxisValue(x, y, z, rpy[0], rpy[1], rpy[2], true);

            return ((x, y, z, rpy[0], rpy[1], rpy[2], axis), rerr);
        }
        #endregion

        #region ベクトル取得メソッド
        /// <summary>
        /// 外積算出
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private float[] CrossProduct(float[] a, float[] b)
        {
            // Arrays shorter than three give null. DotProduct returns 0 in that case instead.
            if (a.Length < 3 || b.Length < 3)
            {
                return null;
            }

            float c1 = a[1] * b[2] - a[2] * b[1];
            float c2 = a[2] * b[0] - a[0] * b[2];
            float c3 = a[0] * b[1] - a[1] * b[0];

            return new float[] { c1, c2, c3 };
        }

        /// <summary>
        /// 内積算出
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private float DotProduct(float[] a, float[] b)
        {
            if (a.Length < 3 || b.Length < 3)
            {
                return 0f;
            }

            return a[0] * b[0] + a[1] * b[1] + a[2] * b[2];
        }

        /// <summary>
        /// ツールベクトルの取得
        /// </summary>
        /// <param name="rx"></param>
        /// <param name="ry"></param>
        /// <param name="rz"></param>
        /// <returns></returns>
        private (float[] toolXVec, float[] toolYVec, float[] toolZVec) GetToolVecRad(float rx, float ry, float rz)
        {
            // xVec and zVec are the first and third columns of Rz(rz)·Ry(ry)·Rx(rx) for angles in
            // radians. yVec is the negated second column.
            float[] xVec = new float[3]
            {
                (float)(Math.Cos(ry) * Math.Cos(rz)) ,
                (float)(Math.Cos(ry) * Math.Sin(rz)) ,
                -(float)Math.Sin(ry)
            };

            float[] yVec = new float[3]
            {
                (float)(Math.Cos(rx) * Math.Sin(rz) - Math.Sin(rx) * Math.Sin(ry) * Math.Cos(rz)) ,
                (float)(-Math.Cos(rx) * Math.Cos(rz) - Math.Sin(rx) * Math.Sin(ry) * Math.Sin(rz)) ,
                -(float)(Math.Sin(rx) * Math.Cos(ry))
            };

            float[] zVec = new float[3]
            {
                (float)(Math.Cos(rx) * Math.Sin(ry) * Math.Cos(rz) + Math.Sin(rx) * Math.Sin(rz)) ,
                (float)(Math.Cos(rx) * Math.Sin(ry) * Math.Sin(rz) - Math.Sin(rx) * Math.Cos(rz)) ,
                (float)(Math.Cos(rx) * Math.Cos(ry))
            };

            return (xVec, yVec, zVec);
        }
        #endregion

        #region 各軸可動範囲チェック
        /// <summary>
        /// 関節角度値から可動領域チェックを行う
        /// </summary>
        /// <param name="angleDegs"></param>
        /// <returns></returns>
        private RobotError CheckAngle_OVR6048K1V(double[] angleDegs)
        {
            // Limits are inclusive. For example, axis 2 at 110 returns ax_mech_stopper_ax2, and
            // axis 1 at exactly 170 passes.
            if (angleDegs[0] < -170 || angleDegs[0] > 170) //最小値-170度　最大値170度
            {
                return RobotError.ax_mech_stopper_ax1;
            }

            if (angleDegs[1] < -59 || angleDegs[1] > 108) //最小値-59度　最大値108度
            {
                return RobotError.ax_mech_stopper_ax2;
            }

            if (angleDegs[2] < -134 || angleDegs[2] > 150) //最小値-134度　最大値150度
            {
                return RobotError.ax_mech_stopper_ax3;
            }

            if (angleDegs[3] < -170 || angleDegs[3] > 170) //最小値-170度　最大値170度
            {
                return RobotError.ax_mech_stopper_ax4;
            }

            if (angleDegs[4] < -106 || angleDegs[4] > 117) //最小値-106度　最大値117度
            {
                return RobotError.ax_mech_stopper_ax5;
            }

            if (angleDegs[5] < -170 || angleDegs[4] > 170) //最小値-170度　最大値170度
            {
                return RobotError.ax_mech_stopper_ax6;
            }

            return RobotError.no_error;
        }
        #endregion
    }
}
