namespace MultiOneWorkflowCore
{
    /// <summary>
    /// Exit codes for the Zentevik MultiOne printer application
    /// </summary>
    public enum MultiOnePrinterExitCode
    {
        /// <summary>
        /// Application failure
        /// </summary>
        ApplicationFailure = -1,

        /// <summary>
        /// Operation performed successfully
        /// </summary>
        Success = 0,

        /// <summary>
        /// No arguments provided
        /// </summary>
        NoArgumentsProvided,

        /// <summary>
        /// Provided arguments format is invalid
        /// </summary>
        InvalidArgumentsProvided,

        /// <summary>
        /// Printer is not specified for final printing
        /// </summary>
        NoPrinterProvidedForPrinting,

        /// <summary>
        /// Label is not specified for final printing
        /// </summary>
        NoLabelProvidedForPrinting,

        /// <summary>
        /// Label content is not specified for final printing
        /// </summary>
        NoLabelContentProvidedForPrinting,

        /// <summary>
        /// Label is not valid for final printing
        /// </summary>
        InvalidLabelProvided,

        /// <summary>
        /// Label content is not valid for final printing
        /// </summary>
        InvalidLabelContentProvided,

        /// <summary>
        /// Printing failed because no printers are reported to the OS
        /// </summary>
        PrintingFailedNoPrinters,

        /// <summary>
        /// Printing failed because provided printer name is invalid
        /// </summary>
        PrintingFailedInvalidPrinterName,

        /// <summary>
        /// Printing failed because provided printer name is not connected
        /// </summary>
        PrintingFailedPrinterNotConnected,

        /// <summary>
        /// Printing failed because it was not possible to fill the label with provided data
        /// </summary>
        LabelDataPrinterFailed,

        /// <summary>
        /// Label preview failed
        /// </summary>
        LabelPreviewFailed
    }
}
