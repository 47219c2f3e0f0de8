/*
 * Turns a loaded Sw2SelProject selection result into a motorize key object and stores it as the
 * selected candidate of a result list view model. MotorResult and InverterResult first pull the
 * motor capacity, gear ratio, inverter capacity and boost token out of space-separated result
 * strings with GetPart. MZResult then maps the project's series names, integer codes and option
 * labels through its static tables and looks up motor series, motor info and drive info in the MIA
 * collections. The caller builds both result objects from the same project and then calls
 * EditParameter. Any name or code missing from a table stops the conversion with a
 * KeyNotFoundException.
 */
using SyneRia.Extensions;
using MMDriveHelper = ModelService.Component.MModel.DriveInfoHelper;
using MMMotorHelper = ModelService.Component.MModel.MotorInfoHelper;
using MMSeriesHelper = ModelService.Component.MModel.InvMotorSeriesHelper;
using System.Collections.Generic;
using System.Globalization;
using MMultipleRating = ModelService.Component.MModel.MultipleRating;
using MMControlMethod = ModelService.Component.MModel.ControlMethod;
using MMInvMotorSeries = ModelService.Component.MModel.InvMotorSeries;
using MMInvMotorSeriesCollection = ModelService.Component.MModel.InvMotorSeriesCollection;
using MMInvDriveInfo = ModelService.Component.MModel.InvDriveInfo;
using MMPartnerGearBox = ModelService.Component.MModel.PartnerGearBox;
using SelectionCondition = ModelService.Component.MModel.SelectionCondition;
using MMVfBoostType = ModelService.Component.MModel.VfBoostType;
using KeyInv = ModelService.Component.MotorizeKeyInverter;
using DriveType = ModelService.Component.MotorDriveSelection.DriveType;
using MMRegenerativeOption = ModelService.Component.MModel.RegenerativeOption;
using ReducerKey = ModelService.Component.ReducerKey;
using Views.Result.ViewModel;
using MIA = ModelService.ApplicationInfo;

