/* Stand-in for the native licence library PrivilegesWin32 (the licence server's client): only the
 * export the workflow calls. It reaches no licence server and grants nothing. */

void CreateWorkflowLicense(void)
{
    /* No licence server answers here, so no workflow licence is created. */
}
