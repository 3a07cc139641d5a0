// Part of the radio stand-in: activity reports.
namespace Radio;

public static class ActivityMode
{
    public static void Run(Link link)
    {
        int b;
        while ((b = link.Read()) >= 0 && b != 0x4D)
        {
        }
    }
}
