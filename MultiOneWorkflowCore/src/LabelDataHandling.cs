using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace MultiOneWorkflowCore
{
    /// <summary>
    /// Contains all methods used to handle Zentevik MultiOne labels
    /// </summary>
    public static class LabelDataHandling
    {
        /// <summary>
        /// Method used to extract labels embedded in the code
        /// </summary>
        /// <returns>Collection of labels embedded with the workflow</returns>
        public static List<string> GetLabelsFromResource()
        {
            // Names come back without the resource prefix and extension, for example
            // MultiOneWorkflowCore.Resources.Small.label becomes Small.
            return Assembly.GetExecutingAssembly().GetManifestResourceNames()
                    .Where(x => x.EndsWith(".label"))
                    .Select(RemoveExtensions)
                    .ToList();
        }

        /// <summary>
        /// Method used to extract the specified label from the workflows embedded set of labels
        /// </summary>
        /// <param name="labelName">Name of the label to extract</param>
        /// <returns>Original label which was found by the resource name</returns>
        public static string GetLabelDataFromResource(string labelName)
        {
            var assembly = Assembly.GetExecutingAssembly();
            string label = string.Empty;
            // Only resources ending in .label are considered, so other embedded files can never be
            // returned by name.
            var resources = assembly.GetManifestResourceNames()
                                .Where(x => x.EndsWith(".label"));
            string resourceLabelName = string.Empty;
            foreach (var resource in resources)
            {
                // Both sides are lowered with the current culture, making the lookup
                // case-insensitive; the first match wins if two resource names differ only in
                // case.
                var parsedLabelName = RemoveExtensions(resource).ToLower(CultureInfo.CurrentCulture);
                // A null labelName throws here, but only when at least one label resource exists.
                var providedLabelName = labelName.ToLower(CultureInfo.CurrentCulture);
                if (parsedLabelName.Equals(providedLabelName))
                {
                    resourceLabelName = resource;
                    break;
                }
            }

            // An unknown name, or a resource whose stream cannot be opened, yields an empty string
            // rather than an exception, so callers must treat empty as not found.
            if (resourceLabelName != string.Empty)
            {
                using (var stream = assembly.GetManifestResourceStream(resourceLabelName))
                {
                    if (stream != null)
                    {
                        using (var reader = new StreamReader(stream))
                        {
                            label = reader.ReadToEnd();
                        }
                    }
                }
            }

            return label;
        }

        /// <summary>
        /// Method used to strip the resource prefix and the label extension from a resource name
        /// </summary>
        /// <param name="fullFile">File to parse to get the name of the label</param>
        /// <returns>Label name obtained from the full resource file name</returns>
        private static string RemoveExtensions(string fullFile)
        {
            // Replace removes every occurrence, not just a leading prefix or trailing extension,
            // so a name containing ".label" in the middle also loses that text.
            return fullFile.Replace("MultiOneWorkflowCore.Resources.", string.Empty).Replace(".label", string.Empty);
        }
    }
}
