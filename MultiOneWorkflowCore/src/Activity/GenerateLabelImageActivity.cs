/*
 * Draws a label bitmap when direct printing is enabled and stores it in LabelImage, which is
 * cleared at the start of each run. RunActivity lists the seven possible fields as (enabled,
 * label, value) tuples, keeps the enabled ones and fails on the first enabled field without a
 * value. Draw then writes the text fields one per line on a white background and, when the QR
 * field is on, places a QR code of the unique ID to their right.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Activities;
using FeaturesHandler;
using QRCoder;

namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// With direct printing enabled, draws the label image with the selected fields: AOC current,
    /// the custom fields, date, unique ID, device version and a QR code of the unique ID.
    /// </summary>
    public class GenerateLabelImageActivity : Activities.Activity
    {
        private const int WIDTH = 600;
        private const int LINE_HEIGHT = 32;
        private const int MARGIN = 10;
        private const string AOC_FEATURE = "AOC";

        readonly IGenerateLabelImageActivityContent _activityContent;

        public GenerateLabelImageActivity(IGenerateLabelImageActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name
        {
            get { return MultiOneWorkflowCore.Strings.GenerateLabelImageActivityReadableName; }
        }

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            _activityContent.SetCurrentStep(GenerateLabelImageActivityStep.GenerateLabelImage.ToString());
            // Cleared first, so a disabled printer or a failing field leaves no image from an
            // earlier device behind.
            _activityContent.LabelImage = null;
            if (!_activityContent.LabelPrintingEnablePrinter)
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            // The AOC value comes from the first written feature named AOC. Without one, the AOC
            // field has no value and fails if it is selected.
            IFeatureInfo aoc = _activityContent.FeaturesWrittenToDevice?.FirstOrDefault(f => f.Feature == AOC_FEATURE);
            // The last collected unique ID is used. When that list is null or empty, the written
            // device's ID is used instead.
            string uniqueId = _activityContent.UniqueDeviceIds?.LastOrDefault() ?? _activityContent.WriteDevice?.UniqueId;
            var fields = new List<Tuple<bool, string, string>>
            {
                Tuple.Create(_activityContent.LabelPrintingPrintAocCurrent, "AOC current", aoc == null ? null : $"{aoc.Value} {aoc.Unit}".Trim()),
                Tuple.Create(_activityContent.LabelPrintingPrintCustomField1, "Custom field 1", _activityContent.SpecificLabelDataValue1),
                Tuple.Create(_activityContent.LabelPrintingPrintCustomField2, "Custom field 2", _activityContent.SpecificLabelDataValue2),
                Tuple.Create(_activityContent.LabelPrintingPrintDate, "Date", DateTime.Today.ToString("yyyy-MM-dd")),
                Tuple.Create(_activityContent.LabelPrintingPrintDeviceUniqueId, "Unique ID", uniqueId),
                Tuple.Create(_activityContent.LabelPrintingPrintVersion, "Version", _activityContent.WriteDevice?.DeviceVersion),
                Tuple.Create(_activityContent.LabelPrintingPrintQrCode, "QR code", uniqueId)
            }.Where(field => field.Item1).ToList();

            // Only enabled fields were kept, so an unselected field without a value does no harm.
            // For example, with Date and Custom field 1 selected and Value1 empty, the activity
            // fails naming Custom field 1.
            Tuple<bool, string, string> missing = fields.FirstOrDefault(field => string.IsNullOrEmpty(field.Item3));
            if (missing != null)
            {
                string message = string.Format(MultiOneWorkflowCore.Strings.GenerateLabelImageActivity_FieldWithoutValue, missing.Item2);
                InvokeLoggableEvent(message);
                _activityContent.StepAndGuiMessage = new Tuple<string, string>(GenerateLabelImageActivityStep.LabelCreationError.ToString(), message);
                InvokeFailure();
                return;
            }

            // The QR field is drawn as an image, not as text, so it is removed from the text
            // lines.
            _activityContent.LabelImage = Draw(fields.Where(field => field.Item2 != "QR code").Select(field => $"{field.Item2}: {field.Item3}").ToList(),
                _activityContent.LabelPrintingPrintQrCode ? uniqueId : null);
            InvokeDone(new SuccessPurpose());
        }

        private static Bitmap Draw(List<string> lines, string qrText)
        {
            Bitmap qrCode = null;
            if (qrText != null)
            {
                // Uses Q-level error correction and 4 pixels per module; the PNG bytes are loaded
                // into a Bitmap through a stream.
                using (var generator = new QRCodeGenerator())
                using (QRCodeData data = generator.CreateQrCode(qrText, QRCodeGenerator.ECCLevel.Q))
                using (var stream = new MemoryStream(new PngByteQRCode(data).GetGraphic(4)))
                {
                    qrCode = new Bitmap(stream);
                }
            }

            // For example, three text lines and no QR code give 3 * 32 + 2 * 10 = 116 pixels high
            // and 600 wide. A QR code taller than the text sets the height instead.
            int height = Math.Max(lines.Count * LINE_HEIGHT, qrCode?.Height ?? 0) + 2 * MARGIN;
            var image = new Bitmap(WIDTH + (qrCode?.Width ?? 0), height);
            using (Graphics graphics = Graphics.FromImage(image))
            using (var font = new Font(FontFamily.GenericSansSerif, 14f))
            {
                graphics.Clear(Color.White);
                for (int i = 0; i < lines.Count; i++)
                {
                    // Line i starts at y = 10 + i * 32, so three lines start at 10, 42 and 74.
                    graphics.DrawString(lines[i], font, Brushes.Black, MARGIN, MARGIN + i * LINE_HEIGHT);
                }

                if (qrCode != null)
                {
                    // The QR code sits at x = WIDTH, just right of the text area. It is disposed
                    // once drawn, since only the returned image is kept.
                    graphics.DrawImage(qrCode, WIDTH, MARGIN);
                    qrCode.Dispose();
                }
            }

            return image;
        }
    }
}
