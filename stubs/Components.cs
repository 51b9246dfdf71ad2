// Stand-in for the MultiOne scheduler, traceability, security, database and DALI communication
// components (Scheduler, Traceability, Security.Activity, DatabaseHandler, DaliCommunicationModule):
// their activities, which act on the simulated bus.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Activities;
using CommLayer;
using DeviceLayerInterface;
using DevLayer.Activity;
using FeaturesHandler;
using Languages.Resources;
using Scheduler;

namespace Scheduler
{
    public enum ScheduleFileTypes
    {
        Schedule,
        SingleShot
    }

    /// <summary>
    /// The "Feature.Item [unit] = value" lines of a schedule file, applied in order.
    /// </summary>
    public class Schedule
    {
        public List<KeyValuePair<string, string>> Lines { get; set; } = new List<KeyValuePair<string, string>>();
    }
}

namespace Scheduler.Activity
{
    public interface ILoadScheduleFileActivityContent : IStepActivityContent
    {
        string SchedulerFileLocation { get; set; }

        string SingleShotSchedulerFileLocation { get; set; }

        Dictionary<ScheduleFileTypes, Schedule> Schedules { get; set; }
    }

    public interface ICheckScheduleFileActivityContent : IStepActivityContent
    {
        Dictionary<ScheduleFileTypes, Schedule> Schedules { get; set; }
    }

    public interface IExecuteScheduleActivityContent : IStepActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        IDevice WriteDevice { get; set; }

        ConfigurationResult ConfigurationResult { get; set; }

        Dictionary<ScheduleFileTypes, Schedule> Schedules { get; set; }
    }

    /// <summary>
    /// Loads the schedule files that are set; with none set nothing is loaded.
    /// </summary>
    public class LoadScheduleFileActivity : StandInActivity<ILoadScheduleFileActivityContent>
    {
        public LoadScheduleFileActivity(ILoadScheduleFileActivityContent content, bool waitForUserInput) : base(content, waitForUserInput, "Load schedule file")
        {
        }

        protected override void RunActivity()
        {
            Content.SetCurrentStep("LoadScheduleFile");
            var schedules = new Dictionary<ScheduleFileTypes, Schedule>();
            var files = new Dictionary<ScheduleFileTypes, string>
            {
                { ScheduleFileTypes.Schedule, Content.SchedulerFileLocation },
                { ScheduleFileTypes.SingleShot, Content.SingleShotSchedulerFileLocation }
            };
            foreach (KeyValuePair<ScheduleFileTypes, string> file in files.Where(f => !string.IsNullOrEmpty(f.Value)))
            {
                try
                {
                    schedules[file.Key] = new Schedule { Lines = FeatureItem.ReadLines(file.Value) };
                }
                catch (Exception exception) when (exception is IOException || exception is FormatException)
                {
                    Fail("ScheduleFileError", ComponentStrings.Scheduler_Activity_ExecuteScheduleActivity_InvalidScheduleFile);
                    return;
                }

                if (schedules[file.Key].Lines.Count == 0)
                {
                    Fail("ScheduleFileError", ComponentStrings.Scheduler_Activity_ExecuteScheduleActivity_InvalidScheduleFile);
                    return;
                }
            }

            Content.Schedules = schedules;
            Succeed();
        }
    }

    /// <summary>
    /// Checks that every line of the loaded schedules names a feature item.
    /// </summary>
    public class CheckSchedulerActivity : StandInActivity<ICheckScheduleFileActivityContent>
    {
        public CheckSchedulerActivity(ICheckScheduleFileActivityContent content, bool waitForUserInput) : base(content, waitForUserInput, "Check schedule")
        {
        }

        protected override void RunActivity()
        {
            Content.SetCurrentStep("CheckValues");
            var lines = (Content.Schedules ?? new Dictionary<ScheduleFileTypes, Schedule>()).Values.SelectMany(s => s.Lines);
            if (lines.Any(l => FeatureItem.Parse(l.Key, l.Value) == null))
            {
                Fail("ScheduleFileError", ComponentStrings.Scheduler_Activity_ExecuteScheduleActivity_InvalidScheduleFile);
                return;
            }

            Succeed();
        }
    }

    /// <summary>
    /// Writes the schedules' items to the device in order.
    /// </summary>
    public class ExecuteScheduleActivity : StandInActivity<IExecuteScheduleActivityContent>
    {
        public ExecuteScheduleActivity(IExecuteScheduleActivityContent content, bool waitForUserInput) : base(content, waitForUserInput, "Execute schedule")
        {
        }

        protected override void RunActivity()
        {
            Content.SetCurrentStep("RunSchedule");
            Content.ConfigurationResult = ConfigurationResult.Failed;
            IDevice device = CurrentDevice(Content.CommunicationManager, Content.WriteDevice);
            if (device == null)
            {
                Fail("ErrorWhileExecutingSchedule", ComponentStrings.DeviceLayer_Activity_IdentifyDeviceActivity_NoDeviceFound);
                return;
            }

            var items = (Content.Schedules ?? new Dictionary<ScheduleFileTypes, Schedule>()).Values.SelectMany(s => s.Lines).Select(l => FeatureItem.Parse(l.Key, l.Value)).ToList();
            if (items.Any(i => i == null || !device.Features.Contains(i.Feature)))
            {
                Fail("ErrorWhileExecutingSchedule", ComponentStrings.Scheduler_Activity_ExecuteScheduleActivity_InvalidScheduleFile);
                return;
            }

            try
            {
                items.ForEach(item => Content.CommunicationManager.WriteFeatureItem(device, item));
            }
            catch (IOException)
            {
                Fail("ErrorWhileExecutingSchedule", ComponentStrings.FeaturesHandler_Activity_ReadWriteFeatureDataActivity_WriteFailure);
                return;
            }

            Content.WriteDevice = device;
            Content.ConfigurationResult = ConfigurationResult.Successful;

            Succeed();
        }
    }
}