namespace Views.Project.Converter.Sw2Sel {
	/// <summary>
	/// Stateless apart from its lookup tables, which every conversion shares and reads but never
	/// changes.
	/// </summary>
	public static class MZResult {
		/// <summary>
		/// Backing field for RegenerativeOptionMap; it stays null until the property is first read.
		/// </summary>
		private static IDictionary<string, MMRegenerativeOption> _regenerativeOptionMap;
		private static IDictionary<string, MMRegenerativeOption> RegenerativeOptionMap {
			get {
				// The table is built on the first read and the same dictionary is returned
				// afterwards. Some option names keep a "{0}" placeholder and a backtick-@ suffix,
				// and this class passes them on unchanged. Two different source labels map to the
				// same InternalBrake/CapacitorRegenerative pair, so the mapping cannot be
				// inverted.
				if(_regenerativeOptionMap == null) {
					_regenerativeOptionMap = new Dictionary<string, MMRegenerativeOption>() {
						{ "付加しない  (ｺﾝﾃﾞﾝｻ回生)", new MMRegenerativeOption("InternalBrake", "CapacitorRegenerative") },
						{ "内蔵ﾌﾞﾚｰｷ  ( 2Aﾀｲﾌﾟ(200Ω) )", new MMRegenerativeOption("InternalBrake", "2AType(200Ω)") },
						{ "内蔵ﾌﾞﾚｰｷ  ( 2Bﾀｲﾌﾟ(100Ω) )", new MMRegenerativeOption("InternalBrake", "2BType(100Ω)") },
						{ "内蔵ﾌﾞﾚｰｷ  ( 2Cﾀｲﾌﾟ(60Ω) )", new MMRegenerativeOption("InternalBrake", "2CType(60Ω)") },
						{ "内蔵ﾌﾞﾚｰｷ  ( 2Dﾀｲﾌﾟ(40Ω) )", new MMRegenerativeOption("InternalBrake", "2DType(40Ω)") },
						{ "内蔵ﾌﾞﾚｰｷ  ( 2Eﾀｲﾌﾟ(25Ω) )", new MMRegenerativeOption("InternalBrake", "2EType(25Ω)") },
						{ "内蔵ﾌﾞﾚｰｷ  ( 2Fﾀｲﾌﾟ(20Ω) )", new MMRegenerativeOption("InternalBrake", "2FType(20Ω)") },
						{ "内蔵ﾌﾞﾚｰｷ  ( 4Aﾀｲﾌﾟ(1200Ω) )", new MMRegenerativeOption("InternalBrake", "4AType(1200Ω)") },
						{ "内蔵ﾌﾞﾚｰｷ  ( 4Bﾀｲﾌﾟ(700Ω) )", new MMRegenerativeOption("InternalBrake", "4BType(700Ω)") },
						{ "内蔵ﾌﾞﾚｰｷ  ( 4Cﾀｲﾌﾟ(350Ω) )", new MMRegenerativeOption("InternalBrake", "4CType(350Ω)") },
						{ "内蔵ﾌﾞﾚｰｷ  ( 4Dﾀｲﾌﾟ(250Ω) )", new MMRegenerativeOption("InternalBrake", "4DType(250Ω)") },
						{ "内蔵ﾌﾞﾚｰｷ  ( 4Eﾀｲﾌﾟ(150Ω) )", new MMRegenerativeOption("InternalBrake", "4EType(150Ω)") },
						{ "内蔵ﾌﾞﾚｰｷ  ( 4Fﾀｲﾌﾟ(75Ω) )", new MMRegenerativeOption("InternalBrake", "4FType(75Ω)") },
						{ "MRS 120W200Ω", new MMRegenerativeOption("MRS/MYS", "MRS 120W200Ω") },
						{ "MRS 120W100Ω", new MMRegenerativeOption("MRS/MYS", "MRS 120W100Ω") },
						{ "MRS 120W60Ω", new MMRegenerativeOption("MRS/MYS", "MRS 120W60Ω") },
						{ "MRS 120W40Ω", new MMRegenerativeOption("MRS/MYS", "MRS 120W40Ω") },
						{ "2x(MYS 220W50Ω) 並列", new MMRegenerativeOption("MRS/MYS", "MYS 220W50Ω *2 {0}`@Parallel") },
						{ "FR-ABR-0.4K (200Ω)", new MMRegenerativeOption("FR-ABR", "FR-ABR-0.4K (200Ω)") },
						{ "FR-ABR-0.75K (100Ω)", new MMRegenerativeOption("FR-ABR", "FR-ABR-0.75K (100Ω)") },
						{ "FR-ABR-2.2K (60Ω)", new MMRegenerativeOption("FR-ABR", "FR-ABR-2.2K (60Ω)") },
						{ "FR-ABR-3.7K (40Ω)", new MMRegenerativeOption("FR-ABR", "FR-ABR-3.7K (40Ω)") },
						{ "FR-ABR-5.5K (25Ω)", new MMRegenerativeOption("FR-ABR", "FR-ABR-5.5K (25Ω)") },
						{ "FR-ABR-7.5K (20Ω)", new MMRegenerativeOption("FR-ABR", "FR-ABR-7.5K (20Ω)") },
						{ "FR-ABR-11K (13Ω)", new MMRegenerativeOption("FR-ABR", "FR-ABR-11K (13Ω)") },
						{ "2x(FR-ABR-15K) 並列 (9Ω)", new MMRegenerativeOption("FR-ABR", "FR-ABR-15K *2 {0} (9Ω)`@Parallel") },
						{ "FR-ABR-H0.4K (1200Ω)", new MMRegenerativeOption("FR-ABR", "FR-ABR-H0.4K (1200Ω)") },
						{ "FR-ABR-H0.75K (700Ω)", new MMRegenerativeOption("FR-ABR", "FR-ABR-H0.75K (700Ω)") },
						{ "FR-ABR-H1.5K (350Ω)", new MMRegenerativeOption("FR-ABR", "FR-ABR-H1.5K (350Ω)") },
						{ "FR-ABR-H2.2K (250Ω)", new MMRegenerativeOption("FR-ABR", "FR-ABR-H2.2K (250Ω)") },
						{ "FR-ABR-H3.7K (150Ω)", new MMRegenerativeOption("FR-ABR", "FR-ABR-H3.7K (150Ω)") },
						{ "FR-ABR-H5.5K (110Ω)", new MMRegenerativeOption("FR-ABR", "FR-ABR-H5.5K (110Ω)") },
						{ "FR-ABR-H7.5K (75Ω)", new MMRegenerativeOption("FR-ABR", "FR-ABR-H7.5K (75Ω)") },
						{ "FR-ABR-H11K (52Ω)", new MMRegenerativeOption("FR-ABR", "FR-ABR-H11K (52Ω)") },
						{ "2x(FR-ABR-H15K) 直列 (36Ω)", new MMRegenerativeOption("FR-ABR", "FR-ABR-H15K *2 {0} (36Ω)`@Serial") },
						{ "2x(FR-ABR-22K) 並列 (6.5Ω)", new MMRegenerativeOption("FR-ABR", "FR-ABR-22K *2 {0} (6.5Ω)`@Parallel") },
						{ "2x(FR-ABR-H22K) 並列 (26Ω)", new MMRegenerativeOption("FR-ABR", "FR-ABR-H22K *2 {0} (26Ω)`@Parallel") },
						{ "FR-BU2-1.5K GZG300W50Ω", new MMRegenerativeOption("FR-BU2+GZG/GRZG", "FR-BU2-1.5K + GZG300W50Ω") },
						{ "FR-BU2-3.7K GRZG200-10Ωx3直", new MMRegenerativeOption("FR-BU2+GZG/GRZG", "FR-BU2-3.7K + GRZG200-10Ω *3 {0}`@Serial") },
						{ "FR-BU2-7.5K GRZG300-5Ωx4直", new MMRegenerativeOption("FR-BU2+GZG/GRZG", "FR-BU2-7.5K + GRZG300-5Ω *4 {0}`@Serial") },
						{ "FR-BU2-15K GRZG400-2Ωx6直", new MMRegenerativeOption("FR-BU2+GZG/GRZG", "FR-BU2-15K + GRZG400-2Ω *6 {0}`@Serial") },
						{ "2x(FR-BU2-15K GRZG400-2Ωx6直)", new MMRegenerativeOption("FR-BU2+GZG/GRZG", "(FR-BU2-15K + GRZG400-2Ω *6 {0}) *2`@Serial") },
						{ "3x(FR-BU2-15K GRZG400-2Ωx6直)", new MMRegenerativeOption("FR-BU2+GZG/GRZG", "(FR-BU2-15K + GRZG400-2Ω *6 {0}) *3`@Serial") },
						{ "4x(FR-BU2-15K GRZG400-2Ωx6直)", new MMRegenerativeOption("FR-BU2+GZG/GRZG", "(FR-BU2-15K + GRZG400-2Ω *6 {0}) *4`@Serial") },
						{ "5x(FR-BU2-15K GRZG400-2Ωx6直)", new MMRegenerativeOption("FR-BU2+GZG/GRZG", "(FR-BU2-15K + GRZG400-2Ω *6 {0}) *5`@Serial") },
						{ "6x(FR-BU2-15K GRZG400-2Ωx6直)", new MMRegenerativeOption("FR-BU2+GZG/GRZG", "(FR-BU2-15K + GRZG400-2Ω *6 {0}) *6`@Serial") },
						{ "7x(FR-BU2-15K GRZG400-2Ωx6直)", new MMRegenerativeOption("FR-BU2+GZG/GRZG", "(FR-BU2-15K + GRZG400-2Ω *6 {0}) *7`@Serial") },
						{ "FR-BU2-H7.5K GRZG200-10Ωx6直", new MMRegenerativeOption("FR-BU2+GZG/GRZG", "FR-BU2-H7.5K + GRZG200-10Ω *6 {0}`@Serial") },
						{ "FR-BU2-H15K GRZG300-5Ωx8直", new MMRegenerativeOption("FR-BU2+GZG/GRZG", "FR-BU2-H15K + GRZG300-5Ω *8 {0}`@Serial") },
						{ "FR-BU2-H30K GRZG400-2Ωx12直", new MMRegenerativeOption("FR-BU2+GZG/GRZG", "FR-BU2-H30K + GRZG400-2Ω *12 {0}`@Serial") },
						{ "2x(FR-BU2-H30K GRZG400-2Ωx12直)", new MMRegenerativeOption("FR-BU2+GZG/GRZG", "(FR-BU2-H30K + GRZG400-2Ω *12 {0}) *2`@Serial") },
						{ "3x(FR-BU2-H30K GRZG400-2Ωx12直)", new MMRegenerativeOption("FR-BU2+GZG/GRZG", "(FR-BU2-H30K + GRZG400-2Ω *12 {0}) *3`@Serial") },
						{ "4x(FR-BU2-H30K GRZG400-2Ωx12直)", new MMRegenerativeOption("FR-BU2+GZG/GRZG", "(FR-BU2-H30K + GRZG400-2Ω *12 {0}) *4`@Serial") },
						{ "FR-BU-15K GZG300W50Ω", new MMRegenerativeOption("FR-BU2+FR-BR", "FR-BU-15K + GZG300W50Ω") },
						{ "FR-BU-15K GRZG300-5Ωx4直", new MMRegenerativeOption("FR-BU2+FR-BR", "FR-BU-15K + GRZG300-5Ω *4 {0}`@Serial") },
						{ "FR-BU2-15K FR-BR-15K", new MMRegenerativeOption("FR-BU2+FR-BR", "FR-BU2-15K + FR-BR-15K") },
						{ "FR-BU2-30K FR-BR-30K", new MMRegenerativeOption("FR-BU2+FR-BR", "FR-BU2-30K + FR-BR-30K") },
						{ "FR-BU2-55K FR-BR-55K", new MMRegenerativeOption("FR-BU2+FR-BR", "FR-BU2-55K + FR-BR-55K") },
						{ "FR-BU-H15K GZG300W200Ω", new MMRegenerativeOption("FR-BU2+FR-BR", "FR-BU-H15K + GZG300W200Ω") },
						{ "FR-BU-H15K GRZG300-20Ωx4直", new MMRegenerativeOption("FR-BU2+FR-BR", "FR-BU-H15K + GRZG300-20Ω *4 {0}`@Serial") },
						{ "FR-BU2-H15K FR-BR-H15K", new MMRegenerativeOption("FR-BU2+FR-BR", "FR-BU2-H15K + FR-BR-H15K") },
						{ "FR-BU2-H30K FR-BR-H30K", new MMRegenerativeOption("FR-BU2+FR-BR", "FR-BU2-H30K + FR-BR-H30K") },
						{ "FR-BU2-H55K FR-BR-H55K", new MMRegenerativeOption("FR-BU2+FR-BR", "FR-BU2-H55K + FR-BR-H55K") },
						{ "FR-CV-7.5K", new MMRegenerativeOption("FR-XC", "FR-XC-7.5K") },
						{ "FR-CV-11K", new MMRegenerativeOption("FR-XC", "FR-XC-11K") },
						{ "FR-CV-15K", new MMRegenerativeOption("FR-XC", "FR-XC-15K") },
						{ "FR-CV-22K", new MMRegenerativeOption("FR-XC", "FR-XC-22K") },
						{ "FR-CV-30K", new MMRegenerativeOption("FR-XC", "FR-XC-30K") },
						{ "FR-CV-37K", new MMRegenerativeOption("FR-XC", "FR-XC-37K") },
						{ "FR-CV-55K", new MMRegenerativeOption("FR-XC", "FR-XC-55K") },
						{ "FR-CV-H7.5K", new MMRegenerativeOption("FR-XC", "FR-XC-H7.5K") },
						{ "FR-CV-H11K", new MMRegenerativeOption("FR-XC", "FR-XC-H11K") },
						{ "FR-CV-H15K", new MMRegenerativeOption("FR-XC", "FR-XC-H15K") },
						{ "FR-CV-H22K", new MMRegenerativeOption("FR-XC", "FR-XC-H22K") },
						{ "FR-CV-H30K", new MMRegenerativeOption("FR-XC", "FR-XC-H30K") },
						{ "FR-CV-H37K", new MMRegenerativeOption("FR-XC", "FR-XC-H37K") },
						{ "FR-CV-H55K", new MMRegenerativeOption("FR-XC", "FR-XC-H55K") },
						{ "FR-BU2-55K MT-BR5-55K", new MMRegenerativeOption("FR-BU2+MT-BR5", "FR-BU2-55K + MT-BR5-55K") },
						{ "2xFR-BU2-55K 2xMT-BR5-55K", new MMRegenerativeOption("FR-BU2+MT-BR5", "FR-BU2-55K *2 + MT-BR5-55K *2") },
						{ "FR-BU2-H75K MT-BR5-H75K", new MMRegenerativeOption("FR-BU2+MT-BR5", "FR-BU2-H75K + MT-BR5-H75K") },
						{ "2xFR-BU2-H75K 2xMT-BR5-H75K", new MMRegenerativeOption("FR-BU2+MT-BR5", "FR-BU2-H75K *2 + MT-BR5-H75K *2") },
						{ "3xFR-BU2-H75K 3xMT-BR5-H75K", new MMRegenerativeOption("FR-BU2+MT-BR5", "FR-BU2-H75K *3 + MT-BR5-H75K *3") },
						{ "4xFR-BU2-H75K 4xMT-BR5-H75K", new MMRegenerativeOption("FR-BU2+MT-BR5", "FR-BU2-H75K *4 + MT-BR5-H75K *4") },
						{ "5xFR-BU2-H75K 5xMT-BR5-H75K", new MMRegenerativeOption("FR-BU2+MT-BR5", "FR-BU2-H75K *5 + MT-BR5-H75K *5") },
						{ "FR-BU2-H220K 3xMT-BR5-H75K", new MMRegenerativeOption("FR-BU2+MT-BR5", "FR-BU2-H220K + MT-BR5-H75K *3") },
						{ "FR-BU2-H280K 4xMT-BR5-H75K", new MMRegenerativeOption("FR-BU2+MT-BR5", "FR-BU2-H280K + MT-BR5-H75K *4") },
						{ "2xFR-BU2-H280K 8xMT-BR5-H75K", new MMRegenerativeOption("FR-BU2+MT-BR5", "FR-BU2-H280K *2 + MT-BR5-H75K *8") },
						{ "MT-RC-H75K", new MMRegenerativeOption("MT-RC", "MT-RC-H75K") },
						{ "MT-RC-H160K", new MMRegenerativeOption("MT-RC", "MT-RC-H160K") },
						{ "MT-RC-H220K", new MMRegenerativeOption("MT-RC", "MT-RC-H220K") },
						{ "MT-RC-H280K", new MMRegenerativeOption("MT-RC", "MT-RC-H280K") },
						{ "付加しない  (ｺﾝﾃﾞﾝｻ回生(IPM用))", new MMRegenerativeOption("InternalBrake", "CapacitorRegenerative") },
						{ "FR-HC2-7.5K", new MMRegenerativeOption("FR-HC2", "FR-HC2-7.5K") },
						{ "FR-HC2-15K", new MMRegenerativeOption("FR-HC2", "FR-HC2-15K") },
						{ "FR-HC2-30K", new MMRegenerativeOption("FR-HC2", "FR-HC2-30K") },
						{ "FR-HC2-55K", new MMRegenerativeOption("FR-HC2", "FR-HC2-55K") },
						{ "FR-HC2-75K", new MMRegenerativeOption("FR-HC2", "FR-HC2-75K") },
						{ "FR-HC2-H7.5K", new MMRegenerativeOption("FR-HC2", "FR-HC2-H7.5K") },
						{ "FR-HC2-H15K", new MMRegenerativeOption("FR-HC2", "FR-HC2-H15K") },
						{ "FR-HC2-H30K", new MMRegenerativeOption("FR-HC2", "FR-HC2-H30K") },
						{ "FR-HC2-H55K", new MMRegenerativeOption("FR-HC2", "FR-HC2-H55K") },
						{ "FR-HC2-H75K", new MMRegenerativeOption("FR-HC2", "FR-HC2-H75K") },
						{ "FR-HC2-H110K", new MMRegenerativeOption("FR-HC2", "FR-HC2-H110K") },
						{ "FR-HC2-H160K", new MMRegenerativeOption("FR-HC2", "FR-HC2-H160K") },
						{ "FR-HC2-H220K", new MMRegenerativeOption("FR-HC2", "FR-HC2-H220K") },
						{ "FR-HC2-H280K", new MMRegenerativeOption("FR-HC2", "FR-HC2-H280K") },
						{ "FR-HC2-H400K", new MMRegenerativeOption("FR-HC2", "FR-HC2-H400K") },
						{ "FR-HC2-H560K", new MMRegenerativeOption("FR-HC2", "FR-HC2-H560K") }
					};
				}
				return _regenerativeOptionMap;
			}
		}

