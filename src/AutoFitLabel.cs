/*
 * Label that shrinks its font on resize until the text fits, and half-tints its background on
 * hover. OnResize calls AdjustFontSize, which measures the text at falling point sizes; the mouse
 * handlers share the colour SaveBG captures on the first hover event.
 */
using System;
using System.Drawing;

namespace welvaNor
{
    public class AutoFitLabel : System.Windows.Forms.Label
    {
        private Color origBG;
        /// <summary>
        /// Cleared on the first mouse event so origBG is captured once, before any tint.
        /// </summary>
        private bool first = true;
        public AutoFitLabel()
        {
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            AdjustFontSize();
        }
        private void SaveBG()
        {
            if (first)
            {
                first = false;
                origBG = BackColor;
            }
        }
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            SaveBG();
            BackColor = Color.FromArgb(127, origBG);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            SaveBG();
            BackColor = origBG;
        }

        private void AdjustFontSize()
        {
            if (string.IsNullOrEmpty(Text)) return; //nothing to do
            // Decrement comes first, so sizes 100 down to 1 are tried.
            const int len = 101;
            int best_match = len;
            SizeF rszTest;
            Font testFont = null;
            // Margin of one eighth: a width of 200 gives 200 - 25 = 175.
            int minusx = this.Width - this.Width / 8;
            int minusy = this.Height - this.Height / 8;
            using (Graphics g = this.CreateGraphics())
            {
                do
                {
                    best_match--;
                    {
                        if (testFont != null) testFont.Dispose();
                    }
                    testFont = new Font(this.Font.FontFamily, best_match, Font.Style);
                    rszTest = g.MeasureString(Text, testFont);

                    if (rszTest.Width < minusx && rszTest.Height < minusy) break;
                }
                while (best_match > 1);
                // Size 1 is kept if nothing fits.
                this.Font = testFont;
            }
        } // AdjustFontSize
    } // FitLabel    
} // Namespace
