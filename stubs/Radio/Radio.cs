// Stand-in for the handheld radio: keeps an 8192-byte memory and answers the program's radio link
// (see README.md) on the radio end of a pseudo-terminal pair, and the same link on a loopback TCP
// port for the Bluetooth stand-in. With --boot it is the bootloader that takes a firmware image.
//
//   mono Radio.exe PTY [--memory FILE] [--tcp PORT] [--boot] [--firmware-out FILE] [--fault BLOCK]
//
// --fault BLOCK makes the link fail on that block, for the program's error paths: a read of it is
// answered with a wrong sum, a write of it is neither kept nor acknowledged.
using System.Net;
using System.Net.Sockets;
using System.IO.Hashing;

namespace Radio;

public static class Radio
{
    /// <summary>
    /// The radio's memory: 256 blocks of 32 bytes. Lock it while reading or changing it.
    /// </summary>
    public static byte[] Memory { get; } = new byte[8192];

    static string? memoryFile;
    static string? firmwareFile;
    static int faultBlock = -1;

    public static void Main(string[] args)
    {
        string? pty = null;
        int tcpPort = 0;
        bool boot = false;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--memory": memoryFile = args[++i]; break;
                case "--tcp": tcpPort = int.Parse(args[++i]); break;
                case "--boot": boot = true; break;
                case "--firmware-out": firmwareFile = args[++i]; break;
                case "--fault": faultBlock = int.Parse(args[++i]); break;
                default: pty = args[i]; break;
            }
        }
        if (memoryFile != null && File.Exists(memoryFile))
        {
            byte[] saved = File.ReadAllBytes(memoryFile);
            Array.Copy(saved, Memory, Math.Min(saved.Length, Memory.Length));
        }
        if (tcpPort > 0)
        {
            TcpListener listener = new(IPAddress.Loopback, tcpPort);
            listener.Start();
            Console.WriteLine($"Serving on 127.0.0.1:{tcpPort}");
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    client.NoDelay = true;
                    Console.WriteLine("TCP client connected");
                    new Thread(() =>
                    {
                        using (client)
                        {
                            Serve(new Link(client.GetStream(), client.GetStream()));
                        }
                    }) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }
        if (pty == null)
        {
            Thread.Sleep(Timeout.Infinite);
            return;
        }
        Console.WriteLine($"Radio on {pty}{(boot ? " in bootloader mode" : string.Empty)}");
        using FileStream input = new(pty, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
        using FileStream output = new(pty, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
        Link link = new(input, output);
        if (boot)
        {
            Bootloader(link);
        }
        else
        {
            Serve(link);
        }
    }

    /// <summary>
    /// Answers the commands of the radio link until it ends.
    /// </summary>
    public static void Serve(Link link)
    {
        int b;
        while ((b = link.Read()) >= 0)
        {
            switch (b)
            {
                case 0x01:
                    break;
                case 0x4B:
                case 0x45:
                    link.Send((byte)b);
                    break;
                case 0x46:
                    Console.WriteLine("Re-enabled");
                    link.Send(0x46);
                    break;
                case 0x49:
                    Console.WriteLine("Reboot");
                    break;
                case 0x30:
                    ReadBlock(link);
                    break;
                case 0x31:
                    WriteBlock(link);
                    break;
                case 0x4A:
                    link.Send(0x4A);
                    RemoteMode.Run(link);
                    break;
                case 0x4C:
                    ActivityMode.Run(link);
                    break;
                default:
                    Console.WriteLine($"Unknown command 0x{b:X2}");
                    break;
            }
        }
    }

    /// <summary>
    /// The 8-bit sum of the 32 data bytes from start, as every frame of the link carries it.
    /// </summary>
    static byte Sum(byte[] frame, int start)
    {
        byte sum = 0;
        for (int i = start; i < start + 32; i++)
        {
            sum += frame[i];
        }
        return sum;
    }

    static void ReadBlock(Link link)
    {
        int block = link.Read();
        if (block < 0)
        {
            return;
        }
        byte[] answer = new byte[34];
        answer[0] = 0x30;
        lock (Memory)
        {
            Array.Copy(Memory, block * 32, answer, 1, 32);
        }
        answer[33] = Sum(answer, 1);
        if (block == faultBlock)
        {
            answer[33]++;
        }
        link.Send(answer);
    }

    static void WriteBlock(Link link)
    {
        byte[]? frame = link.Read(34);
        if (frame == null)
        {
            return;
        }
        if (Sum(frame, 1) != frame[33])
        {
            Console.WriteLine($"Bad sum for block {frame[0]}");
            return;
        }
        if (frame[0] == faultBlock)
        {
            Console.WriteLine($"No ACK for block {frame[0]}");
            return;
        }
        lock (Memory)
        {
            Array.Copy(frame, 1, Memory, frame[0] * 32, 32);
            if (memoryFile != null)
            {
                // Written beside and moved over, so a reader never sees half a file.
                File.WriteAllBytes(memoryFile + ".new", Memory);
                File.Delete(memoryFile);
                File.Move(memoryFile + ".new", memoryFile);
            }
        }
        link.Send(0x31);
    }

    /// <summary>
    /// Sends 0xA5 beacons until the handshake comes, then takes 36-byte frames (0xA1, or 0xA2 for
    /// the last; big-endian block number; sum; 32 bytes) and answers each good one with 0xA3.
    /// </summary>
    static void Bootloader(Link link)
    {
        bool handshake = false;
        Thread beacon = new(() =>
        {
            while (!Volatile.Read(ref handshake))
            {
                Thread.Sleep(1000);
                if (!Volatile.Read(ref handshake))
                {
                    link.Send(0xA5);
                }
            }
        }) { IsBackground = true };
        beacon.Start();
        int b;
        while ((b = link.Read()) >= 0 && b != 0xA0)
        {
        }
        Volatile.Write(ref handshake, true);
        if (b < 0 || link.Read(35) == null)
        {
            return;
        }
        Console.WriteLine("Handshake received");
        MemoryStream image = new();
        while (true)
        {
            byte[]? frame = link.Read(36);
            if (frame == null)
            {
                return;
            }
            byte sum = Sum(frame, 4);
            int block = (frame[1] << 8) | frame[2];
            if ((frame[0] != 0xA1 && frame[0] != 0xA2) || sum != frame[3] || block * 32 != image.Length)
            {
                Console.WriteLine($"Bad frame for block {block}");
                continue;
            }
            image.Write(frame, 4, 32);
            link.Send(0xA3);
            if (frame[0] == 0xA2)
            {
                byte[] firmware = image.ToArray();
                if (firmwareFile != null)
                {
                    File.WriteAllBytes(firmwareFile, firmware);
                }
                Console.WriteLine($"Firmware received: {firmware.Length} bytes, CRC:{Crc32.HashToUInt32(firmware):X8}");
                return;
            }
        }
    }
}