		/// <summary>
		/// Maps the motor series name from the project to the series name used by the model
		/// lookups. Several source names share one target name, so older and newer names of a
		/// series resolve to the same motor series.
		/// </summary>
		public static readonly IDictionary<string, string> MotorSeriesMap = new Dictionary<string, string> {
			{ "SF-PR", "SF-PR (JR)" },
			{ "SF-JR", "SF-PR (JR)" },
			{ "GM-SP", "GM-SP (S)" },
			{ "GM-S", "GM-SP (S)" },
			{ "GM-DP", "GM-DP (D)" },
			{ "GM-D", "GM-DP (D)" },
			{ "GM-LJP", "GM-LJP" },
			{ "GM-SSYP", "GM-SSYP (SSY)" },
			{ "GM-SSY", "GM-SSYP (SSY)" },
			{ "GM-SHYP", "GM-SHYP (SHY)" },
			{ "GM-SHY", "GM-SHYP (SHY)" },
			{ "SF-V5RU", "SF-V5RU" },
			{ "SF-THY", "SF-THY" },
			{ "MM-EFS", "MM-EFS 1500r/min" },
			{ "MM-EFS 3000r/min", "MM-EFS 3000r/min" },
			{ "MM-THE4", "MM-THE4" },
			{ "MM-CF", "MM-CF" },
			{ "MM-BF 7200r/min", "MM-BF 7200r/min" },
			{ "MM-BF 10000r/min", "MM-BF 10000r/min" }
		};

