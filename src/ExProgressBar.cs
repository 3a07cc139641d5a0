/*
 * Shows progress as two columns. Column 0, filled red, gets Value's share of Max as a percentage
 * width, and column 1 gets the rest.
 */
namespace welvaNor
{
    public class ExProgressBar : TableLayoutPanel
    {
        float val = 0;

        public float Value { 
            get => val;
            set
            {
                val = value;
                // Example: with the default Max of 197, a Value of 98.5 gives widths of 50 and 50.
                float per1 = (value * 100 / Max).Clamp(0, 100);
                float per2 = 100 - per1;
                ColumnStyles[0].Width = per1;
                ColumnStyles[1].Width = per2;
            }
        }

        public float Max { get; set; } = 197;
        public ExProgressBar()
        {
            Panel p = new Panel() { BackColor = Color.Red };
            Controls.Add(p);
            SetColumn(p, 0);
            p.Dock = DockStyle.Fill;
        }
    }
}
