/*
 * Converts between a tool pose (a point plus rx, ry, rz angles in degrees) and six joint angles in
 * degrees for one six-axis arm geometry. GetAxisValue solves the joints from a pose and
 * GetEndPositionValue computes the pose from joints. Both apply the same 180-degree rx shift, rz
 * negation and user coordinate offset, in opposite directions. The two tool-move methods read the
 * current pose, build the tool axes with GetToolVecRad, translate along or rotate about one axis,
 * and pass the result to GetAxisValue with interpolation checks on. The handSystem field sets the
 * sign of axis 5 and of the wrist normal in GetAxisValue, and SetHandSystem or ReverseHandSystem
 * change it and raise HandSystemChanged. Range and reachability failures come back as a RobotError
 * with NaN-filled values.
 */
using System;

using Robot.RobotInfo.Interface;

namespace Robot.RobotInfo.Domain
{
    /// <summary>
    /// Link lengths, offsets, base height and user coordinate offsets are read through members
    /// inherited from BaseArmData, which receives the delegates passed to the constructor.
    /// </summary>
    public class ArmOf6Axis1Data : BaseArmData, IHandsystemSupportedRobot
    {
        /// <summary>
        /// Starts as Left. In GetAxisValue, Left makes axis 5 positive and uses e3Vec × bVec for
        /// the wrist normal, and Right flips both.
        /// </summary>
        protected HandSystem handSystem = HandSystem.Left;

        /// <summary>
        /// Only forwards every geometry source to BaseArmData; the class adds no state beyond
        /// handSystem.
        /// </summary>
        public ArmOf6Axis1Data(
            int subType,
            string name,
            Func<float> GetBaseHeight,
            Func<float[]> GetLinkLengths,
            Func<float[]> GetArmDirOffset,
            Func<float[]> GetJointOffsets,
            Func<float[]> GetExtendOffsets,
            Func<float[]> GetToolOffset,
            Func<float> GetBaseOffset,
            Func<(float, float, float)> GetUesrCoordinateOfs) : base(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs)
        {
        }

        /// <summary>
        /// Inverse kinematics: a target point and its rx, ry, rz in degrees in, joint angles in
        /// degrees out. isInterpolationOperation adds two extra rejections, one near the base axis
        /// and one for small axis 3 or axis 5 angles. Each failure returns NaN values with the
        /// error that stopped it, so callers must check the RobotError before using the angles.
        /// </summary>
        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            // Shift into the arm's own frame; GetEndPositionValue subtracts the same offsets from
            // its result.
            x = x + UserCoordinateOfs.Item1;
            y = y + UserCoordinateOfs.Item2;
            z = z + UserCoordinateOfs.Item3;

            // A point on the vertical base axis gives Atan2 no direction for axis 1, so it is
            // rejected before any geometry runs.
            if (x == 0f && y == 0f)
            {
                return (new float[]
                {
                    float.NaN,
                    float.NaN,
                    float.NaN,
                    float.NaN,
                },
                RobotError.out_range);
            }

            // a is the first arm link, b the second, and d the length stepped back along tool Z
            // from the flange point to the wrist centre.
            float a = LinkLengths[0];
            float b = LinkLengths[1];
            float d = LinkLengths[2];

            // k shifts joint 2 along the arm direction; l is the side offset of the second link,
            // folded into its effective length v below.
            float k = ArmDirOffset[0];
            float l = ArmDirOffset[1];

            // The three joint offsets act together as one sideways offset f of the arm plane from
            // the base axis.
            float f = JointOffsets[0] + JointOffsets[1] + JointOffsets[2];

            // Interpolated moves stay out of a cylinder of radius |f| + 50 around the base axis.
            // Example: offsets 10, -5 and 0 give f = 5 and radius 55; x = 30, y = 40 gives 2500 <
            // 3025, so the move is reported as singularity_region.
            double extendOffsetExpand = 0;
            if (f < 0) extendOffsetExpand = -1d * f + 50d;
            else extendOffsetExpand = f + 50d;

            if (x * x + y * y < extendOffsetExpand * extendOffsetExpand && isInterpolationOperation == true)
            {
                return (
                    new float[]
                    {
                        float.NaN,
                        float.NaN,
                        float.NaN,
                        float.NaN,
                        float.NaN,
                        float.NaN,
                    },
                RobotError.singularity_region);
            }

