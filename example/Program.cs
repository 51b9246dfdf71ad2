/*
 * Runs one workflow from the command line. Options are parsed into a dictionary and used to fill
 * the CLI workflow storage. Each new step and GUI message is printed, and so is every logged
 * message. The program returns 0 only when the run ends with the Success exit code, and 1
 * otherwise.
 */
using System;
using System.Collections.Generic;
using Activities;
using CommLayerInterface;
using MultiOneWorkflowCore;
using MultiOneWorkflowCore.Factories;

namespace MultiOneWorkflowExample
{
    /// <summary>
    /// Runs one command-line workflow: --protocol Dali|NFC, --features FILE, --port DEVICEFILE,
    /// --workflow FILE, --identify-only, --schedule FILE, --datalog FOLDER, --labeldata FILE.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine(WorkflowUtility.GetVersion());
            var options = new Dictionary<string, string>();
            for (int i = 0; i < args.Length; i++)
            {
                // An option takes the next argument as its value unless that one also starts with
                // --. A flag gets an empty string, and a repeated option keeps its last value.
                // Example: "--identify-only --port COM3" gives "" and "COM3".
                options[args[i]] = i + 1 < args.Length && !args[i + 1].StartsWith("--") ? args[++i] : string.Empty;
            }

            string Option(string name) => options.TryGetValue(name, out string value) ? value : null;

            WorkflowStorage storage = new CliStorageFactory().GetWorkflowStorage();
            // Without --protocol the protocol is Dali. The name is matched ignoring case, and an
            // unknown name makes Enum.Parse throw.
            storage.CommunicationType = (CommType)Enum.Parse(typeof(CommType), Option("--protocol") ?? "Dali", true);
            storage.FileLocation = Option("--features");
            storage.SelectedPort = Option("--port");
            storage.WorkflowConfigurationFileLocation = Option("--workflow");
            storage.IdentifyOnly = Option("--identify-only") != null;
            storage.SchedulerFileLocation = Option("--schedule");
            storage.DataLoggingFileLocation = Option("--datalog");
            storage.DataLoggingEnabled = storage.DataLoggingFileLocation != null;
            storage.LabelDataLocation = Option("--labeldata");
            storage.LabelDataEnabled = storage.LabelDataLocation != null;

            string shown = null;
            storage.StorageChangedEvent += (sender, e) =>
            {
                // Step and message are joined and trimmed. Only text that differs from the last
                // printed line is written, so repeated storage changes do not repeat lines.
                string step = $"{storage.CurrentStep} {storage.GuiMessage}".Trim();
                if (step != shown)
                {
                    Console.WriteLine(step);
                    shown = step;
                }
            };

            WorkflowExecutor executor = new CliExecutorFactory().GetExecutor(storage);
            executor.LoggableEvent += (sender, message) => Console.WriteLine($"  {message}");
            executor.Run();

            Console.WriteLine($"Exit code: {storage.LastExitCode}");
            return storage.LastExitCode == ExitCode.Success ? 0 : 1;
        }
    }
}
