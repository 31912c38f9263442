/*
 * Immutable description of one robot configuration: the constructor copies its arguments into
 * get-only properties, and nothing here changes them later. It holds lookup keys, main and sub
 * type numbers, per-axis types, initial axis positions and one enabled flag per motion direction.
 */
using Robot.RobotInfo.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Robot.RobotInfo.Domain
{
    public class RobotInfo : Interface.IRobotInfo
    {
        public RobotInfo(
            string key,
            int mainType,
            int subType,
            IEnumerable<int> axisTypes,
            string mainTypeNameKey,
            string subTypeNameKey,
            bool handSystemSupported,
            string unityKey,
            bool isActiveX,
            bool isActiveY,
            bool isActiveZ,
            bool isActiveRx,
            bool isActiveRy,
            bool isActiveRz,
            bool isActiveTx,
            bool isActiveTy,
            bool isActiveTz,
            IEnumerable<float> axisInitialPosList,
            bool isUnique)
        {
            // Values are stored without validation; null keys or sequences are accepted here and
            // fail only when used, for example AxisTypes inside TotalAxisNum.
            this.Key = key;
            this.MainType = mainType;
            this.SubType = subType;
            this.AxisTypes = axisTypes;
            this.UnityKey = unityKey;
            this.MainTypeNameKey = mainTypeNameKey;
            this.SubTypeNameKey = subTypeNameKey;
            this.HandSystemSupported = handSystemSupported;
            this.IsUnique = isUnique;

            this.IsActiveX = isActiveX;
            this.IsActiveY = isActiveY;
            this.IsActiveZ = isActiveZ;
            this.IsActiveRx = isActiveRx;
            this.IsActiveRy = isActiveRy;
            this.IsActiveRz = isActiveRz;
            this.IsActiveTx = isActiveTx;
            this.IsActiveTy = isActiveTy;
            this.IsActiveTz = isActiveTz;
            // Both sequences are kept as the passed objects, so a lazy sequence is evaluated again
            // each time it is enumerated, including every read of TotalAxisNum.
            this.AxisInitialPositionList = axisInitialPosList;
        }

        public IEnumerable<float> AxisInitialPositionList { get; }

        /// <summary>
        /// 构型类型唯一键
        /// </summary>
        public string Key { get; }

        /// <summary>
        /// 3D模型预置键
        /// </summary>
        public string UnityKey { get; }

        /// <summary>
        /// 主类型名在多语言字典中的KEY
        /// </summary>
        public string MainTypeNameKey { get; }

        /// <summary>
        /// 子类型名在多语言字典中的KEY
        /// </summary>
        public string SubTypeNameKey { get; }

        /// <summary>
        /// 主类型号，按主类型号进行特定构型下的动作
        /// </summary>
        public int MainType { get; }

        /// <summary>
        /// 子类型号
        /// </summary>
        public int SubType { get; }

        /// <summary>
        /// 总轴数
        /// </summary>
        public int TotalAxisNum => AxisTypes.Count();

        /// <summary>
        /// 各轴轴类型
        /// </summary>
        public IEnumerable<int> AxisTypes { get; }

        /// <summary>
        /// 是否使用左右手系,需要先调用计算关节值函数
        /// </summary>
        public bool HandSystemSupported { get; }

        /// <summary>
        /// 是否构型唯一
        /// </summary>
        public bool IsUnique { get; }

        /// <summary>
        /// The nine flags are passed through unchanged; nothing in this class combines or checks
        /// them.
        /// </summary>
        public bool IsActiveX { get; }
        public bool IsActiveY { get; }
        public bool IsActiveZ { get; }
        public bool IsActiveRx { get; }
        public bool IsActiveRy { get; }
        public bool IsActiveRz { get; }
        public bool IsActiveTx { get; }
        public bool IsActiveTy { get; }
        public bool IsActiveTz { get; }

    }
}
