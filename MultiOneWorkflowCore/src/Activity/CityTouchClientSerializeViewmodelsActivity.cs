/*
 * Turns each device's feature handlers into one JSON document at the City Touch client location,
 * when a location is set. RunActivity projects the device-to-handlers map into anonymous objects,
 * serializes them with JavaScriptSerializer and writes the file. An empty location skips the
 * export and still succeeds. Write or serialization errors are logged, reported with the
 * serialization-error step and message, and fail the activity.
 */
using System;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;
using Activities;
using Languages.Resources;

namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// Serializes, per device, the features of its feature handlers (names, values and units) as
    /// JSON to the location set for the City Touch client.
    /// </summary>
    public class CityTouchClientSerializeViewmodelsActivity : Activities.Activity
    {
        readonly ICityTouchClientSerializeViewmodelsActivityContent _activityContent;

        public CityTouchClientSerializeViewmodelsActivity(ICityTouchClientSerializeViewmodelsActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name
        {
            get { return MultiOneWorkflowCore.Strings.CityTouchClientSerializeViewmodelsActivityReadableName; }
        }

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            _activityContent.SetCurrentStep(CityTouchClientSerializeViewmodelsActivityStep.CityTouchClientSerializeViewModelData.ToString());
            string location = _activityContent.CityTouchClientSerializedViewmodelsLocation;
            // A null or empty location means no export is configured, so the activity goes
            // straight to success.
            if (!string.IsNullOrEmpty(location))
            {
                try
                {
                    // The projection is lazy and only runs inside Serialize, so exceptions raised
                    // while reading the features surface within this try. The JSON is an array of
                    // objects with Device, UniqueId and a Features array; each feature has a Name
                    // plus Items of Name, Value and Unit.
                    var devices = _activityContent.DeviceFeatures.Select(device => new
                    {
                        Device = device.Key.Name,
                        device.Key.UniqueId,
                        Features = device.Value.Select(handler => new
                        {
                            handler.Name,
                            Items = handler.FeatureInfos.Select(item => new { Name = item.Item, item.Value, item.Unit })
                        })
                    });
                    // WriteAllText replaces an existing file, so earlier output at the same
                    // location is overwritten rather than appended to.
                    File.WriteAllText(location, new JavaScriptSerializer().Serialize(devices));
                }
                catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException || exception is ArgumentException || exception is NullReferenceException)
                {
                    string message = ComponentStrings.WorkflowCore_Activity_CityTouchClientSerializeViewmodelsActivity_SerializationError;
                    InvokeLoggableEvent(message);
                    _activityContent.StepAndGuiMessage = new Tuple<string, string>(CityTouchClientSerializeViewmodelsActivityStep.CityTouchClientSerializationError.ToString(), message);
                    InvokeFailure();
                    return;
                }
            }

            InvokeDone(new SuccessPurpose());
        }
    }
}
