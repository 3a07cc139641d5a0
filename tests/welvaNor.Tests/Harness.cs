using System.Reflection;
using welvaNor;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace welvaNor.Tests;

/// <summary>
/// Runs the program's own UI on one STA thread with its message loop, as Program.Main does, and
/// reaches its private handlers and fields by reflection.
/// </summary>
public static class Harness
{
    static readonly UI app;

    /// <summary>
    /// The program's folder, where default25.nfw is.
    /// </summary>
    public static string Folder { get; } = Path.GetDirectoryName(typeof(UI).Assembly.Location)!;

    static Harness()
    {
        // The user's settings of the test run go to a folder of their own.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), $"welvaNor-tests-{System.Diagnostics.Process.GetCurrentProcess().Id}"));
        Environment.CurrentDirectory = Folder;
        System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new System.Globalization.CultureInfo("en-US");
        UI? made = null;
        using ManualResetEventSlim ready = new();
        Thread uiThread = new(() =>
        {
            made = new UI();
            made.Shown += (s, e) => ready.Set();
            Application.Run(made);
        });
        uiThread.SetApartmentState(ApartmentState.STA);
        uiThread.IsBackground = true;
        uiThread.Start();
        ready.Wait();
        app = made!;
    }

    /// <summary>
    /// Runs the action on the UI thread and waits for it.
    /// </summary>
    public static T Ui<T>(Func<T> f) => (T)app.Invoke(f);

    public static void Ui(Action a) => app.Invoke(a);

    /// <summary>
    /// The program's main window, started once as Program.Main starts it, with default25.nfw
    /// applied again for each test.
    /// </summary>
    public static UI App()
    {
        Ui(() => Get<TabControl>(app, "Tabs").SelectedIndex = 0);
        Call(app, "LoadChannelFile", Path.Combine(Folder, "default25.nfw"), CodePlugLoadAction.All);
        return app;
    }

    /// <summary>
    /// Chooses the stand-in's serial port in the program's port list, as a user does.
    /// </summary>
    public static void ChoosePort(UI ui)
    {
        Call(ui, "GetPortNames");
        Ui(() => Get<ComboBox>(ui, "Ports").SelectedItem = RadioStandIn.Port);
    }

    /// <summary>
    /// Lets the UI thread work until the condition holds, for at most the given time.
    /// </summary>
    public static bool Pump(Func<bool> done, int ms = 5000)
    {
        var until = DateTime.Now.AddMilliseconds(ms);
        while (DateTime.Now < until)
        {
            if (Ui(done))
            {
                return true;
            }
            Thread.Sleep(20);
        }
        return Ui(done);
    }

    public static T Get<T>(object o, string name)
    {
        Type t = o as Type ?? o.GetType();
        object? target = o is Type ? null : o;
        const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        FieldInfo? f = t.GetField(name, all);
        return (T)(f != null ? f.GetValue(target) : t.GetProperty(name, all)!.GetValue(target))!;
    }

    /// <summary>
    /// Calls a private method of the UI on the UI thread.
    /// </summary>
    public static object? Call(object o, string name, params object?[] args)
    {
        Type t = o as Type ?? o.GetType();
        object? target = o is Type ? null : o;
        const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        MethodInfo m = t.GetMethods(all).Single(x => x.Name == name && x.GetParameters().Length == args.Length);
        return Ui(() => m.Invoke(target, args));
    }

    /// <summary>
    /// Answers the next file dialog with the path, as a user types it into the file name box and
    /// clicks Save or Open.
    /// </summary>
    public static void AnswerFileDialog(string path)
    {
        ThreadPool.QueueUserWorkItem(_ =>
        {
            for (int tries = 0; tries < 100; tries++)
            {
                Thread.Sleep(100);
                bool answered = Ui(() =>
                {
                    Form? dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().FullName!.EndsWith("DialogForm") && f.Visible);
                    if (dialog == null)
                    {
                        return false;
                    }
                    Control[] controls = dialog.Controls.Cast<Control>().ToArray();
                    controls.First(c => c.GetType() == typeof(ComboBox) && c.Text.Length == 0).Text = path;
                    ((Button)controls.First(c => c is Button && (c.Text == "Save" || c.Text == "Open"))).PerformClick();
                    return true;
                });
                if (answered)
                {
                    return;
                }
            }
        });
    }
}
