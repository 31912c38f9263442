/*
 * Adds a rotary Z axis to the two-drive planar conversion: the tool offset is rotated by rz before
 * it is removed from or added to the X/Y target, and rz passes through as the third axis value.
 * Both conversions reject angles outside the open range -170 to 170 degrees, returning NaN output
 * and a range error. GetPositionAfterMovingInToolCoordinate runs the forward conversion, shifts
 * the point along the tool's X or Y direction, and then runs the inverse conversion to get new
 * axis values.
 */
using System;
using Robot.RobotInfo.Domain;
using Robot.RobotInfo.Interface;

namespace Robot.RobotInfo.Domain
{
    public class CartesianHXyRzData : BaseCartesianData
    {
        public CartesianHXyRzData(int subType, string name, Func<float[]> GetLinkLengths, Func<float[]> GetJointOffsets, Func<float[]> GetToolOffset, Func<(float x, float y, float z)> GetUesrCoordinateOfs) : base(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs)
        {
        }

        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            x += UserCoordinateOfs.x;
            y += UserCoordinateOfs.y;
            // Exactly -170 or 170 fails the check, because CheckAngle uses <= and >=.
            if (!CheckAngle(rz))
                return (new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }, RobotError.ax_out_of_range_ax3);

            float toolX = ToolOffset[0];
            float toolY = ToolOffset[1];

            double beta = rz * Math.PI / 180;
            double sin_beta = Math.Sin(beta);
            double cos_beta = Math.Cos(beta);

            // Example: x=0, y=0, tool offset (10,0) and rz=90 give k_d≈0 and k_h=10, so S1=10 and
            // S2=-10. GetEndPositionValue maps these back to x=0, y=0.
            float k_d = (float)(x - (toolX * cos_beta + toolY * sin_beta));

            float k_h = (float)(y + (toolX * sin_beta - toolY * cos_beta));

            float S1 = k_d + k_h;

            float S2 = k_d - k_h;

            return (new float[] { S1, S2, rz }, RobotError.no_error);
        }

        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValue)
        {
            if (!CheckAngle(axisValue[2]))
                return (
                    (float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN),
                    RobotError.ax_out_of_range_ax3
                    );

            var S1 = axisValue[0];
            var S2 = axisValue[1];

            float toolX = ToolOffset[0];
            float toolY = ToolOffset[1];

            double beta = axisValue[2] * Math.PI / 180;
            double sin_beta = Math.Sin(beta);
            double cos_beta = Math.Cos(beta);

            var px_d = (S1 + S2) / 2;
            var h_p = (S1 - S2) / 2;

            // The rotated tool offset is added back here with the same signs used to remove it in
            // GetAxisValue, so the two methods round-trip.
            var x = px_d + toolX * cos_beta + toolY * sin_beta;
            var y = h_p - toolX * sin_beta + toolY * cos_beta;

            return (((float)x - UserCoordinateOfs.x, (float)y - UserCoordinateOfs.y, 0, 0, 0, axisValue[2]), RobotError.no_error);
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
            var (startPos, startError) = GetEndPositionValue(startAxValue);
            // A rejected start angle returns the NaN pose and six NaN axis values without
            // attempting the move.
            if (startError != RobotError.no_error)
                return ((startPos.Item1, startPos.Item2, startPos.Item3, startPos.Item4, startPos.Item5, startPos.Item6, new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }), startError);

            float startX = startPos.Item1;
            float startY = startPos.Item2;
            float startZ = startPos.Item3;
            float startRX = startPos.Item4;
            float startRY = startPos.Item5;
            float startRZ = startPos.Item6;

            double ang = startPos.Item6 / 180 * Math.PI;
            // Tx moves by (cos, -sin) of the start angle and Ty by (sin, cos). For rz=0 and
            // distance 5, Tx adds 5 to x and Ty adds 5 to y. Any other ToolCoordinate leaves the
            // pose unchanged.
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

            // The returned pose is the shifted target even if this inverse conversion reports a
            // range error.
            var (newAxValue, error) = GetAxisValue(startX, startY, startZ, startRX, startRY, startRZ, true);

            return ((startX, startY, startZ, startRX, startRY, startRZ, newAxValue), error);
        }
    }
}
