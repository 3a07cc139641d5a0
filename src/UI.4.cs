/*
 * Lets the user load, import, edit and flash radio data from the main form, keeping the in-memory
 * EEPROM image, the channel objects and the grids in step. Whole images go into EEPROM and are
 * spread to every view by ApplyImage. CSV files are routed by their key column to the matching
 * import. Binary channel dumps and serial firmware flashing run through their own decoders and
 * packet loop. Serial work runs on a worker task and reports back through Invoke-based status and
 * progress setters. Shared flags (preventRecursion, dontApplyChansOnCalChange, enableCellChange,
 * flashAbort) are raised around batch updates and cleared when they end.
 */
using System.Text.Json;
using System.Collections.Generic;
using System.IO.Ports;
using System.Windows.Forms;
using System.IO;
using System;
using System.Threading.Tasks;

#pragma warning disable CS8602

namespace welvaNor
{
	public partial class UI : Form
	{
		/// <summary>
		/// Reads a codeplug file and copies all of it, or one region of it, into EEPROM before
		/// rebuilding the views. The file must be exactly EEPROM.Length bytes; otherwise nothing is
		/// copied.
		/// </summary>
		void LoadChannelFile(string channelFile, CodePlugLoadAction action)
		{
			byte[] data;
			try {
				data = File.ReadAllBytes(channelFile);
			} catch {
				MessageBox.Show("Unable to open " + channelFile);
				return;
			}

			if (data.Length != EEPROM.Length) {
				MessageBox.Show("Incorrect file length: " + channelFile);
				return;
			}

			bool good = true;

			switch (action) {
				case CodePlugLoadAction.All:
					Array.Copy(data, 0, EEPROM, 0, data.Length);
					good = CheckVersionEndian();
					break;
				case CodePlugLoadAction.Settings:
					// Settings are the first 7648 bytes; tuning is the 544 bytes that follow, from
					// 7648 to 8191. Only the two paths that copy the first region run the
					// version/endian check, and a failed check returns before the views are
					// rebuilt.
					Array.Copy(data, 0, EEPROM, 0, 7648);
					good = CheckVersionEndian();
					break;
				case CodePlugLoadAction.Tuning:
					Array.Copy(data, 7648, EEPROM, 7648, 544);
					break;
			}

			if (!good)
				return;

			SetStatus("EEPROM Image Applied");
			ApplyImage();
		}

		/// <summary>
		/// Rebuilds every view from the image.
		/// </summary>
		void ApplyImage()
		{
			// Held true for the whole rebuild so that CalChange does not reapply channels on every
			// calibration update; ApplyChannels runs once at the end instead.
			dontApplyChansOnCalChange = true;
			ParsePlanData();
			Tuning.RecalcCurve();
			UpdateSettingValues();
			Presets.RefreshFromData();
			DTMF.UpdateGrid();
			GroupNames.Refresh();
			ApplyChannels();
			dontApplyChansOnCalChange = false;
		}

		/// <summary>
		/// The menu item that raised the event picks the load action; any other sender loads the
		/// whole image.
		/// </summary>
		void LoadChannels(object sender)
		{
			if (Util.FileBrowser(false, "Open dorteRa CodePlug", "dorteRa CodePlug Files|*.nfw|All Files|*.*", out string channelFile)) {
				CodePlugLoadAction action = CodePlugLoadAction.All;

				if (sender == LoadSettinsOnlyMenu)
					action = CodePlugLoadAction.Settings;

				if (sender == LoadTuningOnlyMenu)
					action = CodePlugLoadAction.Tuning;

				LoadChannelFile(channelFile, action);
			}
		}

		/// <summary>
		/// Decodes packed BCD with the least significant byte first, two decimal digits per byte.
		/// Example: bytes 00 50 45 14 give 0 + 50*100 + 45*10000 + 14*1000000 = 14455000. A byte
		/// with a hex letter nibble fails the parse and counts as 0.
		/// </summary>
		static int BCDtoInt(byte[] data, int offset, int length)
		{
			int rv = 0;
			int multiplier = 1;

			while (length-- > 0) {
				int v = int.TryParse($"{data[offset++]:x2}", out int lv) ? lv : 0;
				v *= multiplier;

				rv += v;
				multiplier *= 100;
			}

			return rv;
		}

