/*
 * Builds robot mechanism data objects from a pair of type codes and keeps them in a registry that
 * other code can query by name or list in full. AddRobotData picks one concrete class by switching
 * first on mainType and then on subType, hands it the name and the supplied value getters, and
 * adds it to the registry. A pair of codes it does not recognise produces an error result instead.
 * The registry is private, but LendTable can pass it to an IRobotDBOperator through that
 * operator's SetDB. A separate "current" entry is picked by name with SetCurrentData and read back
 * through CurrentData.
 */
using System;
using System.Collections.Generic;

using Robot.Domain;
using Robot.RobotInfo.Domain;
using System.Xml.XPath;

namespace Robot.RobotInfo.Interface
{
	/// <summary>
	/// Each instance owns its own registry and its own current entry; the only static members are
	/// the two identification codes used when building an error.
	/// </summary>
	public class RegisterdRobotService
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
		/// 機構情報クラス
		/// </summary>
		private IRobot currentInfoData;

		/// <summary>
		/// 機構データ
		/// </summary>
		private RegisterdRobotDB db = new RegisterdRobotDB();

		/// <summary>
		/// Error reasons for this class; the member's numeric value is what goes into the Error
		/// built by AddRobotData.
		/// </summary>
		enum ErrorList
		{
			/// <summary>
			/// As the first member with no explicit value it equals 0, so a rejected registration
			/// carries error byte 0 together with this class's assembly and class codes.
			/// </summary>
			NOT_COMPATIBLE_ROBOT,
		}
		#endregion

		#region method
		/// <summary>
		/// Gives the operator this service's registry by calling its SetDB; an operator such as
		/// XmlRegisteredRobotService keeps what it receives in its own field.
		/// </summary>
		public void LendTable(IRobotDBOperator ope)
		{
			ope.SetDB(db);
		}

		/// <summary>
		/// Looks up one entry by name; the lookup rule, including what comes back for an unknown
		/// name, belongs to RegisterdRobotDB.
		/// </summary>
		public IRobot GetData(string name)
		{
			return db.GetData(name);
		}

		/// <summary>
		/// Returns the registry's DataList itself, typed as IEnumerable, without building a new
		/// list here.
		/// </summary>
		public IEnumerable<IRobot> GetInfoDataList()
		{
			return db.DataList;
		}

		/// <summary>
		/// Reads the entry chosen by the last SetCurrentData call; before any such call the field
		/// still has its default value and this returns null.
		/// </summary>
		public IRobot CurrentData
		{
			get
			{
				return currentInfoData;
			}
		}

		/// <summary>
		/// Sets the current entry to whatever GetData returns for the name at the moment of the
		/// call. Only this method assigns the field, so a later AddRobotData under the same name
		/// does not change the current entry.
		/// </summary>
		public void SetCurrentData(string name)
		{
			currentInfoData = GetData(name);
		}

