namespace welvaNor
{
    public partial class UI : Form
    {
        void ParsePlanData() { }
        void CommitPlan() { }
        void InsertBandPlanRow() { }
        void DeleteBandPlanRow() { }
        void ClearSelectedBandPlanRows() { }
        private void BandPlanGrid_KeyDown(object? sender, KeyEventArgs e) { }
        private void BandplanCVSExportMenu_Click(object? sender, EventArgs e) { }
        private void ExportPresetsCSVMenu_Click(object? sender, EventArgs e) { }
        private void ExportSPCSVButton_Click(object? sender, EventArgs e) { }
        private void SettingsExportMenu_Click(object? sender, EventArgs e) { }
    }
}
