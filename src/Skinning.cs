namespace welvaNor
{
    public static class Skinning
    {
        public static Bitmap PreviewBitmap { get; private set; } = new(256, 256);
        public static void Init(PictureBox preview, FlowLayoutPanel positions, FlowLayoutPanel colors, FlowLayoutPanel controls) { }
        public static void ClearPreview() { }
        public static void DrawSample(Color color, string small, string medium, string large, string huge) { }
    }
}
