// Part of the radio stand-in: remote mode.
namespace Radio;

public static class RemoteMode
{
    public static void Run(Link link)
    {
        int b;
        while ((b = link.Read()) >= 0 && b != 0x4B)
        {
        }
    }
}
