/*
 * Turns a position into three slide values and back. Each slide adds the user coordinate offset,
 * and it subtracts the tool offset on X and Y but adds it on Z. GetEndPositionValue undoes those
 * steps. Example: x 100, user offset x 5 and tool offset x 20 give ax1 85; 85 + 20 - 5 gives back
 * 100.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    /// <summary>
    /// Cartesian robot with X, Y and Z slides and no rotation: CartesianXyzRzData without Rz, so
    /// the tool offset is not turned.
    /// </summary>
    public class CartesianXyzData : BaseCartesianData
    {
        public CartesianXyzData(int subType, string name, Func<float[]> GetLinkLengths, Func<float[]> GetJointOffsets, Func<float[]> GetToolOffset, Func<(float x, float y, float z)> GetUesrCoordinateOfs)
            : base(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs)
        { }

        /// <summary>
        /// The rx, ry, rz and isInterpolationOperation arguments are not used, and no error is
        /// returned.
        /// </summary>
        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            float ax1 = x + UserCoordinateOfs.x - ToolOffset[0];
            float ax2 = y + UserCoordinateOfs.y - ToolOffset[1];
            float ax3 = z + UserCoordinateOfs.z + ToolOffset[2];

            return (new float[] { ax1, ax2, ax3 }, RobotError.no_error);
        }

        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValue)
        {
            float x = axisValue[0] + ToolOffset[0];
            float y = axisValue[1] + ToolOffset[1];
            float z = axisValue[2] - ToolOffset[2];

            // All three rotations are reported as zero.
            return ((x - UserCoordinateOfs.x, y - UserCoordinateOfs.y, z - UserCoordinateOfs.z, 0, 0, 0), RobotError.no_error);
        }

        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            // No set of axis values is refused for interpolation.
            return RobotError.no_error;
        }
    }
}
