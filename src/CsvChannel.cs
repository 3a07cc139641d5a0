/*
 * Keeps string values by key in memory; lookups return a caller-supplied default when the key is
 * missing or its value is null.
 */
using System.Collections.Generic;

namespace welvaNor
{
    public class CsvChannel
    {
        readonly Dictionary<string, string> data = new Dictionary<string, string>();

        public string Get(string key, string def)
        {
            if (!data.TryGetValue(key, out var v)) return def;
            return v ?? def;
        }

        public void Set(string key, string value)
        {
            // The indexer overwrites an existing key instead of throwing, and a null key throws.
            data[key] = value;
        }
    }
}
