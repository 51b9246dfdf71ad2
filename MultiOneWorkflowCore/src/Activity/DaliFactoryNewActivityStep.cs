namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// Steps of the DaliFactoryNewActivity.
    /// </summary>
    public enum DaliFactoryNewActivityStep
    {
        /// <summary>
        /// The only step of the DaliFactoryNewActivity. The name matches Step.DaliFactoryNew.
        /// </summary>
        DaliFactoryNew
    }
}
