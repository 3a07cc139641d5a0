/*
 * Provides a link layer that reads the device directly on the calling thread, with no background
 * pump. Open picks one of three transports: a path starting with '/' is set up with stty and used
 * as a FileStream, any other name opens a SerialPort, and a set Bt sends through Bluetooth while
 * BtDataIn fills btQueue. ReadByte returns a byte or -1, and serial reads fetch up to 1024 bytes
 * at once and hand them out one by one through comQueue. BtTimeout, set by Open, bounds Bluetooth
 * waits and drives a watchdog, used only under Wine, that reopens a stalled SerialPort. Get, Send,
 * SetReg, GetReg and Acquire build their command exchanges on ReadByte and WriteData.
 */
using Plugin.BLE.Abstractions.Contracts;
using System.IO.Ports;

namespace welvaNor
{
    public static class ComOld
    {
        static Task? timeoutTask = null;
        /// <summary>
        /// True while no watchdog should run. Open clears it to start one, and Close and Shutdown
        /// set it to stop it.
        /// </summary>
        static bool closed = true;
        /// <summary>
        /// Milliseconds since the last SerialPort traffic under Wine, counted up by the watchdog
        /// task.
        /// </summary>
        public static int WineTime { get; set; } = 0;
        public static BT? Bt { get; set; } = null;
        static FileStream? linport;
        static SerialPort? port;
        public static bool ComActive { get; private set; } = false;
        static readonly object sync = new object();
        /// <summary>
        /// BtDataIn fills this queue from the Bluetooth side and ReadByte empties it. Every access
        /// holds sync, since the two run on different threads.
        /// </summary>
        static readonly Queue<byte> btQueue = new Queue<byte>();
        public static int BtTimeout { get; set; } = 0;
        /// <summary>
        /// This flag selects linport over port in ReadByte, WriteData and Shutdown. Open resets it,
        /// so a serial session after a device-file session uses port.
        /// </summary>
        static bool linux = false;

