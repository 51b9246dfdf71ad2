// Stand-in for the MultiOne scheduler, traceability and security components (Scheduler,
// Traceability, Security.Activity): the content interfaces of their activities.
using Activities;

namespace Scheduler
{
    public enum ScheduleFileTypes
    {
        Schedule,
        SingleShot
    }

    public class Schedule
    {
    }
}

namespace Scheduler.Activity
{
    public interface ILoadScheduleFileActivityContent : IActivityContent
    {
    }

    public interface ICheckScheduleFileActivityContent : IActivityContent
    {
    }

    public interface IExecuteScheduleActivityContent : IActivityContent
    {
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
    public interface ITraceabilityActivityContent : IActivityContent
    {
    }
}

namespace Security.Activity
{
    public interface IHandleOwpActivityContent : IActivityContent
    {
    }
}
