namespace Robot.RobotInfo.Domain
{
    /// <summary>
    /// 手系種類
    /// </summary>
    public enum HandSystem : int
    {
        /// <summary>
        /// Right starts at 1, so Left is 2. The default value 0 is not a named member.
        /// </summary>
        Right=1,
        Left
    }
}
