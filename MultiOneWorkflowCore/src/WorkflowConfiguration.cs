namespace MultiOneWorkflowCore
{
    /// <summary>
    /// The workflow settings the validator, the storage and the factories read, and the outcome of
    /// their validation.
    /// </summary>
    public class WorkflowConfiguration
    {
        public bool WriteAndVerify { get; set; }

        public bool IdentifyAlways { get; set; }

        public bool MultipleDeviceConfiguring { get; set; }

        public bool CommissionAll { get; set; }

        public bool CheckDeviceModel { get; set; }

        public bool DaliFactoryNew { get; set; }

        public bool EcoFactoryLinkEnabled { get; set; }

        public string EcoFactoryLinkOutputLocation { get; set; }

        public bool CheckDevicePresent { get; set; }

        public bool IgnoreWarnings { get; set; }

        public bool IsValid { get; set; }

        public string ErrorMessage { get; set; }
    }
}