		/// <summary>
		/// Identity map that also works as an allow-list. A drive series name that is not listed
		/// throws in CreateMotorizeKey instead of reaching the drive lookup.
		/// </summary>
		public static readonly IDictionary<string, string> DriveSeriesMap = new Dictionary<string, string> {
			{ "FR-A800", "FR-A800" },
			{ "FR-F800", "FR-F800" },
			{ "FR-E700EX", "FR-E700EX" }
		};

		/// <summary>
		/// The project's multiple-rating code is an index from 0 to 3. Any other value throws when
		/// CreateMotorizeKey reads it.
		/// </summary>
		public static readonly IDictionary<int, MMultipleRating> MultipleRatingMap = new Dictionary<int, MMultipleRating> {
			{ 0, MMultipleRating.SLD },
			{ 1, MMultipleRating.LD },
			{ 2, MMultipleRating.ND },
			{ 3, MMultipleRating.HD }
		};

		/// <summary>
		/// Several codes map to the same control method. Codes 18, 19, 20 and 23 all give
		/// PMSensorlessVectorControlSync and are exactly the keys of PMTrqBoostValueMap. Codes 26
		/// and 27 are the ones for which InverterResult extracts a boost token.
		/// </summary>
		public static readonly IDictionary<int, MMControlMethod> ControlMethodMap = new Dictionary<int, MMControlMethod> {
			{ 26, MMControlMethod.VFControlConstant },
			{ 27, MMControlMethod.AdvancedMagneticFluxVectorControl },
			{ 4, MMControlMethod.RealSensorlessVectorControl },
			{ 9, MMControlMethod.VectorControl },
			{ 11, MMControlMethod.RealSensorlessVectorControl },
			{ 28, MMControlMethod.AdvancedMagneticFluxVectorControl },
			{ 18, MMControlMethod.PMSensorlessVectorControlSync },
			{ 19, MMControlMethod.PMSensorlessVectorControlSync },
			{ 20, MMControlMethod.PMSensorlessVectorControlSync },
			{ 23, MMControlMethod.PMSensorlessVectorControlSync }
		};

