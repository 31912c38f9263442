/*
 * Describes a parallel-link robot whose geometry is read live through delegates, and leaves the
 * kinematics to subclasses. The constructor stores one supplier per parameter, and each property
 * calls its supplier on every read, so nothing is cached. Subclasses supply the inverse solution
 * (GetAxisValue), the forward solution (GetEndPositionValue) and the interpolation check. The
 * default tool-coordinate move calls the forward solution and then the inverse solution.
 */
using Robot.RobotInfo.Interface;

namespace Robot.RobotInfo.Domain
{
    public abstract class BaseParallelData : IRobot
    {
        /// <summary>
        /// Each supplier is called again on every read of its property, so a change in its source
        /// shows up on the next read.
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
        /// Main type code for this family, returned unchanged by GetMainType.
        /// </summary>
        public const int MainType = 4;

        /// <summary>
        /// The suppliers are stored without checks, so a null one throws NullReferenceException
        /// only when its property is read.
        /// </summary>
        public BaseParallelData(int subType, string name, System.Func<float> GetBaseHeight, System.Func<float[]> GetLinkLengths, System.Func<float[]> GetArmDirOffset, System.Func<float[]> GetJointOffsets, System.Func<float[]> GetExtendOffsets, System.Func<float[]> GetToolOffset, System.Func<float> GetBaseOffset, System.Func<(float, float, float)> GetUesrCoordinateOfs)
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

        public System.Type Type => this.GetType();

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
        /// Protected so only subclasses apply it: the shown kinematics add it to a target before
        /// the inverse solution and subtract it after the forward solution.
        /// </summary>
        protected (float, float, float) UserCoordinateOfs => GetUesrCoordinateOfs();

        public abstract (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation);

        public abstract ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValue);

        public abstract RobotError CheckIsPossibleInterpolationOperation(float[] axisValu);

        /// <summary>
        /// Gets the Cartesian pose for startAxValue, shifts it, and solves back to axis values. The
        /// result holds the shifted pose plus the new axes, and the error comes only from the
        /// inverse solution.
        /// </summary>
        public virtual ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, ToolCoordinate toolCoordinate)
        {
            var endPosition = GetEndPositionValue(startAxValue);
            float x = endPosition.Item1.Item1;
            float y = endPosition.Item1.Item2;
            float z = endPosition.Item1.Item3;
            float rx = endPosition.Item1.Item4;
            float ry = endPosition.Item1.Item5;
            float rz = endPosition.Item1.Item6;
            // The shift follows the base axes and is not rotated by the pose: Tx and Ty add
            // distance, Tz subtracts it, so distance 10 moves z -300 to -310.
            if (toolCoordinate == ToolCoordinate.Tx)
            {
                x = x + distance;
            }
            if (toolCoordinate == ToolCoordinate.Ty)
            {
                y = y + distance;
            }
            if (toolCoordinate == ToolCoordinate.Tz)
            {
                z = z - distance;
            }
            // Solved with isInterpolationOperation set to true, and the returned pose keeps the
            // forward solution's rx, ry and rz unchanged.
            var axisValues = GetAxisValue(x, y, z, rx, ry, rz, true);
            return ((x, y, z, rx, ry, rz, axisValues.Item1), axisValues.Item2);
        }

    }
}
