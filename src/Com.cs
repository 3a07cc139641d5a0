/*
 * Carries a byte protocol over either a serial port or a Bluetooth link through one shared queue
 * of ints. On serial, a background task (SerialPump) reads port bytes into the queue, and on
 * Bluetooth, BtDataIn pushes received bytes into it. A second task (TimoutTimer) adds a -1 after
 * TimeOut ms without traffic. ReadByte waits on the queue and returns a byte, that -1, or -2 once
 * the link is shut. Open must run before the other calls, Send and Get move 32-byte blocks with a
 * byte-sum checksum, and Close sends a final command before Shutdown stops both loops.
 */
using Plugin.BLE.Abstractions.Contracts;
using System.IO.Ports;
using System.Collections.Concurrent;

namespace welvaNor
{
    public static class Com
    {
        static Task? timeoutTask = null;
        static Task? pumpTask = null;
        static SerialPort? port = null;
        /// <summary>
        /// Both background loops and ReadByte poll this flag, so Shutdown clearing it is what ends
        /// them.
        /// </summary>
        public static bool InUse { get; private set; } = false;
        /// <summary>
        /// Milliseconds of silence before a -1 is queued. A value of 0 turns the timer off, so
        /// reads then wait until data arrives or the link is shut.
        /// </summary>
        public static int TimeOut { get; set; } = 0;
        /// <summary>
        /// The timer counts this up in 10 ms steps, and received bytes and successful serial writes
        /// reset it.
        /// </summary>
        public static int TimeOutCounter { get; set; } = 0;
        public static BT? Bt { get; set; } = null;
        public static bool ComActive => InUse;

        /// <summary>
        /// The queue holds ints rather than bytes so that the -1 timeout marker can sit among the
        /// data bytes in arrival order.
        /// </summary>
        static readonly ConcurrentQueue<int> readQueue = new ConcurrentQueue<int>();
        static Thread? pumpThread = null;

        public static bool Open(string portName, int baud, int timeOut, bool disable = false)
        {
            Deb.Outs("Closing any existing serial connection");
            Shutdown();
            // The old timer ends within 10 ms of Shutdown, the old pump at its next read timeout;
            // waiting keeps them out of this session. Under Mono a closed port does not end a
            // pending read, which would go on reading the port opened again here.
            timeoutTask?.Wait();
            pumpTask?.Wait();
            if (Bt == null)
            {
                Deb.Outs("Using Serial Port Mode");
                try
                {
                    Deb.Outs("Creating Port");
                    port = new SerialPort(portName, baud, Parity.None, 8, StopBits.One);
                    Deb.Outs("Opening Port");
                    // This ReadTimeout keeps the pump from seeing frequent TimeoutExceptions, and
                    // lets it end within a second of Shutdown. Read timeouts are reported by
                    // TimoutTimer instead.
                    port.ReadTimeout = 1000;
                    Deb.Outs("Port Defaults Applied.");
                    port.Open();
                    // InUse is set only after port.Open succeeds, so any exception above leaves it
                    // false and leads to the Shutdown below.
                    InUse = true;
                }
                catch { Deb.Outs("Exception while Opening Port"); }

                if (InUse == false)
                {
                    Deb.Outs("Port creation failed");
                    Shutdown();
                }
                else
                {
                    if (pumpTask?.IsCompleted == true)
                    {
                        pumpTask.Dispose();
                    }
                    pumpTask = Task.Run(SerialPump);
                }
            }
            else
            {
                Deb.Outs("Using Bluetooth mode");
                // No port is opened in this mode. Bytes reach the queue through BtDataIn and leave
                // through Bt.Tx.
                InUse = true;
            }
            
            if (InUse)
            {
                Deb.Outs("Comms opened OKAY");
                TimeOut = timeOut;
                TimeOutCounter = 0;
                if (timeoutTask?.IsCompleted == true)
                {
                    timeoutTask.Dispose();
                }
                // The timer starts before the disable exchange below, so that with a nonzero
                // TimeOut a missing reply ends its read with -1 instead of waiting until the link
                // is shut.
                timeoutTask = Task.Run(TimoutTimer);
                if (disable)
                {
                    Deb.Outs("Disabling Radio");
                    // Bytes read before the 0x45 reply are discarded. A negative result, either
                    // the timeout marker or -2, shuts the link down, so Open returns false.
                    WriteData(new byte[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 0x4b, 0x45 }, 0, 11);
                    int r;
                    do
                    {
                        r = ReadByte();
                        if (r < 0)
                        {
                            Deb.Outs("No radio ack for disable command received");
                            Shutdown();
                            return InUse;
                        }
                    } while (r != 0x45);
                    Deb.Outs("Disable ACK received");
                }
            }
            return InUse;
        }

