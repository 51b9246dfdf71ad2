/*
 * Reads a workflow file as comma-separated option words and sets the base class's workflow flags
 * by whether each known word is present. A missing or empty file content leaves the flags
 * untouched.
 */
using System;
using System.IO;
using System.Linq;
using CommLayerInterface;

namespace MultiOneWorkflowCore
{
    [Obsolete]
    public class DeprecatedWorkflowFileParser : WorkflowFileParserBase
    {
        protected override void Parse(string fileLocation, CommType commType)
        {
            string fileData = ReadWorkflowFile(fileLocation);
            if (!string.IsNullOrEmpty(fileData))
            {
                ParseFileContent(fileData);
            }
        }

        private string ReadWorkflowFile(string file)
        {
            return File.ReadAllText(file);
        }

        private void ParseFileContent(string fileContents)
        {
            // Lowercasing and trimming make matching ignore case and spaces, so " Verify
            // ,MultiDevice" yields "verify" and "multidevice"; only whole tokens match.
            var options = fileContents.ToLower().Split(',').Select(p => p.Trim()).ToList();

            WriteAndVerify = options.Contains("verify");
            IdentifyAlways = options.Contains("identifyalways");
            MultipleDeviceConfiguring = options.Contains("multidevice");
        }
    }
}
