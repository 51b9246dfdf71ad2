/*
 * Picks a file validator per communication type: Dali and NFC get their own, and every other value
 * gets the null validator rather than null.
 */
using CommLayerInterface;

namespace MultiOneWorkflowCore
{
    public static class WorkflowFileValidatorStrategy
    {
        public static IWorkflowFileValidator GetWorkflowFileValidator(CommType commType)
        {
            switch (commType)
            {

                case CommType.Dali:
                    return new DaliWorkflowFileValidatorStrategy();

                case CommType.NFC:
                    return new NfcWorkflowFileValidatorStrategy();

                default:
                    return new NullWorkflowFileValidatorStrategy();
            }
        }
    }
}
