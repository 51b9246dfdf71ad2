/*
 * Exercises the workflow configuration checks with xUnit facts: the general validator, the
 * protocol-specific validator, the strategy that maps a communication type to a validator, and
 * error-number prefixing of message text. Each fact builds configurations and runs a check that
 * writes its verdict into IsValid and ErrorMessage, then asserts on those two properties. The
 * shared Valid() baseline has no conflicts but starts marked invalid with a stale message, so a
 * passing check must overwrite both.
 */
using System;
using System.IO;
using CommLayerInterface;
using MultiOneWorkflowCore;
using Xunit;

namespace MultiOneWorkflowCore.Tests
{
    public class ValidatorTests
    {
        /// <summary>
        /// IdentifyAlways is set so that turning on MultipleDeviceConfiguring alone does not raise
        /// E1102; the facts below change flags from this baseline to hit one conflict each.
        /// </summary>
        private static WorkflowConfiguration Valid()
        {
            return new WorkflowConfiguration { IdentifyAlways = true, IsValid = false, ErrorMessage = "stale" };
        }

        [Fact]
        public void ValidConfigurationClearsEarlierError()
        {
            var configuration = Valid();

            WorkflowFileValidator.ValidateWorkflowFile(configuration);

            Assert.True(configuration.IsValid);
            Assert.Equal(string.Empty, configuration.ErrorMessage);
        }

        [Fact]
        public void EachConflictInvalidatesWithItsNumberedMessage()
        {
            // Each configuration differs from the baseline by one conflicting pair, and the
            // expected codes E1101 to E1103 follow the same order.
            var verify = Valid();
            verify.MultipleDeviceConfiguring = true;
            verify.WriteAndVerify = true;
            var singleIdentify = Valid();
            singleIdentify.MultipleDeviceConfiguring = true;
            singleIdentify.IdentifyAlways = false;
            var factoryNew = Valid();
            factoryNew.CommissionAll = true;
            factoryNew.DaliFactoryNew = true;

            WorkflowFileValidator.ValidateWorkflowFile(verify);
            WorkflowFileValidator.ValidateWorkflowFile(singleIdentify);
            WorkflowFileValidator.ValidateWorkflowFile(factoryNew);

            Assert.False(verify.IsValid);
            Assert.StartsWith("E1101: ", verify.ErrorMessage);
            Assert.False(singleIdentify.IsValid);
            Assert.StartsWith("E1102: ", singleIdentify.ErrorMessage);
            Assert.False(factoryNew.IsValid);
            Assert.StartsWith("E1103: ", factoryNew.ErrorMessage);
        }

        [Fact]
        public void ProtocolConflictsApplyToD4iOnly()
        {
            var multiple = Valid();
            multiple.MultipleDeviceConfiguring = true;
            var missingFolder = Valid();
            missingFolder.EcoFactoryLinkEnabled = true;
            // A fresh GUID under the temp folder names a directory that should not exist, so E1105
            // is raised and its message quotes the path verbatim.
            missingFolder.EcoFactoryLinkOutputLocation = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var dali = Valid();
            dali.MultipleDeviceConfiguring = true;

            WorkflowFileValidator.ValidateWorkflowFileForProtocol(multiple, CommType.DALI_D4i_FT);
            WorkflowFileValidator.ValidateWorkflowFileForProtocol(missingFolder, CommType.DALI_D4i_FT);
            // These are the same flags as the first D4i case, yet Dali must stay valid, which
            // shows that E1104 is checked only for D4i.
            WorkflowFileValidator.ValidateWorkflowFileForProtocol(dali, CommType.Dali);

            Assert.StartsWith("E1104: ", multiple.ErrorMessage);
            Assert.Equal($"E1105: The EcoFactoryLink output location '{missingFolder.EcoFactoryLinkOutputLocation}' does not exist.", missingFolder.ErrorMessage);
            Assert.True(dali.IsValid);
        }

        [Fact]
        public void StrategyPicksTheValidatorOfTheProtocol()
        {
            // IdentifyAlways limits this case to the E1101 pair, so the Dali validator must reject
            // it.
            var conflicting = new WorkflowConfiguration { MultipleDeviceConfiguring = true, WriteAndVerify = true, IdentifyAlways = true, IsValid = true };
            var forDali = conflicting;
            var forNfc = new WorkflowConfiguration { MultipleDeviceConfiguring = true, WriteAndVerify = true, IsValid = false, ErrorMessage = "stale" };
            var forNone = new WorkflowConfiguration { MultipleDeviceConfiguring = true, WriteAndVerify = true, IsValid = true, ErrorMessage = "kept" };

            WorkflowFileValidatorStrategy.GetWorkflowFileValidator(CommType.Dali).ValidateWorkflowFileForProtocol(forDali);
            // NFC accepts the same conflicting flags and clears the stale message, while None
            // leaves both properties exactly as they were given.
            WorkflowFileValidatorStrategy.GetWorkflowFileValidator(CommType.NFC).ValidateWorkflowFileForProtocol(forNfc);
            WorkflowFileValidatorStrategy.GetWorkflowFileValidator(CommType.None).ValidateWorkflowFileForProtocol(forNone);

            Assert.False(forDali.IsValid);
            Assert.True(forNfc.IsValid);
            Assert.Equal(string.Empty, forNfc.ErrorMessage);
            Assert.True(forNone.IsValid);
            Assert.Equal("kept", forNone.ErrorMessage);
        }

        [Fact]
        public void PrefixesOnlyKnownErrorMessages()
        {
            // The expected text keeps its {0} placeholder, so the number is added to the raw
            // resource string before any formatting.
            Assert.Equal("E1001: The workflow file '{0}' was not found.", Languages.Languages.PrefixWithErrorNumber(Languages.Resources.WorkflowStrings.WorkflowFileParser_WorkflowFileNotFound));
            Assert.Equal("Some other text", Languages.Languages.PrefixWithErrorNumber("Some other text"));
        }
    }
}
