namespace EvlaRix.Platform.Task {
    
    
    /// <summary>
    /// ArticleArchiveTaskSetting class.
    /// </summary>
    /// <remarks>
    /// Auto-generated class.
    /// </remarks>
    public partial class ArticleArchiveTaskSetting {
        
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
