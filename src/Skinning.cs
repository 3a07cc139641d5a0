namespace welvaNor
{
    /// <summary>
    /// The skinning tab: a preview of the four text sizes the remote draws with, and the controls for
    /// their point sizes and offsets, which are kept in the settings.
    /// </summary>
    public static class Skinning
    {
        /// <summary>
        /// The remote's character cells in pixels, by text size; each character is drawn clipped to
        /// its cell, as Remote draws it.
        /// </summary>
        static readonly int[] cellWidth = [14, 21, 22, 22];
        static readonly int[] cellHeight = [26, 26, 28, 46];

        static PictureBox preview = null!;
        static Label swatch = null!;

        /// <summary>
        /// Like the remote's display: 256 x 256 pixels.
        /// </summary>
        public static Bitmap PreviewBitmap { get; private set; } = new(256, 256);

        public static void Init(PictureBox preview, FlowLayoutPanel positions, FlowLayoutPanel colors, FlowLayoutPanel controls)
        {
            Skinning.preview = preview;
            preview.BackgroundImage = PreviewBitmap;

            Add(controls, nameof(Settings.SmlFontP), "Small Size", Remote.InitFonts);
            Add(controls, nameof(Settings.MedFontP), "Medium Size", Remote.InitFonts);
            Add(controls, nameof(Settings.LrgFontP), "Large Size", Remote.InitFonts);

            Add(positions, nameof(Settings.SmlFontX), "Small X", Remote.InitXoff);
            Add(positions, nameof(Settings.SmlFontY), "Small Y", Remote.InitYoff);
            Add(positions, nameof(Settings.MedFontX), "Medium X", Remote.InitXoff);
            Add(positions, nameof(Settings.MedFontY), "Medium Y", Remote.InitYoff);
            Add(positions, nameof(Settings.LrgFontX), "Large X", Remote.InitXoff);
            Add(positions, nameof(Settings.LrgFontY), "Large Y", Remote.InitYoff);

            swatch = new() { Size = new Size(60, 23), BorderStyle = BorderStyle.FixedSingle };
            colors.Controls.Add(new Label { Text = "Sample Colour", AutoSize = true, Anchor = AnchorStyles.Left });
            colors.Controls.Add(swatch);
        }

        /// <summary>
        /// Adds a labelled NumericUpDown, named after the setting it edits: point sizes (float) in
        /// halves, offsets (int) in pixels.
        /// </summary>
        static void Add(FlowLayoutPanel panel, string setting, string text, Action init)
        {
            System.Reflection.PropertyInfo property = typeof(Settings).GetProperty(setting)!;
            bool size = property.PropertyType == typeof(float);
            NumericUpDown number = new()
            {
                Name = setting,
                Minimum = size ? 1 : -50,
                Maximum = size ? 100 : 50,
                DecimalPlaces = size ? 1 : 0,
                Increment = size ? 0.5m : 1,
                Width = 70,
            };
            number.Value = Math.Max(number.Minimum, Math.Min(number.Maximum, Convert.ToDecimal(property.GetValue(Settings.Default))));
            number.ValueChanged += (s, e) => Apply(() => property.SetValue(Settings.Default, Convert.ChangeType(number.Value, property.PropertyType)), init);
            FlowLayoutPanel pair = new() { AutoSize = true, Margin = new Padding(2) };
            pair.Controls.Add(new Label { Text = text, AutoSize = true, Anchor = AnchorStyles.Left });
            pair.Controls.Add(number);
            panel.Controls.Add(pair);
        }

        /// <summary>
        /// Keeps the changed setting, applies it to the remote's fonts or offsets and redraws the
        /// sample through the form that holds the preview.
        /// </summary>
        static void Apply(Action set, Action init)
        {
            set();
            Settings.Default.Save();
            init();
            (preview.FindForm() as UI)?.DrawSample();
        }

        public static void ClearPreview()
        {
            using Graphics g = Graphics.FromImage(PreviewBitmap);
            g.Clear(Color.Black);
        }

        /// <summary>
        /// Draws one line for each text size, from the top, with the remote's fonts and offsets.
        /// </summary>
        public static void DrawSample(Color color, string small, string medium, string large, string huge)
        {
            using Graphics g = Graphics.FromImage(PreviewBitmap);
            using SolidBrush brush = new(color);
            int y = 8;
            string[] texts = [small, medium, large, huge];
            for (int size = 0; size < 4; size++)
            {
                int x = 8;
                foreach (char c in texts[size])
                {
                    g.SetClip(new Rectangle(x, y, cellWidth[size], cellHeight[size]));
                    g.DrawString(c.ToString(), Remote.Fonts[size], brush, x - Remote.Xoff[size], y - Remote.Yoff[size]);
                    x += cellWidth[size];
                }
                g.ResetClip();
                y += cellHeight[size] + 8;
            }
            swatch.BackColor = color;
        }
    }
}
