/*
 * Converts between an X/Z position and two drive values that are the sum and difference of the
 * tool-corrected X and Z. Y and all rotations are reported as zero, and neither conversion fails.
 */
using System;
using Robot.RobotInfo.Interface;

namespace Robot.RobotInfo.Domain
{
    public class CartesianHXzData : BaseCartesianData
    {
        public CartesianHXzData(int subType, string name, Func<float[]> GetLinkLengths, Func<float[]> GetJointOffsets, Func<float[]> GetToolOffset, Func<(float x, float y, float z)> GetUesrCoordinateOfs) : base(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs)
        {
        }

        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            x += UserCoordinateOfs.x;
            z += UserCoordinateOfs.z;
            // Tool X is subtracted and tool Z added here, the reverse of GetEndPositionValue.
            // Example with zero offsets: x=6, z=2 gives K1=8 and K2=4, which map back to (8+4)/2=6
            // and (8-4)/2=2.
            float K2 = (x - ToolOffset[0]) - (z + ToolOffset[2]);
            float K1 = (x - ToolOffset[0]) + (z + ToolOffset[2]);

            return (new float[] { K1, K2 }, RobotError.no_error);
        }

        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValue)
        {
            float k1 = axisValue[0];
            float k2 = axisValue[1];

            float x_tool = (k1 + k2) / 2;
            float z_tool = (k1 - k2) / 2;

            float x = x_tool + ToolOffset[0];
            float z = z_tool - ToolOffset[2];

            return ((x-UserCoordinateOfs.x, 0, z-UserCoordinateOfs.z, 0, 0, 0), RobotError.no_error);
        }

        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            return RobotError.no_error;
        }
    }
}
