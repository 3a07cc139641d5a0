using System.IO.Hashing;

namespace welvaNor;

public static class Util
{
    /// <summary>
    /// Asks for a file to save or open; returns false when the user cancels.
    /// </summary>
    public static bool FileBrowser(bool save, string title, string filter, out string path)
    {
        using FileDialog fd = save ? new SaveFileDialog() : new OpenFileDialog();
        fd.Title = title;
        fd.Filter = filter;
        bool ok = fd.ShowDialog() == DialogResult.OK;
        path = ok ? fd.FileName : string.Empty;
        return ok;
    }

    public static uint ComputeCrc32(byte[] data) => Crc32.HashToUInt32(data);

    /// <summary>
    /// An RGB565 colour sent as two bytes, the first one high.
    /// </summary>
    public static Color FromC1C2(int c1, int c2)
    {
        int rgb = (c1 << 8) | c2;
        int r = (rgb >> 11) & 0x1F, g = (rgb >> 5) & 0x3F, b = rgb & 0x1F;
        return Color.FromArgb(r * 255 / 31, g * 255 / 63, b * 255 / 31);
    }
}
