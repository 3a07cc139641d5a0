namespace welvaNor;

public static class MyExtensions
{
    public static int Clamp(this int value, int min, int max) => value < min ? min : value > max ? max : value;

    public static float Clamp(this float value, float min, float max) => value < min ? min : value > max ? max : value;

    public static decimal Clamp(this decimal value, decimal min, decimal max) => value < min ? min : value > max ? max : value;

    /// <summary>
    /// Sets the value brought into the control's Minimum..Maximum, so an out-of-range value from
    /// the image does not throw.
    /// </summary>
    public static void SafeSet(this NumericUpDown nud, decimal value) => nud.Value = value.Clamp(nud.Minimum, nud.Maximum);

    public static bool IsVHF(this decimal freq) => Setting.IsVHF(freq);

    /// <summary>
    /// Splits a CSV line at the commas that stand outside double quotes. Quotes are dropped and a
    /// doubled quote inside quotes is one quote character.
    /// </summary>
    public static string[] CsvSplit(this string line)
    {
        List<string> fields = [];
        System.Text.StringBuilder field = new();
        bool quoted = false;
        for (int i = 0; i < line.Length; i++)
        {
            char c = line[i];
            if (c == '"')
            {
                if (quoted && i + 1 < line.Length && line[i + 1] == '"')
                {
                    field.Append('"');
                    i++;
                }
                else
                {
                    quoted = !quoted;
                }
            }
            else if (c == ',' && !quoted)
            {
                fields.Add(field.ToString());
                field.Clear();
            }
            else
            {
                field.Append(c);
            }
        }
        fields.Add(field.ToString());
        return [.. fields];
    }
}