		/// <summary>
		/// Keyed by the token that InverterResult.GetVfBoostType extracts. Only these two tokens
		/// are accepted.
		/// </summary>
		private static readonly IDictionary<string, MMVfBoostType> VfBoostTypeMap = new Dictionary<string, MMVfBoostType> {
			{ "ﾌﾞｰｽﾄ標準", MMVfBoostType.BoostStandard },
			{ "ﾌﾞｰｽﾄ大", MMVfBoostType.BoostBig }
		};

		/// <summary>
		/// Torque boost value for each PM control code. CreateMotorizeKey passes 0 for any code not
		/// listed here. For example, code 20 gives 100 and code 9 gives 0.
		/// </summary>
		private static readonly IDictionary<int, int> PMTrqBoostValueMap = new Dictionary<int, int> {
			{ 18, 50 },
			{ 19, 80 },
			{ 20, 100 },
			{ 23, 150 }
		};
		/// <summary>
		/// The only public entry point. It replaces whatever candidate the view model had selected.
		/// </summary>
		public static void EditParameter(ResultListViewModel vm, Sw2SelProject content, MotorResult motorResult, InverterResult inverterResult) {
			vm.ResultList.SelectedCandidate = CreateMotorizeKey(content, motorResult, inverterResult);
		}

		/// <summary>
		/// Collects the motor, drive, reducer and regenerative settings from the project and the
		/// parsed results, then passes them all to the KeyInv constructor in the order that
		/// constructor expects.
		/// </summary>
		private static KeyInv CreateMotorizeKey(Sw2SelProject content, MotorResult motorResult, InverterResult inverterResult) {
			// Throws KeyNotFoundException when the project's motor series is not in
			// MotorSeriesMap.
			var motorSeries = MotorSeriesMap[content.MotorOptionSettingData.SeriesName];
			// MotorCapacity has already lost its brackets, for example "0.75kW". Here TrimEx
			// removes the "kW" unit and the rest is parsed as a number.
			var capacityMotor = motorResult.MotorCapacity.TrimEx("kW").ParseToInvariantDecimal(NumberStyles.Number);
			// The pole count is stored as text and int.Parse throws on any non-numeric value.
			var poleMotor = int.Parse(content.MotorOptionSettingData.Pole);
			// This is null for series not starting with "GM-", which later leaves reducerKey null.
			var reduction = motorResult.GearRatio;
			// The motor voltage comes from the inverter settings. For example "200V" becomes "200"
			// after TrimEnd('V') and then the integer 200.
			var voltMotor = int.Parse(content.InverterOptionSettingData.Voltage.TrimEnd('V'));

			var driveSeries = DriveSeriesMap[content.InverterOptionSettingData.SeriesName];
			// TrimEnd('K') drops the capacity suffix, so "2.2K" is parsed as 2.2.
			var capacityInverter = inverterResult.InverterCapacity.TrimEnd('K').ParseToInvariantDecimal(NumberStyles.Number);
			var multipleRating = MultipleRatingMap[content.MultipleRatingSettingData.MultipleRating];
			// This integer code is used both for ControlMethodMap and for PMTrqBoostValueMap
			// below.
			var controlMethodInverter = content.InverterOptionSettingData.ControlMethod;
			// The boost token is non-null only for control codes 26 and 27.
			var vfBoust = inverterResult.VfBoostType;

			// The lookup is keyed by the project's brake unit label exactly as written, including
			// its spacing. An unlisted label throws.
			var regenerativeOption = RegenerativeOptionMap[content.SelectionResultData.OptionData.BrakeUnit];

			// The series is found from name, voltage and pole count only. Capacity is used for the
			// individual motor lookup below.
			MMInvMotorSeries selectedInvMotorSeries = MMMotorHelper.GetInvMotorSeries(MIA.InvMotorCollection, motorSeries, voltMotor, poleMotor);
			MMInvMotorSeriesCollection selectedInvMotorSeriesCollection = MMSeriesHelper.GetMotorSeriesCollection(selectedInvMotorSeries);
			MMInvDriveInfo selectedInvDriveInfo;

			// Uses the same series, voltage and pole values plus the parsed capacity to select a
			// single motor entry.
			var selectedInvMotor = MMMotorHelper.GetInvMotorInfo(MIA.InvMotorCollection, motorSeries, capacityMotor, voltMotor, poleMotor);
			// These two variables hold the same values as the series and collection above. They
			// fill the second and third KeyInv arguments.
			var selectedInvMotorSeries2 = selectedInvMotorSeries;
			var selectedInvMotorSeriesCollection2 = selectedInvMotorSeriesCollection;

			// The drive lookup needs both the drive side (series, capacity, rating) and the motor
			// side (series, capacity, poles, voltage), so it has to run after all of those values
			// are parsed.
			selectedInvDriveInfo = MMDriveHelper.GetInverterInfo(MIA.InvDriveCollection, driveSeries, capacityInverter, motorSeries, capacityMotor, poleMotor, voltMotor, multipleRating);
			// A reducer key is built only when a gear ratio was parsed, which means only for "GM-"
			// series. It takes its reducer type from the motor series found above.
			var reducerKey = !string.IsNullOrEmpty(reduction) ? new ReducerKey(reduction, selectedInvMotorSeries.ReducerType):null;
			// This throws for any control code outside ControlMethodMap, even though
			// InverterResult accepted it.
			var controlMethod = ControlMethodMap[controlMethodInverter];
			// With no boost token, for example under code 4, the boost type falls back to the
			// type's default value instead of a table lookup.
			var vfBoustType = vfBoust != null ? VfBoostTypeMap[vfBoust] : default(MMVfBoostType);
			// The drive type carries the drive series and a list holding one empty string.
			var driveType = new DriveType(driveSeries, new List<string>() { string.Empty });
			// The PM torque boost falls back to 0 for non-PM codes. The regenerative option name
			// goes in as a one-element array, and the same option object together with the motor
			// and drive values is handed to MZResultHelper.GetRegenerativeOption.
			return new KeyInv(selectedInvMotor, selectedInvMotorSeries2, selectedInvMotorSeriesCollection2, selectedInvDriveInfo,
				reducerKey, controlMethod, vfBoustType, driveType, PMTrqBoostValueMap.ContainsKey(controlMethodInverter) ? PMTrqBoostValueMap[controlMethodInverter] : 0,
				content.MotorOptionSettingData.HasBrake, "CapacitykW", "CapacitykW", new[] { regenerativeOption.RegenerativeOptionName }, MZResultHelper.GetRegenerativeOption(driveSeries, motorSeries, voltMotor, multipleRating, poleMotor, capacityInverter, capacityMotor, regenerativeOption)
			);
		}
	}