		/// <summary>
		/// 机构登録
		/// </summary>
		public AckNack AddRobotData(int mainType,int subType, string name, Func<float> GetBaseHeight, Func<float[]> GetLinkLengths, Func<float[]> GetArmDirOffset, Func<float[]> GetJointOffsets, Func<float[]> GetExtendOffsets, Func<float[]> GetToolOffset, Func<float> GetBaseOffset, Func<(float OfsX, float OfsY, float OfsZ)> GetUesrCoordinateOfs)
		{
			// Starts as null so that any pair of codes not matched below leaves it null, and the
			// check after the switch then reports it.
			IRobot data = null;
			// The outer switch selects a family by mainType, using each family base class's
			// MainType constant as a case label. There is no default, so an unlisted mainType
			// skips every family.
			switch (mainType)
			{
				// Cartesian family: subTypes 1 to 8 and 21 to 28 are accepted, and a subType such
				// as 9 or 20 matches nothing and leaves data null. These constructors get only the
				// name and the link length, joint offset, tool offset and user coordinate offset
				// getters; the base height, arm direction, extend offset and base offset getters
				// are not passed on.
				case BaseCartesianData.MainType:
					switch(subType)
					{
                        // Each case forwards the subType value itself along with the getters. The
                        // getters go over as delegates, and this method calls none of them.
                        case 1:
                            data = new CartesianXyData(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs);
                            break;
                        case 2:
                            data = new CartesianXzData(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs);
                            break;
                        case 3:
                            data = new CartesianYzData(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs);
                            break;
                        case 4:
                            data = new CartesianXyzData(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs);
                            break;
                        case 5:
                            data = new CartesianHXyData(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs);
                            break;
                        case 6:
                            data = new CartesianHXzData(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs);
                            break;
                        case 7:
                            data = new CartesianHYzData(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs);
                            break;
                        case 8:
                            data = new CartesianHXyzData(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs);
                            break;
                        // Subtypes 21 to 28 follow the same order of class names as 1 to 8, each
                        // with Rz added to the name; for example 1 builds CartesianXyData and 21
                        // builds CartesianXyRzData.
                        case 21:
                            data = new CartesianXyRzData(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs);
                            break;
                        case 22:
                            data = new CartesianXzRzData(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs);
                            break;
                        case 23:
                            data = new CartesianYzRzData(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs);
                            break;
                        case 24:
                            data = new CartesianXyzRzData(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs);
                            break;
                        case 25:
                            data = new CartesianHXyRzData(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs);
                            break;
                        case 26:
                            data = new CartesianHXzRzData(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs);
                            break;
                        case 27:
                            data = new CartesianHYzRzData(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs);
                            break;
                        case 28:
                            data = new CartesianHXyzRzData(subType, name, GetLinkLengths, GetJointOffsets, GetToolOffset, GetUesrCoordinateOfs);
                            break;
                    }
                    // Each inner switch is followed by a break so that control leaves the outer
                    // switch; C# does not allow falling through into the next family's case.
                    break;
				// Scalar family: subTypes 1 to 15 each build a different class, and every one of
				// these constructors takes all ten getters.
				case BaseScalarData.MainType:
					switch (subType)
					{
						case 1:
							data = new ScalarOfBaseRotationData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
							break;
						case 2:
							data = new ScalarOfBaseUpDownData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
							break;
						case 3:
							data = new ScalarOfBaseRotationRzData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
							break;
						case 4:
							data = new ScalarOfBaseUpDownRzData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
							break;
						case 5:
                            data = new ScalarOf3LinkBaseRotationData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
							break;
						case 6:
                            data = new ScalarOf3LinkBaseUpDownData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
							break;
						case 7:
							data = new ScalarOf2LinkOnly(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
							break;
                        case 8:
                            data = new ScalarOf2LinkOnlyRzData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
							break;
						case 9:
							data = new ScalarOf3LinkOnlyData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
							break;
						case 10:
							data = new ScalarOfBaseLinearOnlyData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
							break;
						case 11:
							data = new ScalarOfBaseLinearRotationData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
							break;
						case 12:
							data = new ScalarOfBaseLinearUpDownData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
							break;
						case 13:
							data = new OVR3041K3H13Data(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
							break;
						case 14:
							data = new OVR3041K3H14Data(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
							break;
						case 15:
							data = new OVR3041K3H15Data(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
							break;
					}
					break;
				// Arm family: the accepted subTypes are 3 to 14, 16 to 18, 20 to 24, 30 and 33 to
				// 35. Values such as 1, 2, 15, 19 or 31 match nothing.
				case BaseArmData.MainType:
					switch (subType)
					{
						case 3:
							data = new ArmOf2PararrelBaseRotationData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
							break;
						case 4:
							data = new ArmOf2PararrelBaseLinearData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
							break;
						case 5:
							data = new ArmOf2PararrelBaseRotationRzData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
							break;
						case 6:
							data = new ArmOf2PararrelBaseLinearRzData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
							break;
						case 7:
							data = new ArmOfWithoutBaseData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
							break;
						case 8:
							data = new ArmOfBaseRotationData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
							break;
						case 9:
							data = new ArmOfBaseLinearData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
							break;
						case 10:
                            data = new ArmOfBaseRotationRzData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
							break;
						case 11:
                            data = new ArmOf6Axis1Data(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
							break;
						case 12:
							data = new ArmOfBaseLinearRzData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
							break;
						case 13:
							data = new ArmOf2PararrelWithoutBaseData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
							break;
						case 14:
							data = new ArmOf6Axis2Data(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
							break;
                        case 16:
                            data = new ArmOf1PararrelWithoutBaseData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
                            break;
                        case 17:
                            data = new ArmOf1PararrelBaseRotationData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
                            break;
                        case 18:
                            data = new ArmOf1PararrelBaseLinearData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
                            break;
                        case 20:
                            data = new ArmOf1PararrelBaseRotationRzData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
                            break;
                        case 21:
                            data = new ArmOf1PararrelBaseLinearRzData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
                            break;
                        // Subtypes 22, 23 and 24 all build OVR40x8K5VData; the only difference
                        // between them is the subType passed to the constructor.
                        case 22: //OVR40x8K5V-3C
                            data = new OVR40x8K5VData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
                            break;
                        case 23: //OVR40x8K5V-4C
                            data = new OVR40x8K5VData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
                            break;
                        case 24: //OVR40x8K5V-5C
                            data = new OVR40x8K5VData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
                            break;
                        case 30: //OVArm680K5
                            data = new OvArm680K5Data(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
                            break;
                        // Subtypes 33 and 34 likewise both build OvArm350K1Data and differ only in
                        // the subType passed in.
                        case 33: //OVArm350K1
                            data = new OvArm350K1Data(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
                            break;
                        case 34: //OVArm350K1
                            data = new OvArm350K1Data(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
                            break;
                        case 35: //OVR6048K1V
                            data = new OVR6048K1VData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
                            break;

                    }
                    break;
                // Polar family: subTypes 1, 2, 4 and 5 are accepted, and 3 matches nothing.
                case BasePolarData.MainType:
                    switch (subType)
                    {
                        case 1:
                            data = new Polar2DimensionalData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
                            break;
                        case 2:
                            data = new Polar2DimensionalRzData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
                            break;
                        case 4:
                            data = new PolarCylindricalData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
                            break;
                        case 5:
                            data = new PolarCylindricalRzData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
                            break;
                    }
                    break;
                // Parallel family: only subTypes 41 and 42 are accepted, so subType 1 with this
                // mainType, for example, is rejected.
                case BaseParallelData.MainType:
                    switch (subType)
                    {
                        case 41:
                            data = new ParallelLink3ArmData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
                            break;
                        case 42:
                            data = new ParallelLink3ArmRzData(subType, name, GetBaseHeight, GetLinkLengths, GetArmDirOffset, GetJointOffsets, GetExtendOffsets, GetToolOffset, GetBaseOffset, GetUesrCoordinateOfs);
                            break;
                    }
                    break;
            }

			// 登録対象のクラスが存在すれば登録キューイング
			if (data == null)
			{
				// Reached for an unknown mainType, or for an unknown subType within a known one.
				// The registry is left unchanged, and the error does not say which of the two
				// codes failed.
				return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.NOT_COMPATIBLE_ROBOT));
			}
			// Only an object that was actually built reaches the registry; what happens to a name
			// that is already present is up to RegisterdRobotDB.
			db.Add(data);
			// A caller gets the argument-free AckNack once the add has run, in place of the error
			// form above.
			return new AckNack();
		}
		#endregion
	}
}
