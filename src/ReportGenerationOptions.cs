namespace DiskSlicer {
    /// <summary>
    /// What a report generation is asked to scan; Drive is the root given to StartGeneration.
    /// </summary>
    public class ReportGenerationOptions {
        private string drive;

        public string Drive {
            get {
                return this.drive;
            }
            set {
                this.drive = value;
            }
        }
    }
}
