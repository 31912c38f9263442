/*
 * Converts between a tool position (x, y, z, rx, ry, rz) and axis values for several robot
 * layouts: three two-axis Cartesian gantries (yz, xz, xy), a yz gantry with a rotary axis, a
 * four-axis arm with two links and an Rz rotation, and a polar robot with one rotary and one
 * linear axis. Each class overrides GetAxisValue (position to axes) and GetEndPositionValue (axes
 * to position). Both read ToolOffset and UserCoordinateOfs; the arm and polar classes also read
 * JointOffsets, ArmDirOffset, LinkLengths and BaseHeight from their base classes. Failures come
 * back as NaN-filled results with a RobotError code instead of exceptions. The arm and polar
 * classes also move the tool along its own axes: they convert axes to a position, shift it, and
 * convert back with interpolation checks on.
 */
using System;

using Robot.RobotInfo.Interface;
using static System.Math;

namespace Robot.RobotInfo.Domain
{
    #region 직교 좌표계
    /// <summary>
    /// A yz gantry plus a rotary axis; the axis array is [y axis, z axis, rz] and x, rx, ry are not
    /// driven.
    /// </summary>
    public class CartesianYzRzData
        : BaseCartesianData
    {
        /// <summary>
        /// 직교좌표 로봇 동기화 데이터 생성기 - yzRz
        /// </summary>
        /// <param name="subType"></param>
        /// <param name="name"></param>
        public CartesianYzRzData(int subType, string name,
            Func<float[]> GetLinkLengths,
                Func<float[]> GetJointOffsets,
                Func<float[]> GetToolOffset,
                Func<(float x, float y, float z)> GetUesrCoordinateOfs)
            : base(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs)
        {

        }

        /// <summary>
        /// The tool y offset is subtracted and the tool z offset added, and GetEndPositionValue
        /// reverses exactly these signs. Example: y=100, ToolOffset[1]=10, UserCoordinateOfs.y=5
        /// gives ax2=90 and a returned y axis of 95.
        /// </summary>
        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            float yOffset = ToolOffset[1];
            float zOffset = ToolOffset[2];

            float ax2 = y - yOffset;
            float ax3 = z + zOffset;

            // A rejected rz returns six NaNs while success returns three values, so callers should
            // check the error before reading the array.
            if (!CheckAngle(rz))
                return (new float[] { Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN }, RobotError.ax_out_of_range_ax3);

            return
                (new float[] { ax2 + UserCoordinateOfs.y, ax3 + UserCoordinateOfs.z, rz },
                RobotError.no_error);
        }

