using Activities;

namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// The data dealt with when configuring the batch.
    /// </summary>
    public interface IConfigureBatchActvityContent : IActivityContent
    {
        uint BatchSize { get; set; }

        uint BatchProgress { get; set; }

        /// <summary>
        /// When true, BatchSize came from the project file rather than from user input.
        /// </summary>
        bool BatchSizeLoadedFromProjectFile { get; set; }

        void SetCurrentStep(string step);
    }
}