		/// <summary>
		/// Tries each known key column in turn, and the first layout that yields any rows is the
		/// one imported. A file matching none only gets a status message.
		/// </summary>
		void ImportCSV(string filename)
		{
			Dictionary<int, CsvData> csvData;

			csvData = CSV.Parse(filename, "location");

			if (csvData.Count > 0) {
				ProcessChirpImport(csvData);
				SetStatus("CHIRP Channel CSV imported.");
				return;
			}

			csvData = CSV.Parse(filename, "channel_num");

			if (csvData.Count > 0) {
				ProcessChannelImport(csvData);
				SetStatus("NFW Channel CSV imported.");
				return;
			}

			csvData = CSV.Parse(filename, "band_num");

			if (csvData.Count > 0) {
				ProcessBandImport(csvData);
				SetStatus("NFW Band Plan CSV imported.");
				return;
			}

			csvData = CSV.Parse(filename, "presetnumber");

			if (csvData.Count > 0) {
				ProcessPresetsImport(csvData);
				SetStatus("Presets CSV imported.");
				return;
			}

			csvData = CSV.Parse(filename, "settingnumber");

			if (csvData.Count > 0) {
				Setting.Import(csvData);
				SetStatus("Settings CSV imported.");
				return;
			}

			csvData = CSV.Parse(filename, "tuningentry");

			if (csvData.Count > 0) {
				Tuning.Import(csvData);
				SetStatus("Tuning2 CSV imported.");
				return;
			}

			SetStatus("Unrecognized CSV.");
		}

		void ProcessPresetsImport(Dictionary<int, CsvData> presets)
		{
			foreach (var kvp in presets.Values) {
				string strpreset = kvp.Get("presetnumber", string.Empty);

				// Presets 0 to 39 are accepted; scan presets use the preset number as the grid
				// row, while DTMF presets are stored 20 rows lower, so preset 25 lands on DTMF row
				// 5.
				if (!string.IsNullOrEmpty(strpreset) && int.TryParse(strpreset, out int preset) && preset >= 0 && preset <= 39) {
					string prestype = kvp.Get("type", string.Empty).ToLower();

					if (prestype.Equals("scan")) {
						ScanPresetGrid[1, preset].Value = kvp.Get("startfreq_sequence", string.Empty);
						ScanPresetGrid[2, preset].Value = kvp.Get("endfreq", string.Empty);
						ScanPresetGrid[3, preset].Value = kvp.Get("step", string.Empty);
						ScanPresetGrid[4, preset].Value = kvp.Get("resume", string.Empty);
						ScanPresetGrid[5, preset].Value = kvp.Get("persist", string.Empty);
						ScanPresetGrid[6, preset].Value = kvp.Get("modulation", string.Empty);
						ScanPresetGrid[7, preset].Value = kvp.Get("ultrascan", string.Empty);
						ScanPresetGrid[8, preset].Value = kvp.Get("label", string.Empty);
					}
					else if (prestype.Equals("dtmf")) {
						DTMFGrid[1, preset - 20].Value = kvp.Get("startfreq_sequence", string.Empty);
						DTMFGrid[2, preset - 20].Value = kvp.Get("label", string.Empty);
					}
				}
			}

			// Grid to memory first, then memory back to grid, so the grids show the values as
			// stored.
			Presets.RefreshToData();
			// DTMF is checked before it is redrawn, after the preset round trip through memory.
			Presets.RefreshFromData();
			DTMF.VerifyGrid();
			DTMF.UpdateGrid();
		}

		void ProcessBandImport(Dictionary<int, CsvData> bands)
		{
			foreach (var kvp in bands.Values) {
				string strband = kvp.Get("band_num", string.Empty);

				// Band numbers 1 to 20 map to grid rows 0 to 19. Numbers that fail to parse become
				// 0, and booleans are false unless they parse as true.
				if (!string.IsNullOrEmpty(strband) && int.TryParse(strband, out int band) && band >= 1 && band <= 20) {
					DataGridViewRow row = BandPlanGrid.Rows[band - 1];

					var f = decimal.TryParse(kvp.Get("start", "0"), out decimal d) ? d : 0m;
					row.Cells[1].Value = $"{f:F5}";
					f = decimal.TryParse(kvp.Get("end", "0"), out d) ? d : 0m;
					row.Cells[2].Value = $"{f:F5}";

					var strbool = kvp.Get("tx", "False");
					bool txOn = (bool.TryParse(strbool, out bool b) && b);
					row.Cells[3].Value = txOn;

					row.Cells[4].Value = kvp.Get("modulation", "Ignore");
					row.Cells[5].Value = kvp.Get("bandwidth", "Ignore");

					strbool = kvp.Get("wrap", "False");
					bool wrap = (bool.TryParse(strbool, out b) && b);
					row.Cells[6].Value = wrap;

					var i = int.TryParse(kvp.Get("max_power", "0"), out int power) ? power : 0;
					row.Cells[7].Value = $"{i}";
				}
			}
		}