        /// <summary>
        /// Inverse of GetAxisValue; continuing the example, axis 95 plus tool offset 10 minus user
        /// offset 5 gives back y=100.
        /// </summary>
        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValue)
        {
            // Only the rotary axis is range-checked; linear axes pass unchecked.
            if (!CheckAngle(axisValue[2]))
                return
                    ((Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN),
                    RobotError.ax_out_of_range_ax3);

            float yOffset = ToolOffset[1];
            float zOffset = ToolOffset[2];

            float y = axisValue[0] + yOffset;
            float z = axisValue[1] - zOffset;

            // x, rx and ry are fixed at 0 because this layout has no axis for them.
            return
                ((0, y - UserCoordinateOfs.y, z - UserCoordinateOfs.z, 0, 0, axisValue[2]),
                RobotError.no_error);
        }

        /// <summary>
        /// No posture of this gantry is treated as singular, so interpolation is always allowed.
        /// </summary>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            return RobotError.no_error;
        }

        /// <summary>
        /// The interval is open, so exactly -170 or 170 degrees fails.
        /// </summary>
        bool CheckAngle(double angleDeg)
        {
            return !(angleDeg <= -170 || angleDeg >= 170);
        }
    }

    /// <summary>
    /// The same yz conversion as CartesianYzRzData without the rotary axis, so nothing can be out
    /// of range and the array has two values.
    /// </summary>
    public class CartesianYzData
       : BaseCartesianData
    {
        /// <summary>
        /// Canvas상 로봇 동기화 데이터 생성기 - yz
        /// </summary>
        /// <param name="subType"></param>
        /// <param name="name"></param>
        public CartesianYzData(int subType, string name,
            Func<float[]> GetLinkLengths,
                Func<float[]> GetJointOffsets,
                Func<float[]> GetToolOffset,
                Func<(float x, float y, float z)> GetUesrCoordinateOfs)
            : base(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs)
        {

        }

        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            float yOffset = ToolOffset[1];
            float zOffset = ToolOffset[2];

            // Unlike the Rz variant, the user offset is added in the same expression; the result
            // is the same sum.
            float ax1 = y + UserCoordinateOfs.y - yOffset;
            float ax2 = z + UserCoordinateOfs.z + zOffset;

            return
                (new float[] { ax1, ax2 },
                RobotError.no_error);
        }

        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValue)
        {
            float yOffset = ToolOffset[1];
            float zOffset = ToolOffset[2];

            // Reverses GetAxisValue term by term, so a round trip returns the input y and z.
            float y = axisValue[0] + yOffset;
            float z = axisValue[1] - zOffset;
            return
                ((0, y - UserCoordinateOfs.y, z - UserCoordinateOfs.z, 0, 0, 0),
                RobotError.no_error);
        }

        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            return RobotError.no_error;
        }
    }
    #endregion 직교 좌표계

    #region 2 parrel base xz +Rz 방식 로봇
    /// <summary>
    /// An xz gantry; the axis array is [x axis, z axis], and y, rx, ry, rz are ignored on input and
    /// returned as 0.
    /// </summary>
    public class CartesianXzData
        : BaseCartesianData
    {
        /// <summary>
        /// 직교좌표 로봇 동기화 데이터 생성기 - xz
        /// </summary>
        /// <param name="subType"></param>
        /// <param name="name"></param>
        public CartesianXzData(int subType, string name,
            Func<float[]> GetLinkLengths,
                Func<float[]> GetJointOffsets,
                Func<float[]> GetToolOffset,
                Func<(float x, float y, float z)> GetUesrCoordinateOfs)
            : base(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs)
        {

        }

        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            float xOffset = ToolOffset[0];
            float zOffset = ToolOffset[2];

            // Example: x=200, user x=0, ToolOffset[0]=15 gives axis 185, and GetEndPositionValue
            // adds 15 back.
            float ax1 = x + UserCoordinateOfs.x - xOffset;
            float ax3 = z + UserCoordinateOfs.z + zOffset;

            return
                (new float[] { ax1, ax3 },
                RobotError.no_error);
        }

        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValue)
        {
            //Endposition
            float xOffset = ToolOffset[0];
            float zOffset = ToolOffset[2];

            // axisValue[1] is the z axis here, even though GetAxisValue names it ax3.
            float x = axisValue[0] + xOffset;
            float z = axisValue[1] - zOffset;

            return
                ((x - UserCoordinateOfs.x, 0, z - UserCoordinateOfs.z, 0, 0, 0),
                RobotError.no_error);
        }

        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            return RobotError.no_error;
        }
    }

    /// <summary>
    /// An xy gantry in which both tool offsets are subtracted going to axes and added going back;
    /// there is no z term.
    /// </summary>
    public class CartesianXyData
        : BaseCartesianData
    {
        /// <summary>
        /// Canvas상 로봇 동기화 데이터 생성기 - xy
        /// </summary>
        /// <param name="subType"></param>
        /// <param name="name"></param>
        public CartesianXyData(int subType, string name,
            Func<float[]> GetLinkLengths,
                Func<float[]> GetJointOffsets,
                Func<float[]> GetToolOffset,
                Func<(float x, float y, float z)> GetUesrCoordinateOfs)
            : base(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs)
        {

        }

        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            float xOffset = ToolOffset[0];
            float yOffset = ToolOffset[1];

            float ax1 = x + UserCoordinateOfs.x - xOffset;
            float ax2 = y + UserCoordinateOfs.y - yOffset;

            return
                (new float[] { ax1, ax2 },
                RobotError.no_error);
        }

        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValue)
        {
            float xOffset = ToolOffset[0];
            float yOffset = ToolOffset[1];

            // Both offsets are added here because GetAxisValue subtracted both.
            float x = axisValue[0] + xOffset;
            float y = axisValue[1] + yOffset;

            return
                ((x - UserCoordinateOfs.x, y - UserCoordinateOfs.y, 0, 0, 0, 0),
                RobotError.no_error);
        }

        /// <summary>
        /// No singular posture exists for a pure xy gantry.
        /// </summary>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            return RobotError.no_error;
        }

    }

    /// <summary>
    /// A four-axis arm with axes [A base rotation, B first-link angle, C second-link angle, D tool
    /// rotation], all in degrees, returned as [A, B, C, D, 0, 0]; the tool's Rz equals A + D.
    /// </summary>
    public class ArmOf2PararrelBaseRotationRzData
        : BaseArmData
    {
        /// <summary>
        /// Canvas상 로봇 동기화 데이터 생성기 - 2 parrel base xz +Rz 방식 로봇
        /// </summary>
        /// <param name="subType"></param>
        /// <param name="name"></param>
        public ArmOf2PararrelBaseRotationRzData(int subType, string name,
            Func<float> GetBaseHeight,
            Func<float[]> GetLinkLengths,
                Func<float[]> GetArmDirOffset,
                Func<float[]> GetJointOffsets,
                Func<float[]> GetExtendOffsets,
                Func<float[]> GetToolOffset,
                Func<float> GetBaseOffset,
                Func<(float x, float y, float z)> GetUesrCoordinateOfs)
            : base(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs)
        {

        }

        /// <summary>
        /// Inverse kinematics, in this order: strip the rotated tool offset to find the wrist,
        /// solve the base angle A with the sideways joint offset, reduce to the reach and height in
        /// the arm plane, solve B and C by the law of cosines, then D from rz.
        /// </summary>
        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            // 원점이 중앙으로 이동 함에 따라 사용자 좌표계에 x,y,z 값을 더해줌..
            x+= UserCoordinateOfs.x ;
            y+= UserCoordinateOfs.y;
            z += UserCoordinateOfs.z;

            // At x=y=0 the direction from the base is undefined, so the point is refused before
            // any Atan2.
            if (x == 0 && y == 0)
                return (new float[] { Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN }, RobotError.out_range);

            // 특이점 구역 판단 로직
            double totalJointOffset = JointOffsets[0] + JointOffsets[1] + JointOffsets[2];

            // The radius is |sum of joint offsets| + 50. Example: offsets summing to -30 give 80,
            // so interpolated targets closer than 80 horizontally are refused.
            double singularityRange = 0;
            if (totalJointOffset < 0)
                singularityRange = -1 * totalJointOffset + 50;
            else
                singularityRange = totalJointOffset + 50;

            // Both operands are plain booleans, so & behaves like && here; the check runs only
            // during interpolation.
            if ((x * x + y * y) < singularityRange * singularityRange & isInterpolationOperation == true)
                return (new float[] { Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN }, RobotError.singularity_region);

            float joint3ToToolTCP_Offset_Z = ToolOffset[2];

            double totalBaseToArm_PlaneOffset = ArmDirOffset[0] + ArmDirOffset[1] + ArmDirOffset[2];

            // The tool's x/y offsets are rotated by rz into the base frame. convertPos is the
            // joint-3 position, and it matches the tool terms that GetEndPositionValue adds with
            // angle ax1+ax4.
            double j3Rad = rz / 180f * PI;
            double joint3ToToolTCP_Offset_X = ToolOffset[0] * Cos(j3Rad) + (ToolOffset[1]) * Sin(j3Rad);
            double joint3ToToolTCP_Offset_Y = ToolOffset[0] * Sin(j3Rad) - (ToolOffset[1]) * Cos(j3Rad);
            double convertPosX = x - joint3ToToolTCP_Offset_X;
            double convertPosY = y + joint3ToToolTCP_Offset_Y;
            var Atan_cosMultArmDirToTotalSinDirOffset = Atan2(convertPosY, convertPosX);
            // Moves Atan2 results below -90° up by 360°, so the direction lies in (-90°, 270°].
            if (Atan_cosMultArmDirToTotalSinDirOffset < -PI / 2)
                Atan_cosMultArmDirToTotalSinDirOffset += 2 * PI;

            // The sideways joint offset turns the arm plane away from the straight line to the
            // target by Atan2(offset, distance along the plane). If the horizontal radius is below
            // |offset|, Sqrt gives NaN, which the NaN check below catches.
            var A = PI / 2 - Atan_cosMultArmDirToTotalSinDirOffset - Atan2(totalJointOffset, Sqrt(convertPosX * convertPosX + convertPosY * convertPosY - Pow(totalJointOffset, 2)));
            // Removing the joint-offset and arm-plane-offset contributions leaves the links'
            // horizontal reach projected on x and y. xPart·sinA + yPart·cosA recovers that reach.
            double xPart = convertPosX - totalJointOffset * Cos(A) - totalBaseToArm_PlaneOffset * Sin(A);
            double yPart = convertPosY + totalJointOffset * Sin(A) - totalBaseToArm_PlaneOffset * Cos(A);

            double xPart2 = Pow(xPart, 2);
            double yPart2 = Pow(yPart, 2);
            // This is the squared height of the wrist above the shoulder; it mirrors the z formula
            // in GetEndPositionValue, which uses BaseHeight - LinkLengths[2] - ToolOffset[2].
            double zPart = Pow((z + LinkLengths[2] - BaseHeight + ToolOffset[2]), 2);
            double link0Part2 = Pow(LinkLengths[0], 2);
            double link1Part2 = Pow(LinkLengths[1], 2);

            // B is 90° minus the elevation of the shoulder-to-wrist line, minus the angle between
            // link 0 and that line from the law of cosines. An unreachable distance pushes the
            // Acos argument outside [-1, 1] and yields NaN.
            var B = PI / 2 - Atan2((z + LinkLengths[2] - BaseHeight + joint3ToToolTCP_Offset_Z), xPart * Sin(A) + yPart * Cos(A)) - Acos((link0Part2 - link1Part2 + (xPart2 + yPart2 + zPart)) / (2 * LinkLengths[0] * Sqrt(xPart2 + yPart2 + zPart)));
            // The Acos term is the angle between the two links. C is then measured so that the
            // forward formula, with cos C for reach and -sin C for height, reproduces the wrist.
            double C = PI / 2 + B - Acos((link0Part2 + link1Part2 - xPart2 - yPart2 - zPart) / (2 * LinkLengths[0] * LinkLengths[1]));
            // The tool angle is A + D, so D is whatever rz remains after the base turns by A.
            double D = j3Rad - A;

            // NaN from Sqrt or Acos means the target is outside the workspace.
            if (Double.IsNaN(A) || Double.IsNaN(B) || Double.IsNaN(C) || Double.IsNaN(D))
                return (new float[] { Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN }, RobotError.out_range);

            // IEEERemainder folds A and D into [-180, 180] (350° becomes -10°); B and C are left
            // unwrapped.
            double deg_A = Math.IEEERemainder(A * 180.0 / PI, 360);
            double deg_B = B * 180.0 / PI;
            double deg_C = C * 180.0 / PI;
            double deg_D = Math.IEEERemainder(D * 180.0 / PI, 360);

            // Axes are checked in order, and only the first failing axis is reported.
            if (CheckAngle(deg_A) == false)
                return (new float[] { Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN }, RobotError.ax_out_of_range_ax1);
            if (CheckAngle(deg_B) == false)
                return (new float[] { Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN }, RobotError.ax_out_of_range_ax2);
            if (CheckAngle(deg_C) == false)
                return (new float[] { Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN }, RobotError.ax_out_of_range_ax3);
            if (CheckAngle(deg_D) == false)
                return (new float[] { Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN }, RobotError.ax_out_of_range_ax4);

            // During interpolation, a B - C difference from 75 to 105 degrees inclusive is refused
            // as singular.
            if (isInterpolationOperation == true)
                if (deg_B - deg_C >= 75 && deg_B - deg_C <= 105)
                    return (new float[] { Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN }, RobotError.singularity_region);


            return (new float[] { (float)deg_A, (float)(deg_B ) , (float)(deg_C ), (float)(deg_D ), 0, 0 }, RobotError.no_error);
        }

        /// <summary>
        /// A NaN angle passes because both comparisons are false; GetAxisValue screens NaN before
        /// calling this.
        /// </summary>
        bool CheckAngle(double angleDeg)
        {
            return !(angleDeg <= -170 || angleDeg >= 170);
        }

        /// <summary>
        /// Forward kinematics: the reach and height in the arm plane are rotated by the base angle,
        /// then the side offset and the tool offsets rotated by ax1+ax4 are added.
        /// </summary>
        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValues)
        {
            if (CheckAngle(axisValues[0]) == false)
                return ((Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN), RobotError.ax_out_of_range_ax1);
            if (CheckAngle(axisValues[1]) == false)
                return ((Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN), RobotError.ax_out_of_range_ax2);
            if (CheckAngle(axisValues[2]) == false)
                return ((Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN), RobotError.ax_out_of_range_ax3);
            if (CheckAngle(axisValues[3]) == false)
                return ((Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN), RobotError.ax_out_of_range_ax4);

            double radAx1 = axisValues[0] * PI / 180;
            double radAx2 = axisValues[1] * PI / 180;
            double radAx3 = axisValues[2] * PI / 180;
            double radAx4 = axisValues[3] * PI / 180;

            // The tool's heading in the base frame is the sum of the base and tool rotations, so
            // ax1=30 and ax4=-10 give rz=20.
            double radAx1Ax4 = radAx1 + radAx4;

            double totalJointOffset = JointOffsets[0] + JointOffsets[1] + JointOffsets[2];
            double totalBaseToArm_PlaneOffset = ArmDirOffset[0] + ArmDirOffset[1] + ArmDirOffset[2];

            double toolRzDeg = radAx1Ax4 * 180 / PI;

            // Horizontal distance from the base axis to joint 3 inside the arm plane, including
            // the plane offset.
            double joint1ToLowerArm2Offset_Y = LinkLengths[0] * Sin(radAx2) + LinkLengths[1] * Cos(radAx3) + totalBaseToArm_PlaneOffset;
            double joint1ToLowerArm2Offset_Z = LinkLengths[0] * Cos(radAx2) - LinkLengths[1] * Sin(radAx3) + BaseHeight - LinkLengths[2] - ToolOffset[2];

            // The arm-plane reach runs along (sin ax1, cos ax1) and the joint offset is
            // perpendicular to it; the tool terms match the rotation used in GetAxisValue.
            double result_x = joint1ToLowerArm2Offset_Y * Sin(radAx1) + totalJointOffset * Cos(radAx1) + ToolOffset[0] * Cos(radAx1Ax4) + ToolOffset[1] * Sin(radAx1Ax4);
            double result_y = joint1ToLowerArm2Offset_Y * Cos(radAx1) - totalJointOffset * Sin(radAx1) - ToolOffset[0] * Sin(radAx1Ax4) + ToolOffset[1] * Cos(radAx1Ax4);

            // rx and ry are always 0; rz is not wrapped and can range up to ±340 because each axis
            // stays within ±170.
            return
                (((float)result_x - UserCoordinateOfs.x, (float)result_y - UserCoordinateOfs.y, (float)joint1ToLowerArm2Offset_Z - UserCoordinateOfs.z, 0, 0, (float)toolRzDeg),
                RobotError.no_error);
        }

        /// <summary>
        /// Uses the B - C difference: above 90 gives init_pos, 75 to 90 gives singularity_region,
        /// and anything lower is allowed. Example: B=40 and C=-40 give 80, which is singular.
        /// </summary>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            float temp = (axisValues[1] - axisValues[2]);
            if (temp > 90)
                return RobotError.init_pos;
            if (temp >= 75)
                return RobotError.singularity_region;
            else
                return RobotError.no_error;
        }

        /// <summary>
        /// Moves the tool by a distance along its own x, y or z. The method converts the start axes
        /// to a position, shifts it along directions set by the current rz, and solves axes again
        /// with interpolation checks on.
        /// </summary>
        public override ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, ToolCoordinate toolCoordinate)
        {
            var endPos = GetEndPositionValue(startAxValue);
            //x, y, z, rx, ry, rz
            var (tempX, tempY, tempZ, tempRx, tempRy, tempRz) = (endPos.Item1.Item1, endPos.Item1.Item2, endPos.Item1.Item3, endPos.Item1.Item4, endPos.Item1.Item5, endPos.Item1.Item6);
            // rz from the forward result is the tool heading ax1+ax4 in degrees.
            double RzToRad = endPos.Item1.Item6 / 180f * PI;
            if (toolCoordinate == ToolCoordinate.Tx)
            {                
                // Tx runs along (cos rz, -sin rz) and Ty along (sin rz, cos rz), which are
                // perpendicular; a positive Tz move lowers z.
                tempX += distance * (float)Cos(RzToRad);
                tempY -= distance * (float)Sin(RzToRad);
            }
            else if (toolCoordinate == ToolCoordinate.Ty)
            {
                {
                    tempX += distance * (float)Sin(RzToRad);
                    tempY += distance * (float)Cos(RzToRad);
                }
            }
            else if (toolCoordinate == ToolCoordinate.Tz)
                tempZ -= distance;
            // Passing true enables the singularity checks in GetAxisValue, and its error is
            // returned along with the shifted position.
            var axisResult = GetAxisValue(tempX, tempY, tempZ, tempRx, tempRy, tempRz, true);
            return ((tempX, tempY, tempZ, tempRx, tempRy, tempRz, axisResult.Item1), axisResult.Item2);
        }
    }
    #endregion 2 parrel base xz +Rz 방식 로봇

    #region polar robot
    /// <summary>
    /// A polar robot with a rotary axis ax1 in degrees and a linear extension ax2 in length units;
    /// z and all rotations are not driven.
    /// </summary>
    public class Polar2DimensionalData : BasePolarData
    {
        /// <summary>
        /// Canvas상 로봇 동기화 데이터 생성기 - polar
        /// </summary>
        /// <param name="subType"></param>
        /// <param name="name"></param>
        public Polar2DimensionalData(int subType, string name,
            Func<float> GetBaseHeight,
            Func<float[]> GetLinkLengths,
                Func<float[]> GetArmDirOffset,
                Func<float[]> GetJointOffsets,
                Func<float[]> GetExtendOffsets,
                Func<float[]> GetToolOffset,
                Func<float> GetBaseOffset,
                Func<(float x, float y, float z)> GetUesrCoordinateOfs)
            : base(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs)
        {

        }

        /// <summary>
        /// Tool offsets are folded into the arm offsets, so the tool has no rotation of its own and
        /// rz is ignored.
        /// </summary>
        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            x += UserCoordinateOfs.x;
            y += UserCoordinateOfs.y;
            z += UserCoordinateOfs.z;

            // 특이점 구역 판단 로직
            double singularityRange = 50;

            // A fixed radius of 50 around the base axis is refused during interpolation only.
            if ((x * x + y * y) < singularityRange * singularityRange & isInterpolationOperation == true)
                return (new float[] { Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN }, RobotError.singularity_region);

            // The tool y offset lengthens the arm-plane offset and the tool x offset adds to the
            // sideways offset; GetEndPositionValue folds them in the same way.
            float totalBaseToArm_PlaneOffset = ArmDirOffset[0] + ArmDirOffset[1] + ArmDirOffset[2] + ToolOffset[1];
            float totalJointOffset = JointOffsets[0] + JointOffsets[1] + JointOffsets[2] + ToolOffset[0];

            // The extension is the reach along the arm once the side offset is removed. If the
            // radius is smaller than |totalJointOffset|, Sqrt returns NaN, which CheckAngle
            // refuses.
            var radAx3 = -totalBaseToArm_PlaneOffset + Sqrt(x * x + y * y - totalJointOffset * totalJointOffset);
            // The angle of the target is subtracted from the angle of the arm tip in arm
            // coordinates, so that the base rotation lands the tip on the target.
            var radAx1 = -Atan2(y, x) + Atan2(totalBaseToArm_PlaneOffset + radAx3, totalJointOffset);
            // An angle past +180° is shifted by -360° to keep ax1 in one continuous range.
            // Otherwise Atan2's jump at ±180° would flip the sign.
            if (radAx1 > PI)
                radAx1 -= 2 * PI;

            double ax1 = radAx1 * 180.0 / PI;
            // ax2 is a length and is not range-checked; only ax1 goes through CheckAngle.
            float ax2 = (float)radAx3;

            if (CheckAngle(ax1) == false)
                return (new float[] { Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN }, RobotError.ax_out_of_range_ax1);
            return (new float[] { (float)ax1, 
                ax2, 0, 0, 0, 0 }, RobotError.no_error);
        }

        /// <summary>
        /// Unlike the arm's version, this also refuses NaN, which covers the NaN from the Sqrt in
        /// GetAxisValue.
        /// </summary>
        bool CheckAngle(double angleDeg)
        {
            return !(double.IsNaN(angleDeg) || angleDeg <= -170 || angleDeg >= 170);
        }

        /// <summary>
        /// Forward conversion: the side offset and the extended reach are rotated by ax1; z is
        /// returned as only the negated user z.
        /// </summary>
        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValues)
        {
            if (CheckAngle(axisValues[0]) == false)
                return ((Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN), RobotError.ax_out_of_range_ax1);

            double radAx1 = axisValues[0] * PI / 180;
            float ax2 = axisValues[1];

            float totalBaseToArm_PlaneOffset = ArmDirOffset[0] + ArmDirOffset[1] + ArmDirOffset[2] + ToolOffset[1];
            float totalJointOffset = JointOffsets[0] + JointOffsets[1] + JointOffsets[2] + ToolOffset[0];

            // These are the rotation formulas inverse to GetAxisValue. Example: ax1=0 gives x =
            // totalJointOffset and y = offset plus ax2.
            var Ax_x2 = (float)(totalJointOffset * Cos(radAx1) + (totalBaseToArm_PlaneOffset + ax2) * Sin(radAx1));
            var Ax_y2 = (float)(-totalJointOffset * Sin(radAx1) + (totalBaseToArm_PlaneOffset + ax2) * Cos(radAx1));

            float result_x = Ax_x2;
            float result_y = Ax_y2;

            // z, rx, ry and rz are always 0 before the user offset is applied, since no axis moves
            // them.
            var result_z = 0;
            var result_rx = 0;
            var result_ry = 0;
            var result_rz = 0f;
            return
                ((result_x - UserCoordinateOfs.x, result_y - UserCoordinateOfs.y, result_z - UserCoordinateOfs.z, result_rx, result_ry, result_rz),
                RobotError.no_error);

        }

        /// <summary>
        /// No axis posture is refused for interpolation; singularity is handled by the radius check
        /// in GetAxisValue.
        /// </summary>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            return RobotError.no_error;
        }

        /// <summary>
        /// Same tool-frame move as the arm, but a failed forward conversion returns NaNs with that
        /// error before any shift.
        /// </summary>
        public override ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, ToolCoordinate toolCoordinate)
        {
            var endPos = GetEndPositionValue(startAxValue);
            if (endPos.Item2 != RobotError.no_error)
                return ((Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN, new float[] { Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN }), endPos.Item2);
            //x, y, z, rx, ry, rz
            var (tempX, tempY, tempZ, tempRx, tempRy, tempRz) = (endPos.Item1.Item1, endPos.Item1.Item2, endPos.Item1.Item3, endPos.Item1.Item4, endPos.Item1.Item5, endPos.Item1.Item6);
            // The heading comes from ax1 of the start axes, because the rz from
            // GetEndPositionValue is always 0 here.
            double ax1ToRad = startAxValue[0] / 180f * PI;
            if (toolCoordinate == ToolCoordinate.Tx)
            {
                tempX += distance * (float)Cos(ax1ToRad);
                tempY -= distance * (float)Sin(ax1ToRad);
            }
            else if (toolCoordinate == ToolCoordinate.Ty)
            {
                {
                    tempX += distance * (float)Sin(ax1ToRad);
                    tempY += distance * (float)Cos(ax1ToRad);
                }
            }
            else if (toolCoordinate == ToolCoordinate.Tz)
                tempZ -= distance;
            // Tz changes only z, which GetAxisValue ignores apart from the user offset, so the
            // axis result is unchanged by a Tz move.
            var axisResult = GetAxisValue(tempX, tempY, tempZ, tempRx, tempRy, tempRz, true);
            return ((tempX, tempY, tempZ, tempRx, tempRy, tempRz, axisResult.Item1), axisResult.Item2);
        }
    }
    #endregion polar robot
}
