/*
 * Abstract base for gantry-style robots, with one linear axis per Cartesian direction plus Rz,
 * implementing IRobot. It stores the name, subtype and delegates for link lengths, joint offsets,
 * tool offset and user coordinate offset. Each property access invokes its delegate again, so
 * changed settings show up without rebuilding the object. BaseHeight stays 0, and ArmDirOffset and
 * ExtendOffsets stay zero-filled. The default tool move runs the subclass forward solve, shifts
 * one world axis, then runs the subclass inverse solve.
 */
using Robot.RobotInfo.Interface;
using System;

namespace Robot.RobotInfo.Domain
{
    public abstract class BaseCartesianData : IRobot
    {
        private Func<float[]> GetLinkLengths;
        private Func<float[]> GetJointOffsets;
        private Func<float[]> GetToolOffset;
        private Func<(float x, float y, float z)> GetUesrCoordinateOfs;
        /// <summary>
        /// Every subclass reports main type 1 through GetMainType.
        /// </summary>
        public const int MainType = 1;
        public abstract (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, float ry, float rz, bool isInterpolationOperation);

        public abstract ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValue);

        public abstract RobotError CheckIsPossibleInterpolationOperation(float[] axisValu);

        public BaseCartesianData(
            int subType,
            string name,
            Func<float[]> GetLinkLengths,
            Func<float[]> GetJointOffsets,
            Func<float[]> GetToolOffset,
            Func<(float x, float y, float z)> GetUesrCoordinateOfs)
        {
            Name = name;
            // The delegates are stored here but not invoked, so a null delegate only throws on
            // first property access.
            BaseHeight = 0;
            this.GetLinkLengths = GetLinkLengths;
            this.GetJointOffsets = GetJointOffsets;
            this.GetToolOffset = GetToolOffset;
            SubType = subType;
            ArmDirOffset = new float[3];
            ExtendOffsets = new float[1];
            this.GetUesrCoordinateOfs = GetUesrCoordinateOfs;
        }



        public Type Type
        {
            // Returns the runtime subclass type, not BaseCartesianData.
            get { return GetType(); }
        }

        public string Name { get; }
        public float BaseOffset { get; }
        public float BaseHeight { get; }

        /// <summary>
        /// Each read calls the delegate, so indexing LinkLengths twice invokes it twice.
        /// </summary>
        public float[] LinkLengths { get { return GetLinkLengths(); } }
        public float[] ArmDirOffset { get; }
        public float[] JointOffsets { get { return GetJointOffsets(); } }
        public float[] ExtendOffsets { get; }
        public float[] ToolOffset { get { return GetToolOffset(); } }

        public int SubType { get; }

        /// <summary>
        /// 获取机器人主类型
        /// </summary>
        public int GetMainType()
        {
            return MainType;
        }


        protected (float x, float y, float z) UserCoordinateOfs { get { return GetUesrCoordinateOfs(); } }

        /// <summary>
        /// 根据当前机械臂角度获取在工具坐标移动一段距离后点位的各种状态
        /// </summary>
        /// <param name="startAxValue">当前角度</param>
        /// <param name="distance">移动的距离</param>
        /// <param name="toolCoordinate">工具坐标{0：工具坐标X，1：工具坐标Y，2: 工具坐标Z}</param>
        public virtual ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, ToolCoordinate toolCoordinate)
        {
            var startEndPosition = GetEndPositionValue(startAxValue);
            // A forward failure yields a NaN pose, six NaN axes and the same error code.
            if (startEndPosition.Item2 != RobotError.no_error) { return ((float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN }), startEndPosition.Item2); }
            float x = startEndPosition.Item1.Item1;
            float y = startEndPosition.Item1.Item2;
            float z = startEndPosition.Item1.Item3;
            float rx = startEndPosition.Item1.Item4;
            float ry = startEndPosition.Item1.Item5;
            float rz = startEndPosition.Item1.Item6;

            // Tx and Ty add distance directly, and Tz subtracts it, so a positive Tz move goes
            // down. Any other value leaves the pose unchanged.
            if (toolCoordinate == ToolCoordinate.Tx)//tx方向
            {
                x = x + distance;
            }
            else if (toolCoordinate == ToolCoordinate.Ty)//ty方向
            {
                y = y + distance;
            }
            else if (toolCoordinate == ToolCoordinate.Tz)//tz方向
            {
                z = z - distance;
            }

            // The inverse solve runs with the interpolation flag set. The target pose is returned
            // even if that solve reports an error.
            var axisValueAfterMove = GetAxisValue(x, y, z, rx, ry, rz, true);
            return ((x, y, z, rx, ry, rz, axisValueAfterMove.Item1), axisValueAfterMove.Item2);
        }
    }
}
