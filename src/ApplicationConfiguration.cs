namespace welvaNor;

/// <summary>
/// What newer SDKs generate for a Windows Forms program; net48 needs it written.
/// </summary>
internal static class ApplicationConfiguration
{
    public static void Initialize()
    {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
    }
}
