using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Activities;
using Xunit;

namespace MultiOneWorkflowCore.Tests
{
    /// <summary>
    /// Answers the GUI workflow's steps as an operator would: each scripted answer runs once, when
    /// its step is entered, from the storage's change event. Every entered step is recorded.
    /// </summary>
    public sealed class Operator
    {
        private readonly WorkflowStorage _storage;
        private readonly Queue<Tuple<Step, Action<WorkflowStorage>>> _script = new Queue<Tuple<Step, Action<WorkflowStorage>>>();
        private UserAction _lastAction;
        private bool _answering;

        public Operator(WorkflowStorage storage)
        {
            _storage = storage;
            storage.StorageChangedEvent += OnStorageChanged;
        }

        public List<Step> Steps { get; } = new List<Step>();

        public WorkflowExecutor Executor { get; set; }

        public Operator On(Step step, Action<WorkflowStorage> answer)
        {
            _script.Enqueue(Tuple.Create(step, answer));
            return this;
        }

        public Operator On(Step step, UserAction action)
        {
            return On(step, storage => storage.UserAction = action);
        }

        public Operator StopOn(Step step)
        {
            return On(step, storage => Executor.Stop());
        }

        /// <summary>
        /// Runs the executor; a run that still waits after half a minute is stopped and fails.
        /// </summary>
        public void Run(WorkflowExecutor executor)
        {
            Executor = executor;
            Task run = Task.Run(() => executor.Run());
            if (!run.Wait(TimeSpan.FromSeconds(30)))
            {
                executor.Stop();
                run.Wait();
                Assert.Fail($"The workflow still waited at {_storage.CurrentStep} after: {string.Join(", ", Steps)}");
            }

            run.GetAwaiter().GetResult();
            Assert.Empty(_script);
        }

        private void OnStorageChanged(object sender, EventArgs e)
        {
            // Changes made while answering, and the activity taking an answer, are no new step.
            if (_answering || _storage.UserAction != _lastAction)
            {
                _lastAction = _storage.UserAction;
                return;
            }

            Steps.Add(_storage.CurrentStep);
            if (_script.Count > 0 && _script.Peek().Item1 == _storage.CurrentStep)
            {
                _answering = true;
                _script.Dequeue().Item2(_storage);
                _lastAction = _storage.UserAction;
                _answering = false;
            }
        }
    }
}
