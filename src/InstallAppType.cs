namespace CompleteSetup
{
    /// <summary>
    /// The applications that TaltaVo installs into IIS.
    /// </summary>
    public enum InstallAppType
    {
        LanvalinWeb,
        LanvalinWebAPI
    }
}
