/*
 * Declares an exception whose only constructor pairs a message with an inner exception.
 */
using System;

namespace MultiOneWorkflowCore
{
    public class WorkflowFileParserException : Exception
    {
        public WorkflowFileParserException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