namespace Traceability
{
    public interface ITraceabilityController
    {
    }
}

namespace Traceability.Activity
{
    public interface ITraceabilityActivityContent : IStepActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        IDevice WriteDevice { get; set; }
    }

    public class TraceabilityActivity : StandInActivity<ITraceabilityActivityContent>
    {
        public TraceabilityActivity(ITraceabilityActivityContent content, bool waitForUserInput) : base(content, waitForUserInput, "Traceability")
        {
        }

        protected override void RunActivity()
        {
            RunDeviceStep("StartingTraceabilitySession", "TraceabilitySessionFailed", ComponentStrings.Traceability_Activity_TraceabilityActivity_Failure, Content.CommunicationManager, Content.WriteDevice);
        }
    }
}

namespace Security.Activity
{
    public interface IHandleOwpActivityContent : IStepActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        IDevice WriteDevice { get; set; }
    }

    public class HandleOwpActivity : StandInActivity<IHandleOwpActivityContent>
    {
        public HandleOwpActivity(IHandleOwpActivityContent content, bool waitForUserInput) : base(content, waitForUserInput, "Handle OEM write protection")
        {
        }

        protected override void RunActivity()
        {
            RunDeviceStep("HandleOwp", "OwpPasswordError", ComponentStrings.FeaturesHandler_Activity_HandleOWPActivity_Failure, Content.CommunicationManager, Content.WriteDevice);
        }
    }
}

namespace DatabaseHandler
{
    /// <summary>
    /// Logs the properties of the identified device.
    /// </summary>
    public class LogDevicePropertiesActivity : StandInActivity<ILogDevicePropertiesActivityContent>
    {
        public LogDevicePropertiesActivity(ILogDevicePropertiesActivityContent content, bool waitForUserInput) : base(content, waitForUserInput, "Log device properties")
        {
        }

        protected override void RunActivity()
        {
            Content.SetCurrentStep("LogDeviceProperties");
            IDevice device = Content.ReadDevice;
            InvokeLoggableEvent($"Device {device.Name}, 12NC {device.TwelveNc}, version {device.DeviceVersion}, hardware {device.HardwareVersion}, firmware {device.FirmwareRevision}, unique ID {device.UniqueId}");
            Succeed();
        }
    }
}

namespace DaliCommunicationModule
{
    /// <summary>
    /// Starts the next device without identifying it again: the device must still answer.
    /// </summary>
    public class CheckIfDevicePresentActivity : StandInActivity<ICheckIfDevicePresentActivityContent>
    {
        public CheckIfDevicePresentActivity(ICheckIfDevicePresentActivityContent content, bool waitForUserInput) : base(content, waitForUserInput, "Check if device present")
        {
        }

        protected override void RunActivity()
        {
            Content.ConfigurationResult = ConfigurationResult.Failed;
            Content.FeaturesWrittenToDevice = new List<IFeatureInfo>();
            RunDeviceStep("CheckIfDevicePresent", "DeviceNotPresent", ComponentStrings.DeviceLayer_Activity_CheckIfDevicePresentActivity_NoDeviceFound, Content.CommunicationManager, Content.WriteDevice);
        }
    }
}
