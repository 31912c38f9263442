/*
 * Single-method contract for receiving a RegisterdRobotDB instance through SetDB.
 */
using Robot.RobotInfo.Domain;

namespace Robot.RobotInfo.Interface
{
    /// <summary>
    /// ロボットのDBを操作する責務を持たせるためのインターフェース
    /// </summary>
    public interface IRobotDBOperator
    {
        void SetDB(RegisterdRobotDB db);
    }
}
