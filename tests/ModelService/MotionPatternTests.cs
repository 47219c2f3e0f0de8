namespace Tests.ModelService
{
    using System.Collections.Generic;
    using System.Linq;

    using global::ModelService.Calculation.Motion;
    using global::ModelService.Component.Mechanism;
    using global::ModelService.Component.Motion;
    using global::ModelService.Component.Unit;

    using Xunit;

    using static ModelData;

    /// <summary>
    /// The motion pattern as the motion step builds it: sections added to a SectionManager, which
    /// works out the values left open and draws the pattern.
    /// </summary>
    [Collection("ModelService")]
    public class MotionPatternTests
    {
        MotionPatternPointsMap pattern;
        List<SectionError> errors = new List<SectionError>();
        List<SectionOperationErrorType> refusals = new List<SectionOperationErrorType>();

        /// <summary>
        /// A linear axis with the two default sections its profile gives (start at rest; trapezoid
        /// by feed and time, ramps by time: 100 mm in 0.5 s, 0.1 s ramps, no dwell), in SI units.
        /// </summary>
        SectionManager Axis()
        {
            SectionManager.GetProfileSection = (type, speed, mass, thrust) =>
            {
                var section = (type == SectionType.StartCondition)
                    ? (SectionAbs)Read<StartConditionSection>($"<StartConditionSection {XmlNs}><Base>{Item("Position", "p1", 0m, "Length", "m")}{Speed("v1")}</Base></StartConditionSection>")
                    : Read<TrapezoidSection>($"<TrapezoidSection {XmlNs}><Base><InputType><Type>FeedTime</Type></InputType>"
                        + Item("Feed", "l", 0.1m, "Length", "m") + Speed("v") + Item("Time", "t", 0.5m, "Time", "s") + Item("Dwell", "tw", 0m, "Time", "s")
                        + "</Base><AccelDecel><InputType><Type>Time</Type></InputType>" + Item("AccelTime", "tsa", 0.1m, "Time", "s") + Item("DecelTime", "tsd", 0.1m, "Time", "s")
                        + Item("Accel", "asa", 0m, "Acceleration", "m/s²") + Item("Decel", "asd", 0m, "Acceleration", "m/s²")
                        + "</AccelDecel><Extension><InProcessSpeedChange><Value>false</Value></InProcessSpeedChange></Extension></TrapezoidSection>");
                section.Load = new LoadCategory("Load", NoLoad("Mass"), NoLoad("Thrust"));
                return section;
            };
            var infos = new Dictionary<SpecificationType, SpecificationInfo>
            {
                { SpecificationType.SpeedCommand, new SpecificationInfo("Speed", UnitUtility.UnitType.Speed) },
                { SpecificationType.MassOfLoad, new SpecificationInfo("Mass", UnitUtility.UnitType.Mass) },
                { SpecificationType.Thrustload, new SpecificationInfo("Thrust", UnitUtility.UnitType.Force) },
            };
            var mechanism = new LoadMechanism("GenericLinear", 1, "", LoadMechanismType.Linear, Elements(("ΔSL", 0.01m), ("ηL", 1m)), false, infos, InclinationType.None);
            var manager = new SectionManager(mechanism);
            manager.AllSectionUpdated += (sender, e) => { this.pattern = e.MotionPatternPointsMap; this.errors = e.SecionErrors.ToList(); };
            manager.SectionOperationErrorOccurred += (sender, e) => this.refusals.Add(e.ErrorType);
            manager.Initialize(mechanism, section => { }, UnitUtility.GetUnitTypes(), () => manager.TotalCount);
            return manager;
        }

        static string Item(string tag, string calcItem, decimal value, string unitType, string unit)
            => ElementXml(tag, calcItem, value, unitType, unit, "<ElementValidationInfo><MinValue>0</MinValue><MaxValue>1000</MaxValue></ElementValidationInfo>", $"<CalcItem>{calcItem}</CalcItem>");

        static string Speed(string calcItem)
            => ElementXml("Speed", calcItem, 0m, "Speed", "m/s", extra: $"<CalcItem>{calcItem}</CalcItem><ValueRange><DecimalPointPosition>3</DecimalPointPosition><Min>0</Min><Max>1000</Max></ValueRange>");

        static LoadSubCategory NoLoad(string caption)
            => Read<LoadSubCategory>($"<LoadSubCategory {XmlNs}><Caption>{caption}</Caption><InputType>None</InputType><LoadData><a:KeyValueOfLoadInputTypeanyTypebSO4iJem>"
                + "<a:Key>None</a:Key><a:Value i:type=\"LoadDataNone\"/></a:KeyValueOfLoadInputTypeanyTypebSO4iJem></LoadData></LoadSubCategory>");

        [Fact]
        public void TrapezoidGivesItsSpeedAndPattern()
        {
            var manager = Axis();

            Assert.True(manager.AddRight(SectionType.Trapezoid));

            // 100 mm in 0.5 s with 0.1 s ramps: v = l / (t − (tsa + tsd)/2) = 0.1 / 0.4 = 0.25 m/s,
            // a = 0.25 / 0.1 = 2.5 m/s².
            var trapezoid = (TrapezoidSection)manager.Sections.Last();
            Assert.Equal(0.25m, trapezoid.Base.Speed.StandardValue.Value);
            var speeds = this.pattern[SpecificationType.SpeedCommand].Points.Select(p => (p.X.Value, p.Y.Value)).Distinct().ToArray();
            Assert.Equal(new[] { (0m, 0m), (0.1m, 0.25m), (0.4m, 0.25m), (0.5m, 0m) }, speeds);
            Assert.Equal(2.5m, this.pattern[SpecificationType.Acceleration].Points.Max(p => p.Y.Value));
            Assert.Equal(0.1m, this.pattern.EndPosition.Value);
            Assert.Equal(0.5m, this.pattern.EndTime.Value);
            Assert.Empty(this.errors);
        }

        [Fact]
        public void ImpossibleSectionIsReportedAndTheThirtyFirstRefused()
        {
            var manager = Axis();
            manager.AddRight(SectionType.Trapezoid);
            manager.SelectedSectionIndex = 1;
            var trapezoid = (TrapezoidSection)manager.Sections.Last();

            // Ramps of 0.3 s and 0.3 s do not fit in 0.5 s.
            trapezoid.AccelDecel.AccelTime.ValueProvider.DisplayValue = "0.3";
            trapezoid.AccelDecel.DecelTime.ValueProvider.DisplayValue = "0.3";

            var error = Assert.Single(this.errors);
            Assert.Equal(SectionErrorType.ErrorTsaTsd, error.ErrorType);
            Assert.Equal(new[] { 1, 1 }, new[] { error.BeginIndex, error.EndIndex });
            Assert.True(manager.SectionStatuses.ElementAt(1).IsError);

            // At most 30 sections follow the start condition.
            while (manager.AddRight(SectionType.Trapezoid))
            {
            }
            Assert.Equal(30, manager.SectionCount);
            Assert.Equal(SectionOperationErrorType.ErrorCanNotAddMaxSection, Assert.Single(this.refusals));
        }

        [Fact]
        public void SeparateImpossibleSectionsAreBothReported()
        {
            var manager = Axis();
            manager.AddRight(SectionType.Trapezoid);
            manager.AddRight(SectionType.Trapezoid);
            manager.AddRight(SectionType.Trapezoid);

            foreach (var index in new[] { 1, 3 })
            {
                manager.SelectedSectionIndex = index;
                var section = (TrapezoidSection)manager.Sections.ElementAt(index);
                section.AccelDecel.AccelTime.ValueProvider.DisplayValue = "0.3";
                section.AccelDecel.DecelTime.ValueProvider.DisplayValue = "0.3";
            }

            Assert.Equal(new[] { 1, 3 }, this.errors.Select(e => e.BeginIndex).OrderBy(i => i).ToArray());
            Assert.True(manager.SectionStatuses.ElementAt(1).IsError);
        }
    }
}