            // Shifts rx by 180 degrees into the internal convention: 170 becomes -10 and -170
            // becomes 10. rz is negated next; GetEndPositionValue applies the inverse of both
            // steps to its output.
            if (rx >= 0) rx = rx - 180;
            else if (rx < 0) rx = rx + 180;

            rz = -rz;

            float radRx = (float)(rx * Math.PI / 180);
            float radRy = (float)(ry * Math.PI / 180);
            float radRz = (float)(rz * Math.PI / 180);

            // Tool axes in world coordinates; e3Vec is tool Z, used both for the tool offset and
            // to reach the wrist centre.
            var (e1Vec, e2Vec, e3Vec) = GetToolVecRad(radRx, radRy, radRz);

            // Flange point: the tool offset is given in tool axes, so it is rotated into world
            // axes by the three vectors before being subtracted from the target.
            float[] centralPoint = new float[3];
            centralPoint[0] = x - (ToolOffset[0] * e1Vec[0] + ToolOffset[1] * e2Vec[0] + ToolOffset[2] * e3Vec[0]);
            centralPoint[1] = y - (ToolOffset[0] * e1Vec[1] + ToolOffset[1] * e2Vec[1] + ToolOffset[2] * e3Vec[1]);
            centralPoint[2] = z - (ToolOffset[0] * e1Vec[2] + ToolOffset[1] * e2Vec[2] + ToolOffset[2] * e3Vec[2]);


            // Wrist centre: step back d along tool Z from the flange point.
            float[] stWristVec = new float[3];
            for (int i = 0; i < 3; i++)
            {
                stWristVec[i] = centralPoint[i] - (float)(d * e3Vec[i]);
            }


            // p is the squared horizontal distance to the wrist minus f squared; zero or below
            // means the wrist lies within |f| of the base axis and no axis 1 angle can place the
            // offset arm plane through it.
            float p = ((stWristVec[0] * stWristVec[0]) + (stWristVec[1] * stWristVec[1]) - (float)(f * f));
            if (p <= 0)
            {
                return (
                    new float[]
                    {
                        float.NaN,
                        float.NaN,
                        float.NaN,
                        float.NaN,
                        float.NaN,
                        float.NaN,
                    },
                   RobotError.out_range);
            }

            // Axis 1 is measured from +Y, which is why Atan2 takes x before y; the second term
            // turns the arm so its plane, shifted sideways by f, passes through the wrist.
            double px = Math.Sqrt(p);
            double thetaRad1 = Math.Atan2(stWristVec[0], stWristVec[1]) - Math.Atan2(f, px);

            // Joint 2 in world coordinates: k along the arm direction (sin θ1, cos θ1), f along
            // its horizontal perpendicular, raised by BaseHeight.
            float[] jointVec2 = new float[3];
            jointVec2[0] = (float)(k * Math.Sin(thetaRad1) + f * Math.Cos(thetaRad1));
            jointVec2[1] = (float)(k * Math.Cos(thetaRad1) - f * Math.Sin(thetaRad1));
            jointVec2[2] = BaseHeight;

            float[] tmpArm = new float[3];
            for (int i = 0; i < 3; i++)
            {
                tmpArm[i] = stWristVec[i] - jointVec2[i];
            }

            // ds is the straight distance from joint 2 to the wrist centre; v is the effective
            // second link length with the side offset l folded in.
            double ds = Math.Sqrt(tmpArm[0] * tmpArm[0] + tmpArm[1] * tmpArm[1] + tmpArm[2] * tmpArm[2]);
            double v = (double)Math.Sqrt((double)(b * b + l * l));
            // q is the horizontal reach of tmpArm along the arm direction, used with its height to
            // get its elevation.
            float[] vec2To1 = new float[3] { (float)Math.Sin(thetaRad1), (float)Math.Cos(thetaRad1), 0 };
            float q = DotProduct(vec2To1, tmpArm);
            // Law of cosines in the triangle a, v, ds gives the elbow angle, and Atan2(l, b)
            // corrects for the offset link. If ds exceeds a + v the Acos argument leaves [-1, 1]
            // and the result is NaN, which the NaN check below turns into out_range.
            double thetaRad2 = Math.Acos(((ds * ds - (a * a + v * v)) / (2 * a * v))) + Math.Atan2(l, b);
            // thetaRad5 is the angle at joint 2 between link a and the line to the wrist;
            // subtracting it and the elevation of tmpArm from 90 degrees gives the first arm angle
            // measured from vertical.
            double thetaRad5 = Math.Acos((a * a + ds * ds - v * v) / (2 * a * ds));
            double thetaRad3 = (Math.PI / 2) - thetaRad5 - Math.Atan2(tmpArm[2], q);

