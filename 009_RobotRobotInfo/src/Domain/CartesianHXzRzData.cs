/*
 * Performs the same X/Z two-drive conversion, with rz carried as a third axis value. rz is only
 * range-checked and passed through; it is never applied to the tool offset. Values at or beyond
 * ±170 degrees give NaN output and a range error in either direction.
 */
using System;
using Robot.RobotInfo.Domain;
using Robot.RobotInfo.Interface;


namespace Robot.RobotInfo.Domain
{
    public class CartesianHXzRzData : BaseCartesianData
    {
        public CartesianHXzRzData(int subType, string name, Func<float[]> GetLinkLengths, Func<float[]> GetJointOffsets, Func<float[]> GetToolOffset, Func<(float x, float y, float z)> GetUesrCoordinateOfs) : base(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs)
        {
        }

        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            x += UserCoordinateOfs.x;
            z += UserCoordinateOfs.z;
            if (!CheckAngle(rz))
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax3);

            // In the output, K1 (the sum) comes first and K2 (the difference) second. For example,
            // x=6, z=2 and rz=30 with zero offsets give axes 8, 4 and 30.
            float K2 = (x - ToolOffset[0]) - (z + ToolOffset[2]);
            float K1 = (x - ToolOffset[0]) + (z + ToolOffset[2]);

            return (new float[] { K1, K2, rz }, RobotError.no_error);
        }

        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValue)
        {
            // The angle is checked before decoding, so an invalid angle returns no partial
            // position.
            if (!CheckAngle(axisValue[2]))
                return (
                    (float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN), 
                    RobotError.ax_out_of_range_ax3
                    );

            float k1 = axisValue[0];
            float k2 = axisValue[1];

            float x_tool = (k1 + k2) / 2;
            float z_tool = (k1 - k2) / 2;

            float x = x_tool + ToolOffset[0];
            float z = z_tool - ToolOffset[2];

            // Y is always 0, and the third axis value is returned unchanged as the rotation about
            // Z.
            return ((x - UserCoordinateOfs.x, 0, z - UserCoordinateOfs.z, 0, 0, axisValue[2]), RobotError.no_error);
        }

        bool CheckAngle(double angleDeg)
        {
            // Both -170 and 170 fail the check.
            if (angleDeg <= -170 || angleDeg >= 170)
                return false;

            return true;
        }

        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            return RobotError.no_error;
        }
    }
} 
