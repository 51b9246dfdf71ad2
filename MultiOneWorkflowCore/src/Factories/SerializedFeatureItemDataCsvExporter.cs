using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using FeatureGenerics.ViewModel;

namespace MultiOneWorkflowCore.Factories
{
    using System.Text;

    /// <summary>
    /// Provides CSV export operations for the logging feature.
    /// </summary>
    internal class SerializedFeatureItemDataCsvExporter : ISerializedFeatureItemDataExporter 
    {
        /// <summary>
        /// File extension for an csv file.
        /// </summary>
        private const string FILE_EXTENSION = ".csv";

        /// <summary>
        /// Header and item separator for an csv file.
        /// </summary>
        private const char SEPARATOR = ',';
        
        /// <summary>
        /// Header lines and the data row are built up as fields during the recursion and cleared at
        /// the start of every Export call.
        /// </summary>
        private string _nameHeader;

        private string _unitHeader;

        private string _data;

        /// <summary>
        /// Handles the export based on the specified feature item data.
        /// </summary>
        /// <param name="serializedFeatureItemDatas">The feature item data to export.</param>
        /// <param name="exportFilePath">Path of the file that is used for exporting.</param>
        public void Export(List<SerializedFeatureItemData> serializedFeatureItemDatas, string exportFilePath)
        {
            _nameHeader = string.Empty;
            _unitHeader = string.Empty;
            _data = string.Empty;

            // The extension is always appended, so exportFilePath must not already end in ".csv"
            // or it will appear twice.
            string filePath = string.Format("{0}{1}", exportFilePath, FILE_EXTENSION);

            // Create a new file. (and replaces the existing file)

            FillHeaderAndLabelWithFeatureItemData(string.Empty, serializedFeatureItemDatas);

            // The false argument overwrites any existing file. The output is always three lines:
            // names, units and values, each ending in a trailing separator.
            using (StreamWriter streamWriter = new StreamWriter(filePath, false, Encoding.UTF8))
            {
                streamWriter.WriteLine(_nameHeader);
                streamWriter.WriteLine(_unitHeader);
                streamWriter.WriteLine(_data);
                streamWriter.Close();
            }
        }

        /// <summary>
        /// Export to an <see cref="XmlNodeList"/> is not supported by the CSV exporter.
        /// </summary>
        /// <param name="serializedFeatureItemDatas">The feature item data to export.</param>
        /// <returns>Never returns.</returns>
        public XmlNodeList Export(List<SerializedFeatureItemData> serializedFeatureItemDatas)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Leaf items (no child values) each add one column. Items with children recurse, and only
        /// the top-level group name is used as the prefix: deeper group names are dropped. For
        /// example, group "Lamp" with child "Power" in unit "W" gives "Lamp Power," / "W," /
        /// "&lt;value&gt;,".
        /// </summary>
        private void FillHeaderAndLabelWithFeatureItemData(string prefix, List<SerializedFeatureItemData> serializedFeatureItemDatas)
        {
            foreach(SerializedFeatureItemData serializedFeatureItemData in serializedFeatureItemDatas)
            {
                if (serializedFeatureItemData.ItemValues.Count == 0)
                {

                    string itemunit = string.Empty;

                    if (!string.IsNullOrEmpty(serializedFeatureItemData.ItemUnit))
                    {
                        itemunit = serializedFeatureItemData.ItemUnit;
                    }

                    if (!string.IsNullOrEmpty(prefix))
                    {
                        _nameHeader += Field(prefix + " " + serializedFeatureItemData.ItemName) + SEPARATOR;
                    }
                    else
                    {
                        _nameHeader += Field(serializedFeatureItemData.ItemName) + SEPARATOR;
                    }

                    _unitHeader += Field(itemunit) + SEPARATOR;
                    _data += Field(serializedFeatureItemData.ItemValue) + SEPARATOR;

                }
                else
                {
                    // A prefix that is already set is passed down unchanged, so nested groups keep
                    // the outermost name.
                    if (!string.IsNullOrEmpty(prefix))
                    {
                        FillHeaderAndLabelWithFeatureItemData(prefix, serializedFeatureItemData.ItemValues);
                    }
                    else
                    {
                        FillHeaderAndLabelWithFeatureItemData(serializedFeatureItemData.ItemName, serializedFeatureItemData.ItemValues);
                    }
                    
                }
            }
        }

        /// <summary>
        /// Quotes a field holding the separator, a quote or a line break, doubling its quotes, so
        /// it stays one column.
        /// </summary>
        private static string Field(string value)
        {
            if (value == null || value.IndexOfAny(new[] { SEPARATOR, '"', '\r', '\n' }) < 0)
            {
                return value;
            }

            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }
    }

    internal static class SerializedFeatureItemDataExporterFactory
    {
        /// <summary>
        /// Creates an export handling object based on the specified fileformat.
        /// </summary>
        /// <param name="fileFormat">e.g. *.csv or *.xml</param>
        /// <returns>An instance of an object that implements the <see cref="ISerializedFeatureItemDataExporter"/>. </returns>
        internal static ISerializedFeatureItemDataExporter CreateExpoter(FileFormat fileFormat)
        {
            // Stays null for any other FileFormat value, so callers get null rather than an
            // exception.
            ISerializedFeatureItemDataExporter serializedFeatureItemDataExporter = null;
            switch (fileFormat)
            {
                case FileFormat.CommaSeparatedValue:
                    serializedFeatureItemDataExporter = new SerializedFeatureItemDataCsvExporter();
                    break;
                case FileFormat.Xml:
                    serializedFeatureItemDataExporter = new SerializedFeatureItemDataXmlExporter();
                    break;
            }

            return serializedFeatureItemDataExporter;
        }
    }
}