            // Stepping through link a and offset l gives joint 3, the start of the second link, in
            // world coordinates.
            float jy = (float)(a * Math.Sin(thetaRad3) - l * Math.Cos(thetaRad3 + thetaRad2));
            float jz = (float)(a * Math.Cos(thetaRad3) + l * Math.Sin(thetaRad3 + thetaRad2));

            float[] jointVec3 = new float[3];
            jointVec3[0] = jointVec2[0] + jy * (float)Math.Sin(thetaRad1);
            jointVec3[1] = jointVec2[1] + jy * (float)Math.Cos(thetaRad1);
            jointVec3[2] = jointVec2[2] + jz;

            // r is the distance from joint 3 to the flange point; the triangle b, d, r gives the
            // wrist bend, whose sign follows handSystem.
            double r = Math.Sqrt((centralPoint[0] - jointVec3[0]) * (centralPoint[0] - jointVec3[0])
                                       + (centralPoint[1] - jointVec3[1]) * (centralPoint[1] - jointVec3[1])
                                       + (centralPoint[2] - jointVec3[2]) * (centralPoint[2] - jointVec3[2]));

            double thetaRad4 = ((handSystem == HandSystem.Left) ? 1 : -1) * Math.Acos((r * r - b * b - d * d) / (2 * b * d));

            // bVec is the unit direction of the second link, from axis 1 and the sum of the two
            // arm angles.
            float[] bVec = new float[] { (float)(Math.Sin(thetaRad3 + thetaRad2) * Math.Sin(thetaRad1)), (float)(Math.Sin(thetaRad3 + thetaRad2) * Math.Cos(thetaRad1)), (float)(Math.Cos(thetaRad3 + thetaRad2)) };

            // The wrist normal is perpendicular to both the link and tool Z; swapping the cross
            // product order per hand system keeps it consistent with the sign chosen for the wrist
            // bend.
            float[] n;
            if (handSystem == HandSystem.Left) n = CrossProduct(e3Vec, bVec);
            else n = CrossProduct(bVec, e3Vec);
            float se = (float)Math.Sqrt(n[0] * n[0] + n[1] * n[1] + n[2] * n[2]);
            float[] newOVec = new float[] { n[0] / se, n[1] / se, n[2] / se };

            // tmp is the horizontal unit vector perpendicular to the arm direction. Axis 4 is the
            // signed angle from tmp to the wrist normal, signed by which side of bVec their cross
            // product points.
            float[] tmp = new float[] { (float)Math.Cos(-thetaRad1), (float)Math.Sin(-thetaRad1), 0 };
            // Clamped because float rounding can push a dot product of unit vectors just past ±1,
            // where Acos would return NaN.
            p = DotProduct(tmp, newOVec);
            if (p < -1) p = -1;
            else if (p > 1) p = 1;
            n = CrossProduct(tmp, newOVec);
            float s = DotProduct(n, bVec);
            float thetaRad6 = 0f;
            if (s > 0f)
            {
                thetaRad6 = (float)Math.Acos((double)p);
            }
            else if (s < 0f)
            {
                thetaRad6 = -(float)Math.Acos((double)p);
            }
            else
            {
                // An exactly zero sign term means the vectors are parallel or opposite, so the
                // angle is 0 or 180 degrees by the sign of the dot product.
                if (DotProduct(tmp, newOVec) > 0) thetaRad6 = 0.0f;
                else thetaRad6 = (float)Math.PI;
            }


            // Axis 6 is the signed angle from the wrist normal to tool X, signed by tool Z; when
            // that sign term is exactly zero the angle stays 0.
            p = DotProduct(newOVec, e1Vec);
            if (p < -1) p = -1;
            else if (p > 1) p = 1;
            n = CrossProduct(newOVec, e1Vec);
            s = DotProduct(n, e3Vec);
            float thetaRad7 = 0f;
            if (s > 0f)
            {
                thetaRad7 = (float)Math.Acos((double)p);
            }
            else if (s < 0f)
            {
                thetaRad7 = -(float)Math.Acos((double)p);
            }

