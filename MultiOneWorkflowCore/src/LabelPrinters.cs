using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Utility;

namespace MultiOneWorkflowCore
{
    /// <summary>
    /// Handling interface between MMC and MultiOne Printer executable
    /// </summary>
    public static class LabelPrinters
    {
        #region Constants

        /// <summary>
        /// Value of the MultiOnePrinter argument specifying data for all printers should be retrieved
        /// </summary>
        public const string MULTIONE_PRINTER_ARGUMENT_ALL_PRINTERS = "all";

        /// <summary>
        /// Name of the directory in common application data holding Zentevik MultiOne label cache
        /// </summary>
        private const string ZENTEVIK_MULTIONE_SHARED_CACHE_DIR = "Zentevik MultiOne Shared Cache";

        /// <summary>
        /// Name of the file holding label definition used for preview generation and label printing
        /// </summary>
        private const string ZENTEVIK_MULTIONE_PRINTER_LABEL_NAME = "LabelPreview.label";

        /// <summary>
        /// Name of the file holding generated calibration label printing label preview
        /// </summary>
        private const string ZENTEVIK_MULTIONE_PRINTER_LABEL_PREVIEW_FILE_NAME = "LabelPreview.png";

        /// <summary>
        /// Name of the MultiOnePrinter executable file
        /// </summary>
        private const string MULTIONE_PRINTER_EXECUTABLE = @"MultiOnePrinter.exe";

        /// <summary>
        /// Code of the argument used to invoke printer executable for obtaining printers for provided printer type
        /// </summary>
        private const string MULTIONE_PRINTER_ARGUMENT_GET_PRINTERS = "/prl";

        /// <summary>
        /// Code of the argument used to invoke printer executable for obtaining label preview
        /// </summary>
        private const string MULTIONE_PRINTER_ARGUMENT_GET_LABEL_PREVIEW = "/lbprev";

        /// <summary>
        /// Code of the argument used to invoke printer executable for printing label on the provided printer
        /// </summary>
        private const string MULTIONE_PRINTER_ARGUMENT_PRINT_SELECTED_PRINTER = "/pr";

        /// <summary>
        /// Code of the argument used to invoke printer executable for printing label with the provided label file
        /// </summary>
        private const string MULTIONE_PRINTER_ARGUMENT_PRINT_SELECTED_LABEL = "/lb";

        /// <summary>
        /// Code of the argument used to invoke printer executable for printing label content with the provided string
        /// </summary>
        private const string MULTIONE_PRINTER_ARGUMENT_PRINT_LABEL_CONTENT = "/lbc";

        /// <summary>
        /// Word used to merge data objects
        /// </summary>
        private const string MULTIONE_PRINTER_LABEL_CONTENT_DATA_SEPARATOR = "%%";

        #endregion

        #region Properties

        /// <summary>
        /// Gets list of all available printer types
        /// </summary>
        public static List<string> AvailablePrinterTypes => new List<string>
        {
            MULTIONE_PRINTER_ARGUMENT_ALL_PRINTERS,
            "dymo"
        };

        /// <summary>
        /// Exit code of the last action performed
        /// </summary>
        private static int LastExitCode { get; set; }

        #endregion

        /// <summary>
        /// Gets the list of printers connected and supported by the MMC for the specified printer type
        /// </summary>
        /// <param name="type">Printer type to retrieve</param>
        /// <returns>The list of printers connected and supported by the MMC for the specified printer type</returns>
        public static List<string> GetPrinters(string type)
        {
            // Unsupported types return an empty list without starting the tool, matching the
            // result when the tool fails or prints nothing.
            if (AvailablePrinterTypes.Contains(type) == false)
            {
                return new List<string>();
            }

            string output;
            if (ExecuteArgumentOnPrinter($"{MULTIONE_PRINTER_ARGUMENT_GET_PRINTERS} {type}", out output))
            {
                // Each non-empty output line is taken as one printer name.
                return output.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).ToList();
            }

            return new List<string>();
        }

