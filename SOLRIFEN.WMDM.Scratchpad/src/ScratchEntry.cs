namespace SOLRIFEN.WMDM.Scratchpad
{
    /// <summary>
    /// One scan or typed entry of the scratch document, filed under a category index and a job.
    /// </summary>
    public class ScratchEntry
    {
        private string m_sComment = "";

        public ScratchEntry(int category, string job, string bin, string barcodeData)
        {
            this.Category = category;
            this.Job = job;
            this.Bin = bin;
            this.BarcodeData = barcodeData;
            this.Quantity = 1;
        }

        /// <summary>
        /// Index of the category in the form's category list.
        /// </summary>
        public int Category
        {
            get; private set;
        }

        public string Job
        {
            get; private set;
        }

        /// <summary>
        /// "" when no bin was set.
        /// </summary>
        public string Bin
        {
            get; private set;
        }

        /// <summary>
        /// The scanned or typed text.
        /// </summary>
        public string BarcodeData
        {
            get; private set;
        }

        public decimal Quantity
        {
            get; set;
        }

        /// <summary>
        /// "" when there is no comment; null is stored as "".
        /// </summary>
        public string Comment
        {
            get { return m_sComment; }
            set { m_sComment = value ?? ""; }
        }
    }
}
