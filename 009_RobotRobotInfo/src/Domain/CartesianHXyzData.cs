/*
 * Converts between an X/Y/Z position and three axis values: two drives formed from the sum and
 * difference of the tool-corrected X and Y, plus a Z axis. The user offset is added on the way in
 * and removed on the way out for all three coordinates, and neither conversion reports an error.
 * GetPositionAfterMovingInToolCoordinate chains the forward conversion, a straight shift and the
 * inverse conversion.
 */
using Robot.RobotInfo.Domain;
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    public class CartesianHXyzData : BaseCartesianData
    {
        public CartesianHXyzData(int subType, string name, Func<float[]> GetLinkLengths, Func<float[]> GetJointOffsets, Func<float[]> GetToolOffset, Func<(float x, float y, float z)> GetUesrCoordinateOfs) : base(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs)
        {
        }

        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            x += UserCoordinateOfs.x;
            y += UserCoordinateOfs.y;
            z += UserCoordinateOfs.z;
            float toolX = ToolOffset[0];
            float toolY = ToolOffset[1];
            float toolZ = ToolOffset[2];

            float k_d = (float)(x - toolX);

            float k_h = (float)(y - toolY);

            // Tool Z is added here and subtracted in GetEndPositionValue, so Z round-trips. For
            // example, z=20 with toolZ=5 gives an axis value of 25, which maps back to 20.
            float p_ty = (z + toolZ);

            float S1 = k_d + k_h; 

            float S2 = k_d - k_h;

            return (new float[] { S1, S2, p_ty}, RobotError.no_error);
        }

        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValue)
        {
            var S1 = axisValue[0];
            var S2 = axisValue[1];

            float toolX = ToolOffset[0];
            float toolY = ToolOffset[1];
            float toolZ = ToolOffset[2];

            // This gantry has no rotary axis, so the tool offset is not turned.
            double beta = 0;
            double sin_beta = Math.Sin(beta);
            double cos_beta = Math.Cos(beta);

            var px_d = (S1 + S2) / 2;
            var h_p = (S1 - S2) / 2;

            var x = px_d + toolX * cos_beta + toolY * sin_beta;
            var y = h_p - toolX * sin_beta + toolY * cos_beta;
            var z = axisValue[2] - toolZ;

            // Rotations are always reported as zero.
            return (((float)x - UserCoordinateOfs.x, (float)y - UserCoordinateOfs.y, z - UserCoordinateOfs.z, 0, 0, 0), RobotError.no_error);
        }

        public override RobotError CheckIsPossibleInterpolationOperation(float[] axisValues)
        {
            return RobotError.no_error;
        }

        public override ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, ToolCoordinate toolCoordinate)
        {
            // The error can be discarded because GetEndPositionValue in this class never returns
            // anything but no_error.
            var (startPos, _) = GetEndPositionValue(startAxValue);

            float startX = startPos.Item1;
            float startY = startPos.Item2;
            float startZ = startPos.Item3;
            float startRX = startPos.Item4;
            float startRY = startPos.Item5;
            float startRZ = startPos.Item6;

            // startRZ is always zero for this class, so ang is 0: Tx adds the distance to x and Ty
            // adds it to y.
            double ang = startPos.Item6 / 180 * Math.PI;
            if (toolCoordinate == ToolCoordinate.Tx)
            {
                startX = startX + distance * (float)Math.Cos(ang);
                startY = startY - distance * (float)Math.Sin(ang);
            }
            else if(toolCoordinate == ToolCoordinate.Ty)
            {
                startX = startX + distance * (float)Math.Sin(ang);
                startY = startY + distance * (float)Math.Cos(ang);
            }
            else if (toolCoordinate == ToolCoordinate.Tz)
            {
                // A positive distance along Tz lowers Z. For example, z=20 and distance 5 give 15.
                startZ = (float)(startZ - distance);
            }
            
            // The shifted pose is returned together with the axis values that the inverse
            // conversion computes for it.
            var (newAxValue, error) = GetAxisValue(startX, startY, startZ, startRX, startRY, startRZ, true);

            return ((startX, startY, startZ, startRX, startRY, startRZ, newAxValue), error);
        }
    }
}
