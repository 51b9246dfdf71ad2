/*
 * Checks the label layouts embedded as resources and the external printer tool that previews and
 * prints them. Layouts are looked up by name through LabelDataHandling. LabelPrinters then passes
 * a layout and its key-value content to the tool and maps the tool's result to an exit code. The
 * printing tests need the tool installed next to the assembly and the LabelPrinter queue
 * available.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using MultiOneWorkflowCore;
using Xunit;

namespace MultiOneWorkflowCore.Tests
{
    public class LabelTests
    {
        private const string TEST_PRINTER = "LabelPrinter";

        [Fact]
        public void ListsAndReadsEmbeddedLabels()
        {
            List<string> labels = LabelDataHandling.GetLabelsFromResource();

            Assert.Contains("Small", labels);
            Assert.Contains("Large", labels);
            Assert.Contains("<Text Name=\"CustomLine1\"", LabelDataHandling.GetLabelDataFromResource("Large"));
        }

        [Fact]
        public void LabelLookupIgnoresCaseAndGivesEmptyForUnknown()
        {
            Assert.Equal(LabelDataHandling.GetLabelDataFromResource("Small"), LabelDataHandling.GetLabelDataFromResource("sMALL"));
            // A name that matches no layout gives an empty string, not an exception.
            Assert.Equal(string.Empty, LabelDataHandling.GetLabelDataFromResource("Medium"));
        }

        [Fact]
        public void PrintsThroughThePrinterTool()
        {
            string label = LabelDataHandling.GetLabelDataFromResource("Large");
            var content = new LabelContentData("AOC 350 mA", "0011223344556677", "Line 1").GetLabelContentData();

            Assert.True(LabelPrinters.ValidateMultiOnePrinterExecutableExistence());
            Assert.Contains(TEST_PRINTER, LabelPrinters.GetPrinters(LabelPrinters.MULTIONE_PRINTER_ARGUMENT_ALL_PRINTERS));
            // The argument filters the printer list; a name that matches no queue gives an empty
            // list.
            Assert.Empty(LabelPrinters.GetPrinters("zebra"));
            using (Bitmap preview = LabelPrinters.GetLabelPreview(label))
            {
                // The Large layout renders to an 890-pixel-wide preview.
                Assert.Equal(890, preview.Width);
            }

            Assert.Equal(MultiOnePrinterExitCode.Success, LabelPrinters.Print(TEST_PRINTER, label, content));

            // The tool sits one folder above the assembly's folder. Moving it away makes Print
            // report ApplicationFailure, and the finally block moves it back so later tests still
            // find it.
            string tool = Path.Combine(Path.GetDirectoryName(typeof(LabelPrinters).Assembly.Location), "..", "Philips MultiOne Printer", "MultiOnePrinter.exe");
            File.Move(tool, tool + ".moved");
            try
            {
                Assert.Equal(MultiOnePrinterExitCode.ApplicationFailure, LabelPrinters.Print(TEST_PRINTER, label, content));
            }
            finally
            {
                File.Move(tool + ".moved", tool);
            }
        }

        [Fact]
        public void PrinterToolRejectsMissingOrUnknownPrinterAndBadLabels()
        {
            string label = LabelDataHandling.GetLabelDataFromResource("Small");
            var content = new LabelContentData("AOC", "1", "custom").GetLabelContentData();

            Assert.Equal(MultiOnePrinterExitCode.NoPrinterProvidedForPrinting, LabelPrinters.Print(string.Empty, label, content));
            Assert.Equal(MultiOnePrinterExitCode.PrintingFailedInvalidPrinterName, LabelPrinters.Print("NoSuchPrinter", label, content));
            // A bare Label element is rejected as a layout, and an empty content key is rejected
            // as content.
            Assert.Equal(MultiOnePrinterExitCode.InvalidLabelProvided, LabelPrinters.Print(TEST_PRINTER, "<Label/>", content));
            Assert.Equal(MultiOnePrinterExitCode.InvalidLabelContentProvided, LabelPrinters.Print(TEST_PRINTER, label, new[] { new KeyValuePair<string, string>(string.Empty, "no key") }));
            // Text that is not a layout gives a null preview instead of throwing.
            Assert.Null(LabelPrinters.GetLabelPreview("not a label"));
        }
    }
}
