/*
 * Reads a CSV file whose first line names the columns and turns each later row into a CsvData map
 * from lowercased column name to field text. Each row is keyed by the integer in the column that
 * magic names. A file that cannot be read, is empty or has fewer than three header columns gives
 * an empty dictionary.
 */
namespace welvaNor
{
    public static class CSV
    {
        public static Dictionary<int, CsvData> Parse(string file, string magic)
        {
            Dictionary<int, CsvData> ret = new Dictionary<int, CsvData>();

            string[] lines;

            try
            {
                lines = File.ReadAllLines(file);
            }
            catch
            {
                return ret;
            }
            if (lines.Length == 0)
            {
                return ret;
            }
            string[] cols = lines[0].CsvSplit();
            if (cols.Length < 3)
            {
                return ret;
            }
            for (int x = 1; x < lines.Length; x++)
            {
                string[] values = lines[x].CsvSplit();
                // A row whose field count differs from the header's is skipped.
                if (values.Length == cols.Length)
                {
                    CsvData csvData = new CsvData();
                    for (int y = 0; y < values.Length; y++)
                    {
                        csvData.Set(cols[y].ToLower(), values[y]);
                    }
                    // Keys were lowercased above, so magic must be lowercase to match. A missing
                    // or non-numeric value gives -1 and drops the row. Only 0 to 198 is kept, and
                    // a later row with the same number replaces an earlier one.
                    int pos = int.TryParse(csvData.Get(magic, "-1"), out int tst) ? tst : -1;
                    if (pos >= 0 && pos < 199)
                    {
                        ret[pos] = csvData;
                    }
                }
            }
            return ret;
        }
    }

    public class CsvData
    {
        readonly Dictionary<string, string> data = new Dictionary<string, string>();

        public string Get(string key, string def)
        {
            if (!data.TryGetValue(key, out string? ret))
            {
                return def;
            }

            return ret ?? def;
        }

        public void Set(string key, string value)
        {
            data[key] = value;
        }
    }
}
