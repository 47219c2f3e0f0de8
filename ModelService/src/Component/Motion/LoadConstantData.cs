/*
 * Holds a load made of a fixed additional value on top of an existing element, and keeps a
 * read-only Total section in step with it. Initialize stores the existing element, fills Total
 * once and then subscribes to Additional's value and unit providers, so it must run before any
 * update, and UnregisterEvent undoes the subscriptions. Each change to Additional's standard value
 * recomputes Total, tightens Additional's lower bound and raises LoadDataChanged. Update then
 * either reports the first section in error or packs Total and Additional into CalcValues.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using SyneRia.CustomAttribute;
using BrareTra.Input;
using SyneRia;
using SyneRia.Core;
using SyneRia.Extensions;
using System.Linq;
using ModelService.Calculation.Motion;
using ModelService.Component.Unit;
using ModelService.Component.Mechanism;

namespace ModelService.Component.Motion
{
	[DataContract(Namespace = "")]
	public class LoadConstantData : ILoadData, ISerializeDataEquatable
	{
		public event EventHandler LoadDataChanged;

		/// <summary>
		/// Order matters: Update checks Additional before Total, so an error in Additional is the
		/// one reported.
		/// </summary>
		protected virtual System.Collections.Generic.IEnumerable<SectionElement> Sections
		{
			get
			{
				yield return Additional;
				yield return Total;
			}
		}

		[DataMember(Order = 1)]
		[CollectionTargetProperty]
		[MotionItemProperty(MotionItemSubType.Additional)]
		public SectionElement Additional { get; private set; }

		[DataMember(Order = 2)]
		[CollectionTargetProperty]
		public SectionElement Total { get; private set; }

		/// <summary>
		/// <para>単位のタイプを取得します。</para>
		/// </summary>
		public UnitUtility.UnitType UnitType => this.Additional.UnitTypeProvider.UnitType;

		/// <summary>
		/// <para>機構の仕様タイプを取得または設定します。</para>
		/// </summary>
		private SpecificationType SpecificationType { get; set; }
		/// <summary>
		/// <para>表示されている値を取得します。</para>
		/// </summary>
		private decimal DisplayValue
		{
			// Reads _existing, so it is only usable after Initialize has stored that element.
			get
			{
				var exist = _existing;
				// Converts the existing element's standard value into Additional's unit, then
				// rounds to the decimal scale Additional displays, so the bound compares like with
				// like.
				var additional = this.Additional.ConvertFromStandardValue(exist.StandardValue);
				return additional.Round(DecimalExtensions.RoundType.Round, this.Additional.ValueProvider.DisplayDecimalScale);
			}
		}
		/// <summary>
		/// Guards UpdateTotal against running again while it is already recomputing Total.
		/// </summary>
		private bool exclusionFlag = false;
		[NonSerialized]
		private Element _existing;

		/// <summary>
		/// Only Additional is compared, since Total is always derived from it and the existing
		/// element.
		/// </summary>
		public virtual bool EqualSerializeData(object value)
		{
			var data = value as LoadConstantData;

			if (data == null) return false;
			return data.Additional.EqualSerializeData(this.Additional);
		}


		public virtual void Initialize(SpecificationType type, Func<StandardValue> sectionTime, Element existing, MechanismType mechanismType)
		{
			// _existing must be set first because UpdateTotal and DisplayValue both read it.
			_existing = existing;
			SpecificationType = type;

			Total.IsEnable = false;

			// Seeds Total before any user edit; the sender is the existing element's provider, so
			// this first call does not raise LoadDataChanged.
			UpdateTotal(existing.ValueProvider, new PropertyChangedEventArgs("StandardValue"));
			RegisterEvent();
		}


		private void RegisterEvent()
		{
			Additional.ValueProvider.PropertyChanged += UpdateTotal;
			Additional.UnitTypeProvider.PropertyChanged += UpdateValueFromUnit;
		}

		public void UnregisterEvent()
		{
			Additional.UnitTypeProvider.PropertyChanged -= UpdateValueFromUnit;
			Additional.ValueProvider.PropertyChanged -= UpdateTotal;
		}

		public void UpdateTotal(object sender, PropertyChangedEventArgs e)
		{
			if (!(sender is ValueProvider)) return;

			if (e.PropertyName == "StandardValue")
			{
				if (exclusionFlag) return;	// 相互に依存する計算をするため、フラグを立てて互いに依存する計算をしないようにする

				exclusionFlag = true;
				// Total is computed with the + operator between the existing element and
				// Additional.
				Total.StandardValue = _existing + Additional;
				// The lower bound passed on is the negated displayed existing value: with an
				// existing value shown as 2.5, Additional's minimum becomes -2.5.
				this.UpdateValidationInfoAndValidate(DisplayValue * -1);
				exclusionFlag = false;
				
				// Listeners are told only of edits to Additional, not of recomputations triggered
				// from elsewhere.
				if(sender == Additional.ValueProvider) LoadDataChanged?.Invoke(this, new EventArgs());

			}
			else if (e.PropertyName == "HasError") LoadDataChanged?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// A unit change alters the displayed existing value, so Additional's lower bound is
		/// rebuilt in the new unit.
		/// </summary>
		public void UpdateValueFromUnit(object sender, PropertyChangedEventArgs e)
		{
			if (!(sender is UnitTypeProvider)) return;

			if (e.PropertyName == "SelectedUnitWithOption")
			{
				this.UpdateValidationInfoAndValidate(DisplayValue * -1);
			}
		}

		protected void OnLoadDataChanged(object sender, EventArgs e)
		{
			LoadDataChanged?.Invoke(this, e);
		}

		public Either<MotionCalcError, IMotionCalcValue> Update()
		{
			return Either.AsEither<MotionCalcError, IMotionCalcValue>(
					this.Sections.Any(e => e.HasError),
					() => new MotionCalcError(MotionCalcErrorType.ErrorRange, this.Sections.First(e => e.HasError).Caption),
					() => CrateCalcValue());
		}

		public Option<System.Collections.Generic.IEnumerable<SectionElement>> GetElements() => Option.AsOption(this.Sections);

		/// <summary>
		/// Total is added before Additional, each under its own CalcItem key.
		/// </summary>
		public virtual IMotionCalcValue CrateCalcValue()
		{
			var calcValue = new CalcValues(SectionType.None);
			calcValue.Add(this.Total.CalcItem, this.Total.StandardValue);
			calcValue.Add(this.Additional.CalcItem, this.Additional.StandardValue);
			return calcValue;
		}

		/// <summary>
		/// <para>値検証情報を更新し、検証を行います。</para>
		/// </summary>
		/// <param name="minValue">更新する値検証情報の最小値です。</param>
		private void UpdateValidationInfoAndValidate(decimal minValue)
		{
			// Only mass loads get the moving bound; other specification types keep their
			// validation unchanged.
			if (this.SpecificationType == SpecificationType.MassOfLoad)
			{
				// Single() throws unless Additional carries exactly one validation entry.
				var currentValidationInfo = this.Additional.ValidationProvider.Validations.Single();
				var newValidationInfo = new ElementValidationInfo(minValue, currentValidationInfo.MaxValue, currentValidationInfo.Unit);
				this.Additional.UpdateValidationInfoAndValidate(currentValidationInfo, newValidationInfo);
			}
		}
	}
}
