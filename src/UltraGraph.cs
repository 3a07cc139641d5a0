/*
 * Draws a frequency axis in a PictureBox from the start, end and step values held in numeric
 * controls, and turns mouse positions over it into frequencies rounded to the step. Init must run
 * first. It keeps the controls in static fields and renders the axis as a stretched 1200×600
 * background bitmap. It also sets a transparent overlay bitmap, sized to the control, as the image
 * that carries the red cursor line. Edits to the limits are corrected in a loop and the axis is
 * redrawn. Begin runs on the thread pool while Busy locks the limit controls and button panel and
 * enables abort.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;

using static welvaNor.MyExtensions;

namespace welvaNor
{
    public static partial class UltraGraph
    {
        private static NumericUpDown NudStart = null, NudEnd = null, NudStep = null, NudHigh = null, NudCursor = null, NudSelected = null;
        private static Button ButBegin = null, ButAbort = null;
        private static PictureBox Preview = null;
        private static Bitmap bmPrev = null, bmCursor = null;
        private static Action<string> SetStatus = null;
        private static ComboBox Ports = null;
        private static TableLayoutPanel ButtonPanel = null;

        /// <summary>
        /// SetBitmap runs before the handlers are attached, and SizeChange runs at the end, so both
        /// bitmaps exist before any mouse or limit event can use them.
        /// </summary>
        public static void Init(NumericUpDown start, NumericUpDown end, NumericUpDown step, Button begin, Button abort, PictureBox preview, Action<string> status, ComboBox ports, TableLayoutPanel panel, NumericUpDown high, NumericUpDown cursor, NumericUpDown selected)

        {
            NudStart = start;
            NudEnd = end;
            NudStep = step;
            ButBegin = begin;
            ButAbort = abort;
            Preview = preview;
            NudCursor = cursor;
            NudSelected = selected;
            NudHigh = high;
            SetBitmap();
            NudStart.ValueChanged += Limits_ValueChanged;
            NudEnd.ValueChanged += Limits_ValueChanged;
            NudStep.ValueChanged += Limits_ValueChanged;
            ButBegin.Click += ButBegin_Click;
            ButAbort.Click += ButAbort_Click;
            Preview.MouseMove += Preview_MouseMove;
            Preview.MouseDown += Preview_MouseDown;
            Preview.MouseLeave += Preview_MouseLeave;
            Preview.SizeChanged += Preview_SizeChanged;
            SetStatus = status;
            Ports = ports;
            ButtonPanel = panel;
            SizeChange();
        }

        private static void Preview_SizeChanged(object sender, EventArgs e)
        {
            SizeChange();
        }

        /// <summary>
        /// The overlay matches the control's pixel size rather than the 1200-wide axis image, so
        /// the cursor line can be drawn at the raw mouse X. The using declaration disposes the old
        /// image only when the method ends, after it has been replaced.
        /// </summary>
        private static void SizeChange()
        {
            bmCursor = new Bitmap(Preview.Width, Preview.Height);
            using var t = Preview.Image;
            Preview.Image = bmCursor;
        }

        /// <summary>
        /// Clearing to transparent removes the cursor line and leaves the axis background visible.
        /// </summary>
        private static void Preview_MouseLeave(object sender, EventArgs e)
        {
            using (var graph = Graphics.FromImage(bmCursor))
            {
                graph.Clear(Color.Transparent);
            }
            Preview.Refresh();
        }

        /// <summary>
        /// Selected frequency in the same ×100000 integer scale as StartFreq10. It is reset to 0
        /// whenever the limits change.
        /// </summary>
        static int sel = 0;
        private static void Preview_MouseDown(object sender, MouseEventArgs e)
        {
            sel = CursorToFreq(e.X);
            NudSelected.SafeSet(sel / 100000m);
        }

        /// <summary>
        /// Set before the await and cleared 50 ms later, so moves that arrive in between are
        /// dropped and the overlay is redrawn at most about every 50 ms.
        /// </summary>
        static bool skipMouseMove = false;
        
        private static async void Preview_MouseMove(object sender, MouseEventArgs e)
        {
            if (!skipMouseMove)
            {
                skipMouseMove = true;
                NudCursor.SafeSet(CursorToFreq(e.X)/100000m);
                using (var graph = Graphics.FromImage(bmCursor))
                {
                    graph.Clear(Color.Transparent);
                    graph.DrawLine(Pens.Red, e.X, 0, e.X, Preview.Height);
                }
                Preview.Refresh();
                await Task.Delay(50);
                skipMouseMove = false;
            }
        }

        private static double StartFreq => (double)NudStart.Value;

        /// <summary>
        /// Start and end are scaled by 100000 and the step by 100, which equals (Step/1000)×100000.
        /// All three therefore share one integer scale, and the step is in thousandths of the
        /// start/end unit.
        /// </summary>
        private static int StartFreq10 => (int)  Math.Round(StartFreq * 100_000);

        private static double EndFreq => (double)NudEnd.Value;

        private static int EndFreq10 => (int)Math.Round(EndFreq * 100_000);

        private static double Step => (double)NudStep.Value;

        private static int Step10 => (int)Math.Round(Step * 100);

        /// <summary>
        /// Maps a control X onto the 1200-wide axis image, then maps the 1050 pixels right of the
        /// axis at x=80 onto the start–end span and truncates down to a multiple of Step10.
        /// Example: width 600, X=300, limits 144–146, step 12.5 gives x=600, (600−81)/1050≈0.4943,
        /// ×200000≈98857, plus 14400000 is 14498857, truncated by 1250 to 14498750, shown as
        /// 144.9875. Points at or left of the axis return the start unrounded.
        /// </summary>
        private static int CursorToFreq(int mp)
        {
            double x = mp;
            x /= Preview.Width;
            x *= 1200;
            int ret = StartFreq10;
            if (x > 80)
            {
                x -= 81;
                x /= 1050;
                double y = EndFreq10 - StartFreq10;
                y *= x;
                ret += (int)y;
                ret /= Step10;
                ret *= Step10;
            }
            return ret;
        }

        private static void ButAbort_Click(object sender, EventArgs e)
        {
            // Writes a one-byte buffer holding 0 through Com.WriteData.
            Com.WriteData([0], 0, 1);
        }

        static string port = string.Empty;
        private static void Busy(bool busy)
        {
            
            ButAbort.Enabled = busy;
            ButBegin.Enabled = 
            NudEnd.Enabled =
            NudStart.Enabled =
            NudStep.Enabled =
            ButtonPanel.Enabled = !busy;
        }

        /// <summary>
        /// The port name is read on the UI thread before Begin starts, falling back to COM1 when
        /// nothing is selected. The task is awaited before Busy(false), so the controls stay locked
        /// until Begin finishes.
        /// </summary>
        private static async void ButBegin_Click(object sender, EventArgs e)
        {
            Busy(true);
            port = Ports.SelectedItem?.ToString() ?? "COM1";
            using var task = Task.Run(Begin);
            await task;
            Busy(false);
        }

        static bool skip = false;
        /// <summary>
        /// Setting Start or End inside this handler raises ValueChanged again, and skip makes those
        /// nested calls do nothing. The loop first keeps End above Start, capping at 1299–1300. It
        /// then moves End until the span holds 10 to 1050 steps, 1050 being the plot width in
        /// pixels. Example: 144–146 at 12.5 gives 2/0.0125=160 steps and exits at once.
        /// </summary>
        private static void Limits_ValueChanged(object sender, EventArgs e)
        {
            if (!skip)
            {
                sel = 0;
                NudSelected.SafeSet(sel);
                try
                {
                    skip = true;
                    double freq_step = 0;
                    while (true)
                    {
                        if (NudEnd.Value < NudStart.Value)
                        {
                            decimal fixup = NudStart.Value + Decimal.One;
                            if (fixup > 1300)
                            {
                                NudStart.Value = 1299;
                                NudEnd.Value = 1300;
                            }
                            else
                            {
                                NudEnd.Value = fixup;
                            }
                        }
                        freq_step = EndFreq - StartFreq;
                        freq_step /= Step / 1000;
                        if (freq_step < 10)
                        {
                            NudEnd.Value++;
                        }
                        else if (freq_step > 1050)
                        {
                            NudEnd.Value -= 0.1m;
                        }
                        else break;
                    }
                }
                catch
                {
                    // Any exception, such as a value outside a control's Minimum or Maximum,
                    // restores these defaults. skip is still true here, so these assignments do
                    // not re-enter the handler.
                    NudStart.Value = 144;
                    NudEnd.Value = 146;
                    NudStep.Value = 12.5m;
                }
                SetBitmap();
                skip = false;
            }
        }

        /// <summary>
        /// Labels start at the vertical axis at x=80 and advance 150 pixels per seventh of the
        /// span, so the label at x=1130 is the end frequency. Each value is truncated to a multiple
        /// of Step/1000. For example, 144+2/7≈144.2857 becomes 11542 steps of 0.0125 and prints as
        /// 144.27500.
        /// </summary>
        private static void SetBitmap()
        {
            using var font = new Font("Courier New", 9);
            bmPrev = new Bitmap(1200, 600);
             using (var graph = Graphics.FromImage(bmPrev))
             {
                 graph.Clear(Color.Black);
                 var stringsize = graph.MeasureString("0000.00000", font);
                 double freq_step = EndFreq - StartFreq;
                 freq_step /= 7;
                 double bmpos = 80;
                 for(double freq = StartFreq; freq <= EndFreq*1.5; freq += freq_step)
                 {
                     double disp = (int)(freq / (Step / 1000)) * (Step / 1000);
                     graph.DrawString(disp.ToString("0.00000").PadLeft(10), font, Brushes.LimeGreen, (float)bmpos - (float)(stringsize.Width / 2), 570);
                     graph.DrawLine(Pens.Yellow, (float)bmpos, 570, (float)bmpos, 560);
                     bmpos += 150;
                 }
                 graph.DrawLine(Pens.Yellow, 70, 560, 1140, 560);
                 graph.DrawLine(Pens.Yellow, 80, 560, 80, 10);
             }

            // Stretch scales the 1200-wide image to the control's size, which is why CursorToFreq
            // rescales mouse X by 1200 over Width.
            Preview.BackgroundImageLayout = ImageLayout.Stretch;
            using var old = Preview.BackgroundImage;
            Preview.BackgroundImage = bmPrev;
            Preview.Refresh();
        }
    }
}
