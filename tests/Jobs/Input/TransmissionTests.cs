namespace Tests.Jobs.Input
{
    using System.Linq;

    using global::BrareTra.UIKit;
    using global::SyneRia.Extensions.Object;
    using global::ModelService.Calculation;
    using global::ModelService.Component.Transmission;
    using global::Views.Mechanism.ViewModel;
    using global::Views.Transmission.ViewModel;

    using Xunit;

    using static MechanismTests;

    /// <summary>
    /// The transmission step (J16): stages added and removed through TransmissionViewModel, down
    /// to TransmissionManager.CalculationData and the distance per motor revolution the
    /// calculation reads; each change starts the results again (ResultInitailized on the axis).
    /// </summary>
    [Collection("ModelService")]
    public class TransmissionTests
    {
        static TransmissionViewModel Step(InputAxis axis, string mechanism)
        {
            var step = new TransmissionViewModel(mechanism);
            step.Initialize(axis.Setting);
            step.MsgInstance = axis.Messenger;
            step.RegisterEvent();
            return step;
        }

        [Fact]
        public void GearBoxAddedChangesTheRatioTheCalculationReads()
        {
            var axis = new InputAxis("BallScrew");
            var screw = new MechanismViewModel("BallScrew");
            screw.Initialize(axis.Setting);
            var step = Step(axis, "BallScrew");

            step.AddCommand.Execute("GearBox");

            // The profile's gear box is 1/5 with 95 % efficiency: 10 mm lead, 2 mm per motor turn.
            var manager = step.TransmissionManager;
            var gear = (GearBoxData)manager.SelectedTransmission;
            Assert.Equal(0.2m, Assert.Single(manager.CalculationData.ReductionRatios).ToDecimal());
            Assert.Equal(0.95m, manager.CalculationData.Efficiencies[0].ToDecimal());
            Assert.Equal(0.002m, PerRev(screw.SelectedLoadMechanism, manager));
            Assert.Equal(CalculationEvent.ResultInitailized, Assert.Single(axis.Events));

            gear.GearRatio.Denominator.ValueProvider.DisplayValue = "10";

            Assert.Equal(0.001m, PerRev(screw.SelectedLoadMechanism, manager));
            Assert.Equal(2, axis.Events.Count(e => e == CalculationEvent.ResultInitailized));

            // Saved and opened again: the stages are read anew from their profiles with the values.
            var opened = step.Copy();
            opened.Initialize(axis.Setting);
            Assert.Equal(0.001m, PerRev(screw.SelectedLoadMechanism, opened.TransmissionManager));

            // The motor cannot be removed; the gear box goes once the removal is confirmed.
            var alerts = InputAxis.Answering(0, () => step.RemoveCommand.Execute(null));

            Assert.Equal(new[] { (int)AlertId.RemoveData }, alerts);
            Assert.IsType<MotorData>(Assert.Single(manager.TransmissionList));
            Assert.False(step.CanRemove);
            Assert.Equal(0.01m, PerRev(screw.SelectedLoadMechanism, manager));
            Assert.Equal(0, manager.CalculationData.Count);
            Assert.Equal(3, axis.Events.Count(e => e == CalculationEvent.ResultInitailized));

            // The motor's own gear chosen "with" at 1/10 divides the distance per revolution by ten.
            var motor = manager.MotorData;
            motor.Gear().Conditions.ToList().ForEach(c => c.Value = c.Spec.SpecName == "true");
            motor.GearRatioConditionGroup.Conditions.ToList().ForEach(c => c.Value = c.Spec.SpecName == "1/10");
            Assert.Equal(0.1m, motor.SelectedGearRatio);
            Assert.Equal(0.001m, PerRev(screw.SelectedLoadMechanism, manager));
        }

        [Fact]
        public void SixthStageIsRefusedAndAnEmptyRatioMakesTheStepIncomplete()
        {
            var axis = new InputAxis("Conveyor");
            var step = Step(axis, "Conveyor");

            var alerts = InputAxis.Answering(0, () =>
            {
                foreach (var name in new[] { "Coupling", "Pulley", "Sprocket", "GearBox", "Coupling", "GearBox" })
                {
                    step.AddCommand.Execute(name);
                }
            });

            // The motor and five stages.
            Assert.Equal(new[] { (int)AlertId.AddData }, alerts);
            Assert.Equal(6, step.TransmissionManager.TransmissionList.Count);

            axis.Events.Clear();
            var gear = (GearBoxData)step.TransmissionManager.TransmissionList[4];
            gear.GearRatio.Numerator.ValueProvider.DisplayValue = string.Empty;

            Assert.False(step.IsSettingComplete);
            Assert.Contains(CalculationEvent.ResultInitailized, axis.Events);
        }
    }
}
