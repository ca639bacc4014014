namespace EvlaRix.Platform.Task {
    
    
    /// <summary>
    /// CleanupElasticSearchIndexTaskSetting class.
    /// </summary>
    /// <remarks>
    /// Auto-generated class.
    /// </remarks>
    public partial class CleanupElasticSearchIndexTaskSetting {
        
        /// <summary>
        /// batchSize control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox batchSize;
        
        /// <summary>
        /// forAllProductsCheck control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.CheckBox forAllProductsCheck;
    }
}