        static void SerialPump()
        {
            Deb.Outs("Starting serial pump");
            // The port is copied to a local so that Shutdown setting the field to null cannot
            // reach this loop. The loop ends when InUse is cleared or a read throws something
            // other than a timeout.
            var p = port;
            if (p == null) { return; }
            pumpThread = Thread.CurrentThread;
            while (InUse)
            {
                int b;
                try
                {
                    b = p.ReadByte();
                }
                catch (System.TimeoutException)
                {
                    Deb.Outs("Ignoring TimeoutException");
                    continue;
                }
                catch (Exception e)
                {
                    // Will fall here on port.Close(), critical errors and ThreadInterruptedException when killed externally or finished normally.
                    Deb.Outs($"Exception pumping serial data: {e}\r\n\tNote:\r\n\tOperationCancelledException\r\n\tThreadInterruptedException\r\n\tare normal behaviour.");
                    break;
                }
                TimeOutCounter = 0; // Restart timeout counter if data received
                // A byte read after Shutdown cleared InUse is dropped rather than queued into a
                // closed session.
                if (InUse)
                {
                    readQueue.Enqueue(b);
                    // Monitor.Pulse must be called while holding the lock, and it wakes a ReadByte
                    // waiting on the same object.
                    lock (readQueue)
                    {
                        Monitor.Pulse(readQueue);
                    }
                }
                else
                {
                    Deb.Outs("Serial Pump ABORT!");
                }
            }
            Deb.Outs("Serial pump stopped.");
        }

        static void TimoutTimer()
        {
            // With TimeOut 0 the loop never starts, so no -1 markers are ever queued.
            if (TimeOut == 0)
            {
                return;
            }
            Deb.Outs("Starting Timeout timer");
            while (InUse)
            {
                Thread.Sleep(10);
                // Example: with TimeOut 500 and no traffic, the 50th tick reaches 500 and queues a
                // -1.
                TimeOutCounter += 10;
                if (InUse && TimeOutCounter >= TimeOut)
                {
                    Deb.Outs("!!Serial Timeout!!");
                    // A -1 is queued as a marker. The counter is reset, so another -1 comes after
                    // each further TimeOut ms of silence; those of an idle link are dropped before
                    // the next command (DropIdleTimeouts).
                    readQueue.Enqueue(-1);
                    TimeOutCounter = 0;
                    lock (readQueue)
                    {
                        Deb.Outs("Notify serial thread of timeout");
                        Monitor.Pulse(readQueue);
                    }
                }
            }
            Deb.Outs("Timeout timer ended");
        }

        public static int ReadByte()
        {
            while (true)
            {
                // This is checked on every pass, so a reader blocked during Shutdown returns -2
                // within one 100 ms wait.
                if (!InUse)
                {
                    Deb.Outs("Serial port is closed, aborting.");
                    return -2;
                }
                if (readQueue.TryDequeue(out int i))
                {
                    return i;
                }
                lock (readQueue)
                {
                    // The 100 ms limit also covers a pulse sent between the failed dequeue and
                    // this wait, which Monitor does not remember. Such a byte is picked up on the
                    // next pass.
                    Monitor.Wait(readQueue, 100);
                }
            }
        }

        public static bool WriteData(byte[] data, int offset, int length)
        {
            if (InUse == false)
            {
                return false;
            }
            if (Bt == null)
            {
                var p = port;
                if (p == null)
                {
                    return false;
                }
                Deb.Outs($"Sending {length} bytes to serial port.");
                try
                {
                    p.Write(data, offset, length);
                    // Resetting here makes the timeout count from the moment a command is sent,
                    // not from the last received byte.
                    TimeOutCounter = 0;
                    return true;
                }
                catch { Deb.Outs("Exception during serial send"); }
                return false;
            }
            // Only the requested slice is copied, because WriteAsync takes a whole array. True is
            // returned once the write is started, without waiting for it.
            byte[] sendData = new byte[length];
            Array.Copy(data, offset, sendData, 0, length);
            Bt.Tx.WriteAsync(sendData);
            return true;
        }

        public static void Close()
        {
            Deb.Outs("Re-enabling Radio");
            // Dropping stale markers first keeps an old -1 from being taken as the reply to the
            // 0x46 byte. Shutdown runs whether or not the echo arrives.
            DropIdleTimeouts();
            if (WriteData(new byte[] { 0x46 }, 0, 1) && ReadByte() == 0x46)
            {
                Deb.Outs("Received ACK for re-enable command");
                Thread.Sleep(100);
            }
            else
            {
                Deb.Outs("No ack received for radio re-enable command");
            }
            Shutdown();
        }

