// Stand-in for the MultiOne workflow engine, executor side (ActivitiesExecutor): the state machine
// of named transitions and the executor that runs it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Activities;

namespace ActivitiesExecutor
{
    public enum TransitionType
    {
        OnSuccess,
        OnFailure,
        OnCancel,
        OnSkip,
        OnRetry,
        OnDeviceDisconnect
    }

    public enum ExecutionDone
    {
        Nothing,
        Wait,
        Cancel,
        AskUser,
        WorkflowInitialization,
        WorkflowPreSingleShot,
        WorkflowSingleShot
    }

    /// <summary>
    /// An activity and the ids of the activities that follow each of its outcomes.
    /// </summary>
    public class Transition
    {
        private readonly Dictionary<TransitionType, string> _targets = new Dictionary<TransitionType, string>();

        public Transition(Activities.Activity activity)
        {
            Activity = activity;
        }

        public Activities.Activity Activity { get; }

        public string OnSuccess { get => GetTarget(TransitionType.OnSuccess); set => SetTarget(TransitionType.OnSuccess, value); }

        public string OnFailure { get => GetTarget(TransitionType.OnFailure); set => SetTarget(TransitionType.OnFailure, value); }

        public string OnCancel { get => GetTarget(TransitionType.OnCancel); set => SetTarget(TransitionType.OnCancel, value); }

        public string OnSkip { get => GetTarget(TransitionType.OnSkip); set => SetTarget(TransitionType.OnSkip, value); }

        public string OnRetry { get => GetTarget(TransitionType.OnRetry); set => SetTarget(TransitionType.OnRetry, value); }

        public string OnDeviceDisconnect { get => GetTarget(TransitionType.OnDeviceDisconnect); set => SetTarget(TransitionType.OnDeviceDisconnect, value); }

        internal string GetTarget(TransitionType type)
        {
            return _targets.TryGetValue(type, out string target) ? target : null;
        }

        internal void SetTarget(TransitionType type, string target)
        {
            _targets[type] = target;
        }

        internal static TransitionType TypeOf(Purpose purpose)
        {
            switch (purpose)
            {
                case SuccessPurpose _:
                    return TransitionType.OnSuccess;
                case CancelPurpose _:
                    return TransitionType.OnCancel;
                case SkipPurpose _:
                    return TransitionType.OnSkip;
                case RetryPurpose _:
                    return TransitionType.OnRetry;
                case DeviceDisconnectPurpose _:
                    return TransitionType.OnDeviceDisconnect;
                default:
                    return TransitionType.OnFailure;
            }
        }
    }

    public class StateMachine
    {
        private readonly Dictionary<string, Transition> _transitions = new Dictionary<string, Transition>();

        public string StartActivityId { get; set; }

        public List<string> FinalActivitiesIds { get; set; } = new List<string>();

        /// <summary>
        /// The activity a stopped run goes to; none ends the run at once.
        /// </summary>
        public string ShutdownActivityId { get; set; }

        public CultureInfo CurrentCultureInfo { get; set; } = CultureInfo.CurrentCulture;

        public void AddTransition(string transitionInputName, Transition transitionOperation)
        {
            _transitions[transitionInputName] = transitionOperation;
        }

        /// <summary>
        /// Points one outcome of a registered activity at another id; an unknown id changes nothing.
        /// </summary>
        public void ModifyTransition(string id, TransitionType type, string target)
        {
            if (_transitions.TryGetValue(id, out Transition transition))
            {
                transition.SetTarget(type, target);
            }
        }

        /// <summary>
        /// Removes a registered activity; an unknown id changes nothing.
        /// </summary>
        public void RemoveActivity(string id)
        {
            _transitions.Remove(id);
        }

        internal Transition GetTransition(string id)
        {
            if (!_transitions.TryGetValue(id, out Transition transition))
            {
                throw new InvalidOperationException($"No activity is registered as '{id}'.");
            }

            return transition;
        }
    }

    public abstract class Executor
    {
        private readonly StateMachine _stateMachine;
        private volatile bool _stopRequested;

        protected Executor(StateMachine stateMachine)
        {
            _stateMachine = stateMachine;
        }

        public ExecutionDone ExecutionDone { get; protected set; }

        /// <summary>
        /// Passes on the loggable events of the activities.
        /// </summary>
        public event EventHandler<string> LoggableEvent;

        /// <summary>
        /// Runs from the start activity, following the transition of each outcome, until a final
        /// activity has run or an outcome has no transition.
        /// </summary>
        public void Run()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentCulture = _stateMachine.CurrentCultureInfo;
            Thread.CurrentThread.CurrentUICulture = _stateMachine.CurrentCultureInfo;
            _stopRequested = false;
            try
            {
                string id = _stateMachine.StartActivityId;
                while (id != null)
                {
                    Transition transition = _stateMachine.GetTransition(id);
                    Purpose purpose = RunActivity(transition.Activity);
                    if (_stopRequested)
                    {
                        string shutdown = _stateMachine.ShutdownActivityId;
                        if (shutdown != null && shutdown != id)
                        {
                            RunActivity(_stateMachine.GetTransition(shutdown).Activity);
                        }

                        break;
                    }

                    if (_stateMachine.FinalActivitiesIds.Contains(id) || purpose == null)
                    {
                        break;
                    }

                    id = transition.GetTarget(Transition.TypeOf(purpose));
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = uiCulture;
            }

            SetExecutionDoneReason();
        }

        /// <summary>
        /// Ends the current wait and sends the run to the shutdown activity; callable from a
        /// handler or another thread.
        /// </summary>
        public void Stop()
        {
            _stopRequested = true;
        }

        protected abstract void SetExecutionDoneReason();

        private Purpose RunActivity(Activities.Activity activity)
        {
            activity.StopRequested = () => _stopRequested;
            activity.LoggableEvent += ForwardLoggableEvent;
            try
            {
                return activity.Execute();
            }
            finally
            {
                activity.LoggableEvent -= ForwardLoggableEvent;
            }
        }

        private void ForwardLoggableEvent(object sender, string message)
        {
            LoggableEvent?.Invoke(sender, message);
        }
    }
}
