/*
 * Fills a RobotInfoDB from an XML definition document; the store arrives through SetDB, as
 * RobotInfoService.LendTable does it. Import builds one RobotInfo per robot element from its
 * attributes and axis children, and adds each one at once. SetDB has to run before Import, because
 * Import adds into the field that SetDB sets.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using System.Xml.XPath;

using Robot.RobotInfo.Domain;

namespace Robot.RobotInfo.Interface
{
	public class XmlRobotInfoService : IRobotInfoDBOperator
	{
		private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
		private static readonly ClassCode classCode = ClassCode.XmlMechanismInfoService;
		private RobotInfoDB db;

		public XmlRobotInfoService()
		{ }

		public void Import(XDocument doc)
		{
			// Matches mainrobot elements that are direct children of a robotinfodef element at any
			// depth; their maintype and namekey are shared by every robot inside them.
			foreach (var robot in doc.XPathSelectElements("//robotinfodef/mainrobot"))
			{
				int mainType = int.Parse(robot.Attribute("maintype").Value);
				string mainNameKey = robot.Attribute("namekey").Value;
				foreach (var axis in robot.Elements("robot"))
				{
					// A missing required attribute such as subtype, key or namekey throws a
					// NullReferenceException, since Attribute returns null. int.Parse throws on
					// non-numeric text, and robots added before a failure stay in the store.
					int subType = int.Parse(axis.Attribute("subtype").Value);
					string key = axis.Attribute("key").Value;
					string nameKey = axis.Attribute("namekey").Value;
					var axesXE = axis.Elements("axis");
					// The two lists are filled in step, so index i of both comes from the same
					// axis element. For example, axes (type 1, initpos 0.5) and (type 2, initpos
					// 10) give [1, 2] and [0.5, 10].
					List<int> types = new List<int>();
					List<float> intPosArray = new List<float>();
					foreach (var axe in axesXE)
					{
						int type = int.Parse(axe.Attribute("type").Value);
						// initpos is read with the invariant culture, so its decimal separator
						// is a point whatever the machine's regional settings.
						float initPos = float.Parse(axe.Attribute("initpos").Value, CultureInfo.InvariantCulture);
						types.Add(type);
						intPosArray.Add(initPos);
					}
					string unityKey = axis.Attribute("unitykey").Value;
					// 5.5.0以前怕电动式robot.xmlに添加手系，代入默认左手系
					bool handSystem = false;
					string xmlHandSystem = axis.Attribute("handsystem")?.Value;
					if (xmlHandSystem != null)
					{
						handSystem = bool.Parse(xmlHandSystem);
					}
					bool isUnique = false;
					string xmlIsUnique = axis.Attribute("isunique")?.Value;
					if (xmlIsUnique != null)
					{
						isUnique = bool.Parse(xmlIsUnique);
					}
					// Unlike handsystem and isunique, these nine flags are required; bool.Parse
					// accepts true or false in any letter case.
					bool isActiveAxis_X = bool.Parse(axis.Attribute("isactive_x").Value);
					bool isActiveAxis_Y = bool.Parse(axis.Attribute("isactive_y").Value);
					bool isActiveAxis_Z = bool.Parse(axis.Attribute("isactive_z").Value);
					bool isActiveAxis_Rx = bool.Parse(axis.Attribute("isactive_rx").Value);
					bool isActiveAxis_Ry = bool.Parse(axis.Attribute("isactive_ry").Value);
					bool isActiveAxis_Rz = bool.Parse(axis.Attribute("isactive_rz").Value);
					bool isActiveAxis_Tx = bool.Parse(axis.Attribute("isactive_tx").Value);
					bool isActiveAxis_Ty = bool.Parse(axis.Attribute("isactive_ty").Value);
					bool isActiveAxis_Tz = bool.Parse(axis.Attribute("isactive_tz").Value);
					var data = new Robot.RobotInfo.Domain.RobotInfo(key, mainType, subType,
						types, mainNameKey, nameKey, handSystem,
						unityKey,
						isActiveAxis_X, isActiveAxis_Y, isActiveAxis_Z,
						isActiveAxis_Rx, isActiveAxis_Ry, isActiveAxis_Rz,
						isActiveAxis_Tx, isActiveAxis_Ty, isActiveAxis_Tz,
						intPosArray, isUnique);
					db.Add(data);
				}
			}
		}

		public XElement Export()
		{
			return new XElement("registeredrobotinfo");
		}

		public void SetDB(RobotInfoDB db)
		{
			this.db = db;
		}
	}
}
