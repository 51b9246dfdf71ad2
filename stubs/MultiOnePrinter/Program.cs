// Stand-in for the MultiOne Printer tool (a host program): lists the installed printers, writes a
// label preview and prints a label filled with content, through System.Drawing.Printing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using MultiOneWorkflowCore;

namespace MultiOnePrinter
{
    public static class Program
    {
        private const string SHARED_CACHE_DIR = "Zentevik MultiOne Shared Cache";
        private const string PREVIEW_FILE_NAME = "LabelPreview.png";
        private const string CONTENT_SEPARATOR = "%%";

        private static readonly string[] Switches = { "/prl", "/lbprev", "/pr", "/lb", "/lbc", "/v" };

        public static int Main(string[] args)
        {
            try
            {
                return (int)Run(ReadArguments(args));
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine(exception.Message);
                return (int)MultiOnePrinterExitCode.ApplicationFailure;
            }
        }

        /// <summary>
        /// Pairs each switch with the value that follows it; a switch without one gets null.
        /// </summary>
        private static Dictionary<string, string> ReadArguments(string[] args)
        {
            var arguments = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < args.Length; i++)
            {
                if (!IsSwitch(args[i]))
                {
                    return null;
                }

                bool hasValue = i + 1 < args.Length && !IsSwitch(args[i + 1]);
                arguments[args[i]] = hasValue ? args[++i] : null;
            }

            return arguments;
        }

        private static bool IsSwitch(string argument)
        {
            return Switches.Contains(argument, StringComparer.OrdinalIgnoreCase);
        }

        private static MultiOnePrinterExitCode Run(Dictionary<string, string> arguments)
        {
            if (arguments == null)
            {
                return MultiOnePrinterExitCode.InvalidArgumentsProvided;
            }

            arguments.Remove("/v");
            if (arguments.Count == 0)
            {
                return MultiOnePrinterExitCode.NoArgumentsProvided;
            }

            if (arguments.ContainsKey("/prl"))
            {
                return ListPrinters(arguments["/prl"]);
            }

            if (arguments.ContainsKey("/lbprev"))
            {
                return Preview(arguments["/lbprev"]);
            }

            if (arguments.ContainsKey("/pr") || arguments.ContainsKey("/lb") || arguments.ContainsKey("/lbc"))
            {
                return Print(Value(arguments, "/pr"), Value(arguments, "/lb"), Value(arguments, "/lbc"));
            }

            return MultiOnePrinterExitCode.InvalidArgumentsProvided;
        }

        private static string Value(Dictionary<string, string> arguments, string name)
        {
            return arguments.TryGetValue(name, out string value) ? value : null;
        }

        private static MultiOnePrinterExitCode ListPrinters(string type)
        {
            if (type != "all" && type != "dymo")
            {
                return MultiOnePrinterExitCode.InvalidArgumentsProvided;
            }

            foreach (string printer in PrinterSettings.InstalledPrinters)
            {
                if (type == "all" || printer.IndexOf(type, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    Console.WriteLine(printer);
                }
            }

            return MultiOnePrinterExitCode.Success;
        }

        private static MultiOnePrinterExitCode Preview(string labelFile)
        {
            XElement label = LoadLabel(labelFile);
            if (label == null)
            {
                return MultiOnePrinterExitCode.InvalidLabelProvided;
            }

            var fields = label.Elements("Text").ToDictionary(t => (string)t.Attribute("Name"), t => $"<{(string)t.Attribute("Name")}>");
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), SHARED_CACHE_DIR);
            try
            {
                Directory.CreateDirectory(folder);
                using (Bitmap image = Draw(label, fields))
                {
                    image.Save(Path.Combine(folder, PREVIEW_FILE_NAME), ImageFormat.Png);
                }
            }
            catch (Exception)
            {
                return MultiOnePrinterExitCode.LabelPreviewFailed;
            }

            return MultiOnePrinterExitCode.Success;
        }

        private static MultiOnePrinterExitCode Print(string printer, string labelFile, string content)
        {
            if (string.IsNullOrEmpty(printer))
            {
                return MultiOnePrinterExitCode.NoPrinterProvidedForPrinting;
            }

            if (string.IsNullOrEmpty(labelFile))
            {
                return MultiOnePrinterExitCode.NoLabelProvidedForPrinting;
            }

            if (string.IsNullOrEmpty(content))
            {
                return MultiOnePrinterExitCode.NoLabelContentProvidedForPrinting;
            }

            XElement label = LoadLabel(labelFile);
            if (label == null)
            {
                return MultiOnePrinterExitCode.InvalidLabelProvided;
            }

            // Every pair is Key:Value; a key that names no text field of the label is not printed.
            var fields = new Dictionary<string, string>();
            foreach (string pair in content.Split(new[] { CONTENT_SEPARATOR }, StringSplitOptions.None))
            {
                int colon = pair.IndexOf(':');
                if (colon <= 0)
                {
                    return MultiOnePrinterExitCode.InvalidLabelContentProvided;
                }

                fields[pair.Substring(0, colon)] = pair.Substring(colon + 1);
            }

            var installed = PrinterSettings.InstalledPrinters.Cast<string>().ToList();
            if (installed.Count == 0)
            {
                return MultiOnePrinterExitCode.PrintingFailedNoPrinters;
            }

            if (!installed.Contains(printer))
            {
                return MultiOnePrinterExitCode.PrintingFailedInvalidPrinterName;
            }

            try
            {
                using (Bitmap image = Draw(label, fields))
                using (var document = new PrintDocument())
                {
                    document.PrinterSettings.PrinterName = printer;
                    if (!document.PrinterSettings.IsValid)
                    {
                        return MultiOnePrinterExitCode.PrintingFailedPrinterNotConnected;
                    }

                    document.PrintPage += (sender, e) => e.Graphics.DrawImage(image, 0, 0);
                    document.Print();
                }
            }
            catch (Exception)
            {
                return MultiOnePrinterExitCode.LabelDataPrinterFailed;
            }

            return MultiOnePrinterExitCode.Success;
        }

        /// <summary>
        /// A label is an XML Label element with a size and its Text fields; anything else is no label.
        /// </summary>
        private static XElement LoadLabel(string labelFile)
        {
            try
            {
                XElement label = XElement.Load(labelFile);
                bool valid = label.Name == "Label" && (int?)label.Attribute("Width") > 0 && (int?)label.Attribute("Height") > 0 &&
                             label.Elements("Text").All(t => !string.IsNullOrEmpty((string)t.Attribute("Name")));
                return valid ? label : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static Bitmap Draw(XElement label, Dictionary<string, string> fields)
        {
            var image = new Bitmap((int)label.Attribute("Width"), (int)label.Attribute("Height"));
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.Clear(Color.White);
                foreach (XElement text in label.Elements("Text"))
                {
                    if (fields.TryGetValue((string)text.Attribute("Name"), out string value))
                    {
                        using (var font = new Font(FontFamily.GenericSansSerif, (float?)text.Attribute("FontSize") ?? 10f))
                        {
                            graphics.DrawString(value, font, Brushes.Black, (float?)text.Attribute("X") ?? 0f, (float?)text.Attribute("Y") ?? 0f);
                        }
                    }
                }
            }

            return image;
        }
    }
}