		/// <summary>
		/// Rows numbered 1 to 198 rebuild the matching channel, and row 0 can carry group labels.
		/// preventRecursion stays set while channels change in bulk, and ApplyChannels runs once
		/// afterwards.
		/// </summary>
		void ProcessChannelImport(Dictionary<int, CsvData> chans)
		{
			preventRecursion = true;

			foreach (var kvp in chans.Values) {
				string strchan = kvp.Get("channel_num", string.Empty);

				if (!string.IsNullOrEmpty(strchan) && int.TryParse(strchan, out int chan)) {
					if (chan == 0) {
						string grpLabels = kvp.Get("active", string.Empty);

						if (grpLabels.ToLower().Equals("grouplabels")) {
							// The name field holds 15 group names of five characters each, padded
							// or cut to exactly 75, so the loop sets names 0 to 14.
							string groupNames = kvp.Get("name", string.Empty).PadRight(75).Substring(0, 75);

							int i = 0;
							int j = 0;

							while (i < 75) {
								string name = groupNames[i..(i + 5)];
								GroupNames.SetName(j, name);
								i += 5;
								j++;
							}
						}

						continue;
					}

					if (chan >= 1 && chan <= 198) {
						FwChannel cd = channels[chan - 1];

						var b = kvp.Get("active", "False");
						bool act = (bool.TryParse(b, out bool v) && v);

						// Every listed channel is cleared first, so a row marked inactive leaves
						// that channel deactivated.
						cd.Deactivate();

						if (act) {
							cd.Activate();
							cd.GroupString = string.Empty;

							cd.ChName = kvp.Get("name", string.Empty);

							var f = decimal.TryParse(kvp.Get("rx", "0"), out decimal m) ? m : 0m;
							cd.RX = f;

							f = decimal.TryParse(kvp.Get("tx", "0"), out m) ? m : 0m;
							cd.TX = f;

							var i = int.TryParse(kvp.Get("tx_power", "0"), out int power) ? power : 0;
							cd.Power = i;

							// Each enum column falls back to a fixed value when it is missing or
							// does not parse. Names are matched case-insensitively.
							if (Enum.TryParse(typeof(ChannelBandwidth), kvp.Get("bandwidth", "foob"), true, out object? bw) && bw != null) {
								cd.Bandwidth = (ChannelBandwidth)bw;
							}
							else {
								cd.Bandwidth = ChannelBandwidth.Wide;
							}

							if (Enum.TryParse(typeof(RxModulation), kvp.Get("modulation", "foob"), true, out object? demod) && demod != null) {
								cd.Modulation = (RxModulation)demod;
							}
							else {
								cd.Modulation = RxModulation.Auto;
							}

							if (bool.TryParse(kvp.Get("busylock", "False"), out bool bl))
								cd.BusyLock = bl;
							else
								cd.BusyLock = false;

							if (bool.TryParse(kvp.Get("reversed", "False"), out bool rev))
								cd.Reverse = rev;
							else
								cd.Reverse = false;

							// Up to four slot columns each append one group letter to the string
							// emptied above, in slot order.
							if (Enum.TryParse(typeof(GroupLetter), kvp.Get("slot1", "foob"), true, out object? slot) && slot != null) {
								cd.GroupString += ((GroupLetter)slot).ToString();
							}

							if (Enum.TryParse(typeof(GroupLetter), kvp.Get("slot2", "foob"), true, out slot) && slot != null) {
								cd.GroupString += ((GroupLetter)slot).ToString();
							}

							if (Enum.TryParse(typeof(GroupLetter), kvp.Get("slot3", "foob"), true, out slot) && slot != null) {
								cd.GroupString += ((GroupLetter)slot).ToString();
							}

							if (Enum.TryParse(typeof(GroupLetter), kvp.Get("slot4", "foob"), true, out slot) && slot != null) {
								cd.GroupString += ((GroupLetter)slot).ToString();
							}

							if (Enum.TryParse(typeof(PTTIDs), kvp.Get("pttid", "foob"), true, out object? id) && id != null) {
								cd.PTTID = (PTTIDs)id;
							}
							else {
								cd.PTTID = PTTIDs.Off;
							}

							string str = kvp.Get("rx_tone", "0");
							cd.RX_Tone = FwChannel.String2Tone(str);

							str = kvp.Get("tx_tone", "0");
							cd.TX_Tone = FwChannel.String2Tone(str);
						}
					}
				}
			}

			preventRecursion = false;
			ApplyChannels();
		}