            // IEEERemainder wraps axis 1 into [-180, 180]: 190 degrees becomes -170. Axis 2 comes
            // from thetaRad3, axis 3 from thetaRad2, axis 4 from thetaRad6, axis 5 from thetaRad4
            // and axis 6 from thetaRad7.
            double axis1 = Math.IEEERemainder(180 / Math.PI * thetaRad1, 360);
            double axis2 = 180 / Math.PI * (thetaRad3);
            double axis3 = 180 / Math.PI * thetaRad2;
            double axis4 = 180 / Math.PI * thetaRad6;
            double axis5 = 180 / Math.PI * thetaRad4;
            double axis6 = 180 / Math.PI * thetaRad7;

            // Any Acos or Sqrt that left its domain shows up here as NaN, and the pose is then
            // reported as out_range.
            if (double.IsNaN(axis1) || double.IsNaN(axis2) || double.IsNaN(axis3) || double.IsNaN(axis4) || double.IsNaN(axis5) || double.IsNaN(axis6))
            {
                return (
                    new float[]
                    {
                        float.NaN,
                        float.NaN,
                        float.NaN,
                        float.NaN,
                        float.NaN,
                        float.NaN,
                    },
                   RobotError.out_range);
            }


            // Limits are checked in axis order, so only the first axis outside (-170, 170) is
            // reported.
            if (CheckAngle(axis1) == false)
            {
                return (
                    new float[]
                    {
                        float.NaN,
                        float.NaN,
                        float.NaN,
                        float.NaN,
                        float.NaN,
                        float.NaN,
                    },
                    RobotError.ax_out_of_range_ax1);
            }
            if (CheckAngle(axis2) == false)
            {
                return (
                    new float[]
                    {
                        float.NaN,
                        float.NaN,
                        float.NaN,
                        float.NaN,
                        float.NaN,
                        float.NaN,
                    },
                    RobotError.ax_out_of_range_ax2);
            }
            if (CheckAngle(axis3) == false)
            {
                return (
                    new float[]
                    {
                        float.NaN,
                        float.NaN,
                        float.NaN,
                        float.NaN,
                        float.NaN,
                        float.NaN,
                    },
                    RobotError.ax_out_of_range_ax3);
            }
            if (CheckAngle(axis4) == false)
            {
                return (
                    new float[]
                    {
                        float.NaN,
                        float.NaN,
                        float.NaN,
                        float.NaN,
                        float.NaN,
                        float.NaN,
                    },
                    RobotError.ax_out_of_range_ax4);
            }
            if (CheckAngle(axis5) == false)
            {
                return (
                    new float[]
                    {
                        float.NaN,
                        float.NaN,
                        float.NaN,
                        float.NaN,
                        float.NaN,
                        float.NaN,
                    },
                    RobotError.ax_out_of_range_ax5);
            }
            if (CheckAngle(axis6) == false)
            {
                return (
                    new float[]
                    {
                        float.NaN,
                        float.NaN,
                        float.NaN,
                        float.NaN,
                        float.NaN,
                        float.NaN,
                    },
                    RobotError.ax_out_of_range_ax6);
            }

            // Interpolated moves also reject axis 3 or axis 5 within 15 degrees of zero, the same
            // rule CheckIsPossibleInterpolationOperation applies to a start pose.
            if (isInterpolationOperation)
            {
                if (Math.Abs(axis3) < 15 || Math.Abs(axis5) < 15)
                {
                    return (
                    new float[]
                    {
                        float.NaN,
                        float.NaN,
                        float.NaN,
                        float.NaN,
                        float.NaN,
                        float.NaN,
                    },
                    RobotError.singularity_region);
                }
            }

            return (
                new float[]
                {
                    (float)axis1,
                    (float)axis2,
                    (float)axis3,
                    (float)axis4,
                    (float)axis5,
                    (float)axis6
                },
                RobotError.no_error);
        }

