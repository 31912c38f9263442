/*
 * Converts between a six-axis arm's joint angles and its tool pose in both directions, using
 * geometry (link lengths, offsets, base height, user-frame shift) supplied through delegates to
 * the base class. GetAxisValue solves the inverse: it adds the user-frame shift, recovers the
 * wrist point, and derives six angles in degrees. GetEndPositionValue runs the forward chain and
 * subtracts the shift again. Both methods map taught Rx/Rz to an internal convention (Rx moved by
 * ±180, Rz negated). The two tool-jog methods build a new pose and call GetAxisValue with
 * interpolation checks on. The mutable hand-system field picks which wrist branch the inverse
 * solution takes.
 */
using System;
using Robot.RobotInfo.Interface;

namespace Robot.RobotInfo.Domain
{
    /// <summary>
    /// Besides kinematics, implements the hand-system interface through the handSystem field, the
    /// HandSystemChanged event and the get/set/reverse methods at the end.
    /// </summary>
    public class ArmOf6Axis2Data:BaseArmData, IHandsystemSupportedRobot
    {
        //默认左手坐标系
        protected HandSystem handSystem = HandSystem.Left;

        /// <summary>
        /// Adds no behaviour of its own; every geometry getter is handed to the base class, whose
        /// properties (BaseHeight, LinkLengths, ToolOffset, etc.) are read below.
        /// </summary>
        public ArmOf6Axis2Data(int subType, string name, Func<float> GetBaseHeight, Func<float[]> GetLinkLengths, Func<float[]> GetArmDirOffset, Func<float[]> GetJointOffsets, Func<float[]> GetExtendOffsets, Func<float[]> GetToolOffset, Func<float> GetBaseOffset, Func<(float, float, float)> GetUesrCoordinateOfs) : base(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs)
        {
        }