		/// <summary>
		/// Reapplies the channels after an RF setting change, except while ApplyImage holds the
		/// suppression flag.
		/// </summary>
		void CalChange()
		{
			// Bodges to save work by making the codeplug be applied when the RF settings change
			if (!dontApplyChansOnCalChange)
				ApplyChannels();
		}

		/// <summary>
		/// Imports rows keyed by location number, using key minus one as the channel index. Rows
		/// whose receive or computed transmit frequency falls outside 18 to 1300 are skipped.
		/// </summary>
		void ProcessChirpImport(Dictionary<int, CsvData> chans)
		{
			preventRecursion = true;

			foreach (int key in chans.Keys) {
				bool enabled = true;

				CsvData kvp = chans[key];

				int ix = key - 1;

				decimal rx = decimal.TryParse(kvp.Get("frequency", "0"), out decimal v) ? v : 0m;

				if (rx >= 18m && rx <= 1300m) {
					decimal offset = decimal.TryParse(kvp.Get("offset", "0"), out v) ? v : 0m;
					string str;
					str = kvp.Get("duplex", string.Empty).ToLower();
					decimal tx;
					// Duplex chooses transmit: plus or minus the offset, the offset itself for
					// split, or receive otherwise. Off disables transmission, and such channels
					// later get power 0.
					switch (str) {
						case "+":
							tx = rx + offset;
							break;
						case "-":
							tx = rx - offset;
							break;
						case "off":
							enabled = false;
							tx = rx;
							break;
						case "split":
							tx = offset;
							break;
						default:
							tx = rx;
							break;
					}

					if (tx >= 18m && tx <= 1300m) {
						decimal ctn = decimal.TryParse(kvp.Get("ctonefreq", "0"), out v) ? v : 0m;
						decimal rtn = decimal.TryParse(kvp.Get("rtonefreq", "0"), out v) ? v : 0m;

						// DTCS codes are read as octal and marked with 0x8000. Polarity adds
						// 0x4000, with the first letter for transmit and the second for receive,
						// so "rn" marks only transmit.
						decimal rxd = 0x8000 | BCO(kvp.Get("rxdtcscode", "0"));
						decimal txd = 0x8000 | BCO(kvp.Get("dtcscode", "0"));

						str = kvp.Get("dtcspolarity", "nn").ToLower();
						switch (str) {
							case "rn":
								txd += 0x4000;
								break;
							case "nr":
								rxd += 0x4000;
								break;
							case "rr":
								txd += 0x4000;
								rxd += 0x4000;
								break;
						}

						str = kvp.Get("tone", string.Empty).ToLower();
						// The tone mode zeroes the values it does not use. At assignment a nonzero
						// CTCSS value wins over the DTCS one. With "tsql", both directions end up
						// with ctonefreq; with "tone", only transmit keeps rtonefreq.
						switch (str) {
							case "dtcs":
								ctn = 0;
								rtn = 0;
								rxd = 0;
								break;
							case "tone":
								rxd = 0;
								txd = 0;
								ctn = 0;
								break;
							case "tsql":
								rxd = 0;
								txd = 0;
								rtn = ctn;
								break;
							case "cross":
								var crossmode = kvp.Get("crossmode", string.Empty).ToLower();
								switch (crossmode) {
									case "tone->tone":
										rxd = 0;
										txd = 0;
										break;
									case "tone->dtcs":
										txd = 0;
										ctn = 0;
										break;
									case "dtcs->tone":
										rxd = 0;
										rtn = 0;
										break;
									case "dtcs->dtcs":
										ctn = 0;
										rtn = 0;
										break;
									case "dtcs->":
										ctn = 0;
										rtn = 0;
										rxd = 0;
										break;
									case "->dtcs":
										ctn = 0;
										rtn = 0;
										txd = 0;
										break;
									case "->tone":
										rtn = 0;
										rxd = 0;
										txd = 0;
										break;
									case "tone->":
										ctn = 0;
										rxd = 0;
										txd = 0;
										break;
									default:
										ctn = 0;
										rtn = 0;
										rxd = 0;
										txd = 0;
										break;
								}
								break;
							default:
								ctn = 0;
								rtn = 0;
								rxd = 0;
								txd = 0;
								break;
						}

						bool bw = false;
						int demod = 0;

						str = kvp.Get("mode", string.Empty).ToLower();
						// Only the fm, wfm and unrecognised modes set bw, which is stored as
						// bandwidth 0; nfm, am and usb store 1.
						switch (str) {
							case "nfm":
								demod = 1;
								break;
							case "fm":
							case "wfm":
								demod = 1;
								bw = true;
								break;
							case "am":
							case "nam":
								demod = 2;
								break;
							case "usb":
								demod = 3;
								break;
							default:
								bw = true;
								break;
						}

						channels[ix].Deactivate();
						channels[ix].Activate();

						string gs = string.Empty;

						// A comment made only of the letters A to O, at most five of them, becomes
						// the group string. Example: "ABC" gives "ABC", while "AB1" or a sixth
						// letter leaves it empty.
						str = kvp.Get("comment", string.Empty).ToUpper().Trim();
						for (int i = 0; i < str.Length; i++) {
							var cv = str[i];

							if (cv >= 'A' && cv <= 'O' && gs.Length < 5) {
								gs += cv;
							}
							else {
								gs = string.Empty;
								break;
							}
						}

						channels[ix].GroupString = gs;

						// A channel with no groups and not marked "s" in skip is put in group A.
						if (gs.Length == 0 && !kvp.Get("skip", string.Empty).ToLower().Equals("s")) {
							channels[ix].GroupString += GroupLetter.A.ToString();
						}

						channels[ix].RX = rx;
						channels[ix].TX = (enabled) ? tx : rx;
						channels[ix].RX_Tone = (ctn != 0m) ? ctn : rxd;
						channels[ix].TX_Tone = (rtn != 0m) ? rtn : txd;
						channels[ix].Bandwidth = (ChannelBandwidth)((bw) ? 0 : 1);
						channels[ix].Modulation = (RxModulation)demod;
						channels[ix].ChName = kvp.Get("name", string.Empty);

						// Watts, with any "w" removed, are clamped to 0..5 and scaled to 0..255,
						// rounded to even. Example: "1.5W" gives 1.5/5*255 = 76.5, which rounds to
						// 76, and an unparseable value gives 0.
						int pwr7 = (int)Math.Round(Math.Clamp(decimal.TryParse(kvp.Get("power", "5").ToLower().Replace("w", string.Empty), out v) ? v : 0m, 0m, 5m) / 5m * 255m);
						pwr7 = pwr7.Clamp(0, 255);
						channels[ix].Power = (enabled) ? pwr7 : 0;
					}
				}
			}

			preventRecursion = false;
			RefreshChannels();
		}

