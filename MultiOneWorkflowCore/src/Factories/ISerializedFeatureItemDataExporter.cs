/*
 * Exports a list of SerializedFeatureItemData as XML in two ways. One overload writes to a file
 * path and returns nothing; the other returns the XmlNodeList to the caller.
 */
using System.Collections.Generic;
using System.Xml;
using FeatureGenerics.ViewModel;

namespace MultiOneWorkflowCore.Factories
{
    internal interface ISerializedFeatureItemDataExporter
    {
        void Export(List<SerializedFeatureItemData> serializedFeatureItemDatas, string exportFilePath);
        XmlNodeList Export(List<SerializedFeatureItemData> serializedFeatureItemDatas);
    }
}
