using System;

namespace Robot.RobotInfo.Domain
{
    /// <summary>
    /// OVArm680K5: the four-axis parallel-link arm of 003's OVRx80K5N model (J2 tilts the first
    /// link from vertical, J3 holds the second link below horizontal, the wrist stays level and
    /// turns with J4), which OVR40x8K5VData solves.
    /// </summary>
    public class OvArm680K5Data : OVR40x8K5VData
    {
        public OvArm680K5Data(int subType, string name, Func<float> GetBaseHeight, Func<float[]> GetLinkLengths, Func<float[]> GetArmDirOffset, Func<float[]> GetJointOffsets, Func<float[]> GetExtendOffsets, Func<float[]> GetToolOffset, Func<float> GetBaseOffset, Func<(float, float, float)> GetUesrCoordinateOfs) : base(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs)
        {
        }
    }
}