		/// <summary>
		/// Reads the octal digits from right to left, skipping any other character. Example: "023"
		/// gives 2*8 + 3 = 19.
		/// </summary>
		static int BCO(string bco)
		{
			// Convert string containing Octal numbers to integer

			int rv = 0;
			int multiplier = 1;

			for (int ix = bco.Length - 1; ix >= 0; ix--) {
				char c = bco[ix];

				if (c >= '0' && c <= '7') {
					rv += (c - '0') * multiplier;
					multiplier *= 8;
				}
			}

			return rv;
		}

		static int BCO(int hex)
		{
			// Writes the number in hex and reads those digits as octal. Example: 0x123 becomes
			// "123", which gives 83.
			return BCO($"{hex:x}");
		}

		/// <summary>
		/// Decodes a two-byte little-endian tone word. Values above 0xF000 mean no tone. Values
		/// above 0x8000 are DTCS: the low 11 bits go through BCO, the 0x8000 and 0x4000 flags are
		/// kept, and the result is scaled by 10. Lower values are BCD. Example: 85 08 gives 885,
		/// which the caller shows as 88.5.
		/// </summary>
		static int Subtone(byte[] data, int addr)
		{
			int sub = data[addr] | data[addr + 1] << 8;

			if (sub > 0xf000) {
				return 0;
			}
			else if (sub > 0x8000) {
				bool reversed = (sub & 0x4000) != 0;
				sub &= 2047;
				int bco = BCO(sub);
				bco |= 0x8000;

				if (reversed)
					bco |= 0x4000;

				return bco * 10;
			}  // else 2 byte BCD, low before high

			return BCDtoInt(data, addr, 2);
		}

