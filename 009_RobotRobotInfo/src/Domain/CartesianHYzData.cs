/*
 * Converts between a Y/Z position and two drive values formed from the sum and difference of the
 * tool-corrected Y and Z. X and rotations are always reported as zero, and neither conversion
 * fails.
 */
using System;
using Robot.RobotInfo.Interface;

namespace Robot.RobotInfo.Domain
{
    public class CartesianHYzData : BaseCartesianData
    {
        public CartesianHYzData(int subType, string name, Func<float[]> GetLinkLengths, Func<float[]> GetJointOffsets, Func<float[]> GetToolOffset, Func<(float x, float y, float z)> GetUesrCoordinateOfs) : base(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs)
        {
        }

        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            y += UserCoordinateOfs.y;
            z += UserCoordinateOfs.z;

            // Tool Y is subtracted and tool Z added here, and both are reversed in
            // GetEndPositionValue. Example with zero offsets: y=5, z=1 gives K1=6 and K2=4, which
            // decode back to 5 and 1.
            float K2 = (y - ToolOffset[1]) - (z + ToolOffset[2]); 
            float K1 = (y - ToolOffset[1]) + (z + ToolOffset[2]);

            return (new float[] { K1, K2 }, RobotError.no_error);
        }

        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValue)
        {
            float k1 = axisValue[0];
            float k2 = axisValue[1];

            // Halving the sum and the difference recovers the tool-corrected Y and Z.
            float y_tool = (k1 + k2) / 2;
            float z_tool = (k1 - k2) / 2;

            float y = y_tool + ToolOffset[1];
            float z = z_tool - ToolOffset[2];

            return ((0, y - UserCoordinateOfs.y, z - UserCoordinateOfs.z, 0, 0, 0), RobotError.no_error);
        }

        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            return RobotError.no_error;
        }
    }

    }
