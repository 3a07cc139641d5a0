// Part of the radio stand-in: one connection to the program, a pseudo-terminal or a TCP socket.
namespace Radio;

/// <param name="input">what the program sends</param>
/// <param name="output">where the radio answers; a pseudo-terminal needs a stream of its own for
/// each direction</param>
public sealed class Link(Stream input, Stream output)
{
    readonly object sendLock = new();

    /// <summary>
    /// The next byte from the program, or -1 when the link has ended.
    /// </summary>
    public int Read()
    {
        try
        {
            return input.ReadByte();
        }
        catch (IOException)
        {
            return -1;
        }
        catch (ObjectDisposedException)
        {
            return -1;
        }
    }

    /// <summary>
    /// Reads exactly count bytes; null when the link ends first.
    /// </summary>
    public byte[]? Read(int count)
    {
        byte[] data = new byte[count];
        for (int i = 0; i < count; i++)
        {
            int b = Read();
            if (b < 0)
            {
                return null;
            }
            data[i] = (byte)b;
        }
        return data;
    }

    /// <summary>
    /// Sends the bytes at once; several threads may send on one link.
    /// </summary>
    public bool Send(params byte[] data)
    {
        lock (sendLock)
        {
            try
            {
                output.Write(data, 0, data.Length);
                output.Flush();
                return true;
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                return false;
            }
        }
    }
}