		void ImportChannels()
		{
			if (Util.FileBrowser(false, "Open TIDSTATION/TIDRADIO/CHIRP CSV Settings File", "All Compatible|*.txt;*.cfg;*.csv|TIDRADIO files|*.txt|TIDStation Files|*.cfg|CHIRP CSV Files|*.csv", out string importFile)) {
				if (Path.GetExtension(importFile).ToLower().Equals(".csv")) {
					ImportCSV(importFile);
					return;
				}

				byte[] data;
				try {
					data = File.ReadAllBytes(importFile);
				} catch {
					MessageBox.Show("Unable to open " + importFile);
					return;
				}

				// Files shorter than 0x1DB0 bytes are rejected so that every fixed offset read
				// below stays inside the array.
				if (data.Length < 0x1db0) {
					MessageBox.Show("Incorrect file length: " + importFile);
					return;
				}

				preventRecursion = true;

				for (int ix = 0; ix < 198; ix++) {
					// Each of the 198 channels is a 16-byte record starting at offset 16. It holds
					// BCD receive and transmit frequencies in 10 Hz units, two tone words, and
					// flag byte 14, where bit 0x10 selects power and bit 0x08 selects bandwidth.
					int addr = (ix + 1) * 16;
					int rx = BCDtoInt(data, addr, 4);
					int tx = BCDtoInt(data, addr + 4, 4);
					int txTone = Subtone(data, addr + 8);
					int rxTone = Subtone(data, addr + 10);

					int power = (data[addr + 14] & 0x10);
					int ofs = (data[addr + 14] & 0x08);

					// The bitmap at 0x1920 holds one bit per channel; a clear bit appends group A
					// to the channel's existing group string.
					int actaddr = 0x1920 + ix / 8;
					int actbit = 1 << (ix % 8);
					int active = data[actaddr] & actbit;

					// 1800000 to 130000000 in 10 Hz units is 18 to 1300, the range used by the
					// other imports. Names are the eight ASCII bytes at 0xD30 plus eight times the
					// channel index.
					if (rx >= 1800000 && rx <= 130000000) {
						channels[ix].Activate();
						channels[ix].RX = rx / 100000m;
						channels[ix].TX = tx / 100000m;
						channels[ix].RX_Tone = rxTone / 10m;
						channels[ix].TX_Tone = txTone / 10m;
						channels[ix].Power = (power == 0) ? 35 : 255;
						channels[ix].Bandwidth = (ChannelBandwidth)((ofs == 0) ? 0 : 1);
						channels[ix].GroupString += (active == 0) ? GroupLetter.A.ToString() : string.Empty; ;
						channels[ix].ChName = System.Text.Encoding.ASCII.GetString(data, 0xd30 + ix * 8, 8);
					}
					else {
						channels[ix].Deactivate();
					}
				}

				preventRecursion = false;

				RefreshChannels();
			}
		}

		void LoadButton_Click(object sender, EventArgs e)
		{
			LoadChannels(sender);
		}

		void SaveButton_Click(object sender, EventArgs e)
		{
			SaveChannels();
		}

		private void ImportButton_Click(object sender, EventArgs e)
		{
			ImportChannels();
		}

		void UpdateSettingValues()
		{
			// Invoke runs on the UI thread and waits for it, so these setters can be called from
			// the worker tasks started by the button handlers.
			Invoke(new Action(() => {
				foreach (var ctl in SettingsFlow.Controls) {
					if (ctl is Setting s)
						s.UpdateValue();
				}
			}));
		}

		void SetStatus(string status)
		{
			Invoke(new Action(() => {
				Status.Text = status;
			}));
		}

		void SetProgress(float progress)
		{
			Invoke(new Action(() => {
				ProgressB.Value = progress;
			}));
		}

		/// <summary>
		/// Disables the channel grid and buttons while a serial task runs, so that they cannot be
		/// used until it ends.
		/// </summary>
		void Busy(bool busy)
		{
			ChannelGrid.Enabled = !busy;
			ButtonPanel.Enabled = !busy;
		}

		void ApplyChannels()
		{
			// All 200 channel objects are applied, not just the 198 that the imports fill.
			for (int ix = 0; ix < 200; ix++) {
				channels[ix].Apply();
			}

			RefreshChannels();
		}

		async void ReadWriteButton_Click(object sender, EventArgs e)
		{
			if (Ports.SelectedItem is string portName) {
				Busy(true);
				ProgressB.Value = 0f;

				// The exchange blocks on the serial port, so it runs off the UI thread; read
				// results are pushed into the views only after it finishes.
				await Task.Run(() => {
					RadioExchange(portName, sender == ReadButton, true, true, true);
				});

				Busy(false);

				if (sender == ReadButton)
					ApplyChannels();
			}
		}

