namespace EvlaRix.Platform.Task {
    
    
    /// <summary>
    /// CreateSearchOptionsReportTaskSetting class.
    /// </summary>
    /// <remarks>
    /// Auto-generated class.
    /// </remarks>
    public partial class CreateSearchOptionsReportTaskSetting {
        
        /// <summary>
        /// batchSize control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox batchSize;
        
        /// <summary>
        /// batchSizeRangeValidator control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.RangeValidator batchSizeRangeValidator;
    }
}
