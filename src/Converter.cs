/*
 * Converts between integers and byte arrays in an order chosen by the shared Endian setting. When
 * Endian is Little, the BitConverter call is used, which follows the host's byte order. Any other
 * value builds or reads the bytes most significant first by shifting.
 */
namespace welvaNor
{
    public static class Converter
    {
        public static Endianness Endian { get; set; }

        public static byte[] GetBytes(int ui)
        {
            if (Endian == Endianness.Little)
            {
                return BitConverter.GetBytes(ui);
            }
            // Big-endian example: 0x12345678 gives 12 34 56 78.
            return new byte[] {
                (byte)((ui >> 24) & 0xff), (byte)((ui >> 16) & 0xff), (byte)((ui >> 8) & 0xff), (byte)(ui & 0xff)
            };
        }

        public static byte[] GetBytes(uint ui)
        {
            if (Endian == Endianness.Little)
            {
                return BitConverter.GetBytes(ui);
            }
            return new byte[] {
                (byte)((ui >> 24) & 0xff), (byte)((ui >> 16) & 0xff), (byte)((ui >> 8) & 0xff), (byte)(ui & 0xff)
            };
        }

        public static byte[] GetBytes(short ui)
        {
            if (Endian == Endianness.Little)
            {
                return BitConverter.GetBytes(ui);
            }
            return new byte[] {
             (byte)((ui >> 8) & 0xff), (byte)(ui & 0xff)
            };
        }

        public static byte[] GetBytes(ushort ui)
        {
            if (Endian == Endianness.Little)
            {
                return BitConverter.GetBytes(ui);
            }
            return new byte[] {
                (byte)((ui >> 8) & 0xff), (byte)(ui & 0xff)
            };
        }

        public static int ToInt32(byte[] array, int offset)
        {
            if (Endian == Endianness.Little)
            {
                return BitConverter.ToInt32(array, offset);
            }
            // Shifting array[offset] left by 24 puts its top bit into the sign bit, so 80 00 00 00
            // reads as int.MinValue. Each read needs offset+3 to lie within the array.
            return (array[offset] << 24) | (array[offset + 1] << 16) | (array[offset + 2] << 8) | array[offset + 3];
        }

        public static uint ToUInt32(byte[] array, int offset)
        {
            if (Endian == Endianness.Little)
            {
                return BitConverter.ToUInt32(array, offset);
            }
            return ((uint)array[offset] << 24) | ((uint)array[offset + 1] << 16) | ((uint)array[offset + 2] << 8) | array[offset + 3];
        }

        public static short ToInt16(byte[] array, int offset)
        {
            if (Endian == Endianness.Little)
            {
                return BitConverter.ToInt16(array, offset);
            }
            // The cast keeps the low 16 bits, so FF FE reads as -2 here, while ToUInt16 gives
            // 65534.
            return (short)((array[offset] << 8) | array[offset + 1]);
        }

        public static ushort ToUInt16(byte[] array, int offset)
        {
            if (Endian == Endianness.Little)
            {
                return BitConverter.ToUInt16(array, offset);
            }
            return (ushort)((array[offset] << 8) | array[offset + 1]);
        }
    }
}