	/// <summary>
	/// Reads motor values out of the selected motor model string in the project.
	/// </summary>
	public class MotorResult {
		/// <summary>
		/// Both values come from the same motor name string, so both depend on its token layout.
		/// </summary>
		public MotorResult(Sw2SelProject content) {
			MotorCapacity = GetMotorCapacity(content.SelectionResultData.ModelData.MotorName);
			GearRatio = GetGearRatio(content.MotorOptionSettingData.SeriesName, content.SelectionResultData.ModelData.MotorName);
		}
		public string MotorCapacity { get; }
		public string GearRatio { get; }

		private static string GetMotorCapacity(string resultMotorName) {
			// Takes the second space-separated token and removes its square brackets. For example,
			// in "M [1.5kW] 4P" the token "[1.5kW]" becomes "1.5kW". A name with fewer than two
			// tokens throws IndexOutOfRangeException.
			return resultMotorName.GetPart(1).Trim('[', ']');
		}

		/// <summary>
		/// Only series whose names start with "GM-" carry a gear ratio. For them it is the fourth
		/// token of the motor name, and every other series returns null.
		/// </summary>
		private static string GetGearRatio(string motorSeriesName, string resultMotorName) {
			if(motorSeriesName.StartsWith("GM-")) {
				return resultMotorName.GetPart(3);
			} else {
				return null;
			}
		}
	}

