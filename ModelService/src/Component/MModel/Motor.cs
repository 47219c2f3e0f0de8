/*
 * Provides a single placeholder motor, Motor.Unknown, named "Unknown", with every numeric rating
 * zero, a zero Temperature and no brake, for use where no real motor is known.
 */
using System.Diagnostics;

namespace ModelService.Component.MModel
{
    public class Motor : IMotorInfo
    {
        /// <summary>
        /// Private so that only the class creates instances; the only one shown is the static
        /// Unknown field.
        /// </summary>
        private Motor()
        {
            this.Name = "Unknown";
            this.output = 0M;
            this.ratedSpeed = 0M;
            this.motorInertia = 0M;
            this.ratedTorque = 0M;
            this.ratedCurrent = 0M;
            this.Temperature = new Temperature(0, 0);
            this.HasBrake = false;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly decimal output;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly decimal ratedSpeed;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly decimal motorInertia;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly decimal ratedTorque;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly decimal ratedCurrent;

        public string Name { get; }
        public decimal Output => this.output;
        public decimal RatedSpeed => this.ratedSpeed;
        public decimal MotorInertia => this.motorInertia;
        public decimal RatedTorque => this.ratedTorque;
        public decimal RatedCurrent => this.ratedCurrent;
        public Temperature Temperature { get; }
        public bool HasBrake { get; }

        /// <summary>
        /// Created once when the type initializes and shared by every caller, so every reference to
        /// the unknown motor points at the same object.
        /// </summary>
        public static readonly Motor Unknown = new Motor();
    }
}
