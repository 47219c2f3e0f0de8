/*
 * Holds a load given as time/value points on top of an existing element, loaded from CSV import or
 * cleared through messenger requests. Initialize stores the specification type, section-time
 * function, existing element and mechanism type and creates the import messenger, so it must run
 * before the commands are used. Import results replace the points and raise LoadDataChanged.
 * Update shifts every point up by the existing element's standard value, or falls back to a flat
 * value when there are no points.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using SyneRia.CustomAttribute;
using BrareTra.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using SyneRia;
using SyneRia.Extensions;
using System.Linq;
using ModelService.Calculation.Motion;
using ModelService.Component.Unit;
using ModelService.Component.Motion.Import;
using ModelService.Component.Mechanism;
using SyneRia.Core;

namespace ModelService.Component.Motion
{
	[DataContract(Namespace = "")]
	public class LoadPointData : ILoadData, ISerializeDataEquatable
	{
		public LoadPointData() : base() { }

		public event EventHandler LoadDataChanged;

		[DataMember(Order = 1, Name = nameof(AdditionalPoints))]
		[CollectionTargetProperty()]
		public MotionPointData AdditionalPoints { get; private set; }

		/// <summary>
		/// <para>単位のタイプを取得します。</para>
		/// </summary>
		public UnitUtility.UnitType UnitType
		{
			get { return AdditionalPoints.Points.YAxisUnitTypeProvider.UnitType; }
		}

		/// <summary>
		/// <para>機構の仕様タイプを取得または設定します。</para>
		/// </summary>
		private SpecificationType SpecificationType { get; set; }

		/// <summary>
		/// Invoked only when an import is requested, so the section time in effect at that moment
		/// is passed on.
		/// </summary>
		private Func<StandardValue> SectionTime { get; set; }

		[NonSerialized]
		private Element _existing;
		private PointDataRequestMessenger pointDataRequestMessenger;
		private MechanismType MechanismType { get; set; }

		public bool EqualSerializeData(object value)
		{
			var data = value as LoadPointData;

			if (data == null) return false;
			return data.AdditionalPoints.EqualSerializeData(this.AdditionalPoints);
		}

		public void Initialize(SpecificationType type, Func<StandardValue> sectionTime, Element existing, MechanismType mechanismType)
		{
			SpecificationType = type;
			SectionTime = sectionTime;
			_existing = existing;
			MechanismType = mechanismType;

			// OnImportedPointData is the callback that receives each import result.
			pointDataRequestMessenger = new PointDataRequestMessenger(OnImportedPointData);
		}

		public void UnregisterEvent()
		{
		}

		public void UpdateTotal(object sender, PropertyChangedEventArgs e)
		{
			LoadDataChanged?.Invoke(this, new EventArgs());
		}

		public Either<MotionCalcError, IMotionCalcValue> Update()
		{
			if (this.AdditionalPoints.Points.HasPoints)
			{
				var additional = this.AdditionalPoints.Points.Points;
				// Each point keeps its X and gets the existing value added to Y: a point (0.5, 2)
				// with an existing value of 3 becomes (0.5, 5).
				var total = additional.Select(p => new StandardValuePoint(p.X, p.Y + this._existing.StandardValue));
				return Either.Right<MotionCalcError, IMotionCalcValue>(new CalcPoints(total) as IMotionCalcValue);
			}
			else return Either.Right<MotionCalcError, IMotionCalcValue>(new CalcPointsEmpty(this._existing.StandardValue) as IMotionCalcValue);
		}

		public Option<System.Collections.Generic.IEnumerable<SectionElement>> GetElements() => Option<System.Collections.Generic.IEnumerable<SectionElement>>.None;

		public int Count()
		{
			return this.AdditionalPoints.Points.Points.Count();
		}

		#region CSVロード

		private void OnImportedPointData(ImportedResult pointData)
		{
			// The imported result replaces the additional points entirely.
			this.AdditionalPoints.Reset(pointData);
			LoadDataChanged?.Invoke(this, new EventArgs());
		}

		private void RegisterCsvData()
		{
			var totalCaption = this._existing.Caption;
			var totalUnitType = this._existing.UnitTypeProvider.UnitType;

			// Requests two columns: time in a time unit, then the load column using the existing
			// element's caption and unit type, with CSV settings chosen by that unit.
			pointDataRequestMessenger.Request(
				new[]{
					new LoadUnitType(
						SpecificationType.Time.GetEnumName(),
						SpecificationType.Time,
						new UnitTypeProvider(UnitUtility.UnitType.Time),
						false,
						this.MechanismType
					),
					new LoadUnitType(
						totalCaption,
						SpecificationType,
						new UnitTypeProvider(totalUnitType),
						false,
						this.MechanismType
					)
				},
				MotionPointLoaderUtility.GetCsvImportUserSettings(totalUnitType),
				this.SectionTime.Invoke()
			);
		}

		#endregion

		#region Command

		private RelayCommand _clearCommand;
		public RelayCommand ClearCommand
		{
			// Clearing is not done here; a ClearMotionPointsRequest is sent and OnClear runs only
			// when its receiver calls back.
			get { return _clearCommand ?? (_clearCommand = new RelayCommand(() => Messenger.Default.Send(new ClearMotionPointsRequest(OnClear)))); }
		}
		private void OnClear()
		{
			this.AdditionalPoints.Points.ClearPoints();
			LoadDataChanged?.Invoke(this, new EventArgs());
		}

		private RelayCommand _settingCommand;
		public RelayCommand SettingCommand
		{
			get { return _settingCommand ?? (_settingCommand = new RelayCommand(() => RegisterCsvData())); }
		}
		private RelayCommand _referralCommand;

		public RelayCommand ReferralCommand
		{
			get
			{
				return _referralCommand ??
					   (_referralCommand = new RelayCommand(() =>
					   {
						   // Sends the AdditionalPoints object itself as the message, so receivers
						   // work on this load's live points.
						   Messenger.Default.Send(this.AdditionalPoints);
					   }));
			}
		}
		#endregion

	}
}
