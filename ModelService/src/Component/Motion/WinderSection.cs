/*
 * Defines a winder/unwinder section built from a base category (line speed, dwell) and an
 * accel/decel category (accel and decel times). UpdateSpeedRelatedCategory validates the
 * speed-related elements, builds calculation values from them plus the start speed and external
 * values, runs WinderCalculation, writes the auto-calculated items back and validates again. Any
 * error on the way stops the chain and is returned as the left side. Child value and error changes
 * are forwarded as section changes.
 */
using System;
using BrareTraService.Localization;
using BrareTra.Input;
using ModelService.Calculation;
using System.ComponentModel;
using System.Collections.Generic;
using SyneRia.CustomAttribute;
using System.Linq;
using ModelService.Calculation.Motion;
using ModelService.Component.Unit;
using SyneRia.Extensions;
using SyneRia.Core;
using System.Runtime.Serialization;
using SyneRia;
using ModelService.Component.Mechanism;

namespace ModelService.Component.Motion
{
	[DataContract(Namespace = "")]
	public class WinderSection : SectionAbs
	{
		#region Properties

		[MotionItemProperty(MotionItemType.Type)]
		public override SectionType SectionType { get { return SectionType.WinderUnwinder; } }

		public override int Count
		{
			get
			{
				// A positive dwell counts as one more entry: dwell 0 gives 3, dwell 0.5 gives 4.
				if (Base.Dwell.StandardValue.Value > 0) return 4;
				else return 3;
			}
		}

		/// <summary>
		/// <para>区間情報の基本カテゴリです。</para>
		/// </summary>
		[DataMember(Order = 1)]
		[CollectionTargetProperty]
		public BaseCategory Base { get; private set; }

		[DataMember(Order = 2)]
		[CollectionTargetProperty]
		public AccelDecelCategory AccelDecel { get; private set; }


		#endregion


		#region Methods


		/// <summary>
		/// <para>区間の速度カテゴリの単位タイプが同じであるかどうかを取得します。</para>
		/// </summary>
		/// <param name="value">比較する区間です。</param>
		/// <returns>同じ速度カテゴリ単位タイプの場合はtrue、そうでない場合はfalseです。</returns>
		public override bool EqualSpeedRelatedUnitType(SectionAbs value)
		{
			var section = value as WinderSection;
			if (section == null) return false;
			// Only the line speed's unit type is compared; a section of another type is never
			// equal.
			return Base.LineSpeed.UnitTypeProvider.UnitType == section.Base.LineSpeed.UnitTypeProvider.UnitType;
		}

		
		public override Either<MotionCalcError, SpeedRelatedCategoryUpdateResult> UpdateSpeedRelatedCategory(
			object sender,
			StandardValue v0,
			IDictionary<CalcSymbol, StandardValue> externalCalcValuesForSection,
			bool useDefaultSectionMode
		)
		{
			var sectionElements = SpeedRelatedElements.WhereCalcElements();

			// Each SelectMany step runs only if the previous one succeeded, so invalid elements
			// skip value creation and calculation.
			var args =
				sectionElements.IsValid()
				.SelectMany(
					validElements => Either.Right<MotionCalcError, CalcValues>(validElements.CreateCalcValues(SectionType, v0)),
					(validElements, args) => new { validElements, args }
				)
				.SelectMany(
					a => Either.Right<MotionCalcError, CalcValues>(a.args.AddMap(externalCalcValuesForSection)),
					(a, argsAddedExt) => new { a.validElements, argsAddedExt }
				);

			var calcRes = args.SelectMany(a => WinderCalculation.Calculation(a.argsAddedExt, useDefaultSectionMode), (a, calcRes) => calcRes);

			// Results are written back only on success; on failure the error passes through to the
			// return below unchanged.
			calcRes.Fold(
				e => { },
				r => UpdateAutoCalcItems(r, sender)
			);

			// Validation runs again after the write-back so the auto-calculated values are checked
			// too; the end speed is taken from the calculation result.
			return
				calcRes
				.SelectMany(
					valiedRes => SpeedRelatedElements.IsValid(),
					(valiedRes, e) => new SpeedRelatedCategoryUpdateResult(valiedRes.EndSpeed, valiedRes)
					);
		}

		protected override void InheritingInnter(PreviousSectionData previousSectionData)
		{
		}

		protected override void InitEnableState()
		{
		}

		protected override void OnChangedChildElementProperty(object sender, PropertyChangedEventArgs e)
		{
			// Both value and error-state changes from a ValueProvider count as a change of the
			// whole section.
			if (sender is ValueProvider && e.PropertyName == "StandardValue") OnSectionChanged(sender);
			else if (sender is ValueProvider && e.PropertyName == "HasError") OnSectionChanged(sender);
		}

		public override bool EqualSerializeData(object value)
		{
			var imported = value as WinderSection;
			if (imported == null) return false;

			// Equal only when the base data and both categories match.
			return base.EqualSerializeData(value) && imported.Base.EqualSerializeData(this.Base) && imported.AccelDecel.EqualSerializeData(this.AccelDecel);

		}

		#endregion

		#region Definitions
		[DataContract(Namespace = "")]
		public class BaseCategory : SectionCategory
		{
			[DataMember(Order = 1)]
			[MotionItemProperty(MotionItemType.Speed)]
			[CollectionTargetProperty]
			public SectionSpeedElement LineSpeed { get; private set; }

			[DataMember(Order = 2)]
			[MotionItemProperty(MotionItemType.Dwell)]
			[CollectionTargetProperty]
			public SectionElement Dwell { get; private set; }
		}

		[DataContract(Namespace = "")]
		public class AccelDecelCategory : SectionCategory
		{
			[DataMember(Order = 1)]
			[MotionItemProperty(MotionItemType.AccelTime)]
			[CollectionTargetProperty]
			public SectionElement AccelTime { get; private set; }

			[DataMember(Order = 2)]
			[MotionItemProperty(MotionItemType.DecelTime)]
			[CollectionTargetProperty]
			public SectionElement DecelTime { get; private set; }
		}



		#endregion
	}
}