        public static void Shutdown()
        {
            Deb.Outs("Shutting down serial port.");
            // Close and Dispose are each wrapped in try, so a failing port still lets the field be
            // nulled and the queue cleared. With no port open, only InUse and the queue are reset.
            using (port)
            {
                var p = port;
                if (p == null)
                {
                    Deb.Outs("Port is shutdown already, skipping.");
                }

                // InUse is cleared before the port is closed, so the pump, the timer and any
                // waiting reader exit instead of continuing on a closing port.
                InUse = false;
                if (p != null)
                {
                    try
                    {
                        p.Close();
                    }
                    catch { }
                    try
                    {
                        p.Dispose();
                    }
                    catch { }
                }
            }
            port = null;
            // Leftover bytes and -1 markers are removed so that a new session starts with an empty
            // queue.
            readQueue.Clear();
        }

        public static bool Send(int blockNum, byte[] data, int offset = 0)
        {
            Deb.Outs($"Sending writeBlock {blockNum}");
            DropIdleTimeouts();
            // The frame is 0x31, the block number, 32 data bytes, and then in tx[34] the low byte
            // of the data's sum, which wraps because it is a byte.
            byte[] tx = new byte[35];
            tx[0] = 0x31;
            tx[1] = (byte)blockNum;
            offset = offset * 32;
            // Both numbers count 32-byte blocks. For example, blockNum 3 with offset 2 sends
            // data[160..191] while the frame still carries block number 3. Only the low 8 bits of
            // blockNum are sent.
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
            // Any other reply, including -1 or -2, counts as failure.
            if (ReadByte() == 0x31)
            {
                return true;
            }
            Deb.Outs($"No writeBlock ACK {blockNum}");
            return false;
        }

        public static bool Get(int blockNum, byte[] data, int offset = 0)
        {
            Deb.Outs($"Request readBlock {blockNum}");
            byte[] tx = new byte[] { 0x30, (byte)blockNum };
            // Received bytes land at data[blockNum*32 + offset*32 + i]. For example, blockNum 2
            // with offset 1 fills data[96..127].
            int start = blockNum * 32;
            int end = start + 32;
            offset = offset * 32;
            byte cs = 0;
            DropIdleTimeouts();
            if (WriteData(tx, 0, 2) == false)
            {
                Deb.Outs("Get Block Failed: Write Error");
                return false;
            }
            int res = ReadByte();
            int nextCS;
            if (res != 0x30)
            {
                Deb.Outs($"Get Block Failed: Expect 0x30 got 0x{res:X2} | Next 10 bytes receieved");
                // The next 10 bytes are read only to log them, and each can wait up to TimeOut ms
                // when nothing arrives.
                for (int x = 0; x < 10; x++)
                {
                    res = ReadByte();
                    Deb.Outs($"0x{res:X2}");
                }
                return false;
            }
            for (int x = start; x < end; x++)
            {
                res = ReadByte();
                // This covers both the timeout marker (-1) and a closed link (-2).
                if (res < 0)
                {
                    Deb.Outs("Get Block Failed: EOS");
                    return false;
                }
                cs += (byte)res;
                data[x + offset] = (byte)res;
            }
            nextCS = ReadByte();
            if (nextCS < 0)
            {
                Deb.Outs("Get Block Failed: CS EOS");
                return false;
            }
            // The checksum is the byte sum of the 32 data bytes modulo 256, the same rule Send
            // uses.
            if ((byte)nextCS == cs)
            {
                Deb.Outs("Block CS Okay, request Okay");
                return true;
            }
            Deb.Outs("Get Block Failed: BAD CS");
            return false;
        }

        /// <summary>
        /// Drops the -1 markers that the timer queued while the link was idle before a command,
        /// so that they don't fail its reply.
        /// </summary>
        static void DropIdleTimeouts()
        {
            // Only leading markers are removed. The first real byte stops the loop, so received
            // data stays queued.
            while (readQueue.TryPeek(out int b) && b == -1)
            {
                readQueue.TryDequeue(out _);
            }
        }

        public static void Reboot()
        {
            WriteData(new byte[] { 0x49 }, 0, 1);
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
            foreach (var b in btData)
            {
                readQueue.Enqueue(b);
                TimeOutCounter = 0; // Restart timeout counter if data received
            }
            // One pulse after the whole batch is enough, since a woken reader drains the queue
            // before it waits again.
            lock (readQueue)
            {
                Monitor.Pulse(readQueue);
            }
        }
    }
}
