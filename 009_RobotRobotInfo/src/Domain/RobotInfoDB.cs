/*
 * Keeps robot types in the order they are added and finds one by key, or by main type and subtype.
 * Duplicates are allowed, the first one added wins, and a lookup with no match returns null.
 */
using System.Collections.Generic;
using System.Linq;

using Robot.RobotInfo.Interface;

namespace Robot.RobotInfo.Domain
{
    /// <summary>
    /// The table of robot types, filled from the robot definition XML.
    /// </summary>
    public class RobotInfoDB
    {
        private readonly List<RobotInfo> list = new List<RobotInfo>();

        public void Add(RobotInfo data)
        {
            list.Add(data);
        }

        public IRobotInfo GetInfoData(string key)
        {
            return list.FirstOrDefault(x => x.Key == key);
        }

        public IRobotInfo GetInfoData(int mainType, int subType)
        {
            return list.FirstOrDefault(x => x.MainType == mainType && x.SubType == subType);
        }
    }
}
