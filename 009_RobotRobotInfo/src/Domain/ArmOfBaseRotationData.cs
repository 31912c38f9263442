/*
 * Runs the five-joint base-rotation solver but keeps J5 at zero, both in the joint values it
 * returns and in the joint values it feeds to forward kinematics.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    /// <summary>
    /// Base-rotation arm with four joints: ArmOfBaseRotationRzData without the Rz joint (J5), so
    /// the tool yaw follows J1 and the rz asked for is not used.
    /// </summary>
    public class ArmOfBaseRotationData : ArmOfBaseRotationRzData
    {
        public ArmOfBaseRotationData(int subType, string name,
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

        public override (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation)
        {
            var (axisValues, error) = base.GetAxisValue(x, y, z, rx, ry, rz, isInterpolationOperation);
            if (error == RobotError.no_error)
            {
                // Only a successful solve is changed; on any error the base result is returned
                // untouched. Index 4 is J5.
                axisValues[4] = 0;
            }
            return (axisValues, error);
        }

        public override ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValues)
        {
            // Only axisValues[0] to [3] are read, so the array needs at least four entries.
            // Example: {10, 20, 30, 40, 99} is solved as {10, 20, 30, 40, 0}.
            return base.GetEndPositionValue(new float[] { axisValues[0], axisValues[1], axisValues[2], axisValues[3], 0 });
        }
    }
}
