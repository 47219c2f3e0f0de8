namespace Tests.ModelService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using global::ModelService.Calculation.Motion;
    using global::ModelService.Component;
    using global::ModelService.Component.Motion;
    using global::ModelService.Component.Unit;
    using global::Views.Project;

    using Xunit;

    /// <summary>
    /// The motion pattern as the motion step builds it: sections added to a SectionManager from
    /// the templates the program ships (System/Motion/InitialSectionsForEachUnit.xml, which the
    /// start joins), worked out and checked section by section.
    /// </summary>
    [Collection("ModelService")]
    public class MotionPatternTests
    {
        List<SectionError> errors = new List<SectionError>();
        List<SectionOperationErrorType> refusals = new List<SectionOperationErrorType>();

        /// <summary>
        /// A generic linear axis of the shipped profile with its start condition; a trapezoid takes
        /// the template: 100 mm in 0.3 s, 0.05 s ramps, 0.1 s dwell.
        /// </summary>
        SectionManager Axis()
        {
            Tests.Jobs.Project.ProgramStart.Run();
            var mechanism = DefalutProjectLoader.GetInitialLoadMechanism("GenericLinear");
            var manager = new SectionManager(mechanism);
            manager.AllSectionUpdated += (sender, e) => this.errors = e.SecionErrors.ToList();
            manager.SectionOperationErrorOccurred += (sender, e) => this.refusals.Add(e.ErrorType);
            manager.Initialize(mechanism, section => { }, UnitUtility.GetUnitTypes(), () => manager.TotalCount);
            return manager;
        }

        [Fact]
        public void ThirtyFirstSectionIsRefused()
        {
            var manager = Axis();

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

            // Ramps of 0.3 s and 0.3 s do not fit in 0.3 s.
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

        [Fact]
        public void SectionAddedBeforeACutOneLeavesTheCutOnItForThePaste()
        {
            var manager = Axis();
            manager.AddRight(SectionType.Trapezoid);
            manager.AddRight(SectionType.Trapezoid);
            manager.AddRight(SectionType.Trapezoid);
            var id = Guid.NewGuid();
            manager.SelectedSectionIndex = 3;
            var cut = manager.SelectedSection;
            manager.CutSection(id);

            // A section added right of the first comes before the cut one; the paste then removes
            // the cut section itself.
            manager.SelectedSectionIndex = 1;
            manager.AddRight(SectionType.Trapezoid);
            manager.RemoveCuttedSection(id);

            Assert.Equal(3, manager.SectionCount);
            Assert.DoesNotContain(cut, manager.Sections);
        }

        [Fact]
        public void ArgumentsThatAreNoAcceptedSetGiveAnErrorResult()
        {
            // A constant-speed section needs its time and starting speed; the time alone is refused.
            var args = new CalcValues(SectionType.ConstantSpeed);
            args.Add(CalcSymbol.t, new StandardValue(0.4m));

            var result = ConstantSpeedSectionCalculation.Calculation(args);

            Assert.Equal(MotionCalcErrorType.ErrorCanNotCalculateSpeed, result.Fold(e => e.ErrorType, r => MotionCalcErrorType.ErrorNone));
        }
    }
}