		/// <summary>
		/// Flashes the loaded binary over serial at 115200 baud. A handshake phase is followed by
		/// 32-byte blocks, each of which must be answered with 0xA3. flashAbort, set by the Abort
		/// button, ends either loop.
		/// </summary>
		void FlashFirmware(string portName)
		{
			byte[] flashMem = Firmware.Binary;

			flashAbort = false;

			if (!Com.Open(portName, 115200, 450, false)) {
				SetStatus("Cannot open port " + portName);
				return;
			}

			SetStatus($"CRC:{Firmware.CRC:X8} | Turn off + hold PTT + turn on");

			// Dunno why under wine this doesn't work so skip it,
			// doesn't cause any problems, anyway.
			if (!IsRunningUnderWine) {
				// Drains any bytes already waiting, so that stale input is not taken as part of
				// the handshake.
				while (Com.ReadByte() != -1)
					;
			}

			bool sendHandshake = false;
			bool handshakeAck = false;

			// Bytes before the first 0xA5 are ignored. The first 0xA5 triggers the one-time
			// handshake, and later 0xA5 bytes are accepted. After sending, a read returning -1
			// ends the phase, while any other byte fails it.
			while (!flashAbort) {
				int rv = Com.ReadByte();

				if (rv == 0xA5) {
					handshakeAck = true;

					if (!sendHandshake) {
						sendHandshake = true;
						byte[] handshake = new byte[] {
							0xa0, 0xee, 0x74, 0x71, 0x07, 0x74,
							0x55, 0x55, 0x55, 0x55, 0x55, 0x55,
							0x55, 0x55, 0x55, 0x55, 0x55, 0x55,
							0x55, 0x55, 0x55, 0x55, 0x55, 0x55,
							0x55, 0x55, 0x55, 0x55, 0x55, 0x55,
							0x55, 0x55, 0x55, 0x55, 0x55, 0x55 };

						if (!Com.WriteData(handshake, 0, handshake.Length)) {
							SetStatus("Serial send error (HS)");
							Com.Shutdown();
							return;
						}
					}
				}
				else if (rv == -1) {
					if (sendHandshake)
						break;
				}
				else if (handshakeAck) {
					SetStatus("Invalid handshake");
					Com.Shutdown();
					return;
				}
			}

			int ofs = 0;
			int block = 0;

			while (ofs < flashMem.Length && !flashAbort) {
				float progress;

				// 2048 bytes is every 64 blocks, which limits how often the status text updates.
				if (ofs % 2048 == 0)
					SetStatus($"Flashing {ofs:X4}");

				progress = ((float)ofs / (float)flashMem.Length) * 198f;
				SetProgress(progress);

				// Packet layout: [0] is 0xA1, or 0xA2 on the final block; [1..2] is the block
				// number, high byte first; [3] is the byte sum of the payload, modulo 256; [4..35]
				// is 32 bytes of firmware. Example: block 300 gives bytes 01 2C.
				byte[] txData = new byte[36];

				Array.Copy(flashMem, ofs, txData, 4, 32);

				for (int ix = 4; ix < 36; ix++)
					txData[3] += txData[ix];

				txData[0] = 0xa1;

				if (ofs + 32 >= Firmware.Binary.Length)
					txData[0]++;

				txData[1] = (byte)((block >> 8) & 0xff);
				txData[2] = (byte)(block & 0xff);

				Com.WriteData(txData, 0, txData.Length);

				int res = Com.ReadByte();

				if (res != 0xa3) {
					SetStatus($"No ACK / block {block} got:{res:X2}");
					Com.Shutdown();
					return;
				}

				ofs += 32;
				block++;
			}

			SetStatus("Firmware flash " + ((flashAbort) ? "aborted" : "complete"));
			Com.Shutdown();
		}

		static void UpdateFwInfo()
		{
		}

		void LoadPreBin_Click(object sender, EventArgs e)
		{
			if (Firmware.Open()) {
				SetStatus("Loaded Firmware Image File: " + Path.GetFileName(Firmware.FileName));
				Firmware.Scan();
			}
			else if (Firmware.Error.Length > 0) {
				SetStatus(Firmware.Error);
			}

			UpdateFwInfo();
		}

		async void FlashButton_Click(object sender, EventArgs e)
		{
			if (Ports.SelectedItem is string portName) {
				// When no firmware is loaded, the user is asked for one. That image is cleared
				// after flashing, while a preloaded image is kept.
				bool preLoaded = Firmware.Binary.Length > 0;

				if (!preLoaded)
					LoadPreBin_Click(sender, e);

				if (Firmware.Binary.Length > 0) {
					Busy(true);
					AbortButton.Visible = true;

					ProgressB.Value = 0f;

					await Task.Run(() => {
						FlashFirmware(portName);
					});

					Busy(false);

					AbortButton.Visible = false;

					if (!preLoaded)
						Firmware.Clear();
				}
			}
		}

		void AbortButton_Click(object sender, EventArgs e)
		{
			flashAbort = true;
		}

