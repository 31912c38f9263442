/*
 * Converts between a planar X/Y position and two drive axis values, each drive being the sum or
 * difference of the tool-corrected X and Y. GetAxisValue and GetEndPositionValue are exact
 * inverses: the user offset is added and then removed, and the tool offset is subtracted and then
 * added back.
 */
using Robot.RobotInfo.Domain;
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    public class CartesianHXyData : BaseCartesianData
    {
        public CartesianHXyData(int subType, string name, Func<float[]> GetLinkLengths, Func<float[]> GetJointOffsets, Func<float[]> GetToolOffset, Func<(float x, float y, float z)> GetUesrCoordinateOfs) : base(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs)
        {
        }

        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            x += UserCoordinateOfs.x;
            y += UserCoordinateOfs.y;

            float k_d = x - ToolOffset[0];
            float k_h = y - ToolOffset[1];
            // Example with zero offsets: x=10, y=4 gives S1=14 and S2=6. GetEndPositionValue turns
            // these back into (14+6)/2=10 and (14-6)/2=4.
            float S1 = k_d + k_h;
            float S2 = k_d - k_h;

            return (new float[] { S1, S2 }, RobotError.no_error);
        }

        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValue)
        {
            var S1 = axisValue[0];
            var S2 = axisValue[1];

            float px_d = (S1 + S2) / 2;
            float h_p = (S1 - S2) / 2;

            float x = px_d + ToolOffset[0];
            float y = h_p + ToolOffset[1];

            return ((x - UserCoordinateOfs.x, y - UserCoordinateOfs.y, 0, 0, 0, 0), RobotError.no_error);
        }

        /// <summary>
        /// No axis combination is rejected here.
        /// </summary>
        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            return RobotError.no_error;
        }
    }
}
