namespace ModelService.Component.Motion.Import {
    /// <summary>
    /// Class to hold imported result includes cutoff frequency and thinning points in <see cref="Element"/>, Points in <see cref="PointElement"/>.
    /// </summary>
    public class ImportedResult {

				#region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="cutOffFrequency">Cut off frequency value and information of <see cref="Element"/>.</param>
        /// <param name="smoothedPointCount">Thinning points information of <see cref="Element"/>.</param>
        /// <param name="points">Points of <see cref="PointElement"/>.</param>
        public ImportedResult(Element cutOffFrequency, Element smoothedPointCount, PointElement points) {
            // Holds copies made by ConvertToElement, so the cutoff frequency and thinning points
            // are disabled and separate from the live setting.
            CutOffFrequency = cutOffFrequency;
            SmoothedPointCount = smoothedPointCount;
            Points = points;
        }
				#endregion
	

				#region Public Properties
        /// <summary>
        /// Gets cut off frequency value and information of <see cref="Element"/>
        /// </summary>
        public Element CutOffFrequency { get; }
        /// <summary>
        /// Gets thinning points information of <see cref="Element"/>.
        /// </summary>
        public Element SmoothedPointCount { get; }
        /// <summary>
        /// Gets Points of <see cref="PointElement"/>.
        /// </summary>
        public PointElement Points { get; }
				#endregion
    }
}