		/// <summary>
		/// Comments are keyed by the start text followed by the end text, for example
		/// "144.00000148.00000". A null comment looks the key up into column 8; otherwise the
		/// comment is stored and the whole dictionary is saved as JSON in the user settings.
		/// </summary>
		void BandComment(int row, string? comment)
		{
			string band = $"{BandPlanGrid[1, row].Value?.ToString() ?? string.Empty}";
			band += $"{BandPlanGrid[2, row].Value?.ToString() ?? string.Empty}";

			if (comment == null) {
				// Lookup

				if (bandComments.TryGetValue(band, out string? c)) {
					BandPlanGrid[8, row].Value = c;
				}
			}
			else {
				// Store
				bandComments[band] = comment;
				string str = JsonSerializer.Serialize(bandComments);

				#pragma warning disable CA1416
				Settings.Default.Comments = str;
				Settings.Default.Save();
				#pragma warning restore CA1416
			}
		}

		private void BandPlanGrid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			if (e.ColumnIndex == 8) {
				// Comment column
				string comment = $"{BandPlanGrid[8, e.RowIndex].Value?.ToString() ?? string.Empty}";
				BandComment(e.RowIndex, comment);
			}
			else if (e.ColumnIndex == 1 || e.ColumnIndex == 2) {
				// A changed start or end gives a new key, so the comment for the new range is
				// looked up.
				BandComment(e.RowIndex, null);
			}
		}

		/// <summary>
		/// Cell.Tag must already hold the last accepted value as a scaled int. A value in range
		/// replaces it; anything else restores it, and the text is rewritten in either case.
		/// Example: with 5 decimals, "145.5" gives Tag 14550000 and the text "145.50000".
		/// </summary>
		static void ValidateBPCell(DataGridViewCell cell, decimal min, decimal max, int decimals)
		{
			decimal scale = (decimal)Math.Pow(10, decimals);
			int oldvalue = (int)cell.Tag;
			string? strvalue = cell.Value as string;

			if (strvalue != null && decimal.TryParse(strvalue, out decimal value)) {
				if (value >= min && value <= max) {
					oldvalue = (int)Math.Round(value * scale);
				}
			}

			cell.Tag = oldvalue;
			cell.Value = $"{(oldvalue / scale).ToString($"F{decimals}")}";
		}

		void BandPlanGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			// This handler writes cell values itself, which raises the event again, so the flag
			// blocks reentry until the end.
			if (!enableCellChange)
				return;

			enableCellChange = false;

			DataGridViewCell cell = BandPlanGrid[e.ColumnIndex, e.RowIndex];

			switch (e.ColumnIndex) {
				case 1:
				case 2:
					ValidateBPCell(cell, 18, 1300, 5);

					// Make sure start is less than end

					var t2 = BandPlanGrid[2, e.RowIndex].Tag;
					int end = t2 is int ? (int)t2 : 0;
					var t1 = BandPlanGrid[1, e.RowIndex].Tag;
					int start = t1 is int ? (int)t1 : 0;

					// An end at or below the start is pushed to the start plus 100000, which is
					// 1.00000 at five decimals. Example: a start of 145 sets the end to 146.00000.
					if (end <= start) {
						end = start + 100000;
						BandPlanGrid[2, e.RowIndex].Tag = end;
						BandPlanGrid[2, e.RowIndex].Value = $"{end / 100000m:F5}";
					}

					break;
				case 3:
				case 6:
					cell.Tag = (bool)cell.Value ? 1 : 0;
					break;
				case 4:
				case 5:
					if (cell is DataGridViewComboBoxCell combo) {
						cell.Tag = combo.Items.IndexOf(combo.Value);
						// Choosing item 5 in column 5 forces a start or end outside 76..108 back
						// to the 76 to 108 range.
						if (e.ColumnIndex == 5 && combo.Items.IndexOf(combo.Value) == 5) {
							t2 = BandPlanGrid[2, e.RowIndex].Tag;
							end = t2 is int ? (int)t2 : 0;
							t1 = BandPlanGrid[1, e.RowIndex].Tag;
							start = t1 is int ? (int)t1 : 0;

							// 76-108 entry
							if (end < 7600000 || end > 10800000 || start < 7600000 || start > 10800000) {
								end = 10800000;
								start = 7600000;

								BandPlanGrid[2, e.RowIndex].Tag = end;
								BandPlanGrid[1, e.RowIndex].Tag = start;
								BandPlanGrid[2, e.RowIndex].Value = $"{end / 100000m:F5}";
								BandPlanGrid[1, e.RowIndex].Value = $"{start / 100000m:F5}";
							}
						}
					}
					break;
				case 7:
					ValidateBPCell(cell, 0, 255, 0);

					var t = cell.Tag;
					if (t is int) {
						int v = (int)t;
						// A power of 0 is shown as "Ignore", while the Tag keeps 0.
						if (v == 0) {
							cell.Value = "Ignore";
						}
					}

					break;
			}

			enableCellChange = true;
		}
	}
}
