using System.Collections.Generic;
using System.Linq;
using FeatureGenerics.ViewModel;
using FeaturesHandler;

namespace MultiOneWorkflowCore.Factories
{
    /// <summary>
    /// Builds the feature item data the exporters take: groups of items with their values.
    /// </summary>
    internal static class SerializedFeatureItemDataBuilder
    {
        internal static SerializedFeatureItemData Item(string name, string value, string unit = null)
        {
            return new SerializedFeatureItemData { ItemName = name, ItemValue = value ?? string.Empty, ItemUnit = unit };
        }

        internal static SerializedFeatureItemData Group(string name, IEnumerable<SerializedFeatureItemData> items)
        {
            return new SerializedFeatureItemData { ItemName = name, ItemValues = items.ToList() };
        }

        /// <summary>
        /// One group per feature, holding the feature's items.
        /// </summary>
        internal static List<SerializedFeatureItemData> Features(IEnumerable<IFeatureInfo> features)
        {
            return (features ?? Enumerable.Empty<IFeatureInfo>())
                .GroupBy(f => f.Feature)
                .Select(feature => Group(feature.Key, feature.Select(f => Item(f.Item, f.Value, f.Unit))))
                .ToList();
        }
    }
}
