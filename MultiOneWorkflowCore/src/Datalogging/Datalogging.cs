/*
 * Defines the object tree written as a data-logging XML record for one configured device: a root
 * with a version attribute, holding device identity, raw feature XML and the details of the
 * configuration run. The constructors create every nested object, so a freshly built Datalogging
 * already has a complete tree that callers only fill in before serializing. String members default
 * to empty text rather than null, which keeps each element present in the XML output, since
 * XmlSerializer leaves out null members.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using DevLayer.Activity;
using CommLayerInterface;

namespace MultiOneWorkflowCore.Datalogging
{
    [XmlRoot(Namespace = "", IsNullable = false)]
    [Serializable()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class Datalogging
    {
        public Datalogging()
        {
            Device = new DataloggingDevice();
        }

        public DataloggingDevice Device { get; set; }

        [XmlAttribute]
        public byte Version { get; set; }
    }

    [Serializable()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class DataloggingDevice
    {
        public DataloggingDevice()
        {
            DeviceInfo = new DataloggingDeviceInfo();
            ConfigurationData = new DataloggingConfigurationData();
        }

        public DataloggingDeviceInfo DeviceInfo { get; set; }

        /// <summary>
        /// Serialized as a wrapper element containing one Feature element per node. No constructor
        /// creates this array, so it stays null, and is left out of the XML, until a caller assigns
        /// it.
        /// </summary>
        [XmlArrayItem("Feature", IsNullable = false)]
        public XmlNode[] Features { get; set; }

        public DataloggingConfigurationData ConfigurationData { get; set; }
    }

    [Serializable()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class DataloggingDeviceInfo
    {
        public string DeviceName { get; set; } = string.Empty;

        public string DeviceVersion { get; set; } = string.Empty;

        public string HardwareVersion { get; set; } = string.Empty;

        public string FirmwareRevision { get; set; } = string.Empty;

        public string DeviceIdentifier { get; set; } = string.Empty;

        public string TwelveNc { get; set; } = string.Empty;
    }

    [Serializable()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class DataloggingConfigurationData
    {
        public DataloggingConfigurationData()
        {
            BatchInfo = new DataloggingBatchInfo();
            CustomFields = new DataloggingCustomFields();
            WorkflowConfiguration = new DataloggingWorkflowConfiguration();
        }

        /// <summary>
        /// The timestamp is kept as text, so its format is whatever the caller writes.
        /// </summary>
        public string DateTime { get; set; } = string.Empty;

        public string SchedulerFile { get; set; } = string.Empty;

        public string FeatureFileLocation { get; set; } = string.Empty;

        public ConfigurationResult ConfigurationResult { get; set; }

        public CommType Protocol { get; set; }

        public DataloggingBatchInfo BatchInfo { get; set; }

        public DataloggingCustomFields CustomFields { get; set; }

        public DataloggingWorkflowConfiguration WorkflowConfiguration { get; set; }
    }

    [Serializable()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class DataloggingBatchInfo
    {
        /// <summary>
        /// Unsigned counters for the batch the device belonged to; neither is checked against the
        /// other here.
        /// </summary>
        public uint BatchSize { get; set; }

        public uint BatchProgress { get; set; }
    }

    [Serializable()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class DataloggingCustomFields
    {
        public string CustomField1 { get; set; } = string.Empty;

        public string CustomField2 { get; set; } = string.Empty;
    }

    [Serializable()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class DataloggingWorkflowConfiguration
    {
        public string WorkflowVersion { get; set; } = string.Empty;

        public string WorkflowType { get; set; } = string.Empty;

        public string FileLocation { get; set; } = string.Empty;

        /// <summary>
        /// These workflow options default to the text "Not Applicable", so a record states that
        /// explicitly for any option the caller leaves unset.
        /// </summary>
        public string Verify { get; set; } = "Not Applicable";

        public string IdentifyAlways { get; set; } = "Not Applicable";

        public string MultiDevice { get; set; } = "Not Applicable";

        public string CommissionAll { get; set; } = "Not Applicable";

        public string CheckDevicemodel { get; set; } = "Not Applicable";

        public string DaliFactoryNew { get; set; } = "Not Applicable";

        public string CheckDevicePresent { get; set; } = "Not Applicable";
    }
}
