/*
 * Covers library-level pieces: the version string, license creation, and the batch guard running
 * inside each executor type. RunGuard builds a three-node state machine. Its start node checks the
 * given progress against the batch size and branches to one of two final nodes, each guarding a
 * fixed storage. Every guard logs "Batch progress / size", so the second logged line shows which
 * branch was taken. Each executor is then checked for the ExecutionDone reason it sets.
 */
using System.Collections.Generic;
using Activities;
using ActivitiesExecutor;
using MultiOneWorkflowCore;
using MultiOneWorkflowCore.Activity;
using MultiOneWorkflowCore.Factories;
using Xunit;

namespace MultiOneWorkflowCore.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void VersionNamesTheWorkflow()
        {
            // The version is the workflow name followed by four dot-separated numbers.
            Assert.Matches(@"^Zentevik MultiOne Workflow \d+\.\d+\.\d+\.\d+$", WorkflowUtility.GetVersion());
        }

        [Fact]
        public void CreatesTheWorkflowLicenseThroughTheNativeLibrary()
        {
            // The two factories with the same name in different namespaces are both called. The
            // test passes when neither throws.
            MultiOneWorkflowCore.WorkflowLicenseFactory.CreateLicense();
            MultiOneWorkflowCore.Factories.WorkflowLicenseFactory.CreateLicense();
        }

        /// <summary>
        /// Runs a guard whose success and failure lead to guards over other storages, so the logged
        /// batch numbers tell which way the guard went; the executor sets its done reason.
        /// </summary>
        private static List<string> RunGuard(WorkflowExecutor executor, StateMachine stateMachine, uint progress, uint size)
        {
            var storage = new WorkflowStorageFactory().GetWorkflowStorage();
            storage.BatchProgress = progress;
            storage.BatchSize = size;
            // These fixed storages make the branch visible in the log: success leads to "Batch 1 /
            // 1" and failure to "Batch 0 / 1".
            var complete = new WorkflowStorage { BatchProgress = 1, BatchSize = 1 };
            var incomplete = new WorkflowStorage { BatchProgress = 0, BatchSize = 1 };
            stateMachine.AddTransition("Guard", new Transition(new BatchCompleteGuardActivity(storage, false)) { OnSuccess = "Complete", OnFailure = "Incomplete" });
            stateMachine.AddTransition("Complete", new Transition(new BatchCompleteGuardActivity(complete, false)));
            stateMachine.AddTransition("Incomplete", new Transition(new BatchCompleteGuardActivity(incomplete, false)));
            stateMachine.StartActivityId = "Guard";
            stateMachine.FinalActivitiesIds = new List<string> { "Complete", "Incomplete" };
            var events = new List<string>();
            executor.LoggableEvent += (sender, message) => events.Add(message);

            executor.Run();

            return events;
        }

        [Fact]
        public void BatchGuardCompletesOnlyAtExactBatchSize()
        {
            var stateMachines = new[] { new StateMachine(), new StateMachine(), new StateMachine(), new StateMachine() };
            var plain = new WorkflowExecutor(stateMachines[0]);
            var initialize = new WorkflowInitializeExecutor(stateMachines[1]);
            var preSingleShot = new WorkflowPreSingleShotExecutor(stateMachines[2]);
            var singleShot = new WorkflowSingleShotExecutor(stateMachines[3]);

            // 5 of 5 completes and reaches the Complete node. 3 of 5 does not. 6 of 5 also fails,
            // because only exact equality counts as complete.
            Assert.Equal(new[] { "Batch 5 / 5", "Batch 1 / 1" }, RunGuard(plain, stateMachines[0], 5, 5));
            Assert.Equal(new[] { "Batch 3 / 5", "Batch 0 / 1" }, RunGuard(initialize, stateMachines[1], 3, 5));
            Assert.Equal(new[] { "Batch 6 / 5", "Batch 0 / 1" }, RunGuard(preSingleShot, stateMachines[2], 6, 5));
            // The logged lines from an empty batch of 0 are not checked; only the done reason of
            // this executor is asserted.
            RunGuard(singleShot, stateMachines[3], 0, 0);

            Assert.Equal(ExecutionDone.Nothing, plain.ExecutionDone);
            Assert.Equal(ExecutionDone.WorkflowInitialization, initialize.ExecutionDone);
            Assert.Equal(ExecutionDone.WorkflowPreSingleShot, preSingleShot.ExecutionDone);
            Assert.Equal(ExecutionDone.WorkflowSingleShot, singleShot.ExecutionDone);
        }
    }
}