        /*
         * @brief 运动学反解
         * @param x   x坐标
         * @param y   y坐标
         * @param z   z坐标
         * @param rx  rx轴X坐标
         * @param ry  ry轴Y坐标
         * @param rz  rz轴Z坐标 顺序为Rx*Ry*Rz
         * @param[in] isInterpolationOperation 是否插补运算
         * @return ax1-ax6的坐标序列
         */
        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            // The user-frame shift is added here and subtracted at the end of GetEndPositionValue,
            // so the inputs are user-frame coordinates and the solver works in base coordinates.
            x += UserCoordinateOfs.Item1;
            y += UserCoordinateOfs.Item2;
            z += UserCoordinateOfs.Item3;
            // A target exactly on the base axis has no defined first-joint direction, so it is
            // rejected before any geometry is read.
            if (x == 0.0f && y == 0.0f)
            {
                return (new float[4] { float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }
            // m is the summed lateral offset of the first joints; it is also the radius of the
            // circle the wrist centre must stay outside of (see fVal below).
            float m = JointOffsets[0] + JointOffsets[1] + JointOffsets[2];
            double R;//奇异区域
            // R is |m| plus a 50-unit margin; for offsets 10, -5, 20, m = 25 and R = 75, so
            // targets closer than 75 to the base axis in XY are refused.
            if (m < 0)
            {
                R = (-1.0) * m + 50.0;
            }
            else
            {
                R = m+50.0;
            }
            // The cylinder check applies only to interpolated moves; point-to-point solving may
            // still reach inside R.
            if (x * x + y * y < (R * R)&&isInterpolationOperation)
            {
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
            }
            float L1 = LinkLengths[0];
            float L2 = LinkLengths[1];
            float toff1 = ExtendOffsets[0];
            // z6 is the distance from the wrist to the tool tip along the tool Z axis: the last
            // link length plus the tool's Z offset.
            float z6 = LinkLengths[2] + ToolOffset[2];
            float toff2 = ArmDirOffset[0];

            //将rx转化成Denso自定义rx
            if (rx >= 0)
            {
                rx -= 180f;
            }else if (rx < 0)
            {
                rx += 180f;
            }

            // Rz sign is flipped to the internal convention; the forward solution negates it back.
            rz = -rz;

            //rx*ry*rz角度的法向量(基坐标)
            float rxrad = (float)((rx * Math.PI) / 180.0);
            float ryrad = (float)((ry * Math.PI) / 180.0);
            float rzrad = (float)((rz * Math.PI) / 180.0);

            (var fVecTx, var fVecTy, var fVecTz) = GetToolVecRad(rxrad, ryrad, rzrad);
            //机械手尖端坐标
            float[] P = new float[3];
            // P is the tool tip minus the tool offset expressed in base coordinates (X and Y
            // offsets along tool X and Y, z6 along tool Z), i.e. the wrist point.
            P[0] = x - (ToolOffset[0] * fVecTx[0] + ToolOffset[1] * fVecTy[0] + z6 * fVecTz[0]);
            P[1] = y - (ToolOffset[0] * fVecTx[1] + ToolOffset[1] * fVecTy[1] + z6 * fVecTz[1]);
            P[2] = z - (ToolOffset[0] * fVecTx[2] + ToolOffset[1] * fVecTy[2] + z6 * fVecTz[2]);

            // Squared horizontal distance minus m²; if it is not positive the wrist lies inside
            // the offset circle and no first-joint angle can place it, so out_range is returned.
            float fVal = P[0] * P[0] + P[1] * P[1] - m * m;
            if (fVal <= 0)
            {
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }
            double fSqrt = Math.Sqrt(fVal);
            // Atan2 takes x first, so theta1 is measured from the base Y axis; for P = (0, 100)
            // and m = 30, fSqrt ≈ 95.39, dVal ≈ 17.46° and theta1 ≈ -17.46°.
            double dpx = Math.Atan2(P[0], P[1]);
            double dVal = Math.Atan2(m, fSqrt);
            double theata_1 = dpx - dVal;

            //机械臂的中心点坐标
            float sinTheta1 = (float)Math.Sin(theata_1);
            float cosTheta1 = (float)Math.Cos(theata_1);



            //(基坐标系，旋转后机器人的Y轴方向)
            float[] ypv = new float[3];
            ypv[0] = cosTheta1;
            ypv[1] = -sinTheta1;
            ypv[2] = 0;
            //(基坐标系，工具Z轴与旋转后机器人的Y轴方向垂直)
            float[] zpv = handSystem == HandSystem.Left ? CrossProduct(ypv, fVecTz) : CrossProduct(fVecTz, ypv);

            // If the tool Z axis is parallel to ypv the length is zero, the division gives NaN,
            // and the NaN check further down returns out_range.
            float fLength = (float)Math.Sqrt(zpv[0] * zpv[0] + zpv[1] * zpv[1] + zpv[2] * zpv[2]);
            float[] zv = new float[3];//(基坐标系，旋转后机器人的Z轴方向)
            float[] ptz = new float[3];//(基坐标系，反解坐标点减去TOFF的值即Joint3的坐标)
            for (int i = 0; i < 3; i++)
            {
                zv[i] = zpv[i] / fLength;
                // ptz steps back from the wrist point by toff1 along the normalised direction zv.
                ptz[i] = P[i] - toff1 * zv[i];
            }

            //以第一个关节为坐标原点
            float[] p3 = new float[3];//(第一个关节坐标系，反解坐标值减去J1的偏移值)
            // p3 is the shoulder point: toff2 along the arm-plane direction (sin, cos), m along
            // the lateral direction (cos, -sin), raised by BaseHeight.
            p3[0] = toff2 * sinTheta1 + m * cosTheta1;
            p3[1] = toff2 * cosTheta1 - m * sinTheta1;
            p3[2] = BaseHeight;

            // R3T is the vector from shoulder to ptz; its length is the span the two main links
            // must cover.
            float[] R3T = new float[3];//(机器人基坐标系，顶部坐标点到第3关节平面的距离)
            R3T[0] = ptz[0] - p3[0];
            R3T[1] = ptz[1] - p3[1];
            R3T[2] = ptz[2] - p3[2];

            float[] ypv2 = new float[3];//（机器人第一轴之后的基座标系，与重新坐标化后的机器人y轴方向垂直）
            ypv2[0] = sinTheta1;
            ypv2[1] = cosTheta1;
            ypv2[2] = 0f;

            //求出R3G在第一轴后的机器人基座基坐标系中的投影大小
            double dLenR3T = Math.Sqrt(R3T[0] * R3T[0] + R3T[1] * R3T[1] + R3T[2] * R3T[2]);
            // Horizontal reach of R3T within the arm plane, used with R3T[2] to get the elevation
            // of the shoulder-to-wrist line.
            float dDotValue = DotProduct(ypv2, R3T);

            // Law of cosines for the elbow: with L1 = L2 = 100 and |R3T| ≈ 141.42 the argument is
            // 0 and dAcos1 = 90°; an unreachable span pushes the argument past ±1, Acos yields
            // NaN, and the NaN check catches it.
            double dAcos1 = Math.Acos((dLenR3T * dLenR3T - (L1 * L1 + L2 * L2)) / (2 * L1 * L2));
            // Cosine (not yet the angle) of the corner at the shoulder between link 1 and R3T; in
            // the example above it is ≈ 0.7071, i.e. 45°.
            double dAcos2 = (L1 * L1 + dLenR3T * dLenR3T - L2 * L2) / (2.0f * L1 * dLenR3T);
            // Joint 2 is measured from vertical: 90° minus (shoulder corner + elevation of R3T);
            // with the example and a horizontal R3T, 90 - (45 + 0) = 45°.
            double theata_2_bas = (Math.PI / 2.0) - (Math.Acos(dAcos2) + Math.Atan2(R3T[2], dDotValue));


            // Combined joint 2 + joint 3 angle, used to build the forearm frame.
            float sinTheta2_3 = (float)Math.Sin(theata_2_bas + dAcos1);
            float cosTheta2_3 = (float)Math.Cos(theata_2_bas + dAcos1);

            //单位转换
            float[] angleV1 = new float[3];
            float[] angleV2 = new float[3];
            // angleV1 and angleV2 are two forearm-frame axes; projecting zv onto them gives the
            // angle reported as the fourth axis.
            angleV1[0] = -sinTheta1 * cosTheta2_3;
            angleV1[1] = -cosTheta1 * cosTheta2_3;
            angleV1[2] = sinTheta2_3;
            angleV2[0] = sinTheta1 * sinTheta2_3;
            angleV2[1] = cosTheta1 * sinTheta2_3;
            angleV2[2] = cosTheta2_3;

            //dot product
            float dotValue = zv[0] * angleV1[0] + zv[1] * angleV1[1] + zv[2] * angleV1[2];
            double theata_3 = Math.Atan2(zv[0] * angleV2[0] + zv[1] * angleV2[1] + zv[2] * angleV2[2], dotValue);
            // dDotValue is reused here to hold the sine of the angle summed through joint 4, not a
            // dot product.
            dDotValue = (float)Math.Sin(theata_2_bas + dAcos1 + theata_3);
            float dCosValue = (float)Math.Cos(theata_2_bas + dAcos1 + theata_3);

            angleV1[0] = sinTheta1 * dDotValue;
            angleV1[1] = cosTheta1 * dDotValue;
            angleV1[2] = dCosValue;
            angleV2[0] = -cosTheta1;
            angleV2[1] = sinTheta1;
            angleV2[2] = 0.0f;

            dotValue = fVecTz[0] * angleV1[0] + fVecTz[1] * angleV1[1] + fVecTz[2] * angleV1[2];
            // Angle of the tool Z axis in the frame after joint 4; reported as the fifth axis.
            double dTemp = Math.Atan2(fVecTz[0] * angleV2[0] + fVecTz[1] * angleV2[1] + fVecTz[2] * angleV2[2], dotValue);
            float dTempTheataInSin = (float)Math.Sin(dTemp);
            float dTempThetaInCos = (float)Math.Cos(dTemp);

            angleV1[0] = sinTheta1 * dDotValue * dTempTheataInSin + cosTheta1 * dTempThetaInCos;
            angleV1[1] = cosTheta1 * dDotValue * dTempTheataInSin - sinTheta1 * dTempThetaInCos;
            angleV1[2] = dCosValue * dTempTheataInSin;
            angleV2[0] = sinTheta1 * dCosValue;
            angleV2[1] = cosTheta1 * dCosValue;
            angleV2[2] = -dDotValue;

            dotValue = fVecTx[0] * angleV1[0] + fVecTx[1] * angleV1[1] + fVecTx[2] * angleV1[2];
            // Angle of the tool X axis in the frame after joint 5; reported as the sixth axis.
            double angle6 = Math.Atan2(fVecTx[0] * angleV2[0] + fVecTx[1] * angleV2[1] + fVecTx[2] * angleV2[2], dotValue);

            // Output order is theta1, theta_2_bas, dAcos1, theata_3, dTemp, angle6, so axis 3 is
            // the relative elbow angle and not the summed one.
            double angle1DegrNoNormalization = 180.0 / Math.PI * theata_1;
            double angle2DegrNoNormalization = 180.0 / Math.PI * theata_2_bas;
            double angle3DegrNoNormalization = 180.0 / Math.PI * (dAcos1); 
            double angle4DegrNoNormalization = 180.0 / Math.PI * theata_3;
            double angle5DegrNoNormalization = 180.0 / Math.PI * dTemp;
            double angle6DegrNoNormalization = 180.0 / Math.PI * angle6;

            //为NaN使用默认值
            if (double.IsNaN(angle1DegrNoNormalization) || double.IsNaN(angle2DegrNoNormalization) ||
                double.IsNaN(angle3DegrNoNormalization) || double.IsNaN(angle4DegrNoNormalization) ||
                double.IsNaN(angle5DegrNoNormalization) || double.IsNaN(angle6DegrNoNormalization))
            {
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.out_range);
            }

            //检查ax1-ax6
            if (!CheckAngle(angle1DegrNoNormalization))
            {
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax1);
            }
            if (!CheckAngle(angle2DegrNoNormalization))
            {
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax2);
            }
            if (!CheckAngle(angle3DegrNoNormalization))
            {
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax3);
            }
            if (!CheckAngle(angle4DegrNoNormalization))
            {
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax4);
            }
            if (!CheckAngle(angle5DegrNoNormalization))
            {
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax5);
            }
            if (!CheckAngle(angle6DegrNoNormalization))
            {
                return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax6);
            }

            // Same thresholds as CheckIsPossibleInterpolationOperation: axis 3 within 15° of 0 or
            // axis 5 within 15° of ±90 (e.g. axis 5 = 80 gives 10 < 15) counts as singular, but
            // only for interpolated motion.
            if (isInterpolationOperation)
            {
                if (Math.Abs(angle3DegrNoNormalization) < 15)
                {
                    return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
                }
                if (Math.Abs(90.0 - angle5DegrNoNormalization)<15)
                {
                    return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
                }
                if (Math.Abs(90.0+angle5DegrNoNormalization) < 15)
                {
                    return (new float[6] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.singularity_region);
                }
            }

            return (new float[6] { (float)angle1DegrNoNormalization, (float)angle2DegrNoNormalization,
                (float)angle3DegrNoNormalization, (float)angle4DegrNoNormalization,(float)angle5DegrNoNormalization,(float)angle6DegrNoNormalization }, RobotError.no_error);

        }

        //检查是否在致命区
        private bool CheckAngle(double angleDeg)
        {
            // Limits are exclusive: exactly ±170 fails. NaN fails both comparisons and so passes.
            if (angleDeg <= -170 || angleDeg >= 170)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// 获得机械臂正解坐标值
        /// </summary>
        /// <param name="axisValues">六个关节位置的角度值</param>
        /// <returns>该关节位姿下机械臂的坐标值</returns>
        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValues)
        {
            // Expects at least six values; each is range-checked before any geometry is read, in
            // axis order.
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
            if (!CheckAngle(axisValues[3]))
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax4);
            }
            if (!CheckAngle(axisValues[4]))
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax5);
            }
            if (!CheckAngle(axisValues[5]))
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.ax_out_of_range_ax6);
            }
            float L0 = BaseHeight;
            float L1 = LinkLengths[0];
            float L2 = LinkLengths[1];
            ///J3的翻转偏移
            float toff1 = ExtendOffsets[0];
            float z6 = LinkLengths[2] + ToolOffset[2];
            float toff2 = ArmDirOffset[0];

            //正解中相比反解，多存在两个左右机械臂偏差参数m，为第一个关节与第二个关节之间的偏差值
            float m = JointOffsets[0] + JointOffsets[1] + JointOffsets[2];

            // The constant is π/180, converting degrees to radians.
            double theata_1 = 0.017453292519943295 * axisValues[0];
            double theata_2_bas = 0.017453292519943295 * axisValues[1];
            // Joints 2-4 are applied as running sums, so each later link angle includes the
            // earlier ones.
            double theata_3_bas = 0.017453292519943295 * (axisValues[1] + axisValues[2]);
            double theata_34_bas = 0.017453292519943295 * (axisValues[1] + axisValues[2] + axisValues[3]);
            double theata_5 = 0.017453292519943295 * axisValues[4];
            double theata_6 = 0.017453292519943295 * axisValues[5];

            // Tool X/Y offsets rotated by joint 6 into the wrist frame.
            double tzz = ToolOffset[0] * Math.Cos(theata_6) + ToolOffset[1] * Math.Sin(theata_6);
            double tyy = ToolOffset[0] * Math.Sin(theata_6) - ToolOffset[1] * Math.Cos(theata_6);
            double p2_4_bas_z = toff1 - tyy;
            double p2_4_z = tzz * Math.Sin(theata_5) + z6 * Math.Cos(theata_5);
            // Lateral component: tool and flange contributions after joint 5, plus the fixed
            // offset m.
            double p2_4_c_bas_y = tzz * Math.Cos(theata_5) - z6 * Math.Sin(theata_5) + m;
            // Planar two-link position of the wrist from joints 2 and 3 alone.
            double p23_c_bas_x = L1 * Math.Sin(theata_2_bas) + L2 * Math.Sin(theata_3_bas);
            double p23_c_bas_y = L1 * Math.Cos(theata_2_bas) + L2 * Math.Cos(theata_3_bas);
            double p4_c_x = -p2_4_bas_z * Math.Cos(theata_34_bas) + p2_4_z * Math.Sin(theata_34_bas) + p23_c_bas_x + toff2;
            double p4_c_y = p2_4_bas_z * Math.Sin(theata_34_bas) + p2_4_z * Math.Cos(theata_34_bas);

            //x,y,z
            float x = (float)(p4_c_x * Math.Sin(theata_1) + p2_4_c_bas_y * Math.Cos(theata_1));
            float y = (float)(p4_c_x * Math.Cos(theata_1) - p2_4_c_bas_y * Math.Sin(theata_1));
            // Height adds BaseHeight on top of the planar link and wrist contributions.
            float z = (float)(p4_c_y + p23_c_bas_y + L0);

            //Rx,Ry,Rz补
            //J5,J6相关的工具坐标系y,z轴补正
            double zVecX = Math.Sin(theata_34_bas) * Math.Sin(theata_5) * Math.Cos(theata_6) + Math.Cos(theata_34_bas) * Math.Sin(theata_6);
            double zVecY = Math.Cos(theata_5) * Math.Cos(theata_6);
            double zVecXCrtSys = zVecX * Math.Sin(theata_1) + zVecY * Math.Cos(theata_1);
            double zVecYCrtSys = zVecX * Math.Cos(theata_1) - zVecY * Math.Sin(theata_1);

            double xVecX = -Math.Cos(theata_34_bas) * Math.Sin(theata_5) * Math.Cos(theata_6) + Math.Sin(theata_34_bas) * Math.Sin(theata_6);
            double xVecY = -Math.Cos(theata_34_bas) * Math.Sin(theata_5) * Math.Sin(theata_6) - Math.Sin(theata_34_bas) * Math.Cos(theata_6);
            double xVecZ = Math.Cos(theata_34_bas) * Math.Cos(theata_5);

            // Guards the Asin below; a component beyond ±1 would give NaN, so out_range is
            // returned instead.
            if (Math.Abs(xVecX) > 1.0f)
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), RobotError.out_range);
            }

            double dRx = 180.0 / Math.PI * Math.Atan2(xVecY, xVecZ);
            double dRy = 180.0 / Math.PI * Math.Asin(xVecX);
            double dRz = 180.0 / Math.PI * Math.Atan2(zVecYCrtSys, zVecXCrtSys);


            // Reverse of the Rx mapping in GetAxisValue: 150 becomes -30, -150 becomes 30, and 0
            // becomes 180.
            double resultRx = 0;
            if (dRx > 0)
            {
                resultRx = dRx - 180.0;
            }
            else
            {
                resultRx = dRx + 180.0;
            }
            double resultRy = dRy;
            double resultRz = -dRz;


            // Removing the user-frame shift returns the pose in the same frame GetAxisValue
            // accepts.
            return (((float)(x-UserCoordinateOfs.Item1), (float)(y - UserCoordinateOfs.Item2), (float)(z - UserCoordinateOfs.Item3), (float)resultRx, (float)resultRy, (float)resultRz), RobotError.no_error);
        }





        /// <summary>
        /// 判断接下来插补运算中会不会出现奇异区
        /// </summary>
        /// <param name="axisValues">轴坐标</param>
        /// <returns></returns>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            //轴3不能为负值
            if (axisValues[2] < 0)
            {
                // Negative axis 3 is tested first, so it returns init_pos even when it would also
                // be singular; after this, axis 3 is at least 0.
                return RobotError.init_pos;
            }
            //奇异姿势（END轴（轴3）为0°）
            if (Math.Abs(axisValues[2]) < 15)
            {
                // Axis 3 in [0, 15) is treated as the straight-elbow singularity.
                return RobotError.singularity_region;
            }
            //奇异姿势（END轴（轴5）为90°）
            if (Math.Abs(90.0f - axisValues[4]) < 15)
            {
                // Axis 5 within 15° of +90 or of -90 is singular; the thresholds match those in
                // GetAxisValue.
                return RobotError.singularity_region;
            }
            //奇异姿势（END轴（轴5）为-90°）
            if (Math.Abs(90.0f + axisValues[4]) < 15)
            {
                return RobotError.singularity_region;
            }
            return RobotError.no_error ;
        }

        /// <summary>
        /// 在工具坐标系下按指定方向移动之后的位置
        /// </summary>
        /// <param name="startAxValue"></param>
        /// <param name="distance"></param>
        /// <param name="toolCoordinate"></param>
        /// <returns></returns>
        public override ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, ToolCoordinate toolCoordinate)
        {
            // Current pose comes from the forward solution; if that fails its NaN values flow into
            // GetAxisValue below, which then reports out_range.
            var currPosData = GetEndPositionValue(startAxValue);
            float tempRx = 0;
            float rx = currPosData.Item1.Item4;
            float ry = currPosData.Item1.Item5;
            float rz = currPosData.Item1.Item6;

            // Converts Rx and Rz to the internal convention only to build the tool axes; the
            // unconverted rx, ry, rz are passed on, since GetAxisValue converts them itself.
            if (currPosData.Item1.Item4 >= 0)
            {
                tempRx = currPosData.Item1.Item4 - 180f;
            }
            else
            {
                tempRx = currPosData.Item1.Item4 + 180f;
            }

            float tempRy = currPosData.Item1.Item5;
            float tempRz = currPosData.Item1.Item6 * -1f;

            //rx*ry*rz角度的法向量(基坐标)
            float rxrad = (float)((tempRx * Math.PI) / 180.0);
            float ryrad = (float)((tempRy * Math.PI) / 180.0);
            float rzrad = (float)((tempRz * Math.PI) / 180.0);

            //单位转换
            (var vecTx, var vecTy, var vecTz) = GetToolVecRad(rxrad, ryrad, rzrad);

            // An enum value other than Tx/Ty/Tz leaves a zero vector, so the position stays
            // unchanged.
            float[] tAxis = new float[3];
            switch (toolCoordinate)
            {
                case ToolCoordinate.Tx:
                    tAxis = vecTx;
                    break;
                case ToolCoordinate.Ty:
                    tAxis = vecTy;
                    break;
                case ToolCoordinate.Tz:
                    tAxis = vecTz;
                    break;
            }

            float px, py, pz;
            // Moves the position by distance along the chosen unit tool axis and keeps the
            // orientation; for Tz = (0, 0, -1) and distance 10, pz drops by 10.
            px = currPosData.Item1.Item1 + distance * tAxis[0];
            py = currPosData.Item1.Item2 + distance * tAxis[1];
            pz = currPosData.Item1.Item3 + distance * tAxis[2];

            (var axisVal, var err) = GetAxisValue(px, py, pz, rx, ry, rz, true);
            return ((px, py, pz, rx, ry, rz, axisVal), err);
        }

        /// <summary>
        /// Rotates the pose pos (x, y, z, Rx, Ry, Rz in taught convention) by rotate degrees about
        /// one of its tool axes, keeps the position, and solves joints for the result.
        /// </summary>
        public ((float X, float Y, float Z, float Rx, float Ry, float Rz, float[] AxisValues), RobotError) GetPositionAfterMovingInToolRotation(float[] pos, float rotate, string targetAxis)
        {

            //endPos为示教标准坐标。机器人反解用的Rx，Ry，Rz和示教Rx，Ry，Rz不一样，需要转换
            float px = pos[0];
            float py = pos[1];
            float pz = pos[2];
            float tempRx = 0;

            //endPos为示教标准坐标。机器人反解用的Rx，Ry，Rz和示教Rx，Ry，Rz不一样，需要转换
            float tempRy = pos[4];
            float tempRz = pos[5] * -1f;
            if (pos[3] >= 0)
            {
                tempRx = pos[3] - 180f;
            }
            else if (pos[3] < 0)
            {
                tempRx = pos[3] + 180f;
            }

            //rx*ry*rz角度的法向量(基坐标)
            float rxrad = (float)((tempRx * Math.PI) / 180.0);
            float ryrad = (float)((tempRy * Math.PI) / 180.0);
            float rzrad = (float)((tempRz * Math.PI) / 180.0);

            //单位转换
            (var vecTx, var vecTy, var vecTz) = GetToolVecRad(rxrad, ryrad, rzrad);
            float[] tAxis = new float[3];
            // Matching is exact and case-sensitive; any other string leaves tAxis as a zero
            // vector.
            switch (targetAxis)
            {
                case "RX":
                    {
                        tAxis = vecTx;
                    }
                    break;
                case "RY":
                    {
                        tAxis = vecTy;
                    }
                    break;
                case "RZ":
                    {
                        tAxis = vecTz;
                    }
                    break;
            }

            //旋转角度
            double rotAngle = (double)((rotate * Math.PI) / 180.0);
            //四元数 
            float[] q_ux = new float[4] { (float)(tAxis[0] * Math.Sin(rotAngle / 2)), (float)(tAxis[1] * Math.Sin(rotAngle / 2)), (float)(tAxis[2] * Math.Sin(rotAngle / 2)), (float)Math.Cos(rotAngle / 2) };

            //当前位置
            float[] q2 = new float[4] { (float)(Math.Sin(rxrad / 2) * Math.Cos(ryrad / 2) * Math.Cos(rzrad / 2) - Math.Cos(rxrad / 2) * Math.Sin(ryrad / 2) * Math.Sin(rzrad / 2)),
                (float)(Math.Sin(rxrad / 2) * Math.Cos(ryrad / 2) * Math.Sin(rzrad / 2) + Math.Cos(rxrad / 2) * Math.Sin(ryrad / 2) * Math.Cos(rzrad / 2)),
                (float)(Math.Cos(rxrad / 2) * Math.Cos(ryrad / 2) * Math.Sin(rzrad / 2) - Math.Sin(rxrad / 2) * Math.Sin(ryrad / 2) * Math.Cos(rzrad / 2)),
                (float)(Math.Sin(rxrad / 2) * Math.Sin(ryrad / 2) * Math.Sin(rzrad / 2) + Math.Cos(rxrad / 2) * Math.Cos(ryrad / 2) * Math.Cos(rzrad / 2))};


            //计算公式：q = ux * q2
            float[] qx = new float[4] { q_ux[3] * q2[0] - q_ux[2] * q2[1] + q_ux[1] * q2[2] + q_ux[0] * q2[3],
                q_ux[2] * q2[0] + q_ux[3] * q2[1] - q_ux[0] * q2[2] + q_ux[1] * q2[3],
                -q_ux[1] * q2[0] + q_ux[0] * q2[1] + q_ux[3] * q2[2] + q_ux[2] * q2[3],
                -q_ux[0] * q2[0] - q_ux[1] * q2[1] - q_ux[2] * q2[2] + q_ux[3] * q2[3] };
            //转换成欧拉角
            float t00 = 1.0f - 2.0f * (qx[1] * qx[1] + qx[2] * qx[2]);
            float t01 = 2.0f * (qx[0] * qx[1] + qx[3] * qx[2]);
            float t10 = 2.0f * (qx[0] * qx[2] - qx[3] * qx[1]);
            float t21 = 2.0f * (qx[1] * qx[2] + qx[3] * qx[0]);
            float t22 = 1.0f - 2.0f * (qx[0] * qx[0] + qx[1] * qx[1]);

            float[] resultAngle = new float[3] {
                (float)(180.0 / Math.PI * Math.Atan2(t21, t22)),
                (float)(180.0 / Math.PI * Math.Asin(-t10)),
                (float)(180.0 / Math.PI * Math.Atan2(t01, t00))
            };

            // Same ±180 mapping as on input; it is its own inverse (30 → -150 → 30), so this
            // returns Rx to the taught convention.
            if (resultAngle[0] >= 0)
            {
                resultAngle[0] = resultAngle[0] - 180.0f;
            }
            else if (resultAngle[0] < 0)
            {
                resultAngle[0] = resultAngle[0] + 180.0f;
            }

            // Negating Rz completes the return to taught convention before GetAxisValue converts
            // again.
            resultAngle[2] = -resultAngle[2];


            (var axisVal, var err) = GetAxisValue(px, py, pz, resultAngle[0], resultAngle[1], resultAngle[2], true);
            return ((px, py, pz, resultAngle[0], resultAngle[1], resultAngle[2], axisVal), err);
        }

        /// <summary>
        /// Returns null for arrays shorter than three; the only caller passes three-element arrays.
        /// </summary>
        private float[] CrossProduct(float[] a, float[] b)
        {
            if (a.Length < 3 || b.Length < 3)
            {
                return null;
            }
            float resultX = a[1] * b[2] - a[2] * b[1];
            float resultY = a[2] * b[0] - a[0] * b[2];
            float resultZ = a[0] * b[1] - a[1] * b[0];
            return new float[3] { resultX, resultY, resultZ };
        }

        /// <summary>
        /// Returns 0 instead of failing when either array is shorter than three.
        /// </summary>
        private float DotProduct(float[] a, float[] b)
        {
            if (a.Length < 3 || b.Length < 3)
            {
                return 0;
            }
            return a[0] * b[0] + a[1] * b[1] + a[2] * b[2];
        }

        /// <summary>
        /// tx and tz equal the first and third columns of Rz·Ry·Rx, while ty is the negated second
        /// column; with all angles zero this gives (1,0,0), (0,-1,0), (0,0,1).
        /// </summary>
        private (float[] tx, float[] ty, float[] tz) GetToolVecRad(float rx, float ry, float rz)
        {
            float[] tx = new float[3]
            {
                (float)(Math.Cos(ry) * Math.Cos(rz)),
                (float)(Math.Cos(ry) * Math.Sin(rz)),
                -(float)(Math.Sin(ry))
            };

            float[] ty = new float[3]
            {
                (float)(Math.Cos(rx) * Math.Sin(rz) - Math.Sin(rx) * Math.Sin(ry) * Math.Cos(rz)),
                (float)(-Math.Cos(rx) * Math.Cos(rz) - Math.Sin(rx) * Math.Sin(ry) * Math.Sin(rz)),
                (float)(-Math.Sin(rx) * Math.Cos(ry))
            };

            float[] tz = new float[3]
            {
                (float)(Math.Cos(rx) * Math.Sin(ry) * Math.Cos(rz) + Math.Sin(rx) * Math.Sin(rz)),
                (float)(Math.Cos(rx) * Math.Sin(ry) * Math.Sin(rz) - Math.Sin(rx) * Math.Cos(rz)),
                (float)(Math.Cos(rx) * Math.Cos(ry))
            };

            return (tx, ty, tz);

        }




        /// <summary>
        /// Raised by SetHandSystem only on an actual change, and by ReverseHandSystem on every
        /// call.
        /// </summary>
        public event Action<HandSystem> HandSystemChanged;
        // 获取DENSO机器人的左右手
        public HandSystem GetHandSystem(float[] axisVal)
        {
            HandSystem currentHandSystem = HandSystem.Left;
            // Classifies from axis 5 alone, with magnitudes above 90 as Right; the stored
            // handSystem is not modified.
            if (Math.Abs(axisVal[4]) > 90)
            {
                currentHandSystem = HandSystem.Right;
            }
            return currentHandSystem;
        }
        public void SetHandSystem(HandSystem handSystem)
        {
            // Setting the current value again returns early, so no event is raised.
            if (this.handSystem == handSystem)
            {
                return;
            }
            this.handSystem = handSystem;
            HandSystemChanged?.Invoke(handSystem);
        }
        /// <summary>
        /// Unlike SetHandSystem, this always toggles the field and always raises the event.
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
    }
}