        /// <summary>
        /// Gets label preview for the selected label
        /// </summary>
        /// <param name="labelContent">Label to generate the preview for</param>
        /// <returns>The label preview bitmap</returns>
        public static Bitmap GetLabelPreview(string labelContent)
        {
            // The template is written to one shared cache file, so concurrent previews or prints
            // overwrite each other's label.
            var tempFilePath = StoreLabelContentInCache(labelContent);
            if (string.IsNullOrEmpty(tempFilePath))
            {
                return null;
            }

            string output;
            if (ExecuteArgumentOnPrinter($"{MULTIONE_PRINTER_ARGUMENT_GET_LABEL_PREVIEW} {tempFilePath}", out output))
            {
                // The tool is expected to write the preview image into the same shared cache
                // directory; an image left from an earlier run is read if the tool succeeds
                // without replacing it.
                var imageFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                imageFilePath = Path.Combine(imageFilePath, ZENTEVIK_MULTIONE_SHARED_CACHE_DIR, ZENTEVIK_MULTIONE_PRINTER_LABEL_PREVIEW_FILE_NAME);
                if (File.Exists(imageFilePath))
                {
                    // The file is copied into memory so the Bitmap does not keep the file locked;
                    // GDI+ needs the source stream for the Bitmap's lifetime, so a copy that does
                    // not depend on the stream is returned.
                    using (MemoryStream memory = new MemoryStream())
                    {
                        using (FileStream stream = new FileStream(imageFilePath, FileMode.Open, FileAccess.Read))
                        {
                            stream.CopyTo(memory);
                        }

                        using (Bitmap image = new Bitmap(memory))
                        {
                            return new Bitmap(image);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Prints the Zentevik MultiOne label using the workflow executable for printing on the specified printer
        /// </summary>
        /// <param name="printerName">Printing device name to print the label on</param>
        /// <param name="labelContent">Label to print with populated data</param>
        /// <param name="labelContentData">Data to be populated within the label</param>
        /// <returns>Exit code of the MultiOne printer process for handling print status</returns>
        public static MultiOnePrinterExitCode Print(string printerName, string labelContent, IEnumerable<KeyValuePair<string, string>> labelContentData)
        {
            // The returned path is already quoted, so it is inserted into the command line without
            // extra quotes.
            var tempFilePath = StoreLabelContentInCache(labelContent);
            if (string.IsNullOrEmpty(tempFilePath))
            {
                return MultiOnePrinterExitCode.ApplicationFailure;
            }

            // Label data is sent as Key:Value pairs joined by %%, for example
            // FeatureContent:X%%UniqueId:7; a key or value containing %% or a colon cannot be told
            // apart by the tool.
            if (ExecuteArgumentOnPrinter(
                $"{MULTIONE_PRINTER_ARGUMENT_PRINT_SELECTED_PRINTER} \"{EscapeQuotedArgument(printerName)}\" " +
                $"{MULTIONE_PRINTER_ARGUMENT_PRINT_SELECTED_LABEL} {tempFilePath} " +
                $"{MULTIONE_PRINTER_ARGUMENT_PRINT_LABEL_CONTENT} \"{EscapeQuotedArgument(string.Join(MULTIONE_PRINTER_LABEL_CONTENT_DATA_SEPARATOR, labelContentData.Select(x => $"{x.Key}:{x.Value}").ToList()))}\"",
                out _))
            {
                return MultiOnePrinterExitCode.Success;
            }

            // Any nonzero tool exit code is cast straight to the enum, so codes outside the
            // defined values pass through unnamed; a missing or timed out executable reports
            // ApplicationFailure.
            return (MultiOnePrinterExitCode)LastExitCode;
        }

        /// <summary>
        /// Used to validate that the MultiOne printer executable exists
        /// </summary>
        /// <returns>Boolean value describing findings</returns>
        public static bool ValidateMultiOnePrinterExecutableExistence()
        {
            var executableFile = GetMultiOnePrinterExecutableFullPath();
            return File.Exists(executableFile);
        }

        /// <summary>
        /// Used to store label content in the cache
        /// </summary>
        /// <param name="labelContent">Label content to store in cache</param>
        /// <returns>Empty if stored failed or path to stored label content if success</returns>
        private static string StoreLabelContentInCache(string labelContent)
        {
            var cachePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            cachePath = Path.Combine(cachePath, ZENTEVIK_MULTIONE_SHARED_CACHE_DIR);
            if (!Directory.Exists(cachePath))
            {
                // CreateDirectory throws if it fails; only the file write is guarded.
                Directory.CreateDirectory(cachePath);
            }

            cachePath = Path.Combine(cachePath, ZENTEVIK_MULTIONE_PRINTER_LABEL_NAME);
            try
            {
                File.WriteAllText(cachePath, labelContent);
            }
            catch (Exception)
            {
                return string.Empty;
            }

            // The path is wrapped in quotes because the common application data folder can contain
            // spaces.
            return $"\"{cachePath}\"";
        }

        /// <summary>
        /// Escapes a value so it stays a single argument when placed between double quotes on a command line
        /// </summary>
        /// <param name="value">Value to escape</param>
        /// <returns>Escaped value</returns>
        private static string EscapeQuotedArgument(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            // Backslashes preceding a quote are doubled and the quote itself escaped, so a"b
            // becomes a\"b and a\"b becomes a\\\"b under Windows command-line parsing.
            var escaped = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
            // Trailing backslashes are doubled so the closing quote added by the caller is not
            // escaped; c:\dir\ becomes c:\dir\\.
            return Regex.Replace(escaped, @"(\\+)$", "$1$1");
        }

        /// <summary>
        /// Executes Zentevik MultiOne printer executable with provided arguments
        /// If application failed returns false
        /// </summary>
        /// <param name="arguments">Arguments to pass to the process</param>
        /// <param name="output">Output from the performed operation</param>
        /// <returns>Boolean if application internal process is successful, this does not mean that printing is</returns>
        [System.Security.Permissions.EnvironmentPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Unrestricted = true)]
        private static bool ExecuteArgumentOnPrinter(string arguments, out string output)
        {
            var multiOnePrinterExeFile = GetMultiOnePrinterExecutableFullPath();

            if (!File.Exists(multiOnePrinterExeFile))
            {
                output = string.Empty;
                LastExitCode = (int)MultiOnePrinterExitCode.ApplicationFailure;
                return false;
            }

            // The /v fatal option is always appended after the caller's arguments.
            var startInfo = new ProcessStartInfo(multiOnePrinterExeFile, $"{arguments} /v fatal");
            using (var process = new Process())
            {
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                startInfo.UseShellExecute = false;
                startInfo.RedirectStandardOutput = true;
                startInfo.CreateNoWindow = true;

                process.StartInfo = startInfo;
                process.Start();
                // Output is read while waiting, so a tool writing more than the pipe buffer does
                // not block; the wait is capped at three seconds and a tool still running then
                // counts as failed.
                var outputReading = process.StandardOutput.ReadToEndAsync();
                if (!process.WaitForExit(3000))
                {
                    output = string.Empty;
                    LastExitCode = (int)MultiOnePrinterExitCode.ApplicationFailure;
                    return false;
                }

                output = outputReading.Result;
                LastExitCode = process.ExitCode;

                return process.ExitCode == (int)MultiOnePrinterExitCode.Success;
            }
        }

        /// <summary>
        /// Method to get the full path of the executable file
        /// </summary>
        /// <returns>Calculated path</returns>
        private static string GetMultiOnePrinterExecutableFullPath()
        {
            var multiOnePrinterExeFile = Path.GetDirectoryName(AssemblyInfo.GetAssemblyLocation());
            if (multiOnePrinterExeFile == null)
            {
                return string.Empty;
            }

            // The tool is looked up in a sibling directory of the directory holding the assembly;
            // the trailing separator makes the next Combine append the file name inside it.
            multiOnePrinterExeFile = Path.Combine(multiOnePrinterExeFile, @"..\Philips MultiOne Printer\");
            multiOnePrinterExeFile = Path.Combine(multiOnePrinterExeFile, MULTIONE_PRINTER_EXECUTABLE);
            return multiOnePrinterExeFile;
        }
    }
}
