using System.Text;

namespace welvaNor;

/// <summary>
/// The radio link's log. The debug window shows it and follows it as it grows.
/// </summary>
public static class Deb
{
    static readonly StringBuilder log = new();

    public static event Action<string>? Logged;

    public static string Log
    {
        get
        {
            lock (log)
            {
                return log.ToString();
            }
        }
    }

    public static void Outs(string text)
    {
        string line = $"{DateTime.Now:HH:mm:ss.fff} {text}{Environment.NewLine}";
        lock (log)
        {
            log.Append(line);
        }
        Logged?.Invoke(line);
    }

    /// <summary>
    /// A window with the log so far; lines logged while it is open are added at its end.
    /// </summary>
    public static Form ShowWindow()
    {
        TextBox text = new()
        {
            Multiline = true,
            ReadOnly = true,
            ScrollBars = ScrollBars.Both,
            Dock = DockStyle.Fill,
            BackColor = Color.Black,
            ForeColor = Color.White,
            Font = new Font(FontFamily.GenericMonospace, 9f),
        };
        Form window = new() { Text = "Debug", Size = new Size(800, 500) };
        window.Controls.Add(text);
        void append(string line) => window.BeginInvoke(new Action(() => text.AppendText(line)));
        window.Shown += (s, e) =>
        {
            text.AppendText(Log);
            Logged += append;
        };
        window.FormClosed += (s, e) => Logged -= append;
        window.Show();
        return window;
    }
}
