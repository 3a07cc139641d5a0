// BCL members that net48 lacks and the Polyfill package does not give.
namespace System
{
    internal static class ArrayFillCompat
    {
        extension(Array)
        {
            // Writes value to count elements from startIndex; a count of 0 or less writes nothing,
            // and a range past the array's end throws IndexOutOfRangeException after the earlier
            // elements are written.
            public static void Fill<T>(T[] array, T value, int startIndex, int count)
            {
                for (int i = startIndex; i < startIndex + count; i++)
                {
                    array[i] = value;
                }
            }
        }
    }

    internal static class EnumTryParseCompat
    {
        extension(Enum)
        {
            public static bool TryParse(Type enumType, string? value, out object? result) => TryParse(enumType, value, false, out result);

            public static bool TryParse(Type enumType, string? value, bool ignoreCase, out object? result)
            {
                try
                {
                    // Enum.Parse also accepts numeric text that names no member, while null, empty
                    // or unknown names throw ArgumentException or a subclass of it, which comes
                    // back as false.
                    result = Enum.Parse(enumType, value, ignoreCase);
                    return true;
                }
                catch (Exception e) when (e is ArgumentException || e is OverflowException)
                {
                    result = null;
                    return false;
                }
            }
        }
    }
}