        public static bool Open(string portString, int baud, int timeOut, bool disable)
        {
            Shutdown();
            linux = false;
            // timeOut is kept here so that ReadByte's Bluetooth wait and the Wine watchdog use the
            // same limit.
            BtTimeout = timeOut;
            bool isOpen = false;

            if (Bt == null)
            {
                try
                {
                    // A path starting with '/' is opened as a device file after stty sets it to
                    // raw 38400 8N1 with the read timeout. The baud argument is not used on this
                    // path.
                    if (portString.StartsWith('/'))
                    {
                        if (RunStty(portString, 38400, timeOut))
                        {
                            // Without a buffer: Mono's one buffer for both ways would send bytes
                            // read from the device back out with the next write.
                            linport = new FileStream(portString, FileMode.Open, FileAccess.ReadWrite, FileShare.None, 1);
                            linux = true;
                            isOpen = true;
                            Console.WriteLine($"Port {portString} Opened");
                        }
                    }
                    else
                    {
                        port = new SerialPort(portString, baud, Parity.None, 8, StopBits.One);
                        if (UI.IsRunningUnderWine == false)
                        {
                            // Outside Wine, SerialPort read timeouts are used directly, and a
                            // timeOut of 0 maps to -1, the infinite timeout. Under Wine the
                            // default is left in place and the watchdog below ends stalled reads
                            // instead.
                            port.ReadTimeout = (timeOut > 0) ? timeOut : -1;
                        }
                        port.Open();
                        isOpen = true;
                        WineTime = 0;
                        if (UI.IsRunningUnderWine)
                        {
                            // Setup task to look at WineTime
                            closed = true;
                            timeoutTask?.Wait();
                            timeoutTask?.Dispose();
                            closed = false;
                            timeoutTask = Task.Run(() =>
                            {
                                {
                                    while (!closed)
                                    {
                                        Thread.Sleep(10);
                                        WineTime += 10;
                                        // The watchdog adds 10 ms per tick, and every successful
                                        // read or write resets WineTime. With BtTimeout 500, about
                                        // 50 ticks without traffic close and reopen the port,
                                        // which interrupts a blocked ReadByte. A zero BtTimeout
                                        // never fires, as the read then blocks forever. If Close
                                        // or Open throws, the watchdog stops for good.
                                        if (BtTimeout > 0 && WineTime >= BtTimeout && !closed)
                                        {
                                            if (WineTime >= BtTimeout)
                                            {
                                                Console.WriteLine("!!!!! SERIAL TIMEOUT !!!!!");
                                                try
                                                {
                                                    port.Close();
                                                }
                                                catch { break; }
                                                try
                                                {
                                                    port.Open();
                                                }
                                                catch { break; }
                                                WineTime = 0;
                                            }
                                        }
                                    }
                                }
                            });
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception from any open step leaves isOpen false, so ComActive stays
                    // false and Open returns false.
                    Console.WriteLine(ex.ToString());
                }
            }
            else
            {
                // Bluetooth needs no local open, because bytes arrive through BtDataIn.
                isOpen = true;
            }
            ComActive = isOpen;
            // The reply loop skips bytes until it reads 0x4b. On -1, Open returns false, though
            // ComActive remains true and the transport stays open.
            if (disable & isOpen)
            {
                WriteData(new byte[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0x4b }, 0, 11);
                int r;
                do
                {
                    r = ReadByte();
                    if (r < 0)
                    {
                        return false;
                    }
                } while (r != 0x4b);
            }
            return isOpen;
        }
        public static void Close()
        {
            // The watchdog is stopped first so that it cannot reopen the port while the final
            // exchange and Shutdown run.
            closed = true;
            if (WriteData(new byte[] { 0x46 }, 0, 1))
            {
                if (ReadByte() == 0x46)
                {
                    Thread.Sleep(100);
                }
            }
            Shutdown();
        }

        public static void Shutdown()
        {
            closed = true;
            // Only the transport chosen by linux is closed, and the using block disposes it after
            // Close. A null field is skipped.
            if (linux == false)
            {
                using (port)
                {
                    try
                    {
                        port?.Close();
                    }
                    catch { }
                }
            }
            else
            {
                using (linport)
                {
                    try
                    {
                        linport?.Close();
                    }
                    catch { }
                }
            }
            ComActive = false;
            // Bytes left over from a multi-byte read are dropped so that the next session does not
            // receive them.
            comQueue.Clear();
        }

        static bool DisableRadio()
        {
            // This makes up to three attempts. Each writes 0x45 and succeeds when the next byte
            // read is 0x45, then pauses 100 ms. After three misses the link is shut down.
            for (int i = 0; i < 3; i++)
            {
                if (WriteData(new byte[] { 0x45 }, 0, 1))
                {
                    if (ReadByte() == 0x45)
                    {
                        Thread.Sleep(100);
                        return true;
                    }
                }
            }
            Shutdown();
            return false;
        }

        public static bool Send(int blockNum, byte[] data, int offset = 0)
        {
            // This uses the same 35-byte frame as Com.Send: 0x31, the block number, 32 bytes from
            // data[(blockNum + offset) * 32], and their byte sum in tx[34]. Any reply other than
            // 0x31 fails.
            byte[] tx = new byte[35];
            tx[0] = 0x31;
            tx[1] = (byte)blockNum;
            offset = offset * 32;
            int start = blockNum * 32 + offset;
            int end = start + 32;
            for (int x = start; x < end; x++)
            {
                tx[34] += data[x];
            }
            Array.Copy(data, start, tx, 2, 32);
            if (WriteData(tx, 0, 35) == false)
            {
                return false;
            }
            if (ReadByte() == 0x31)
            {
                return true;
            }
            return false;
        }

        public static bool Get(int blockNum, byte[] data, int offset = 0)
        {
            byte[] tx = new byte[] { 0x30, (byte)blockNum };
            // Received bytes go to data[blockNum*32 + offset*32 + i], and the checksum is the byte
            // sum of those 32 bytes modulo 256.
            int start = blockNum * 32;
            int end = start + 32;
            offset = offset * 32;
            byte cs = 0;
            if (WriteData(tx, 0, 2) == false)
            {
                Console.WriteLine("Get Block Failed: Write Error");
                return false;
            }
            int res = ReadByte();
            int nextCS;
            if (res != 0x30)
            {
                Console.WriteLine($"Get Block Failed: Expect 0x30 got 0x{res:X2}");
                // On a wrong first byte, the next 35 bytes are read only to log them, and each
                // read may wait for a timeout.
                for (int x = 0; x < 35; x++)
                {
                    res = ReadByte();
                    Console.WriteLine($"0x{res:X2}");
                }
                return false;
            }
            for (int x = start; x < end; x++)
            {
                res = ReadByte();
                // ReadByte in this class returns -1 as its only failure value, so one check covers
                // timeouts, read errors and a closed link.
                if (res == -1)
                {
                    Console.WriteLine("Get Block Failed: EOS");
                    return false;
                }
                cs += (byte)res;
                data[x + offset] = (byte)res;
            }
            nextCS = ReadByte();
            if (nextCS == -1)
            {
                Console.WriteLine("Get Block Failed: CS EOS");
                return false;
            }
            if ((byte)nextCS == cs)
            {
                return true;
            }
            Console.WriteLine("Get Block Failed: BAD CS");
            return false;
        }

        public static void DestroyBT()
        {
            if (Bt != null)
            {
                Bt = null;
            }
        }

        public static void BtDataIn(byte[] btData)
        {
            lock (sync)
            {
                foreach (byte b in btData)
                {
                    btQueue.Enqueue(b);
                }
            }
        }
        static readonly Queue<byte> comQueue = new Queue<byte>();

        public static int ReadByte()
        {
            if (Bt == null)
            {
                // Bytes kept from an earlier multi-byte read are served first, in arrival order.
                if (comQueue.TryDequeue(out byte b))
                {
                    return b;
                }
                byte[] data = new byte[1024];
                int d;
                if (linux == false)
                {
                    if (UI.IsRunningUnderWine)
                    {
                        try
                        {
                            if (port == null)
                            {
                                return -1;
                            }
                            // Zeroing WineTime before the blocking read starts the watchdog's
                            // count for this read. If nothing arrives within BtTimeout, the
                            // watchdog closes and reopens the port, and a read that throws as a
                            // result gives -1 here.
                            WineTime = 0;
                            d = port.ReadByte();
                            if (d >= 0)
                            {
                                WineTime = 0;
                            }
                            return d;
                        }
                        catch
                        {
                            return -1;
                        }
                    }
                    else
                    {
                        try
                        {
                            // With ReadTimeout set, SerialPort.Read throws TimeoutException when
                            // no byte comes in time, which gives -1. A null port also gives -1.
                            d = port?.Read(data, 0, 1024) ?? -1;
                        }
                        catch
                        {
                            d = -1;
                        }
                    }
                }
                else
                {
                    try
                    {
                        // With stty's "min 0 time N", a read returns 0 bytes after N tenths of a
                        // second without data, and a d of 0 falls through to -1. For example,
                        // timeOut 500 gives time 5, so half a second of silence yields -1.
                        d = linport?.Read(data, 0, 1024) ?? -1;
                    }
                    catch
                    {
                        d = -1;
                    }
                }
                    // All d bytes are queued and the first is returned at once. Later calls serve
                    // the rest from comQueue.
                    if (d > 0)
                    {
                        for (int x = 0; x < d; x++)
                        {
                            comQueue.Enqueue(data[x]);
                        }
                    return comQueue.Dequeue();
                }
                return -1;
            }
            else
            {
                // Polls every 10 ms. With BtTimeout 300 it gives up after 30 empty polls, and with
                // BtTimeout 0 it waits until ComActive is cleared.
                int waitTime = 0;
                while (ComActive)
                {
                    lock (sync)
                    {
                        if (btQueue.Count > 0)
                        {
                            return btQueue.Dequeue();
                        }
                    }
                    Thread.Sleep(10);
                    waitTime += 10;
                    if (BtTimeout > 0 && waitTime >= BtTimeout)
                    {
                        return -1;
                    }
                }
                return -1;
            }
        }

        public static bool WriteData(byte[] data, int offset, int length)
        {
            if (Bt == null)
            {
                if (linux == false)
                {
                    if (port == null)
                    {
                        return false;
                    }
                    try
                    {
                        port.Write(data, offset, length);
                        WineTime = 0;
                        return true;
                    }
                    catch { }
                    return false;
                }
                else
                {
                    if (linport == null)
                    {
                        return false;
                    }
                    try
                    {
                        linport.Write(data, offset, length);
                        // The FileStream was opened with a one-byte buffer, and Flush pushes out
                        // anything it still holds.
                        linport.Flush();
                        return true;
                    }
                    catch { }
                    return false;
                }
            }
            else
            {
                // Only the requested slice is copied for WriteAsync. True is returned once the
                // write is started, without waiting for it.
                byte[] sendData = new byte[length];
                Array.Copy(data, offset, sendData, 0, length);
                Bt.Tx.WriteAsync(sendData);
            }
            return true;
        }

        public static void Flashlight(bool on)
        {
            // Writes one byte, 0x47 for on or 0x48 for off, and reads no reply.
            WriteData(new byte[] { (byte)((on) ? 0x47 : 0x48) }, 0, 1);
        }

        public static void Reboot()
        {
            WriteData(new byte[] { 0x49 }, 0, 1);
        }

        public static bool SetReg(byte reg, int val)
        {
            // The frame is 0x36, the register, then val's low and high bytes. Bits above 16 are
            // dropped, so val 0x1234 sends 0x34 0x12. Success needs both a successful write and
            // 0x36 coming back.
            bool res = WriteData(new byte[] { 0x36, reg, (byte)(val & 0xff), (byte)((val >> 8) & 0xff) }, 0, 4);
            if (res)
            {
                if (ReadByte() != 0x36)
                {
                    return false;
                }
            }
            return res;
        }

        public static int GetReg(byte reg)
        {
            // Expects 0x35, the register number echoed, then the value's low and high bytes; for
            // example, low 0x34 and high 0x12 give 0x1234. The result is 0 to 65535, or -1 on any
            // mismatch or failed read.
            if (WriteData(new byte[] { 0x35, reg }, 0, 2))
            {
                if (ReadByte() != 0x35)
                {
                    return -1;
                }
                if (ReadByte() != reg)
                {
                    return -1;
                }
                int data = ReadByte();
                if (data == -1)
                {
                    return -1;
                }
                int data2 = ReadByte();
                if (data2 == -1)
                {
                    return -1;
                }

                return (data2 << 8) | data;
            }
            return -1;
        }

        public static bool Acquire()
        {
            if (WriteData(new byte[] { 0x4b }, 0, 1) == false)
            {
                return false;
            }
            // Forty zero bytes follow the single 0x4b, and then the bytes 1 and 2 are sent.
            byte[] catchAll = new byte[40];
            if (WriteData(catchAll, 0, 40) == false)
            {
                return false;
            }
            if (WriteData(new byte[] { 1, 2 }, 0, 2) == false)
            {
                return false;
            }
            // clear out any additional
            int val;
            // Succeeds once a 1 and then, later, a 2 are read. Bytes before each are discarded,
            // and -1 at any point fails.
            do
            {
                val = ReadByte();
                if (val == -1)
                {
                    return false;
                }
            } while (val != 0x1);
            do
            {
                val = ReadByte();
                if (val == -1)
                {
                    return false;
                }
            } while (val != 0x2);
            return true;
        }

        public static bool RunStty(string serialPort, int baud, int timeOut = 0)
        {
            Console.WriteLine($"Configuring {serialPort}");
            // Sets raw mode without echo, 8 data bits, one stop bit and no parity. A read returns
            // nothing after timeOut ms (in tenths of a second) without data, and waits for a byte
            // when timeOut is zero or less. Any text on stderr counts as failure, even when stty
            // exits normally.
            string time = timeOut > 0 ? $"min 0 time {((timeOut + 99) / 100).Clamp(1, 255)}" : "min 1 time 0";
            // (timeOut + 99) / 100 rounds milliseconds up to tenths of a second, so 500 gives 5
            // and 150 gives 2.
            string arguments = $"{serialPort} {baud} raw -echo {time} cs8 -cstopb -parenb";
            bool success = true;

            try
            {
                // stty is run directly rather than through a shell, with -F naming the device, and
                // both output streams are captured.
                using var process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
                {
                    FileName = "/bin/stty",
                    Arguments = "-F " + arguments,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                });

                // Process.Start can return null, which counts as failure.
                if (process == null)
                {
                    return false;
                }

                var output = process.StandardOutput.ReadToEnd();
                var error = process.StandardError.ReadToEnd();
                process.WaitForExit();

                if (!string.IsNullOrEmpty(error))
                {
                    Console.WriteLine($"stty error: {error}");
                    success = false;
                }

                if (!string.IsNullOrEmpty(output))
                {
                    Console.WriteLine($"stty output: {output}");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error setting serial port: {ex.Message}");
                success = false;
            }

            Console.WriteLine($"Port Configuration Result: {success}");
            return success;
        }
    }
}
