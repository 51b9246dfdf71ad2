/*
 * Reads a workflow options file of "key = value" lines into a dictionary, checks that the keys
 * required for the chosen communication type are present, then moves each known key into the
 * matching property inherited from WorkflowFileParserBase. Parse runs the steps in order: ReadFile
 * feeds each line to ParseLine, CheckMandatoryFields inspects the filled dictionary, and
 * UpdateSettings consumes it, removing every key it recognises. Format errors, bad boolean values
 * and leftover unknown keys surface as ArgumentException, while file access failures are wrapped
 * in WorkflowFileParserException. An empty path skips all of this and keeps the base class
 * defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CommLayerInterface;
using Languages;
using Resources = Languages.Resources;

namespace MultiOneWorkflowCore
{
    public class WorkflowFileParser : WorkflowFileParserBase
    {
        /// <summary>
        /// Holds the parsed pairs between ReadFile and UpdateSettings, with keys and values already
        /// lower-cased and trimmed; UpdateSettings removes each recognised key, so after a
        /// successful parse it is empty again.
        /// </summary>
        private readonly Dictionary<string, string> _settings = new Dictionary<string, string>();

        #region file tags (change here)

        /// <summary>
        /// Keys are matched against lower-cased file text, so these tags must stay lower case to
        /// ever match.
        /// </summary>
        private const string VERIFY = "daliverify";
        private const string IDENTIFY_ALWAYS = "daliidentifyalways";
        private const string MULTIPLE_DEVICE_CONFIGURING = "dalimultidevice";
        private const string COMMISSION_ALL = "dalicommissionall";
        private const string CHECK_DEVICE_MODEL = "checkdevicemodel";
        private const string DALI_FACTORY_NEW = "dalifactorynew";
        private const string ECO_FACTORYLINK_OUTPUT_LOCATION = "ecofactorylinkoutputlocation";
        private const string CHECK_DEVICE_PRESENT = "dalicheckdevicepresent";

        #endregion

        /// <summary>
        /// Values must equal these exactly after lower-casing, so "True" in the file is accepted
        /// but "yes" or "1" is not.
        /// </summary>
        private const string TRUE = "true";
        private const string FALSE = "false";
        /// <summary>
        /// Accepted in the file but discarded by UpdateSettings, so it neither sets a property nor
        /// counts as unknown.
        /// </summary>
        private const string VERSION = "fileversion";

        /// <summary>
        /// Each meaningful line must contain exactly one '=', so a value that itself contains '='
        /// is rejected.
        /// </summary>
        private const char LINE_DIVIDER = '=';
        private const char COMMENT = '#';

        /// <summary>
        /// A null or empty path leaves every default from the base class in place, including
        /// AllMandatoryFieldsProvided as true.
        /// </summary>
        protected override void Parse(string fileLocation, CommType commType)
        {
            // skip for none selection of option
            if (!string.IsNullOrEmpty(fileLocation))
            {
                ReadFile(fileLocation);
                // The mandatory check must run before UpdateSettings, because that step removes
                // the very keys it looks for.
                CheckMandatoryFields(commType);
                UpdateSettings();
            }
        }

        /// <summary>
        /// Decides only from which keys are present, not their values: NFC needs just
        /// checkdevicemodel, Dali needs seven keys (every tag except ecofactorylinkoutputlocation),
        /// and any other type leaves the flag false.
        /// </summary>
        private void CheckMandatoryFields(CommType commType)
        {
            AllMandatoryFieldsProvided = false;
            if (commType == CommType.NFC)
            {
                AllMandatoryFieldsProvided = _settings.ContainsKey(CHECK_DEVICE_MODEL);
            }
            else if (commType == CommType.Dali)
            {
                AllMandatoryFieldsProvided =
                    _settings.ContainsKey(VERIFY) &&
                    _settings.ContainsKey(IDENTIFY_ALWAYS) &&
                    _settings.ContainsKey(MULTIPLE_DEVICE_CONFIGURING) &&
                    _settings.ContainsKey(COMMISSION_ALL) &&
                    _settings.ContainsKey(CHECK_DEVICE_MODEL) &&
                    _settings.ContainsKey(DALI_FACTORY_NEW) &&
                    _settings.ContainsKey(CHECK_DEVICE_PRESENT);
            }


        }

        private void UpdateSettings()
        {
            if (_settings.ContainsKey(VERSION))
            {
                _settings.Remove(VERSION);
            }

            if (_settings.ContainsKey(VERIFY))
            {
                WriteAndVerify = ConvertTrueFalseToBoolean(_settings[VERIFY]);
                _settings.Remove(VERIFY);
            }

            if (_settings.ContainsKey(IDENTIFY_ALWAYS))
            {
                IdentifyAlways = ConvertTrueFalseToBoolean(_settings[IDENTIFY_ALWAYS]);
                _settings.Remove(IDENTIFY_ALWAYS);
            }

            if (_settings.ContainsKey(MULTIPLE_DEVICE_CONFIGURING))
            {
                MultipleDeviceConfiguring = ConvertTrueFalseToBoolean(_settings[MULTIPLE_DEVICE_CONFIGURING]);
                _settings.Remove(MULTIPLE_DEVICE_CONFIGURING);
            }

            if (_settings.ContainsKey(COMMISSION_ALL))
            {
                CommissionAll = ConvertTrueFalseToBoolean(_settings[COMMISSION_ALL]);
                _settings.Remove(COMMISSION_ALL);
            }

            if (_settings.ContainsKey(CHECK_DEVICE_MODEL))
            {
                CheckDeviceModel = ConvertTrueFalseToBoolean(_settings[CHECK_DEVICE_MODEL]);
                _settings.Remove(CHECK_DEVICE_MODEL);
            }


            if (_settings.ContainsKey(DALI_FACTORY_NEW))
            {
                DaliFactoryNew = ConvertTrueFalseToBoolean(_settings[DALI_FACTORY_NEW]);
                _settings.Remove(DALI_FACTORY_NEW);
            }

            // Presence of an output location alone enables EcoFactoryLink; the path is stored
            // lower-cased, because ParseLine lowered the whole line.
            if (_settings.ContainsKey(ECO_FACTORYLINK_OUTPUT_LOCATION))
            {
                EcoFactoryLinkEnabled = true;
                EcoFactoryLinkOutputLocation = _settings[ECO_FACTORYLINK_OUTPUT_LOCATION];
                _settings.Remove(ECO_FACTORYLINK_OUTPUT_LOCATION);
            }

            if (_settings.ContainsKey(CHECK_DEVICE_PRESENT))
            {
                CheckDevicePresent = ConvertTrueFalseToBoolean(_settings[CHECK_DEVICE_PRESENT]);
                _settings.Remove(CHECK_DEVICE_PRESENT);
            }

            // Whatever remains was not recognised; all leftovers are listed, one "key = value" per
            // line, in a single ArgumentException.
            if (_settings.Count > 0)
            {
                string unknown = string.Empty;
                foreach (KeyValuePair<string, string> entry in _settings)
                {
                    unknown += string.Format("{0} = {1}{2}", entry.Key, entry.Value, Environment.NewLine);
                }
                throw new ArgumentException(string.Format(Resources.WorkflowStrings.WorkflowFileParser_TooManyFieldsInFile, unknown));
            }
        }

        /// <summary>
        /// Strict two-value conversion; any other text, such as "on", throws ArgumentException
        /// naming the value.
        /// </summary>
        private bool ConvertTrueFalseToBoolean(string boolean)
        {
            if (boolean == TRUE)
            {
                return true;
            }
            if (boolean == FALSE)
            {
                return false;
            }

            throw new ArgumentException(string.Format(Resources.WorkflowStrings.WorkflowFileParser_InvalidArguments, boolean));
        }

        /// <summary>
        /// Streams the file line by line into ParseLine. File-system errors become
        /// WorkflowFileParserException with the path in the message, the two not-found cases being
        /// caught before the general IOException they derive from; ArgumentExceptions from
        /// ParseLine pass through unwrapped.
        /// </summary>
        private void ReadFile(string fileLocation)
        {
            StreamReader file = null;
            try
            {
                file = new StreamReader(fileLocation);
                string line;
                while ((line = file.ReadLine()) != null)
                {
                    ParseLine(line);
                }
            }
            catch (FileNotFoundException ex)
            {
                throw new WorkflowFileParserException(string.Format(Languages.Languages.PrefixWithErrorNumber(Resources.WorkflowStrings.WorkflowFileParser_WorkflowFileNotFound), fileLocation), ex);
            }
            catch (DirectoryNotFoundException ex)
            {
                throw new WorkflowFileParserException(string.Format(Languages.Languages.PrefixWithErrorNumber(Resources.WorkflowStrings.WorkflowFileParser_WorkflowFilePathNotFound), fileLocation), ex);
            }
            catch (IOException ex)
            {
                throw new WorkflowFileParserException(string.Format(Languages.Languages.PrefixWithErrorNumber(Resources.WorkflowStrings.WorkflowCore_WorkflowFileCouldNotBeParsed), fileLocation), ex);
            }
            finally
            {
                // Closes the reader whether parsing succeeded or threw; it is null only when
                // opening the file failed.
                file?.Close();
            }
        }

        private void ParseLine(string line)
        {
            // Example: "  DaliVerify = True" becomes "daliverify = true", splits into "daliverify
            // " and " true", and after trimming stores daliverify with value true.
            line = line.ToLower();
            // Only spaces are stripped, so a tab before '#' keeps the line from being treated as a
            // comment; a line of only spaces becomes empty and is skipped.
            line = line.TrimStart(' ');

            if (string.IsNullOrEmpty(line))
            {
                return;
            }
            if (line[0] == COMMENT)
            {
                return;
            }

            string[] elements = line.Split(LINE_DIVIDER);
            // Both zero and several '=' signs fail here, and the message quotes the lower-cased
            // line.
            if (elements.Length != 2)
            {
                throw new ArgumentException(string.Format(Resources.WorkflowStrings.WorkflowFileParser_InvalidLineInFile, line));
            }

            string parameter = elements[0].Trim();
            string value = elements[1].Trim();

            // Rejects lines such as "= true" or "daliverify =" where one side is blank after
            // trimming.
            if (string.IsNullOrEmpty(parameter) || string.IsNullOrEmpty(value))
            {
                throw new ArgumentException(string.Format(Resources.WorkflowStrings.WorkflowFileParser_InvalidParameterInFile, line));
            }

            // Dictionary.Add throws ArgumentException when a key appears twice in the file, so
            // duplicates are rejected rather than overwritten.
            _settings.Add(parameter, value);
        }
    }
}
