/*
 * Abstract base for arm kinematics: it keeps the robot geometry as delegates and exposes each one
 * as a property. Subclasses supply the inverse solve, forward solve, interpolation check and
 * tool-axis move declared here. Every property read calls its delegate again, so values can change
 * between calls, and a method that reads LinkLengths several times makes several calls. MainType
 * is a fixed 3 shared by all subclasses.
 */
using Robot.RobotInfo.Interface;
using System;
namespace Robot.RobotInfo.Domain
{
    public abstract class BaseArmData : IRobot
    {
        /// <summary>
        /// 获得各个关节的值
        /// </summary>
        /// <param name="axisValu"></param>
        /// <returns></returns>
        public abstract (float[], RobotError) GetAxisValue(float x, float y, float z, float rx, 
            float ry, float rz, bool isInterpolationOperation);

        /// <summary>
        /// 根据关节值获得末端坐标
        /// </summary>
        /// <param name="axisValue"></param>
        /// <returns></returns>
        public abstract ((float, float, float, float, float, float), RobotError) GetEndPositionValue(float[] axisValue);

        /// <summary>
        /// 检查插补操作是否位置异常
        /// </summary>
        /// <param name="axisValues"></param>
        /// <returns></returns>
        public abstract RobotError CheckIsPossibleInterpolationOperation(float[] axisValu);

        /// <summary>
        /// 在工具坐标系中移动后的位置
        /// </summary>
        /// <param name="startAxValue"></param>
        /// <param name="distance"></param>
        /// <param name="toolCoordinate"></param>
        /// <returns></returns>
        public abstract ((float, float, float, float, float, float, float[]), RobotError) GetPositionAfterMovingInToolCoordinate(
                float[] startAxValue, float distance, ToolCoordinate toolCoordinate);

        /// <summary>
        /// Delegates are stored as given; a null one fails with NullReferenceException only when
        /// its property is read.
        /// </summary>
        public BaseArmData(int subType, string name, Func<float> GetBaseHeight, Func<float[]> GetLinkLengths,
            Func<float[]> GetArmDirOffset,
            Func<float[]> GetJointOffsets, Func<float[]> GetExtendOffsets,
            Func<float[]> GetToolOffset,
            Func<float> GetBaseOffset,
            Func<(float x, float y, float z)> GetUesrCoordinateOfs)
        {
            this.Name = name;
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

        /// <summary>
        /// 机器人对象类型
        /// </summary>
        public Type Type => this.GetType();

        /// <summary>
        /// 机器人对象唯一Key
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// 主类型，主体类似也是Key，用于区分不同的机器人
        /// </summary>
        public const int MainType = 3;

        /// <summary>
        /// BaseOffset, like the properties below, has no cache: each read invokes the stored
        /// delegate.
        /// </summary>
        public float BaseOffset => this.GetBaseOffset.Invoke();
        Func<float> GetBaseOffset;

        /// <summary>
        /// 本体高度，杆件零位第一节点高度
        /// </summary>
        public float BaseHeight => GetBaseHeight.Invoke();
        Func<float> GetBaseHeight;

        /// <summary>
        /// 伸缩杆
        /// </summary>
        public float[] LinkLengths => GetLinkLengths.Invoke();
        Func<float[]> GetLinkLengths;

        /// <summary>
        /// 伸缩杆偏移
        /// </summary>
        public float[] ArmDirOffset => GetArmDirOffset.Invoke();
        Func<float[]> GetArmDirOffset;

        /// <summary>
        /// 伸缩底座偏移
        /// </summary>
        public float[] JointOffsets => GetJointOffsets.Invoke();
        Func<float[]> GetJointOffsets;

        /// <summary>
        /// 末端位置偏移，夹爪夹具偏移
        /// </summary>
        public float[] ExtendOffsets => GetExtendOffsets.Invoke();
        Func<float[]> GetExtendOffsets;

        /// <summary>
        /// 末端位置偏移，夹爪夹具偏移
        /// </summary>
        public float[] ToolOffset => GetToolOffset.Invoke();
        Func<float[]> GetToolOffset;

        /// <summary>
        /// 子类型，按子类型可以确定轴数量
        /// </summary>
        public int SubType { get; }

        /// <summary>
        /// 获取机器人主类型
        /// </summary>
        /// <returns></returns>
        public int GetMainType()
        {
            // Returns the constant, which is the same for every subclass regardless of SubType.
            return MainType;
        }

        /// <summary>
        /// Protected, so only subclasses read it; ArmOfBaseLinearData and ScalarOfBaseUpDownRzData
        /// add it to incoming coordinates and subtract it from computed ones.
        /// </summary>
        protected (float x, float y, float z) UserCoordinateOfs => GetUesrCoordinateOfs.Invoke();
        Func<(float x, float y, float z)> GetUesrCoordinateOfs;
    }
}
