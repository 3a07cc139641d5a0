using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace welvaNor
{
	/// <summary>
	/// Reads a firmware binary file, displays and modifies the
	/// embedded menu. Computes the CRC of the binary.
	/// </summary>
	public static class Firmware
	{
		public static byte[] Binary { get; set; } = Array.Empty<byte>();
		public static string FileName { get; private set; } = string.Empty;
		public static uint CRC { get; private set; } = 0;
		public static string Error { get; private set; } = string.Empty;
		public static string BinType { get; private set; } = string.Empty;
		public static string Version { get; private set; } = string.Empty;

		private static DataGridView? Grid = null;

		private static readonly int[] nameOffset = new[] { 5, 8, 8, 8, 5, 8, 8, 5, 5, 5, 3, 8, 5 };
		private static int startAddr = 0;

		/// <summary>Call first to allow auto updating of the dialog.</summary>
		public static void Init(DataGridView grid) => Grid = grid;

		/// <summary>
		/// Clear the current binary by resetting the array and setting the CRC to zero.
		/// </summary>
		public static void Clear()
		{
			Version = string.Empty;
			BinType = string.Empty;
			Binary = Array.Empty<byte>();
			FileName = string.Empty;
			CRC = 0;
		}

		/// <summary>
		/// Read a firmware binary file. The array is padded out to the 32
		/// byte boundary, and the CRC is computed. The array is left
		/// cleared on any error.
		/// </summary>
		public static bool Open()
		{
			Error = String.Empty;
			if (Util.FileBrowser(false, "Select Firmware BIN File", "BIN Files|*.bin|All Files|*.*", out string path))
			{
				try
				{
					// Pad out array size to next multiple of 32 bytes
					var rawBin = System.IO.File.ReadAllBytes(path);
					// The limit is 63488 bytes.
					if (rawBin.Length <= 62 * 1024)
					{
						// A 100-byte file becomes 128 bytes, with zero fill after the data.
						int len = (int)(Math.Ceiling(rawBin.Length / 32.0)) * 32;

						Binary = new byte[len];
						Array.Copy(rawBin, 0, Binary, 0, rawBin.Length);
						FileName = System.IO.Path.GetFileName(path);
						CRC = Util.ComputeCrc32(Binary);
						return true;
					}
					else
					{
						Error = "File Too Large Error.";
					}

				}
				catch
				{
					Error = "File IO Error";
				}
				// Reached only on error, leaving no partial image behind.
				Clear();
			}
			return false;
		}

		/// <summary>
		/// Fetch menu from inside the binary and decode it for viewing.
		/// </summary>
		/// <param name="i">Address of first menu entry (a word pointer)</param>
		/// <param name="j">Address of last menu entry (or maximum search)</param>
		public static void MenuExtract(int i, int j)
		{
			startAddr = i;
			var tmp = new List<(string, int)>();
			try
			{
				for (int n = i; n < j; n += 2)
				{
					// Each table slot is a 16-bit entry address, hence the step of 2.
					int offset = Converter.ToUInt16(Binary, n);
					int type = Binary[offset];
					// The entry's first byte is its type and selects where its name starts; a type
					// above 12 throws and is caught below.
					int nptr = offset + nameOffset[type];
					string name = string.Empty;

					// Names stop at a zero byte or after 20 bytes, and bytes of 127 or more are
					// dropped.
					for (int k = 0; k < 20; k++)
					{
						int c = Binary[nptr + k];
						if (c == 0) break;
						if (c < 127) name += (char)c;
					}

					tmp.Add((name, offset));
				}

				// Once computed, add contents to grid in one shot
				int rn = 0;
				// Rows are added only after the whole table decoded, so any failed read leaves the
				// grid unchanged.
				foreach (var (name, data) in tmp)
				{
					int row = Grid.Rows.Add(rn++, name);
					Grid.Rows[row].Tag = data;
				}
			}
			catch
			{
				// No menu is taken, so Remap leaves the binary's table alone.
				startAddr = 0;
				Error = "Menu Extract Error";
			}
		}

		public static void Scan()
		{
		}

		/// <summary>
		/// Swap two rows of the menu grid.
		/// </summary>
		/// <param name="n">Source index</param>
		/// <param name="m">Destination index</param>
		/// <returns>True on success</returns>
		private static bool Swap(int n, int m)
		{
			if (n < 0 || m < 0 || n >= Grid.Rows.Count || m >= Grid.Rows.Count)
				return false;

			var tmp = Grid[1, n].Value?.ToString() ?? string.Empty;
			var tmp2 = Grid[1, m].Value?.ToString() ?? string.Empty;

			// Only the name column and the Tag move, so the row number in column 0 stays fixed
			// while each name keeps its entry address.
			Grid[1, m].Value = tmp;
			Grid[1, n].Value = tmp2;

			var a = Grid.Rows[n];
			var b = Grid.Rows[m];

			var c = Grid.Rows[m].Tag;
			var d = Grid.Rows[n].Tag;

			a.Tag = c;
			b.Tag = d;

			return true;
		}

		/// <summary>
		/// Reorder the array based on the grid, the Tag stores the menu entry address,
		/// written sequentially starting at startAddr. Also updates the CRC.
		/// </summary>
		public static void Remap()
		{
			// A startAddr of 0 means no menu was extracted, so only the CRC is recomputed.
			if (Grid.Rows.Count > 0 && startAddr > 0)
			{
				// Addresses are written back in grid order over the same slots MenuExtract read.
				for (int i = 0, n = startAddr; i < Grid.Rows.Count; i++, n += 2)
					Converter.GetBytes((ushort)(int)Grid.Rows[i].Tag).CopyTo(Binary, n);
			}

			CRC = Util.ComputeCrc32(Binary);
		}

		/// <summary>
		/// Shift the order of all selected rows.
		/// </summary>
		/// <param name="n">Number of rows to shift, - for up, + for down</param>
		public static void Shift(int n)
		{
			if (Grid.Rows.Count > 0 && Grid.SelectedRows.Count > 0)
			{
				int move = Math.Abs(n);
				bool dir = (n < 0);

				for (int i = 0; i < move; i++)
				{
					// Rows are scanned from the edge they move toward, so each row of a selected
					// block swaps into a place already vacated and no row is swapped twice in one
					// pass.
					int j = dir ? 0 : Grid.Rows.Count - 1;

					while (dir ? j < Grid.Rows.Count : j >= 0)
					{
						if (Grid.Rows[j].Selected)
						{
							int k = j + (dir ? -1 : 1);
							if (Swap(j, k))
							{
								Grid.Rows[j].Selected = false;
								Grid.Rows[k].Selected = true;
							}
							else
							{
								// A selected row already at the top or bottom ends the whole shift
								// here; Remap keeps the passes already made.
								Remap();
								return;
							}
						}
						j += dir ? 1 : -1;
					}
				}
				Remap();
			}
		}
	}
}