        /// <summary>
        /// Accepts only the open range (-170, 170), so exactly ±170 fails. A NaN angle passes,
        /// since both comparisons are false.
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
        /// Forward kinematics: at least six joint angles in degrees in, the tool point and its rx,
        /// ry, rz out, in the convention GetAxisValue accepts. Every axis is range-checked first
        /// and the first failing one is reported with NaN values.
        /// </summary>
        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValues)
        {
            if (CheckAngle(axisValues[0]) == false)
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN),
                    RobotError.ax_out_of_range_ax1);
            }
            if (CheckAngle(axisValues[1]) == false)
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN),
                    RobotError.ax_out_of_range_ax2);
            }
            if (CheckAngle(axisValues[2]) == false)
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN),
                    RobotError.ax_out_of_range_ax3);
            }
            if (CheckAngle(axisValues[3]) == false)
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN),
                    RobotError.ax_out_of_range_ax4);
            }
            if (CheckAngle(axisValues[4]) == false)
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN),
                    RobotError.ax_out_of_range_ax5);
            }
            if (CheckAngle(axisValues[5]) == false)
            {
                return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN),
                    RobotError.ax_out_of_range_ax6);
            }

            float h = BaseHeight;
            float A1 = LinkLengths[0];
            float A2 = LinkLengths[1];
            float A3 = LinkLengths[2];

            float k = ArmDirOffset[0];
            float l = ArmDirOffset[1];

            float O3 = JointOffsets[0] + JointOffsets[1] + JointOffsets[2];

            // axisValues[3] drives th5, axisValues[4] th6 and axisValues[5] th4, so th4 here is
            // axis 6 and th6 is axis 5.
            double th1 = axisValues[0] * Math.PI / 180;
            double th2 = axisValues[1] * Math.PI / 180;
            double th3 = axisValues[2] * Math.PI / 180;
            double th5 = axisValues[3] * Math.PI / 180;
            double th6 = axisValues[4] * Math.PI / 180;
            double th4 = axisValues[5] * Math.PI / 180;

            // The point is built from the tool outward: the tool offset is turned by axis 6,
            // extended by A3, turned by axes 5 and 4, then shifted by O3 and -l.
            double posx = ToolOffset[0] * Math.Cos(th4) + ToolOffset[1] * Math.Sin(th4);
            double posy = ToolOffset[0] * Math.Sin(th4) - ToolOffset[1] * Math.Cos(th4);
            float posz1 = ToolOffset[2] + A3;

            double stWrist2WorldDataX = posx * Math.Cos(th5) - (posz1 * Math.Sin(th6) + posy * Math.Cos(th6)) * Math.Sin(th5) + O3;
            double stWrist2WorldDataY = posx * Math.Sin(th5) + (posz1 * Math.Sin(th6) + posy * Math.Cos(th6)) * Math.Cos(th5) - l;
            double stWrist2WorldDataZ = posz1 * Math.Cos(th6) - posy * Math.Sin(th6) + A2;

            // Axis 3 rotates that point in the arm plane and adds link A1; axis 2 does the same
            // and adds the offset k.
            double xAxis2WorldDataX = stWrist2WorldDataZ * Math.Sin(th3) + stWrist2WorldDataY * Math.Cos(th3);
            double xAxis2WorldDataZ = stWrist2WorldDataZ * Math.Cos(th3) - stWrist2WorldDataY * Math.Sin(th3) + A1;

            double world2BasisDataX = xAxis2WorldDataZ * Math.Sin(th2) + xAxis2WorldDataX * Math.Cos(th2) + k;
            double world2BasisDataZ = xAxis2WorldDataZ * Math.Cos(th2) - xAxis2WorldDataX * Math.Sin(th2);

            // final result
            float px = (float)(world2BasisDataX * Math.Sin(th1) + stWrist2WorldDataX * Math.Cos(th1));
            // Axis 1 turns the arm about the vertical, measured from +Y as in GetAxisValue, and
            // BaseHeight lifts the point to world height.
            float py = (float)(world2BasisDataX * Math.Cos(th1) - stWrist2WorldDataX * Math.Sin(th1));
            float pz = (float)(world2BasisDataZ + h);

            // Rotation matrix terms of the tool frame, composed through the same joints in the
            // same order as the position; only the terms needed for the three angles are formed.
            double newE2TildaQ = Math.Cos(th5) * Math.Sin(th6);
            double newE3TildaQ = Math.Sin(th6) * Math.Sin(th4);
            double newE1TildaQ = Math.Sin(th6) * Math.Cos(th4);
            double newO2TildaQ = Math.Cos(th5) * Math.Cos(th6) * Math.Sin(th4) + Math.Sin(th5) * Math.Cos(th4);
            double newO3TildaQ = -Math.Sin(th5) * Math.Cos(th6) * Math.Sin(th4) + Math.Cos(th5) * Math.Cos(th4);
            double newO1TildaQ = Math.Cos(th5) * Math.Cos(th6) * Math.Cos(th4) - Math.Sin(th5) * Math.Sin(th4);
            double newE2TildaQ_2 = Math.Sin(th3) * newO2TildaQ + Math.Cos(th3) * newE3TildaQ;
            double newE1TildaQ_2 = Math.Cos(th3) * newO2TildaQ - Math.Sin(th3) * newE3TildaQ;
            double newE3TildaQ_2 = Math.Cos(th2) * newE1TildaQ_2 - Math.Sin(th2) * newE2TildaQ_2;
            double newE2Q = Math.Sin(th2) * newE1TildaQ_2 + Math.Cos(th2) * newE2TildaQ_2;
            double newO1Q = Math.Sin(th1) * newE3TildaQ_2 + Math.Cos(th1) * newO3TildaQ;
            double newO2Q = Math.Cos(th1) * newE3TildaQ_2 - Math.Sin(th1) * newO3TildaQ;
            double newO3Q = newE2Q;
            double newE3Q = 0 - Math.Cos(th2) * (Math.Sin(th3) * newO1TildaQ + Math.Cos(th3) * newE1TildaQ) - Math.Sin(th2) * (Math.Cos(th3) * newO1TildaQ - Math.Sin(th3) * newE1TildaQ);
            double newE1Q = 0 + Math.Cos(th2) * (Math.Cos(th3) * Math.Cos(th6) - Math.Sin(th3) * newE2TildaQ) - Math.Sin(th2) * (Math.Sin(th3) * Math.Cos(th6) + Math.Cos(th3) * newE2TildaQ);

            // Euler angles in degrees: pitchQ and rollQ from Atan2, yawQ from Asin, so yawQ lies
            // in [-90, 90].
            double pitchQ = (180 / Math.PI) * Math.Atan2(newE3Q, newE1Q);
            double yawQ = (180 / Math.PI) * Math.Asin(newO3Q);
            double rollQ = (180 / Math.PI) * Math.Atan2(newO2Q, newO1Q);

            // Reverses the rx shift of GetAxisValue: pitchQ 10 becomes -170, which GetAxisValue
            // maps back to 10; 0 becomes 180, which maps back to 0.
            if (pitchQ > 0)
            {
                pitchQ -= 180;
            }
            else if (pitchQ <= 0)
            {
                pitchQ += 180;
            }
            rollQ = -rollQ;

            return (
                ((float)px - UserCoordinateOfs.Item1,
                (float)py - UserCoordinateOfs.Item2,
                (float)pz - UserCoordinateOfs.Item3,
                (float)pitchQ,
                (float)yawQ,
                (float)rollQ), RobotError.no_error);
        }

        /// <summary>
        /// Raised with the new value by SetHandSystem when it changes and by every
        /// ReverseHandSystem call.
        /// </summary>
        public event Action<HandSystem> HandSystemChanged;
        /// <summary>
        /// Infers the hand system from a joint pose: negative axis 5 means Right, anything else
        /// Left, matching the sign GetAxisValue gives axis 5 for each hand. The local variable
        /// shadows the field, so the stored hand system is not changed.
        /// </summary>
        public HandSystem GetHandSystem(float[] axisVal)
        {
            HandSystem handSystem = HandSystem.Left;


            if (axisVal[4] < 0)
            {
                handSystem = HandSystem.Right;
            }

            return handSystem;
        }
        /// <summary>
        /// Returning early keeps repeated calls with the same value from raising HandSystemChanged.
        /// </summary>
        public void SetHandSystem(HandSystem handSystem)
        {
            if (this.handSystem == handSystem)
            {
                return;
            }

            this.handSystem = handSystem;

            HandSystemChanged?.Invoke(handSystem);
        }

        /// <summary>
        /// Toggles between Left and Right and raises HandSystemChanged on every call.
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

        /// <summary>
        /// Checks a start pose for interpolated moves; negative axis 3 yields init_pos before the
        /// singularity test. Example: axis 3 = -5 gives init_pos, axis 3 = 10 with axis 5 = 90
        /// gives singularity_region, and 20 with 90 passes.
        /// </summary>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            if (axisValues[2] < 0)
            {
                return RobotError.init_pos;
            }
            if (Math.Abs(axisValues[2]) < 15 || Math.Abs(axisValues[4]) < 15)
            {
                return RobotError.singularity_region;
            }

            return RobotError.no_error;
        }

        /// <summary>
        /// Moves the tool point a signed distance along one tool axis: forward kinematics gives the
        /// current pose, its angles are converted as in GetAxisValue to build the tool axes, and
        /// the chosen axis scaled by distance is added to the point. The new pose is solved with
        /// interpolation checks and returned with its unchanged angles and joint solution.
        /// </summary>
        public override ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, ToolCoordinate toolCoordinate)
        {
            var (endPos, err) = GetEndPositionValue(startAxValue);
            float rx = endPos.Item4;
            float ry = endPos.Item5;
            float rz = endPos.Item6;

            float rxAx = 0;
            if (endPos.Item4 >= 0) rxAx = endPos.Item4 - 180;
            else if (endPos.Item4 < 0) rxAx = endPos.Item4 + 180;
            float ryAx = endPos.Item5;
            float rzAx = endPos.Item6 * -1;

            float rxRad = (float)(rxAx * Math.PI / 180);
            float ryRad = (float)(ryAx * Math.PI / 180);
            float rzRad = (float)(rzAx * Math.PI / 180);

            var (eX, eY, eZ) = GetToolVecRad(rxRad, ryRad, rzRad);

            // A toolCoordinate other than Tx, Ty or Tz leaves uw as zeros, so the point does not
            // move.
            float[] uw = new float[3];
            switch (toolCoordinate)
            {
                case ToolCoordinate.Tx:
                    uw = eX; break;
                case ToolCoordinate.Ty:
                    uw = eY; break;
                case ToolCoordinate.Tz:
                    uw = eZ; break;
            }

            float x = endPos.Item1 + distance * uw[0];
            float y = endPos.Item2 + distance * uw[1];
            float z = endPos.Item3 + distance * uw[2];

            var (axisValues, axisValueError) = GetAxisValue(x, y, z, rx, ry, rz, true);

            return ((x, y, z, rx, ry, rz, axisValues), axisValueError);
        }

        /// <summary>
        /// Rotates the tool by rotate degrees about one of its own axes while its point stays
        /// fixed; pos holds x, y, z, rx, ry, rz, and targetAxis must be exactly RX, RY or RZ.
        /// </summary>
        public ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolRotation(float[] pos, float rotate, string targetAxis)
        {
            float x = pos[0];
            float y = pos[1];
            float z = pos[2];

            float rxAx = 0;
            if (pos[3] >= 0)
                rxAx = pos[3] - 180;
            else if (pos[3] < 0)
                rxAx = pos[3] + 180;
            float ryAx = pos[4];
            float rzAx = pos[5] * -1;

            float rxRad = (float)(rxAx * Math.PI / 180);
            float ryRad = (float)(ryAx * Math.PI / 180);
            float rzRad = (float)(rzAx * Math.PI / 180);

            // The chosen axis is expressed in world coordinates, so a world-frame rotation about
            // it turns the tool about its own axis.
            var (eX, eY, eZ) = GetToolVecRad(rxRad, ryRad, rzRad);

            float[] uw = new float[3];
            switch (targetAxis)
            {
                case "RX":
                    uw = eX; break;
                case "RY":
                    uw = eY; break;
                case "RZ":
                    uw = eZ; break;
            }

            // qa is the quaternion for that rotation, stored x, y, z, w.
            double theta = rotate * Math.PI / 180;

            float[] qa = new float[4] {
                (float)(uw[0] * Math.Sin(theta / 2)),
                (float)(uw[1] * Math.Sin(theta / 2)),
                (float)(uw[2] * Math.Sin(theta / 2)),
                (float)(Math.Cos(theta / 2))
            };

            // qb is the current orientation as a quaternion from Z-Y-X Euler angles rz, ry, rx,
            // also stored x, y, z, w.
            float[] qb = new float[4]
            {
            (float)(Math.Sin(rxRad / 2) * Math.Cos(ryRad / 2) * Math.Cos(rzRad / 2) - Math.Cos(rxRad / 2) * Math.Sin(ryRad / 2) * Math.Sin(rzRad / 2)),
            (float)(Math.Sin(rxRad / 2) * Math.Cos(ryRad / 2) * Math.Sin(rzRad / 2) + Math.Cos(rxRad / 2) * Math.Sin(ryRad / 2) * Math.Cos(rzRad / 2)),
            (float)(Math.Cos(rxRad / 2) * Math.Cos(ryRad / 2) * Math.Sin(rzRad / 2) - Math.Sin(rxRad / 2) * Math.Sin(ryRad / 2) * Math.Cos(rzRad / 2)),
            (float)(Math.Sin(rzRad / 2) * Math.Sin(ryRad / 2) * Math.Sin(rxRad / 2) + Math.Cos(rzRad / 2) * Math.Cos(ryRad / 2) * Math.Cos(rxRad / 2))
            };

            // qc is the Hamilton product qa·qb: the current orientation followed by the new
            // rotation.
            float[] qc = new float[4]
            {
            (qa[3] * qb[0] - qa[2] * qb[1] + qa[1] * qb[2] + qa[0] * qb[3]),
            (qa[2] * qb[0] + qa[3] * qb[1] - qa[0] * qb[2] + qa[1] * qb[3]),
            (-qa[1] * qb[0] + qa[0] * qb[1] + qa[3] * qb[2] + qa[2] * qb[3]),
            (-qa[0] * qb[0] - qa[1] * qb[1] - qa[2] * qb[2] + qa[3] * qb[3])
            };

            // Only the rotation matrix terms needed to read Z-Y-X Euler angles back out are formed
            // from qc.
            float m11 = 1 - 2 * (qc[1] * qc[1] + qc[2] * qc[2]);
            float m21 = 2 * (qc[0] * qc[1] + qc[3] * qc[2]);
            float m13 = 2 * (qc[0] * qc[2] - qc[3] * qc[1]);
            float m23 = 2 * (qc[1] * qc[2] + qc[3] * qc[0]);
            float m33 = 1 - 2 * (qc[0] * qc[0] + qc[1] * qc[1]);

            float[] afterEular = new float[3] {
                (float)(180 / Math.PI * Math.Atan2(m23, m33)) ,
                (float)(180 / Math.PI * Math.Asin(-m13)),
                (float)(180 / Math.PI * Math.Atan2(m21, m11))
            };

            // Same 180-degree shift and rz negation as GetEndPositionValue, so the angles suit
            // GetAxisValue and the caller.
            if (afterEular[0] >= 0)
                afterEular[0] -= 180;
            else if (afterEular[0] < 0)
                afterEular[0] += 180;
            afterEular[2] = -(afterEular[2]);

            var (axisValues, axisValueError) = GetAxisValue(x, y, z, afterEular[0], afterEular[1], afterEular[2], true);

            return ((x, y, z, afterEular[0], afterEular[1], afterEular[2], axisValues), axisValueError);
        }

        /// <summary>
        /// Returns null when either vector has fewer than three elements; every caller here passes
        /// three-element arrays.
        /// </summary>
        private float[] CrossProduct(float[] a, float[] b)
        {
            if (a.Length < 3 || b.Length < 3) return null;

            float result1 = (float)(a[1] * b[2] - a[2] * b[1]);
            float result2 = (float)(a[2] * b[0] - a[0] * b[2]);
            float result3 = (float)(a[0] * b[1] - a[1] * b[0]);

            return new float[] { result1, result2, result3 };
        }

        /// <summary>
        /// Returns 0 when either vector has fewer than three elements.
        /// </summary>
        private float DotProduct(float[] a, float[] b)
        {
            if (a.Length < 3 || b.Length < 3) return 0.0f;

            return (float)(a[0] * b[0] + a[1] * b[1] + a[2] * b[2]);
        }

        /// <summary>
        /// Takes radians. eX and eZ are the first and third columns of the Rz·Ry·Rx rotation
        /// matrix, and eY is the negated second column.
        /// </summary>
        private (float[], float[], float[]) GetToolVecRad(float rx, float ry, float rz)
        {
            float[] eX =
            {
                (float)(Math.Cos(ry)
                * Math.Cos(rz)),
                (float)(Math.Cos(ry)
                * Math.Sin(rz)),
                (float)-(Math.Sin(ry)),
            };

            float[] eY =
            {
                (float)(Math.Cos(rx) * Math.Sin(rz) - Math.Sin(rx) * Math.Sin(ry) * Math.Cos(rz)),
                (float)(-Math.Cos(rx) * Math.Cos(rz) - Math.Sin(rx) * Math.Sin(ry) * Math.Sin(rz)),
                (float)(-Math.Sin(rx) * Math.Cos(ry)),
            };

            float[] eZ =
            {
                (float)(Math.Cos(rx) * Math.Sin(ry) * Math.Cos(rz) + Math.Sin(rx) * Math.Sin(rz)),
                (float)(Math.Cos(rx) * Math.Sin(ry) * Math.Sin(rz) - Math.Sin(rx) * Math.Cos(rz)),
                (float)(Math.Cos(rx) * Math.Cos(ry)),
            };

            return (eX, eY, eZ);
        }
    }
}
