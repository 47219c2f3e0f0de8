/*
 * Stands in where no load is set: it carries no sections, never fails and yields an empty
 * CalcValues, so callers can treat "no load" like any other ILoadData. Any two instances compare
 * equal, and UpdateTotal simply raises LoadDataChanged.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Collections.Generic;
using SyneRia;
using SyneRia.Core;
using ModelService.Calculation.Motion;
using ModelService.Component.Mechanism;
using ModelService.Component.Unit;

namespace ModelService.Component.Motion
{
	[DataContract(Namespace = "")]
	public class LoadDataNone : ILoadData, ISerializeDataEquatable
	{
		public event EventHandler LoadDataChanged;

		public bool EqualSerializeData(object value)
		{
			var data = value as LoadDataNone;

			if (data == null) return false;
			return true;
		}

		public void Initialize(SpecificationType type, Func<StandardValue> sectionTime, Element existing, MechanismType mechanismType)
		{
		}

		public void UnregisterEvent() { }

		/// <summary>
		/// Always succeeds with an empty CalcValues of SectionType.None.
		/// </summary>
		public Either<MotionCalcError, IMotionCalcValue> Update()
		{
			return Either.Right<MotionCalcError, IMotionCalcValue>(new CalcValues(SectionType.None) as IMotionCalcValue);
		}

		public Option<IEnumerable<SectionElement>> GetElements() => Option<IEnumerable<SectionElement>>.None;

		public void UpdateTotal(object sender, PropertyChangedEventArgs e)
		{
			LoadDataChanged?.Invoke(this, new EventArgs());
		}

		public UnitUtility.UnitType UnitType => UnitUtility.UnitType.None;
	}
}
