// Stand-in for the MultiOne workflow engine, activity side (Activities): the activity base class,
// its content, the done purposes and the wait for the operator.
using System;
using System.Threading;

namespace Activities
{
    public enum ExitCode
    {
        None,
        Success,
        FAIL
    }

    public enum UserAction
    {
        None,
        Continue,
        Retry,
        Skip,
        Cancel
    }

    /// <summary>
    /// The state every activity content shares with the engine.
    /// </summary>
    public interface IActivityContent
    {
        UserAction UserAction { get; set; }

        ExitCode LastExitCode { get; set; }
    }

    /// <summary>
    /// The outcome an activity reports; the executor follows the transition of its kind.
    /// </summary>
    public abstract class Purpose
    {
    }

    public class SuccessPurpose : Purpose
    {
    }

    public class FailurePurpose : Purpose
    {
    }

    public class CancelPurpose : Purpose
    {
    }

    public class SkipPurpose : Purpose
    {
    }

    public class RetryPurpose : Purpose
    {
    }

    public class DeviceDisconnectPurpose : Purpose
    {
    }

    public abstract class Activity
    {
        private const int USER_INPUT_POLL_MILLISECONDS = 10;

        private readonly IActivityContent _content;
        private readonly bool _waitForUserInput;

        protected Activity(IActivityContent content, bool waitForUserInput)
        {
            _content = content;
            _waitForUserInput = waitForUserInput;
        }

        public abstract string Name { get; }

        /// <summary>
        /// Raised for each message the activity wants logged.
        /// </summary>
        public event EventHandler<string> LoggableEvent;

        internal Purpose Purpose { get; private set; }

        /// <summary>
        /// Set by the executor that runs the activity: tells whether the run was stopped.
        /// </summary>
        internal Func<bool> StopRequested { get; set; } = () => false;

        protected abstract void ResetActivity();

        protected abstract void RunActivity();

        protected void InvokeDone(Purpose purpose)
        {
            Purpose = purpose;
        }

        protected void InvokeLoggableEvent(string message)
        {
            LoggableEvent?.Invoke(this, message);
        }

        /// <summary>
        /// Waits for the operator: without user input the answer is Continue at once; otherwise the
        /// action set on the content is taken and set back to None, and a condition that comes true
        /// ends the wait as Continue. A stop of the executor ends the wait as Cancel.
        /// </summary>
        protected UserAction WaitForUserAction(Func<bool> condition = null)
        {
            if (!_waitForUserInput)
            {
                return UserAction.Continue;
            }

            while (!StopRequested())
            {
                UserAction action = _content.UserAction;
                if (action != UserAction.None)
                {
                    _content.UserAction = UserAction.None;
                    return action;
                }

                if (condition != null && condition())
                {
                    return UserAction.Continue;
                }

                Thread.Sleep(USER_INPUT_POLL_MILLISECONDS);
            }

            return UserAction.Cancel;
        }

        /// <summary>
        /// Ends the activity as failed: sets the FAIL exit code and, when it waits for user input,
        /// ends in retry, skip or cancel as the operator chooses.
        /// </summary>
        protected void InvokeFailure()
        {
            _content.LastExitCode = ExitCode.FAIL;
            switch (WaitForUserAction())
            {
                case UserAction.Retry:
                    InvokeDone(new RetryPurpose());
                    break;
                case UserAction.Skip:
                    InvokeDone(new SkipPurpose());
                    break;
                case UserAction.Cancel:
                    InvokeDone(new CancelPurpose());
                    break;
                default:
                    InvokeDone(new FailurePurpose());
                    break;
            }
        }

        internal Purpose Execute()
        {
            Purpose = null;
            ResetActivity();
            RunActivity();
            return Purpose;
        }
    }
}
