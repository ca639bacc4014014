namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The state of a queued task (the Rapid task of an upload).
    /// </summary>
    public enum TaskStatus
    {
        Pending = 1,
        Running = 2,
        Completed = 3,
        Failed = 4,
        New = Pending,

        // Product uploads: the steps of an uploaded product template's task through the background program, under the names
        // of the upload pages (bulkProductUpload, UploadProductTemplate): staged for review, saved to the products, deleted.
        Inprocess = Pending,
        NewTask = Pending,
        ExecutionInProgress = Running,
        ProductsSaved = Completed,
        ExecutionError = Failed,
        /// <summary>
        /// Only the values 5 to 9 are new to the upload steps; the upload names above are aliases
        /// of 1 to 4.
        /// </summary>
        ReadyToSave = 5,
        ReadyToExecute = 6,
        FinalProcessingInProgress = 7,
        SaveError = 8,
        Deleted = 9
    }
}
