/*
 * Combines the rotated-tool planar conversion with a Z axis, giving four axis values: two X/Y
 * drives, Z and rz. The tool's X/Y offset is rotated by rz in both directions, tool Z is added on
 * the way in and subtracted on the way out, and the user offset applies to X, Y and Z. Angles
 * outside the open range -170 to 170 degrees yield NaN output and a range error.
 * GetPositionAfterMovingInToolCoordinate converts the start axes to a pose, shifts it along the
 * tool X, Y or Z direction, and converts back.
 */
using System;
using Robot.RobotInfo.Domain;
using Robot.RobotInfo.Interface;

namespace Robot.RobotInfo.Domain
{
    public class CartesianHXyzRzData : BaseCartesianData
    {
        public CartesianHXyzRzData(int subType, string name, Func<float[]> GetLinkLengths, Func<float[]> GetJointOffsets, Func<float[]> GetToolOffset, Func<(float x, float y, float z)> GetUesrCoordinateOfs) : base(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs)
        {
        }

        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            x += UserCoordinateOfs.x;
            y += UserCoordinateOfs.y;
            z += UserCoordinateOfs.z;
            // The angle check happens before any tool math, so an invalid rz never produces
            // partial axis values.
            if (!CheckAngle(rz))
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax3);

            float toolX = ToolOffset[0];
            float toolY = ToolOffset[1];
            float toolZ = ToolOffset[2];

            double beta = rz * Math.PI / 180;
            double sin_beta = Math.Sin(beta);
            double cos_beta = Math.Cos(beta);

            // Example: x=0, y=0, z=0, tool offset (10,0,5) and rz=90 give k_d≈0, k_h=10 and
            // p_ty=5, so the axes are S1=10, S2=-10, 5 and 90.
            float k_d = (float)(x - (toolX * cos_beta + toolY * sin_beta));

            float k_h = (float)(y + (toolX * sin_beta - toolY * cos_beta));

            float p_ty = (z + toolZ);

            float S1 = k_d + k_h;

            float S2 = k_d - k_h;

            return (new float[] { S1, S2, p_ty, rz }, RobotError.no_error);
        }

        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValue)
        {
            // The fourth axis value is the rz angle. It is checked before use and then copied to
            // the rotation slot of the returned pose.
            if (!CheckAngle(axisValue[3]))
                return (
                    (float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN),
                    RobotError.ax_out_of_range_ax4
                    );

            var S1 = axisValue[0];
            var S2 = axisValue[1];

            float toolX = ToolOffset[0];
            float toolY = ToolOffset[1];
            float toolZ = ToolOffset[2];

            double beta = axisValue[3] * Math.PI / 180;
            double sin_beta = Math.Sin(beta);
            double cos_beta = Math.Cos(beta);

            var px_d = (S1 + S2) / 2;
            var h_p = (S1 - S2) / 2;

            var x = px_d + toolX * cos_beta + toolY * sin_beta;
            var y = h_p - toolX * sin_beta + toolY * cos_beta;
            // Z is not affected by the rotation; only the tool Z offset and, below, the user Z
            // offset are removed.
            var z = axisValue[2] - toolZ;

            return (((float)x - UserCoordinateOfs.x, (float)y - UserCoordinateOfs.y, z - UserCoordinateOfs.z, 0, 0, axisValue[3]), RobotError.no_error);
        }

        bool CheckAngle(double angleDeg)
        {
            if (angleDeg <= -170 || angleDeg >= 170)
                return false;

           return true;
        }

        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            return RobotError.no_error;
        }

        public override ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, ToolCoordinate toolCoordinate)
        {
            // If the start angle is out of range, startPos is NaN and the range error is
            // returned with it.
            var (startPos, startError) = GetEndPositionValue(startAxValue);
            if (startError != RobotError.no_error)
                return ((startPos.Item1, startPos.Item2, startPos.Item3, startPos.Item4, startPos.Item5, startPos.Item6, new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }), startError);

            float startX = startPos.Item1;
            float startY = startPos.Item2;
            float startZ = startPos.Item3;
            float startRX = startPos.Item4;
            float startRY = startPos.Item5;
            float startRZ = startPos.Item6;

            // ang uses the pose's rz. For rz=90 and distance 5, a Tx move leaves x unchanged and
            // lowers y by 5, while a Ty move adds 5 to x.
            double ang = startPos.Item6 / 180 * Math.PI;
            if (toolCoordinate == ToolCoordinate.Tx)
            {
                startX = startX + distance * (float)Math.Cos(ang);
                startY = startY - distance * (float)Math.Sin(ang);
            }
            else if (toolCoordinate == ToolCoordinate.Ty)
            {
                startX = startX + distance * (float)Math.Sin(ang);
                startY = startY + distance * (float)Math.Cos(ang);
            }
            else if (toolCoordinate == ToolCoordinate.Tz)
            {
                // Tz ignores the angle and lowers Z by the distance.
                startZ = (float)(startZ - distance);
            }

            // rz is carried over unchanged and has already passed CheckAngle above, so this call's
            // angle check also passes.
            var (newAxValue, error) = GetAxisValue(startX, startY, startZ, startRX, startRY, startRZ, true);

            return ((startX, startY, startZ, startRX, startRY, startRZ, newAxValue), error);
        }
    }
}
