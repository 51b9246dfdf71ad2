using System.Collections.Generic;

namespace MultiOneWorkflowCore
{
    /// <summary>
    /// Represents data used to populate the content of the Zentevik MultiOne label
    /// </summary>
    public class LabelContentData
    {
        /// <summary>
        /// Constructor of the <see cref="LabelContentData"/>
        /// </summary>
        /// <param name="featureContent">Content of the feature to be printed on the label</param>
        /// <param name="uniqueId">Unique Id of the feature to be printed on the label</param>
        /// <param name="customLine1">The first line of the custom text to be printed on the label</param>
        public LabelContentData(string featureContent, string uniqueId, string customLine1)
        {
            FeatureContent = featureContent;
            UniqueId = uniqueId;
            CustomLine1 = customLine1;
            // The date is fixed when the object is built, so a label printed after midnight from
            // an object built earlier still shows the earlier day; the invariant yyyy-MM-dd format
            // yields values such as 2024-03-07 regardless of culture separators.
            Date = System.DateTime.Today.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Gets or sets feature content printed on the label
        /// </summary>
        public string FeatureContent { get; set; }

        /// <summary>
        /// Gets or sets unique Id printed on the label
        /// </summary>
        public string UniqueId { get; set; }

        /// <summary>
        /// Gets or sets the custom line1 printed on the label
        /// </summary>
        public string CustomLine1 { get; set; }

        /// <summary>
        /// Gets the date printed on the label
        /// </summary>
        private string Date { get; }

        /// <summary>
        /// Gets the all data provided in this container
        /// </summary>
        /// <returns>List of key value pairs representing label content data</returns>
        public List<KeyValuePair<string, string>> GetLabelContentData()
        {
            // Keys must match the field names used in the label templates; the printer tool
            // receives them joined as Key:Value pairs, so a null property becomes an empty value
            // after the colon.
            return new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("FeatureContent", FeatureContent),
                new KeyValuePair<string, string>("UniqueId", UniqueId),
                new KeyValuePair<string, string>("Date", Date),
                new KeyValuePair<string, string>("CustomLine1", CustomLine1)
            };
        }
    }
}
