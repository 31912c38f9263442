/*
 * Contract for robots with a switchable hand: read it from angles, set it, reverse it, and
 * announce changes through HandSystemChanged.
 */
using System;

using Robot.RobotInfo.Domain;

namespace Robot.RobotInfo.Interface
{
    /// <summary>
    /// 手系切り替えが可能なロボットのインターフェース
    /// </summary>
    public interface IHandsystemSupportedRobot
    {
        HandSystem GetHandSystem(float[] axisVal);
        void SetHandSystem(HandSystem handSystem);
        /// <summary>
        /// 現在の設定とは反転した手系をセットする
        /// </summary>
        void ReverseHandSystem();

        event Action<HandSystem> HandSystemChanged;
    }
}
