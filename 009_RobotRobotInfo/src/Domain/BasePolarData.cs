/*
 * Holds the geometry of a polar robot through delegate suppliers, in the same way as
 * BaseParallelData. Here the tool-coordinate move is abstract, so every concrete subclass must
 * provide it. Each property calls its supplier on every read, so values are never cached.
 * GetMainType reports this family's own code.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    public abstract class BasePolarData : IRobot
    {
        /// <summary>
        /// Suppliers are called on each property access, and a null one throws only when its
        /// property is read.
        /// </summary>
        private System.Func<float> GetBaseHeight;
        private System.Func<float[]> GetLinkLengths;
        private System.Func<float[]> GetArmDirOffset;
        private System.Func<float[]> GetJointOffsets;
        private System.Func<float[]> GetExtendOffsets;
        private System.Func<float[]> GetToolOffset;
        private System.Func<float> GetBaseOffset;
        private System.Func<(float, float, float)> GetUesrCoordinateOfs;
        /// <summary>
        /// Main type code returned by GetMainType, where BaseParallelData uses 4.
        /// </summary>
        public const int MainType = 5;
        public BasePolarData(int subType, string name, System.Func<float> GetBaseHeight, System.Func<float[]> GetLinkLengths, System.Func<float[]> GetArmDirOffset, System.Func<float[]> GetJointOffsets, System.Func<float[]> GetExtendOffsets, System.Func<float[]> GetToolOffset, System.Func<float> GetBaseOffset, System.Func<(float, float, float)> GetUesrCoordinateOfs)
        {
            Name = name;
            this.GetBaseOffset = GetBaseOffset;
            this.GetBaseHeight = GetBaseHeight;
            this.GetLinkLengths = GetLinkLengths;
            this.GetArmDirOffset = GetArmDirOffset;
            this.GetJointOffsets = GetJointOffsets;
            this.GetJointOffsets = GetJointOffsets;
            this.GetToolOffset = GetToolOffset;
            this.GetUesrCoordinateOfs = GetUesrCoordinateOfs;
            this.GetExtendOffsets = GetExtendOffsets;
            this.SubType = subType;
        }

        public Type Type => this.GetType();

        public string Name { get; }

        public float BaseOffset => GetBaseOffset();

        public float BaseHeight => GetBaseHeight();

        public float[] LinkLengths => GetLinkLengths();

        public float[] ArmDirOffset => GetArmDirOffset();

        public float[] JointOffsets => GetJointOffsets();

        public float[] ExtendOffsets => GetExtendOffsets();

        public float[] ToolOffset => GetToolOffset();

        public int SubType { get; }

        public int GetMainType() { return MainType; }

        /// <summary>
        /// Unlike the parallel base, the tuple elements are named x, y and z, so subclasses can
        /// read UserCoordinateOfs.x instead of Item1. The supplier still runs on every access.
        /// </summary>
        protected (float x, float y, float z) UserCoordinateOfs => GetUesrCoordinateOfs();

        public abstract (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation);

        public abstract ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValue);

        public abstract RobotError CheckIsPossibleInterpolationOperation(float[] axisValu);
        /// <summary>
        /// Abstract here, so there is no default that shifts the forward pose along the base axes
        /// as BaseParallelData does.
        /// </summary>
        public abstract ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, ToolCoordinate toolCoordinate);
    }
}
