namespace Tests.Jobs.Input
{
    using System;
    using System.Linq;

    using global::ModelService;
    using global::ModelService.Calculation;
    using global::ModelService.Component;
    using global::ModelService.Component.Mechanism;
    using global::ModelService.Component.Motion;
    using global::ModelService.Component.Transmission;
    using global::SyneRia.Extensions.Object;
    using global::SyneRia.Math;
    using global::Views.Mechanism.ViewModel;
    using global::Views.Project;

    using Xunit;

    using static Tests.ModelService.ModelData;

    /// <summary>
    /// The load mechanism step (J13, J14): the mechanism chosen in MechanismViewModel, its profile
    /// read by DefalutProjectLoader, and the values entered into its elements, down to what
    /// SingleAxisCalculation and CalculationSource read.
    /// </summary>
    [Collection("ModelService")]
    public class MechanismTests
    {
        static MechanismViewModel Step(InputAxis axis, string mechanism)
        {
            var step = new MechanismViewModel(mechanism);
            step.Initialize(axis.Setting);
            step.MsgInstance = axis.Messenger;
            step.RegisterEvent();
            return step;
        }

        /// <summary>The distance per motor revolution, or null where there is none.</summary>
        internal static decimal? PerRev(LoadMechanism mechanism, TransmissionManager transmission)
            => SingleAxisCalculation.CalcDistancePerRev(mechanism, transmission).Value.Match(() => (decimal?)null, v => v);

        [Fact]
        public void ChoosingAnotherMechanismAsksTheProjectAndItsProfileGivesTheNewElements()
        {
            // The step only hands the name to the project (ProjectManager.OnChangingMechanism),
            // which rebuilds the axis through DefalutProjectLoader as below.
            var axis = new InputAxis("BallScrew");
            var step = Step(axis, "BallScrew");
            string asked = null;
            axis.Setting.ProjectMessenger.Register<string>(this, typeof(global::ModelService.Component.Project.MAxisSetting), name => asked = name);

            step.SelectedMechanismName = "RotaryTable";

            Assert.Equal("RotaryTable", asked);
            Assert.Equal("BallScrew", step.SelectedMechanismName);
            var table = Step(new InputAxis(asked), asked);
            Assert.Equal(MechanismType.RotaryTable, table.SelectedLoadMechanism.MechType);
            Assert.NotNull(table.SelectedLoadMechanism["DT"]);
            Assert.Null(table.SelectedLoadMechanism["PB"]);
            // Lead 10 mm per turn; the table turns once per turn: 2π rad.
            Assert.Equal(0.01m, PerRev(step.SelectedLoadMechanism, new TransmissionManager("BallScrew")));
            Assert.Equal(2 * MathEx.PI, PerRev(table.SelectedLoadMechanism, new TransmissionManager(asked)).Value, 10);
        }

        /// <summary>
        /// Every mechanism offered reads its profile, which gives the calculator the values it
        /// reads: with the profile's values the distance per revolution and the load side of a
        /// ramp up, steady run and ramp down work out.
        /// </summary>
        [Fact]
        public void EveryMechanismProfileFeedsItsCalculator()
        {
            var axis = new InputAxis("BallScrew");
            Assert.Equal(14, ApplicationInfo.LoadMechanismNames.Count());
            foreach (var name in ApplicationInfo.LoadMechanismNames)
            {
                var mechanism = DefalutProjectLoader.GetInitialLoadMechanism(name);
                Assert.False(mechanism.HasError, name);

                var perRev = PerRev(mechanism, new TransmissionManager(name));
                var load = mechanism.CalculateForMotorSizing(Values(mechanism), Motion(new[] { 0.1m, 0.3m, 0.1m }, new[] { 0m, 0.1m, 0.1m, 0m }, mechanism.TryGetLoad().Match(() => 0m, e => e.StandardValue.Value)));

                Assert.True(perRev > 0m, name);
                Assert.True(load.TotalInertias.All(j => j.ToDecimal() > 0m), name);
                Assert.Equal(3, load.Torques.Count());
            }
        }

