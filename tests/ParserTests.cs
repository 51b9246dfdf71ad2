/*
 * Tests the settings-file parser against files written into a per-instance temporary folder, which
 * Dispose deletes. xUnit creates a new class instance for each test, so every test gets its own
 * folder. The cases cover a full DALI file, mandatory keys per protocol, malformed or repeated
 * lines, a missing file or folder, and the older comma-separated format.
 */
using System;
using System.IO;
using CommLayerInterface;
using MultiOneWorkflowCore;
using Xunit;

namespace MultiOneWorkflowCore.Tests
{
    public class ParserTests : IDisposable
    {
        /// <summary>
        /// Values mix cases such as TRUE, so this file also checks that booleans are read
        /// regardless of case.
        /// </summary>
        private const string DALI_SETTINGS = "# DALI settings\n" +
            "FileVersion = 1\n" +
            "DaliVerify = false\n" +
            "DaliIdentifyAlways = TRUE\n" +
            "DaliMultiDevice = true\n" +
            "DaliCommissionAll = false\n" +
            "CheckDeviceModel = true\n" +
            "DaliFactoryNew = false\n" +
            "DaliCheckDevicePresent = true\n";

        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public ParserTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private string Write(string content)
        {
            // A GUID file name keeps several writes within one test from overwriting each other.
            string path = Path.Combine(_folder, Guid.NewGuid() + ".txt");
            File.WriteAllText(path, content);
            return path;
        }

        [Fact]
        public void ParsesDaliSettingsFile()
        {
            var parser = new WorkflowFileParser();
            parser.ParseWorkflowFile(Write(DALI_SETTINGS + "EcoFactoryLinkOutputLocation = /tmp/Out\n"), CommType.Dali);

            Assert.True(parser.AllMandatoryFieldsProvided);
            Assert.False(parser.WriteAndVerify);
            Assert.True(parser.IdentifyAlways);
            Assert.True(parser.MultipleDeviceConfiguring);
            Assert.False(parser.CommissionAll);
            Assert.True(parser.CheckDeviceModel);
            Assert.False(parser.DaliFactoryNew);
            Assert.True(parser.CheckDevicePresent);
            Assert.True(parser.EcoFactoryLinkEnabled);
            // The path was written as /tmp/Out but is read back lowercased.
            Assert.Equal("/tmp/out", parser.EcoFactoryLinkOutputLocation);
        }

        [Fact]
        public void ReportsMissingMandatoryKeysPerProtocol()
        {
            var parser = new WorkflowFileParser();
            string nfcFile = Write("CheckDeviceModel = true\n");

            // One parser instance is reused here. Its AllMandatoryFieldsProvided reflects only the
            // latest parse and the protocol passed to it.
            parser.ParseWorkflowFile(nfcFile, CommType.NFC);
            Assert.True(parser.AllMandatoryFieldsProvided);

            parser.ParseWorkflowFile(nfcFile, CommType.Dali);
            Assert.False(parser.AllMandatoryFieldsProvided);

            parser.ParseWorkflowFile(Write("DaliVerify = true\n"), CommType.NFC);
            Assert.False(parser.AllMandatoryFieldsProvided);
        }

        /// <summary>
        /// Messages report lowercased text: only the value for a boolean that cannot be parsed, and
        /// the whole trimmed line otherwise.
        /// </summary>
        [Theory]
        [InlineData("Unknown = true\n", "unknown = true")]
        [InlineData("DaliVerify = yes\n", "yes")]
        [InlineData("DaliVerify true\n", "daliverify true")]
        [InlineData("DaliVerify = true = false\n", "daliverify = true = false")]
        [InlineData("DaliVerify = \n", "daliverify =")]
        public void RejectsInvalidLines(string line, string reported)
        {
            var exception = Assert.Throws<ArgumentException>(() => new WorkflowFileParser().ParseWorkflowFile(Write(line), CommType.Dali));

            Assert.Contains(reported, exception.Message);
        }

        [Fact]
        public void RejectsRepeatedKey()
        {
            // The repeated key differs from the first only in case, so keys are compared without
            // regard to case.
            Assert.Throws<ArgumentException>(() => new WorkflowFileParser().ParseWorkflowFile(Write(DALI_SETTINGS + "daliverify = true\n"), CommType.Dali));
        }

        [Fact]
        public void MissingFileOrFolderIsParserException()
        {
            string missingFile = Path.Combine(_folder, "missing.txt");
            string missingFolder = Path.Combine(_folder, "missing", "workflow.txt");

            var fileException = Assert.Throws<WorkflowFileParserException>(() => new WorkflowFileParser().ParseWorkflowFile(missingFile, CommType.Dali));
            var folderException = Assert.Throws<WorkflowFileParserException>(() => new WorkflowFileParser().ParseWorkflowFile(missingFolder, CommType.Dali));

            // A missing file gives E1001 with the exact path. A missing folder gives E1002 with
            // the path somewhere in the message.
            Assert.Equal($"E1001: The workflow file '{missingFile}' was not found.", fileException.Message);
            Assert.StartsWith("E1002: ", folderException.Message);
            Assert.Contains(missingFolder, folderException.Message);
        }

        [Fact]
        public void ParsesLegacyWorkflowFile()
        {
#pragma warning disable CS0612
            // The old parser is marked obsolete, so the CS0612 warning is switched off only around
            // its construction.
            var parser = new DeprecatedWorkflowFileParser();
#pragma warning restore CS0612
            // The flags are separated by commas and vary in spacing and case. IdentifyAlways is
            // not listed, so it stays false.
            parser.ParseWorkflowFile(Write("Verify , MultiDevice, verifyall"), CommType.Dali);

            Assert.True(parser.WriteAndVerify);
            Assert.False(parser.IdentifyAlways);
            Assert.True(parser.MultipleDeviceConfiguring);
        }
    }
}
