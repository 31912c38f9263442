/*
 * Owns a robot information store and offers lookups by robot key or by a mainType and subType
 * pair, both answered by RobotInfoDB. It also offers LendTable, which passes the store to an
 * IRobotInfoDBOperator's SetDB.
 */
using Robot.RobotInfo.Domain;
using Robot.Domain;

namespace Robot.RobotInfo.Interface
{
	public class RobotInfoService
	{
		#region member 

		/// <summary>
		/// アセンブリ識別
		/// </summary>
		private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;

		/// <summary>
		/// クラス識別
		/// </summary>
		private static readonly ClassCode classCode = ClassCode.MechanismInfoService;

		/// <summary>
		/// ロボット機构情报
		/// </summary>
		private RobotInfoDB db = new RobotInfoDB();

		#endregion

		public void LendTable(IRobotInfoDBOperator ope)
		{
			ope.SetDB(db);
		}

		public IRobotInfo GetInfoData(string robotKey)
		{
			return db.GetInfoData(robotKey);
		}
        public IRobotInfo GetInfoData(int mainType,int subType)
        {
            return db.GetInfoData(mainType, subType);
        }
	}
}