	/// <summary>
	/// Reads inverter values out of the project's inverter model name and control method text.
	/// </summary>
	public class InverterResult {
		public InverterResult(Sw2SelProject content) {
			InverterCapacity = GetInverterCapacity(content.SelectionResultData.ModelData.InverterName);
			// Combines the integer control code from the settings with the control method string
			// from the selection result.
			VfBoostType = GetVfBoostType(content.InverterOptionSettingData.ControlMethod, content.SelectionResultData.OptionData.ControlMethod);
		}
		public string InverterCapacity { get; }
		public string VfBoostType { get; }

		/// <summary>
		/// The capacity is the third space-separated token of the inverter name, and it still
		/// carries its "K" suffix, which CreateMotorizeKey removes.
		/// </summary>
		private static string GetInverterCapacity(string resultInverterName) {
			return resultInverterName.GetPart(2);
		}

		/// <summary>
		/// For codes 26 and 27 it returns the second token of the result text with the angle
		/// brackets trimmed, so "X &lt;token&gt;" gives "token". That value must be a key of
		/// VfBoostTypeMap. Any other code returns null.
		/// </summary>
		private static string GetVfBoostType(int controlMethod, string resultControlMethod) {
			if(controlMethod == 26 || controlMethod == 27) {
				return resultControlMethod.GetPart(1).Trim('<', '>');
			} else {
				return null;
			}
		}
	}

	public static class ResultHelper {
		/// <summary>
		/// Splits on single spaces and drops empty entries, so runs of spaces count as one
		/// separator. For example "A  B C".GetPart(1) gives "B". The index is zero-based, an index
		/// past the end throws IndexOutOfRangeException, and a null string throws
		/// NullReferenceException.
		/// </summary>
		public static string GetPart(this string self, int index) {
			return self.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries)[index];
		}
	}
}
