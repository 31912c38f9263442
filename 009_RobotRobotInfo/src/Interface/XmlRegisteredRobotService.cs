/*
 * Implements IRobotDBOperator by keeping the RegisterdRobotDB passed to SetDB in a field, which is
 * how RegisterdRobotService.LendTable hands over its registry.
 */
using System.Xml.Linq;
using System.Xml.XPath;

using Robot.RobotInfo.Domain;


namespace Robot.RobotInfo.Interface
{
	public class XmlRegisteredRobotService : IRobotDBOperator
	{
		private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
		private static readonly ClassCode classCode = ClassCode.XmlMechanismInfoService;
		private RegisterdRobotDB db;


		public XmlRegisteredRobotService()
		{ }

		public void Import(XDocument doc)
		{
		}

		public XElement Export()
		{
			return new XElement("registeredrobot");
		}

		public void SetDB(RegisterdRobotDB db)
		{
			this.db = db;
		}
	}
}
