using System.Diagnostics;

namespace welvaNor.Tests;

/// <summary>
/// The radio stand-in on the far end of a pseudo-terminal pair made by socat, whose near end is
/// the serial port the program lists as <see cref="Port"/>.
/// </summary>
public sealed class RadioStandIn : IDisposable
{
    /// <summary>
    /// The serial port of the stand-in; WELVANOR_TEST_PORT gives another one, so that two test runs
    /// on one machine keep apart.
    /// </summary>
    public static string Port { get; } = Environment.GetEnvironmentVariable("WELVANOR_TEST_PORT") ?? "/dev/ttyUSB8";

    readonly Process socat;
    readonly Process radio;
    readonly List<string> output = [];
    readonly string dir = Path.Combine(Path.GetTempPath(), $"welvaNor-radio-{Guid.NewGuid():N}");

    public string MemoryFile => Path.Combine(dir, "memory.bin");

    public string FirmwareFile => Path.Combine(dir, "firmware.bin");

    /// <param name="memory">the radio's memory at start; all zero when null</param>
    /// <param name="args">more arguments for the stand-in, such as --boot or --tcp PORT</param>
    public RadioStandIn(byte[]? memory = null, params string[] args)
    {
        Directory.CreateDirectory(dir);
        File.WriteAllBytes(MemoryFile, memory ?? new byte[8192]);
        string pty = Path.Combine(dir, "radio");
        socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={Port} pty,raw,echo=0,link={pty}") { UseShellExecute = false })!;
        for (int i = 0; i < 100 && !(File.Exists(Port) && File.Exists(pty)); i++)
        {
            Thread.Sleep(50);
        }
        ProcessStartInfo psi = new("mono", $"\"{Path.Combine(Harness.Folder, "Radio.exe")}\" \"{pty}\" --memory \"{MemoryFile}\" --firmware-out \"{FirmwareFile}\" {string.Join(" ", args)}")
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
        };
        psi.EnvironmentVariables.Remove("LD_PRELOAD");
        radio = Process.Start(psi)!;
        radio.OutputDataReceived += (s, e) =>
        {
            if (e.Data != null)
            {
                lock (output)
                {
                    output.Add(e.Data);
                }
            }
        };
        radio.BeginOutputReadLine();
        WaitFor(line => line.StartsWith("Radio on"));
    }

    /// <summary>
    /// The memory the stand-in has saved.
    /// </summary>
    public byte[] Memory
    {
        get
        {
            // The stand-in replaces the file after each block; a read that meets the swap tries again.
            for (int tries = 0; ; tries++)
            {
                try
                {
                    return File.ReadAllBytes(MemoryFile);
                }
                catch (IOException) when (tries < 20)
                {
                    Thread.Sleep(50);
                }
            }
        }
    }

    /// <summary>
    /// Waits for a line of the stand-in's output that matches; returns it, or null.
    /// </summary>
    public string? WaitFor(Func<string, bool> match, int ms = 10000)
    {
        var until = DateTime.Now.AddMilliseconds(ms);
        do
        {
            lock (output)
            {
                string? line = output.FirstOrDefault(match);
                if (line != null)
                {
                    return line;
                }
            }
            Thread.Sleep(20);
        } while (DateTime.Now < until);
        return null;
    }

    public void Dispose()
    {
        // SIGTERM lets socat remove its links, as the port goes away when a radio is unplugged.
        foreach (Process p in new[] { radio, socat })
        {
            if (!p.HasExited)
            {
                Process.Start("kill", p.Id.ToString())!.WaitForExit();
                p.WaitForExit(2000);
            }
        }
        Directory.Delete(dir, true);
    }
}
