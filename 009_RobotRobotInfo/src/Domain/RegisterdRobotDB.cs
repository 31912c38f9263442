using System.Collections.Generic;
using System.Linq;

using Robot.RobotInfo.Interface;

namespace Robot.RobotInfo.Domain
{
    /// <summary>
    /// The table of registered robots, looked up by name.
    /// </summary>
    public class RegisterdRobotDB
    {
        private readonly List<IRobot> list = new List<IRobot>();

        public IEnumerable<IRobot> DataList => list;

        public void Add(IRobot data)
        {
            list.Add(data);
        }

        public IRobot GetData(string name)
        {
            return list.FirstOrDefault(x => x.Name == name);
        }
    }
}