        [Fact]
        public void ValueEnteredInPoundsReachesTheCalculationInKilogramsAndAnEmptyOneStopsIt()
        {
            var axis = new InputAxis("BallScrew");
            var step = Step(axis, "BallScrew");
            var table = step.SelectedLoadMechanism["WT"];

            table.UnitTypeProvider.SetSelectedUnit("lb");
            table.ValueProvider.DisplayValue = "10";

            // 10 lb = 4.5359237 kg, as CalculationSource hands it to the calculator.
            Assert.Equal(4.5359237m, Values(step.SelectedLoadMechanism)["WT"].ToDecimal(), 7);
            Assert.Contains(CalculationEvent.CalculationRestarted, axis.Events);
            Assert.True(step.IsSettingComplete);

            table.ValueProvider.DisplayValue = string.Empty;

            Assert.True(table.HasError);
            Assert.False(step.IsSettingComplete);
            Assert.Null(PerRev(step.SelectedLoadMechanism, new TransmissionManager("BallScrew")));
        }

        [Fact]
        public void CrankRodShorterThanTheCrankIsRefused()
        {
            var axis = new InputAxis("Crank");
            var step = Step(axis, "Crank");
            var crank = step.SelectedLoadMechanism;

            // Crank 250 mm against the profile's 200 mm rod: the rod must be at least 1 mm longer.
            crank["LCrk"].ValueProvider.DisplayValue = "250";

            Assert.True(crank.HasRelationalElementError);
            Assert.False(step.IsSettingComplete);
            Assert.Equal(251m, crank["LRod"].ValidationProvider.Validations.ElementAt(1).MinValue);

            crank["LRod"].ValueProvider.DisplayValue = "300";

            Assert.False(crank.HasError);
            Assert.True(step.IsSettingComplete);
        }

        [Fact]
        public void WinderTypeIsRecalculatedAndKeptWhenTheProjectIsOpenedAgain()
        {
            var axis = new InputAxis("WinderUnwinder");
            var step = Step(axis, "WinderUnwinder");
            var winder = (WinderLoadMechanism)step.SelectedLoadMechanism;
            winder["FT"].ValueProvider.DisplayValue = "20";
            axis.Events.Clear();

            winder.WinderType = WinderType.Unwinder;

            Assert.Equal(CalculationEvent.CalculationRestarted, Assert.Single(axis.Events));

            // Saved and opened again: the profile is read anew and takes the saved values.
            var opened = step.Copy();
            opened.Initialize(axis.Setting);
            var reopened = (WinderLoadMechanism)opened.SelectedLoadMechanism;
            Assert.NotSame(winder, reopened);
            Assert.Equal(WinderType.Unwinder, reopened.WinderType);
            Assert.Equal(20m, reopened["FT"].StandardValue.Value);
        }

        [Fact]
        public void WinderRollIsTakenAtTheLengthWoundAtTheStartOfEachSegment()
        {
            var step = MotionTests.Step(new InputAxis("WinderUnwinder"), "WinderUnwinder");
            step.AddSectionCommand.Execute(SectionType.WinderUnwinder);
            var section = (WinderSection)step.MotionPattern.SectionManager.Sections.Last();
            section.Base.LineSpeed.StandardValue = new StandardValue(1m);
            section.Base.Dwell.StandardValue = new StandardValue(1m);
            section.AccelDecel.AccelTime.StandardValue = new StandardValue(0.5m);
            section.AccelDecel.DecelTime.StandardValue = new StandardValue(0.5m);

            // The calculation reads the wound length at the start of each speed segment, by index.
            var data = step.MotionPattern.MotionPatternPointData;
            var speeds = data.SpeedCommandSegments.ToArray();
            var lengths = data.PositionSegments.ToArray();
            Assert.Equal(speeds.Select(s => s.StartPoint.X), lengths.Select(l => l.StartPoint.X));
            // The ramp to 1 m/s in 0.5 s winds 1 · 0.5 / 2 = 0.25 m before the steady run; the
            // profile's whole roll, π·(0.3² − 0.08²) / (4 · 0.0001) = 656.5929 m, is wound when the
            // hold begins.
            Assert.Equal(0.25m, lengths[Array.FindIndex(speeds, s => s.StartPoint.X.Value == 0.5m)].StartPoint.Y.Value);
            Assert.Equal(656.5929m, lengths[Array.FindLastIndex(speeds, s => s.StartPoint.Y.Value == 0m)].StartPoint.Y.Value, 4);
        }
    }
}
