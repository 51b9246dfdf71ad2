/*
 * Supplies a WorkflowStorage through one parameterless factory method.
 */
namespace MultiOneWorkflowCore.Factories
{
    public interface IAbstractStorageFactory
    {
        WorkflowStorage GetWorkflowStorage();
    }
}
