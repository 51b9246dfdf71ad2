/*
 * Holds workflow options produced by a parser; ParseWorkflowFile resets every property to its
 * default and then hands over to the subclass's Parse, so options absent from the file keep these
 * defaults.
 */
using CommLayerInterface;

namespace MultiOneWorkflowCore
{
    public abstract class WorkflowFileParserBase
    {
        protected abstract void Parse(string fileLocation, CommType commType);
        public bool WriteAndVerify { get; protected set; }
        public bool IdentifyAlways { get; protected set; }
        public bool MultipleDeviceConfiguring { get; protected set; }
        public bool CommissionAll { get; protected set; }
        public bool CheckDeviceModel { get; protected set; }
        public bool DaliFactoryNew { get; protected set; }
        public string EcoFactoryLinkOutputLocation { get; protected set; }
        public bool EcoFactoryLinkEnabled { get; protected set; }
        public bool CheckDevicePresent { get; protected set; }
        /// <summary>
        /// Publicly settable, unlike the parsed options; it defaults to true, so a parse that never
        /// checks the file counts as complete.
        /// </summary>
        public bool AllMandatoryFieldsProvided { get; set; }
        /// <summary>
        /// These label printer settings only receive defaults here; WorkflowFileParser does not set
        /// them.
        /// </summary>
        public bool LabelDataPrinterEnable { get; set; }
        public string LabelDataPrinter { get; set; }
        public string LabelDataLabel { get; set; }


        public void ParseWorkflowFile(string fileLocation, CommType commType)
        {
            InitDefaultValues();

            Parse(fileLocation, commType);
        }

        /// <summary>
        /// Write-and-verify, identify-always and factory-new start on; multi-device,
        /// commission-all, model check, presence check, EcoFactoryLink and label printing start
        /// off; strings start empty.
        /// </summary>
        private void InitDefaultValues()
        {
            AllMandatoryFieldsProvided = true;
            WriteAndVerify = true;
            IdentifyAlways = true;
            MultipleDeviceConfiguring = false;
            CommissionAll = false;
            CheckDeviceModel = false;
            DaliFactoryNew = true;
            EcoFactoryLinkEnabled = false;
            EcoFactoryLinkOutputLocation = string.Empty;
            CheckDevicePresent = false;
            LabelDataPrinterEnable = false;
            LabelDataPrinter = string.Empty;
            LabelDataLabel = string.Empty;
        }

    }
}
