/*
 * Single-method contract for receiving a RobotInfoDB instance through SetDB.
 */
using Robot.RobotInfo.Domain;

namespace Robot.RobotInfo.Interface
{
    /// <summary>
    /// ロボットインフォメーションDBを操作する責務を持たせるためのインターフェース
    /// </summary>
    public interface IRobotInfoDBOperator
    {
        void SetDB(RobotInfoDB db);
    }
}
