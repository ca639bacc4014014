namespace EvlaRix.Platform.Task {
    
    
    /// <summary>
    /// ArchiveSolutionProductRestoreTaskSetting class.
    /// </summary>
    /// <remarks>
    /// Auto-generated class.
    /// </remarks>
    public partial class ArchiveSolutionProductRestoreTaskSetting {
        
        /// <summary>
        /// txtBatchSize control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtBatchSize;
    }
}
