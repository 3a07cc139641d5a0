using System.Globalization;

namespace welvaNor;

static class Program
{
    /// <summary>
    ///  The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main()
    {
        // Forcing en-US keeps decimal parsing and "0.00000" formatting using '.' whatever the
        // system locale is.
        CultureInfo c = new CultureInfo("en-US");

        CultureInfo.DefaultThreadCurrentCulture = c;
        CultureInfo.DefaultThreadCurrentUICulture = c;
        Thread.CurrentThread.CurrentCulture = c;

        // Handlers are registered before Application.Run so that exceptions from the first form
        // are also caught.
        Application.ThreadException += Application_ThreadException;
        AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        // CatchException sends UI-thread exceptions to ThreadException, where they are logged
        // instead of ending the process.
        Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);

        // To customize application configuration such as set high DPI settings or default font,
        // see https://aka.ms/applicationconfiguration.
        ApplicationConfiguration.Initialize();
        Application.Run(new UI());
    }

    private static void CurrentDomain_UnhandledException(object? sender, UnhandledExceptionEventArgs e)
    {
        Console.WriteLine(e.ExceptionObject.ToString());
    }

    private static void Application_ThreadException(object? sender, ThreadExceptionEventArgs e)
    {
        Console.WriteLine(e.Exception.ToString());
    }
}
