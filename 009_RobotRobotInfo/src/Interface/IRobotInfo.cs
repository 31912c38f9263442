/*
 * Read-only description of one robot: identifiers, localisation keys, hand support, uniqueness,
 * axis count with initial positions and axis types. It also carries nine flags marking which of X,
 * Y, Z, Rx, Ry, Rz, Tx, Ty and Tz are active. Every member is a getter, so this contract exposes
 * the data without any way to change it.
 */
using Robot.RobotInfo.Domain;
using System.Collections.Generic;

namespace Robot.RobotInfo.Interface
{
    /// <summary>
    /// 各ロボット情報インターフェース（実装部は当XMLファイルから）
    /// </summary>
    public interface IRobotInfo
    {
        string Key { get; }

        int MainType { get; }

        int SubType { get; }

        /// <summary>
        /// ロボット名のマルチ言語対応用キー
        /// </summary>        
        string UnityKey { get; }

        string MainTypeNameKey { get; }

        string SubTypeNameKey { get; }

        /// <summary>
        /// 手系対応ロボットかどうか
        /// </summary>        
        bool HandSystemSupported { get; }

        /// <summary>
        /// 각 메인 기구에서 유일한 로봇인지 여부 플래그
        /// </summary>        
        bool IsUnique { get; }

        /// <summary>
        /// 総軸数
        /// </summary>        
        int TotalAxisNum { get; }

        IEnumerable<float> AxisInitialPositionList { get; }

        IEnumerable<int> AxisTypes { get; }

        bool IsActiveX { get; }
        bool IsActiveY { get; }
        bool IsActiveZ { get; }
        bool IsActiveRx { get; }
        bool IsActiveRy { get; }
        bool IsActiveRz { get; }
        bool IsActiveTx { get; }
        bool IsActiveTy { get; }
        bool IsActiveTz { get; }

    }
}
