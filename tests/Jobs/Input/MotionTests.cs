namespace Tests.Jobs.Input
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using global::ModelService.Calculation;
    using global::ModelService.Component.Mechanism;
    using global::ModelService.Component.Motion;
    using global::SyneRia.Extensions;
    using global::Views.Mechanism.ViewModel;
    using global::Views.Motion.ViewModel;
    using global::Views.Transmission.ViewModel;

    using Xunit;

    /// <summary>
    /// The motion step (J17, J18): sections added through MotionPatternViewModel from the
    /// profile's templates (InitialSectionsForEachUnit), down to the segments CalculationSource
    /// cuts from MotionPattern.MotionPatternPointData; sections copied and cut as
    /// SectionCopyPasteController stores them (DataContract XML on the clipboard) and pasted.
    /// </summary>
    [Collection("ModelService")]
    public class MotionTests
    {
        /// <summary>
        /// The motion step of an axis, initialized as SizingModel does it: after the mechanism and
        /// the transmission, with their distance per motor revolution.
        /// </summary>
        internal static MotionPatternViewModel Step(InputAxis axis, string mechanism)
        {
            var load = new MechanismViewModel(mechanism);
            load.Initialize(axis.Setting);
            var transmission = new TransmissionViewModel(mechanism);
            transmission.Initialize(axis.Setting);
            var step = new MotionPatternViewModel();
            step.Initialize(axis.Setting, load.SelectedLoadMechanism, SingleAxisCalculation.CalcDistancePerRev(load.SelectedLoadMechanism, transmission.TransmissionManager));
            step.MsgInstance = axis.Messenger;
            step.RegisterEvent();
            return step;
        }

        static decimal[] Feeds(SectionManager manager)
            => manager.Sections.OfType<TrapezoidSection>().Select(s => s.Base.Feed.StandardValue.Value).ToArray();

        static decimal CycleTime(MotionPatternViewModel step)
            => step.MotionPattern.MotionPatternPointData.SpeedCommandSegments.Last().EndPoint.X.Value;

        [Fact]
        public void TrapezoidsGiveTheCycleTimeAndPeakSpeedTheCalculationReads()
        {
            var axis = new InputAxis("BallScrew");
            var step = Step(axis, "BallScrew");

            step.AddSectionCommand.Execute(SectionType.Trapezoid);
            step.AddSectionCommand.Execute(SectionType.Trapezoid);

            // The template: 100 mm in 0.3 s with 0.05 s ramps and 0.1 s dwell, twice.
            // v = l / (t − (tsa + tsd)/2) = 0.1 / 0.25 = 0.4 m/s; cycle 2 × (0.3 + 0.1) = 0.8 s.
            var segments = step.MotionPattern.MotionPatternPointData.SpeedCommandSegments;
            Assert.Equal(0.4m, segments.Max(s => s.EndPoint.Y.Value));
            Assert.Equal(0.8m, CycleTime(step));
            Assert.True(step.IsSettingComplete);
            Assert.Contains(CalculationEvent.CalculationRestarted, axis.Events);

            // The curves join the ramps, runs and dwells with each boundary once; the ramps
            // accelerate at 0.4 / 0.05 = 8 m/s² and the two feeds end at 200 mm.
            var curves = step.MotionPattern.MotionPatternPointsMap;
            Assert.Equal(new[] { (0m, 0m), (0.05m, 0.4m), (0.25m, 0.4m), (0.3m, 0m), (0.4m, 0m), (0.45m, 0.4m), (0.65m, 0.4m), (0.7m, 0m), (0.8m, 0m) },
                curves[SpecificationType.SpeedCommand].Points.Select(p => (p.X.Value, p.Y.Value)));
            var positionTimes = curves[SpecificationType.Position].Points.Select(p => p.X.Value).ToArray();
            Assert.Equal(positionTimes.Distinct(), positionTimes);
            Assert.Equal(8m, curves[SpecificationType.Acceleration].Points.Max(p => p.Y.Value));
            Assert.Equal(0.2m, curves.EndPosition.Value);
            Assert.Empty(step.MotionPattern.SectionErrors);

            // Shown at the motor: 0.4 m/s over 10 mm per turn is 2400 r/min; only the numbers shown
            // change, nothing is calculated again.
            axis.Events.Clear();
            step.MotionPattern.MotionUnitManager.SelectedSpeedUnit = SpeedUnit.MotorEnd;

            var speed = step.MotionPattern.SectionManager.Sections.OfType<TrapezoidSection>().First().Base.Speed;
            Assert.Equal(2400m, speed.ValueProvider.DisplayValue.ParseToInvariantDecimal());
            Assert.Equal(0.4m, speed.StandardValue.Value);
            Assert.Empty(axis.Events);
        }

        [Fact]
        public void TimeTooShortForTheRampsMakesTheStepIncomplete()
        {
            var axis = new InputAxis("BallScrew");
            var step = Step(axis, "BallScrew");
            step.AddSectionCommand.Execute(SectionType.Trapezoid);
            var trapezoid = step.MotionPattern.SectionManager.Sections.OfType<TrapezoidSection>().Single();
            step.MotionPattern.SectionManager.SelectedSectionIndex = 1;

            trapezoid.Base.Time.ValueProvider.DisplayValue = "0.08";

            Assert.True(step.HasErrors);
            Assert.False(step.IsSettingComplete);
            var error = Assert.Single(step.MotionPattern.SectionErrors);
            Assert.Equal(SectionErrorType.ErrorTsaTsd, error.ErrorType);
            Assert.Equal(new[] { 1, 1 }, new[] { error.BeginIndex, error.EndIndex });
            Assert.True(step.MotionPattern.SectionManager.SectionStatuses.ElementAt(1).IsError);
        }

        [Fact]
        public void CrankTrapezoidIsSampledEveryFiveMillisecondsForTheSlider()
        {
            var step = Step(new InputAxis("Crank"), "Crank");

            step.AddSectionCommand.Execute(SectionType.Trapezoid);

            // The template turns the crank π/2 rad in 0.3 s with 0.05 s ramps and a 0.1 s dwell.
            // Sampled every 0.005 s, the 0.4 s cycle gives 80 segments, each boundary once, and the
            // crank angle and slider speed the calculation reads on each.
            var data = step.MotionPattern.MotionPatternPointData;
            Assert.Equal(80, data.SpeedCommandSegments.Count());
            Assert.All(data.SpeedCommandSegments, s => Assert.Equal(0.005m, s.EndPoint.X.Value - s.StartPoint.X.Value));
            Assert.Equal(80, data.CrankPositionSegments.Count());
            Assert.Equal(80, data.CrankLoadSpeedSegments.Count());
            // Crank 50 mm, rod 200 mm: the slider starts at a + b = 0.25 m and stands at
            // b·√(1 − (a/b)²) = 0.193649 m once the crank has turned π/2.
            var slider = step.MotionPattern.MotionPatternPointsMap[SpecificationType.CrankLoadPosition].Points;
            Assert.Equal(0.25m, slider.First().Y.Value, 6);
            Assert.Equal(0.193649m, slider.Last().Y.Value, 3);
        }

        [Fact]
        public void CopiedAndCutSectionsArePastedAfterTheSelectedOne()
        {
            var axis = new InputAxis("BallScrew");
            var step = Step(axis, "BallScrew");
            var manager = step.MotionPattern.SectionManager;
            step.AddSectionCommand.Execute(SectionType.Trapezoid);
            step.AddSectionCommand.Execute(SectionType.Trapezoid);
            manager.Sections.OfType<TrapezoidSection>().First().Base.Feed.ValueProvider.DisplayValue = "200";

            // Copy the first, paste after the second.
            manager.SelectedSectionIndex = 1;
            var copied = Clipboard(manager.SelectedSection);
            manager.SelectedSectionIndex = 2;
            Assert.True(manager.Paste(copied));

            Assert.Equal(new[] { 0.2m, 0.1m, 0.2m }, Feeds(manager));
            Assert.Equal(1.2m, CycleTime(step));

            // Cut the second, paste after the last: it is removed when it is pasted.
            var id = Guid.NewGuid();
            manager.SelectedSectionIndex = 2;
            var cut = Clipboard(manager.SelectedSection);
            manager.CutSection(id);
            manager.SelectedSectionIndex = 3;
            manager.RemoveCuttedSection(id);
            Assert.True(manager.Paste(cut));

            Assert.Equal(new[] { 0.2m, 0.2m, 0.1m }, Feeds(manager));
        }

        [Fact]
        public void WinderSectionIsNotPastedIntoAnotherMechanism()
        {
            var winder = Step(new InputAxis("WinderUnwinder"), "WinderUnwinder");
            winder.AddSectionCommand.Execute(SectionType.WinderUnwinder);
            var copied = Clipboard(winder.MotionPattern.SectionManager.Sections.Last());
            var screw = Step(new InputAxis("BallScrew"), "BallScrew");

            Assert.False(screw.MotionPattern.SectionManager.Paste(copied));

            Assert.Equal(SectionOperationErrorType.CanNotPasteWinderUnwinderSection.ToString(), screw.SectionOperationError);
            Assert.True(screw.MotionPattern.SectionManager.IsEmpty);
        }

        /// <summary>What MClipboard keeps of a copied section and gives back to the paste.</summary>
        static SectionAbs Clipboard(SectionAbs section)
            => section.SerializeToXML().DeserializeFromXML<SectionAbs>();
    }
}
