using System;

namespace PrivilegesWrapper
{
    /// <summary>
    /// Carries the result the native library reports when the privileges change.
    /// </summary>
    internal class PrivilegesInitEventArgs : EventArgs
    {
        public PrivilegesInitEventArgs(bool result)
        {
            Result = result;
        }

        public bool Result { get; }
    }
}
