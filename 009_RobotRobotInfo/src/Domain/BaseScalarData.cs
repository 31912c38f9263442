/*
 * Stores the subtype, the name and eight geometry delegates for the scalar subclasses, which
 * supply the kinematics through the abstract members. In this class only SetHandSystem and
 * ReverseHandSystem change the hand system, which starts at Left, and both of them notify
 * HandSystemChanged subscribers.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    /// <summary>
    /// Base for horizontal articulated (scalar) robots; geometry is read through the delegates on
    /// every access, and the elbow side is kept as the hand system.
    /// </summary>
    public abstract class BaseScalarData : IRobot, IHandsystemSupportedRobot
    {
        private Func<float> GetBaseHeight;
        private Func<float[]> GetLinkLengths;
        private Func<float[]> GetArmDirOffset;
        private Func<float[]> GetJointOffsets;
        private Func<float[]> GetExtendOffsets;
        private Func<float[]> GetToolOffset;
        private Func<float> GetBaseOffset;
        private Func<(float x, float y, float z)> GetUesrCoordinateOfs;

        /// <summary>
        /// Protected, so a subclass may assign it directly; doing so raises no HandSystemChanged.
        /// </summary>
        protected HandSystem handSystem = HandSystem.Left;

        /// <summary>
        /// GetMainType returns this same value for every scalar subclass.
        /// </summary>
        public const int MainType = 2;

        public BaseScalarData(int subType, string name, Func<float> GetBaseHeight, Func<float[]> GetLinkLengths, Func<float[]> GetArmDirOffset, Func<float[]> GetJointOffsets, Func<float[]> GetExtendOffsets, Func<float[]> GetToolOffset, Func<float> GetBaseOffset, Func<(float x, float y, float z)> GetUesrCoordinateOfs)
        {
            Name = name;
            SubType = subType;
            this.GetBaseHeight = GetBaseHeight;
            this.GetLinkLengths = GetLinkLengths;
            this.GetArmDirOffset = GetArmDirOffset;
            this.GetJointOffsets = GetJointOffsets;
            this.GetExtendOffsets = GetExtendOffsets;
            this.GetToolOffset = GetToolOffset;
            this.GetBaseOffset = GetBaseOffset;
            this.GetUesrCoordinateOfs = GetUesrCoordinateOfs;
        }

        public Type Type => GetType();

        public string Name { get; }

        /// <summary>
        /// Each read calls the delegate again, so callers get whatever it returns at that moment.
        /// </summary>
        public float BaseOffset => GetBaseOffset();

        public float BaseHeight => GetBaseHeight();

        public float[] LinkLengths => GetLinkLengths();

        public float[] ArmDirOffset => GetArmDirOffset();

        public float[] JointOffsets => GetJointOffsets();

        public float[] ExtendOffsets => GetExtendOffsets();

        public float[] ToolOffset => GetToolOffset();

        public int SubType { get; }

        public int GetMainType() { return MainType; }

        protected (float x, float y, float z) UserCoordinateOfs => GetUesrCoordinateOfs();

        public abstract (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation);

        public abstract ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValues);

        public abstract RobotError CheckIsPossibleInterpolationOperation(float[] axisValues);

        public abstract ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, ToolCoordinate toolCoordinate);

        public event Action<HandSystem> HandSystemChanged;

        public abstract HandSystem GetHandSystem(float[] axisVal);

        public void SetHandSystem(HandSystem handSystem)
        {
            // Asking for the side already held does nothing and raises no event.
            if (this.handSystem == handSystem)
            {
                return;
            }

            this.handSystem = handSystem;

            HandSystemChanged?.Invoke(handSystem);
        }

        public void ReverseHandSystem()
        {
            // Unlike SetHandSystem, this always flips Left and Right and always raises
            // HandSystemChanged.
            handSystem = handSystem == HandSystem.Left ? HandSystem.Right : HandSystem.Left;

            HandSystemChanged?.Invoke(handSystem);
        }
    }
}
