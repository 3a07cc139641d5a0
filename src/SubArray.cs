/*
 * SubArray exposes a fixed window of a shared byte array, mapping window-relative indexes onto the
 * master array so reads and writes land directly in it. The single-byte indexer checks bounds on
 * each access, the range indexer returns a copied slice, and the implicit conversion copies the
 * whole window. Copy and Fill write straight into the master at the window's offset.
 */
using System;
using System.Data.Common;
using System.Security.AccessControl;
using System.Windows.Forms;

namespace welvaNor
{
    public class SubArray
    {
        /// <summary>
        /// The master array is shared, not copied, so every SubArray over the same array sees the
        /// others' writes.
        /// </summary>
        private readonly byte[] master;
        private readonly int start, length;
        public int Length { get { return length; } }
        public int Start { get { return start; } }
        public byte[] Master { get { return master; } }
        /// <summary>
        /// Adds start to the index, so with start 0x1E00, index 10 reads or writes master[0x1E0A].
        /// </summary>
        public byte this[int index]
        {
            get
            {
                BoundsCheck(index);
                return master[index + start];
            }

            set
            {
                BoundsCheck(index);
                master[index + start] = value;
            }
        }
        /// <summary>
        /// Range ends are measured against the window, so with length 256, [250..^0] gives
        /// offsetStart 250 and a new 6-byte array.
        /// </summary>
        public byte[] this[Range range]
        {
            get
            {
                var (offsetStart, rangeLength) = GetRangeDetails(range);
                var newArray = new byte[rangeLength];
                Array.Copy(master, start + offsetStart, newArray, 0, rangeLength);
                return newArray;
            }
        }

        private (int offsetStart, int rangeLength) GetRangeDetails(Range range)
        {
            int offsetStart = range.Start.GetOffset(length);
            int offsetEnd = range.End.GetOffset(length);

            if (offsetStart < 0 || offsetEnd < offsetStart || offsetEnd > length)
                throw new IndexOutOfRangeException($"Range {range} is out of bounds for subarray of length {length}.");

            int rangeLength = offsetEnd - offsetStart;
            return (offsetStart, rangeLength);
        }
        /// <summary>
        /// Rejects an index at or past the window length, or one whose master position would fall
        /// past the master's end.
        /// </summary>
        public void BoundsCheck(int index)
        {
            if (index >= length || index + start >= master.Length)
                throw new IndexOutOfRangeException("Invalid sub array index/range");
        }
        public SubArray(byte[] master, int start, int length)
        {
            this.start = start;
            this.master = master;
            this.length = length;
            // Checking the last index makes construction fail unless the whole window fits inside
            // the master.
            BoundsCheck(length - 1);
        }
        /// <summary>
        /// targetIndex is relative to the window; it is shifted by the target's start before
        /// copying into the master.
        /// </summary>
        public static void Copy(byte[] source, int sourceIndex, SubArray target, int targetIndex, int length)
        {
            Array.Copy(source, sourceIndex, target.Master, targetIndex + target.Start, length);
        }
        public static void Fill(SubArray subArray, byte with, int index, int length)
        {
            Array.Fill(subArray.Master, with, subArray.start + index, length);
        }
        /// <summary>
        /// Returns a copy, so later changes to the returned array do not reach the master.
        /// </summary>
        public static implicit operator byte[](SubArray subArray)
        {
            var result = new byte[subArray.length];
            Array.Copy(subArray.master, subArray.start, result, 0, subArray.length);
            return result;
        }
    }
    public static class SubArrayExtensions
    {
        /// <summary>
        /// Copies the whole source array into the window starting at index, which must pass
        /// BoundsCheck.
        /// </summary>
        public static void CopyToSA(this byte[] array, SubArray subArray, int index)
        {
            subArray.BoundsCheck(index);
            Array.Copy(array, 0, subArray.Master, subArray.Start + index, array.Length);
        }
    }
}
