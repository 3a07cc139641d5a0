/*
 * Holds part of the main window form: its state flags and the controls for the channel, band plan,
 * scan preset, DTMF, group name, activity, settings, skinning, remote and tuning tabs, plus two
 * helper methods. GetPortNames refills the port combo box from the serial ports the system
 * reports. When none are reported it adds a placeholder entry, and it selects the saved preferred
 * port when that port is in the list. It detaches its own selection handler while it does this.
 * DrawSample clears the skin preview, draws a sample from the current colour and the texts of four
 * menu text boxes, and then repaints the picture box.
 */
using System.IO.Hashing;
using System.IO.Ports;
using System.Runtime.CompilerServices;
namespace welvaNor
{
    public partial class UI : Form
    {
        /// <summary>
        /// SAVE is true and OPEN is false, so passing SAVE means passing true and passing OPEN
        /// means passing false wherever a bool is expected.
        /// </summary>
        private const bool SAVE = true;
        private const bool OPEN = false;
        /// <summary>
        /// Maps string keys to string texts. The readonly field always refers to this one
        /// dictionary, created with the form, but entries can still be added, replaced or removed.
        /// It uses the default comparer, so keys that differ only in letter case are separate
        /// entries.
        /// </summary>
        private readonly Dictionary<string, string> bandComments = new();
        /// <summary>
        /// This and the other bool fields in this list start as false when the form is constructed.
        /// None of them has any locking around it.
        /// </summary>
        private bool skinningTabActive;
        /// <summary>
        /// A grid reference that is null until something assigns it, so any code reading it has to
        /// allow for null.
        /// </summary>
        private System.Windows.Forms.DataGridView lastRC;
        private bool preventRecursion;
        private bool dontApplyChansOnCalChange;
        private bool flashAbort;
        private bool enableCellChange;
        private bool ignoreBTCheck;
        /// <summary>
        /// A Windows Forms timer raises Tick on the thread that runs the form's message loop, so
        /// its handler can use controls directly. The field is null until a timer is created and
        /// stored.
        /// </summary>
        private System.Windows.Forms.Timer sweepTimer;
        private bool ignoreSweepUpdate;
        /// <summary>
        /// An int counter that starts at zero with the form.
        /// </summary>
        private int sweepCounter;
        /// <summary>
        /// A task reference that stays null until a task is stored, so checks on its status or
        /// completion have to handle null first.
        /// </summary>
        private System.Threading.Tasks.Task activityTask;
        /// <summary>
        /// A container for components whose lifetime is tied to the form. It is null until
        /// assigned.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel Chans;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TableLayoutPanel ButtonPanel;
        private System.Windows.Forms.Button LoadButton;
        private System.Windows.Forms.Button SaveButton;
        private System.Windows.Forms.Button ReadButton;
        private System.Windows.Forms.Button WriteButton;
        private System.Windows.Forms.ComboBox Ports;
        private System.Windows.Forms.Button ImportButton;
        private System.Windows.Forms.DataGridView ChannelGrid;
        private System.Windows.Forms.ContextMenuStrip ChannelMenu;
        private System.Windows.Forms.ToolStripMenuItem ActivateChannelMenu;
        private System.Windows.Forms.ToolStripMenuItem DeactivateChannelMenu;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem RxFreqTopMenu;
        private System.Windows.Forms.ToolStripTextBox RxFreqMenuTextBox;
        private System.Windows.Forms.ToolStripMenuItem TxFreqTopMenu;
        private System.Windows.Forms.ToolStripTextBox TxFreqMenuTextBox;
        private System.Windows.Forms.ToolStripMenuItem RxToneTopMenu;
        private System.Windows.Forms.ToolStripMenuItem RxCtcssMenu;
        private System.Windows.Forms.ToolStripMenuItem RxDcsMenuN;
        private System.Windows.Forms.ToolStripMenuItem RxDcsMenuI;
        private System.Windows.Forms.ToolStripMenuItem TxToneTopMenu;
        private System.Windows.Forms.ToolStripMenuItem TxCtcssMenu;
        private System.Windows.Forms.ToolStripMenuItem TxDcsMenuN;
        private System.Windows.Forms.ToolStripMenuItem TxDcsMenuI;
        private System.Windows.Forms.ToolStripMenuItem GroupsTopMenu;
        private System.Windows.Forms.ToolStripMenuItem GroupAddMenu;
        private System.Windows.Forms.ToolStripMenuItem GroupRemoveMenu;
        private System.Windows.Forms.ToolStripMenuItem BandwidthTopMenu;
        private System.Windows.Forms.ToolStripMenuItem wideToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem narrowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ModulationTopMenu;
        private System.Windows.Forms.ToolStripMenuItem autoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fMToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aMToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem uSBToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem MenuTitle;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem TxPowerTopMenu;
        private System.Windows.Forms.ToolStripTextBox TxPowerMenuTextBox;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripTextBox StepMenuTextBox;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem NameTopMenu;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem5;
        private System.Windows.Forms.ToolStripTextBox NameMenuTextBox;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem AddNumberMenu;
        private System.Windows.Forms.TableLayoutPanel StatusLayoutPanel;
        private System.Windows.Forms.Label Status;
        private System.Windows.Forms.Button Defocusser;
        private System.Windows.Forms.Panel ProgressBorderPanel;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem ClearAllMenu;
        private System.Windows.Forms.ToolStripMenuItem ClearConfirmMenu;
        private ExProgressBar ProgressB;
        private System.Windows.Forms.Button FlashButton;
        private System.Windows.Forms.Button AbortButton;
        private System.Windows.Forms.TabControl Tabs;
        private System.Windows.Forms.TabPage ChannelTab;
        private System.Windows.Forms.TabPage BandPlanTab;
        private System.Windows.Forms.DataGridView BandPlanGrid;
        private System.Windows.Forms.ToolStripMenuItem InsertMenu;
        private System.Windows.Forms.ToolStripMenuItem DeleteMenu;
        private System.Windows.Forms.ToolStripMenuItem CopyMenu;
        private System.Windows.Forms.ToolStripMenuItem PasteMenu;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem PresetsMenu;
        private System.Windows.Forms.ToolStripMenuItem GMRSPreset_Menu;
        private System.Windows.Forms.ToolStripMenuItem PresetPMR446_Menu;
        private System.Windows.Forms.ToolStripMenuItem PresetNoaa_Menu;
        private System.Windows.Forms.TabPage RemoteTab;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.PictureBox RemoteView;
        /// <summary>
        /// Each keypad key has its own label field. SixKEy keeps its mixed-case spelling, and code
        /// must refer to it exactly that way.
        /// </summary>
        private AutoFitLabel MenuKey;
        private AutoFitLabel OneKey;
        private AutoFitLabel TwoKey;
        private AutoFitLabel ThreeKey;
        private AutoFitLabel StarKey;
        private AutoFitLabel UpKey;
        private AutoFitLabel FourKey;
        private AutoFitLabel FiveKey;
        private AutoFitLabel SixKEy;
        private AutoFitLabel ZeroKey;
        private AutoFitLabel DownKey;
        private AutoFitLabel SevenKey;
        private AutoFitLabel EightKey;
        private AutoFitLabel NineKey;
        private AutoFitLabel HashKey;
        private AutoFitLabel ExitKey;
        private AutoFitLabel FKey;
        private AutoFitLabel BKey;
        private AutoFitLabel PttKey;
        private System.Windows.Forms.ContextMenuStrip BandPlanMenu;
        private System.Windows.Forms.ToolStripMenuItem BP_ClearMenu;
        private System.Windows.Forms.ToolStripMenuItem BP_DeleteMenu;
        private System.Windows.Forms.ToolStripMenuItem BP_InsertMenu;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Label LED_Left;
        private System.Windows.Forms.Label LED_Right;
        private System.Windows.Forms.ContextMenuStrip RemoteFontMenu;
        private System.Windows.Forms.ToolStripMenuItem EditFontMenu;
        private System.Windows.Forms.ToolStripMenuItem ExportChannelCSVMenu;
        private System.Windows.Forms.ToolStripMenuItem BandplanCVSExportMenu;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem6;
        private System.Windows.Forms.ToolStripTextBox TxOffsetPlusTextBox;
        private System.Windows.Forms.ToolStripMenuItem offsetToolStripMenuItem;
        private System.Windows.Forms.ToolStripTextBox TxOffsetMinusTextBox;
        private System.Windows.Forms.TabPage SettingsTab;
        private System.Windows.Forms.TabPage ScanPresetsTab;
        private System.Windows.Forms.DataGridView ScanPresetGrid;
        private System.Windows.Forms.CheckBox UseBluetooth;
        private System.Windows.Forms.ComboBox BtDevices;
        private System.Windows.Forms.ContextMenuStrip PartExchangeMenu;
        private System.Windows.Forms.ToolStripMenuItem PartTuningMenu;
        private System.Windows.Forms.ToolStripMenuItem PartIgnoresMenu;
        private System.Windows.Forms.ToolStripMenuItem PartSettingsMenu;
        private System.Windows.Forms.ContextMenuStrip GeneralRCMenu;
        private System.Windows.Forms.ToolStripMenuItem InsertGeneralMenu;
        private System.Windows.Forms.ToolStripMenuItem DeleteGeneralMenu;
        private System.Windows.Forms.ContextMenuStrip BTDeviceRenameMenu;
        private System.Windows.Forms.ToolStripMenuItem renameToolStripMenuItem;
        private System.Windows.Forms.ToolStripTextBox DeviceNameForRenaming;
        private System.Windows.Forms.Button BluetoothScan;
        private System.Windows.Forms.TabPage DTMFTab;
        private System.Windows.Forms.DataGridView DTMFGrid;
        private System.Windows.Forms.ToolStripMenuItem SortMenu;
        private System.Windows.Forms.ToolStripMenuItem SortAscMenu;
        private System.Windows.Forms.ToolStripMenuItem ClusterMenu;
        private System.Windows.Forms.ToolStripMenuItem SortDecMenu;
        private System.Windows.Forms.ContextMenuStrip FirmwarePreLoadMenu;
        private System.Windows.Forms.ToolStripMenuItem LoadPreBin;
        private System.Windows.Forms.TabPage ActivityTab;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private System.Windows.Forms.Button ActivityStartButton;
        private System.Windows.Forms.Button ActivityStopButton;
        private System.Windows.Forms.DataGridView ActivityGrid;
        private System.Windows.Forms.Button ActivityExportButton;
        private System.Windows.Forms.Button ActivityClearButton;
        private System.Windows.Forms.Button ActivityCopyButton;
        private System.Windows.Forms.Panel ActivityLED;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn14;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn15;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column11;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column12;
        private System.Windows.Forms.ToolStripMenuItem PasteInsertMenu;
        private System.Windows.Forms.TabPage GroupNamesTab;
        private System.Windows.Forms.DataGridView GroupNameGrid;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn16;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn17;
        private System.Windows.Forms.ToolStripMenuItem BusyLockMenu;
        private System.Windows.Forms.ToolStripMenuItem BusyLockOffMenu;
        private System.Windows.Forms.ToolStripMenuItem BusyLockOnMenu;
        private System.Windows.Forms.ToolStripMenuItem wattsToolStripMenuItem;
        private System.Windows.Forms.ToolStripTextBox TxWattsMenuTextBox;
        private System.Windows.Forms.FlowLayoutPanel SettingsFlow;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel10;
        private System.Windows.Forms.DataGridView ExcludedScanGrid;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn20;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn21;
        private System.Windows.Forms.ContextMenuStrip LoadButtonMenu;
        private System.Windows.Forms.ToolStripMenuItem LoadSettinsOnlyMenu;
        private System.Windows.Forms.ToolStripMenuItem LoadTuningOnlyMenu;
        private System.Windows.Forms.ToolStripMenuItem ReversedMenu;
        private System.Windows.Forms.ToolStripMenuItem ReversedOffMenu;
        private System.Windows.Forms.ToolStripMenuItem ReversedOnMenu;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn12;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn13;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column15;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        /// <summary>
        /// Despite its name, this is declared as a text box column, so its cells hold text rather
        /// than a check state.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewCheckBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        /// <summary>
        /// Despite its name, this is declared as a check box column, so its cells hold check states
        /// rather than free text. The next two fields are likewise combo box columns, so their
        /// cells take values from a drop-down list.
        /// </summary>
        private System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewTextBoxColumn5;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column3;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column4;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column5;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column6;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column7;
        private System.Windows.Forms.DataGridViewComboBoxColumn Column9;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column10;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column8;
        private System.Windows.Forms.TabPage SkinningTab;
        private System.Windows.Forms.TableLayoutPanel SkinningLayoutPanel;
        private System.Windows.Forms.PictureBox SkinPreview;
        private System.Windows.Forms.FlowLayoutPanel SkinningFlowPositions;
        private System.Windows.Forms.TableLayoutPanel SkinControlsLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel SkinningFlowControls;
        private System.Windows.Forms.FlowLayoutPanel SkinngFlowColors;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Active;
        private System.Windows.Forms.DataGridViewTextBoxColumn Number;
        private System.Windows.Forms.DataGridViewTextBoxColumn NAme;
        private System.Windows.Forms.DataGridViewTextBoxColumn RX;
        private System.Windows.Forms.DataGridViewTextBoxColumn TX;
        private System.Windows.Forms.DataGridViewTextBoxColumn RX_Tone;
        private System.Windows.Forms.DataGridViewTextBoxColumn TX_Tone;
        private System.Windows.Forms.DataGridViewTextBoxColumn Power;
        private System.Windows.Forms.DataGridViewTextBoxColumn Watts;
        private System.Windows.Forms.DataGridViewTextBoxColumn GroupMembership;
        private System.Windows.Forms.DataGridViewComboBoxColumn Bandwidth;
        private System.Windows.Forms.DataGridViewComboBoxColumn Modulation;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Column13;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Column14;
        private System.Windows.Forms.DataGridViewComboBoxColumn Column16;
        private System.Windows.Forms.ToolStripMenuItem PttIdTopMenu;
        private System.Windows.Forms.ToolStripMenuItem PttIdOffMenu;
        private System.Windows.Forms.ToolStripMenuItem PttIdBotMenu;
        private System.Windows.Forms.ToolStripMenuItem PttIdEotMenu;
        private System.Windows.Forms.ToolStripMenuItem PttIdBothMenu;
        private System.Windows.Forms.ToolStripMenuItem ExportPresetsCSVMenu;
        private System.Windows.Forms.Button ExportSPCSVButton;
        private System.Windows.Forms.Button DebugWindowButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem EepromWipeMenu;
        private System.Windows.Forms.ToolStripMenuItem areYouSureToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem reallyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem EepromWipeConfirmMenu;
        private System.Windows.Forms.CheckBox V25Switch;
        private System.Windows.Forms.ContextMenuStrip SkinSampleMenu;
        private System.Windows.Forms.ToolStripMenuItem SetSampleColorMenu;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripMenuItem smallTextToolStripMenuItem;
        private System.Windows.Forms.ToolStripTextBox SmallTextMenu;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.ToolStripMenuItem mediumTextToolStripMenuItem;
        private System.Windows.Forms.ToolStripTextBox MediumTextMenu;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private System.Windows.Forms.ToolStripMenuItem largeTextToolStripMenuItem;
        private System.Windows.Forms.ToolStripTextBox LargeTextMenu;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
        private System.Windows.Forms.ToolStripMenuItem hugeTextToolStripMenuItem;
        private System.Windows.Forms.ToolStripTextBox HugeTextMenu;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
        private System.Windows.Forms.ToolStripMenuItem SaveSampleMenu;
        private System.Windows.Forms.ToolStripMenuItem RedrawSampleMenu;
        private System.Windows.Forms.ContextMenuStrip SettingsMenu;
        private System.Windows.Forms.ToolStripMenuItem SettingsExportMenu;
        private System.Windows.Forms.TabPage TuningTab;
        private System.Windows.Forms.TabControl TuningTabControl;
        private System.Windows.Forms.TabPage VhfTuningTab;
        private System.Windows.Forms.TabPage UhfTuningTab;
        private System.Windows.Forms.TabPage AlignmentTab;
        /// <summary>
        /// Rebuilds the Ports combo box from the serial port names the system reports and records
        /// each name in dev2Com, keyed and valued by the same string. It ends with exactly one item
        /// selected: the preferred port if present, otherwise the first entry. The list is never
        /// empty because "None" fills in when no ports exist. The order is whatever GetPortNames
        /// returns, and nothing here sorts it.
        /// </summary>
        private void GetPortNames()
        {
            // Clearing the items and setting SelectedIndex below both change the selection.
            // Detaching the handler first means neither change runs Ports_SelectedIndexChanged.
            // The handler is attached again on the last line, so each call leaves exactly one
            // subscription in place if exactly one existed before.
            Ports.SelectedIndexChanged -= Ports_SelectedIndexChanged;
            Ports.Items.Clear();
            // Each name is added in turn. A refresh after a port is unplugged drops that port from
            // the combo box, because the items were cleared above.
            foreach (string s in System.IO.Ports.SerialPort.GetPortNames())
            {
                Ports.Items.Add(s);
                // The indexer assignment adds a new key or overwrites an existing one. Repeated
                // refreshes that see the same port therefore never fail on a duplicate key. A port
                // that has disappeared keeps its old entry here even though it is gone from the
                // combo box.
                dev2Com[s] = s;
            }

            // With no ports, a single "None" item is added. This keeps index 0 valid for the
            // SelectedIndex assignment below, which would otherwise have no item to select.
            if (Ports.Items.Count == 0)
            {
                Ports.Items.Add("None");
            }

            // The default is the first item. It stays 0 when no preferred port has been saved,
            // that is when the setting is null or empty.
            var selIdx = 0;
            if (!string.IsNullOrEmpty(Settings.Default.PreferredPort))
            {
                // IndexOf returns -1 when the saved name is not in the list. For example, with
                // items COM3 and COM5, a preferred COM5 gives 1. A preferred COM9 that is no
                // longer present gives -1. When no ports exist and the saved name is "None", the
                // result is 0.
                selIdx = Ports.Items.IndexOf(Settings.Default.PreferredPort);
            }
            // Negative results fall back to 0. In the examples above, COM5 selects index 1 and
            // COM9 selects index 0, which is COM3. The index is always in range because the list
            // holds at least one item by this point.
            Ports.SelectedIndex = (selIdx < 0) ? 0 : selIdx;
            // The handler is attached again only after the new selection is in place. From here
            // on, only later user or code changes to the selection reach
            // Ports_SelectedIndexChanged.
            Ports.SelectedIndexChanged += Ports_SelectedIndexChanged;
        }
        /// <summary>
        /// Redraws the skin preview from the current sample colour and the four size-labelled text
        /// boxes in the sample menu. It reads the text boxes at call time, so calling it after
        /// editing any of them shows the edited strings. It is public and takes no arguments;
        /// everything it uses comes from form fields.
        /// </summary>
        public void DrawSample()
        {
            // The preview is cleared first so the drawing that follows starts from a blank image
            // instead of layering over the previous sample.
            Skinning.ClearPreview();
            // The texts are passed in the order small, medium, large, huge, and that order has to
            // match the parameter order DrawSample expects. Empty text boxes pass empty strings
            // rather than null, because a ToolStripTextBox Text property returns an empty string
            // when nothing has been typed.
            Skinning.DrawSample(
                sampleColor,
                SmallTextMenu.Text,
                MediumTextMenu.Text,
                LargeTextMenu.Text,
                HugeTextMenu.Text);
            // Refresh invalidates the picture box and repaints it at once rather than waiting for
            // the next paint message, so the new sample appears as soon as this method returns.
            SkinPreview.Refresh();
         }
    }
}
