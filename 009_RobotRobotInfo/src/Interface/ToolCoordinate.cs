namespace Robot.RobotInfo.Interface
{
    /// <summary>
    /// 工具坐标系下的平移方向枚举
    /// Tx：工具X方向
    /// Ty：工具Y方向
    /// Tz：工具平面法线方向（垂直于XY平面）
    /// </summary>
    public enum ToolCoordinate
    {
        /// <summary>
        /// No explicit values, so Tx=0, Ty=1, Tz=2 follow declaration order.
        /// </summary>
        Tx,
        Ty,
        Tz
    }
}
