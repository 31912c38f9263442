/*
 * Performs the same Y/Z two-drive conversion, with rz passed through as a third axis value. rz is
 * range-checked but not used in the arithmetic. Angles at or beyond ±170 degrees return NaN and a
 * range error before any other work.
 */
using System;
using Robot.RobotInfo.Domain;
using Robot.RobotInfo.Interface;

namespace Robot.RobotInfo.Domain
{
    public class CartesianHYzRzData : BaseCartesianData
    {
        public CartesianHYzRzData(int subType, string name, Func<float[]> GetLinkLengths, Func<float[]> GetJointOffsets, Func<float[]> GetToolOffset, Func<(float x, float y, float z)> GetUesrCoordinateOfs) : base(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs)
        {
        }

        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            // The check runs before the user offset is added, but rz is not offset, so the result
            // is the same either way.
            if (!CheckAngle(rz))
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax3);
            y += UserCoordinateOfs.y;
            z += UserCoordinateOfs.z;

            float K2 = (y - ToolOffset[1]) - (z + ToolOffset[2]);
            float K1 = (y - ToolOffset[1]) + (z + ToolOffset[2]);

            // Example with zero offsets: y=5, z=1 and rz=45 give axes 6, 4 and 45.
            return (new float[] { K1, K2, rz }, RobotError.no_error);
        }

        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValue)
        {
            if (!CheckAngle(axisValue[2]))
                return (
                    (float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN),
                    RobotError.ax_out_of_range_ax3
                    );

            float k1 = axisValue[0];
            float k2 = axisValue[1];

            float x_tool = (k1 + k2) / 2;
            float z_tool = (k1 - k2) / 2;

            // x_tool holds the decoded tool-corrected Y, which the tool Y offset turns back into
            // Y.
            float y = x_tool + ToolOffset[1];
            float z = z_tool - ToolOffset[2];

            // X is fixed at zero, and the third axis value is returned as rz.
            return ((0, y - UserCoordinateOfs.y, z - UserCoordinateOfs.z, 0, 0, axisValue[2]), RobotError.no_error);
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
    }
}
