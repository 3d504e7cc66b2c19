/*
 * Runs the main window of a telemetry station: a base tab with four movable gauges and a serial
 * terminal, plus one tab per remote site, each holding a Site1Control. Going online on the base
 * tab opens a BaseTerm on the chosen port and hands it a hidden text box. The TextChanged handler
 * of that box splits the arriving text into lines, logs them, feeds the voltmeter and thermometer,
 * and routes replies to sites by callsign prefix. Outgoing traffic (timer polls, typed lines, site
 * requests) goes through term.SendHostLine only while the DSR LED is lit. Widget positions are
 * kept in an 800x600 reference frame and scaled to the form's size, and they are saved and loaded
 * with the sites in a text file. Tab page 0 is always the base, and every loop over the tabs skips
 * it with an initial MoveNext.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace TalonTelemetryDemo
{
	public partial class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Serial link to the base station; set while the base is online, and null before the first
		/// connect and after going offline.
		/// </summary>
		BaseTerm term;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItemSave;
		private System.Windows.Forms.MenuItem menuItemLoad;
		private System.Windows.Forms.MenuItem menuItemFile;
		private System.Windows.Forms.MenuItem menuItemSites;
		private System.Windows.Forms.MenuItem menuItemOnline;
		private System.Windows.Forms.MenuItem menuItemAdd;
		private System.Windows.Forms.MenuItem menuItemDelete;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.TabPage tabPage1;
		private NineRays.Win.Widgets.Thermometer thermometer;
		private NineRays.Win.Widgets.DigitalClock digitalClock;
		/// <summary>
		/// Zero-based port index (0 is Com1, 3 is Com4), kept in step with the radio-checked Comm
		/// Port items and shown to the user as comport+1.
		/// </summary>
		int comport;
		/// <summary>
		/// Widget being dragged after its Move menu item, taken from the context menu's
		/// SourceControl.
		/// </summary>
		System.Windows.Forms.Control controlPointer;
		/// <summary>
		/// Home points are positions in an 800x600 frame; the shown Location is the home point
		/// scaled by Width/800 and Height/600, so a home X of 632 on a 1000-wide form lands at 790.
		/// </summary>
		System.Drawing.Point thermometerHome;
		System.Drawing.Point meterVoltmeterHome;
		System.Drawing.Point digitalClockHome;
		System.Drawing.Point ledStatusHome;
		System.Windows.Forms.ContextMenu contextMenuMainSite;
		private System.Windows.Forms.MenuItem menuItemClock;
		private System.Windows.Forms.MenuItem menuItemThermometer;
		private System.Windows.Forms.MenuItem menuItemVoltmeter;
		private System.Windows.Forms.ContextMenu contextMenuVoltmeter;
		private System.Windows.Forms.MenuItem menuItemVoltmeterMove;
		private System.Windows.Forms.MenuItem menuItemVoltmeterHide;
		private System.Windows.Forms.ContextMenu contextMenuClock;
		private System.Windows.Forms.MenuItem menuItemClockMove;
		private System.Windows.Forms.MenuItem menuItemClockHide;
		private System.Windows.Forms.ContextMenu contextMenuThermometer;
		private System.Windows.Forms.MenuItem menuItemThermometerMove;
		private System.Windows.Forms.MenuItem menuItemThermometerHide;
		private System.Windows.Forms.ContextMenu contextMenuLed;
		private System.Windows.Forms.MenuItem menuItemLedMove;
		private System.Windows.Forms.MenuItem menuItemLedHide;
		private System.Windows.Forms.MenuItem menuItemStatusLed;
		private System.Windows.Forms.MenuItem menuItemUpdateTimer;
		private System.Windows.Forms.MenuItem menuItemCommPort;
		private System.Windows.Forms.MenuItem menuItemCom1;
		private System.Windows.Forms.MenuItem menuItemCom2;
		private System.Windows.Forms.MenuItem menuItemCom3;
		private System.Windows.Forms.MenuItem menuItemCom4;
		private System.Windows.Forms.MenuItem menuItemID;
		private NineRays.Win.Widgets.ShapeLed shapeLedRTS;
		private NineRays.Win.Widgets.ShapeLed shapeLedCTS;
		private System.Windows.Forms.TextBox textBoxRS232;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Timer timer1;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox textBoxKeyInput;
		private NineRays.Win.Widgets.Led ledStatus;
		private NineRays.Win.Widgets.ShapeLed shapeLedDSR;
		private NineRays.Win.Widgets.MyMeter meterVoltmeter;
		private System.Windows.Forms.TextBox textBoxReceiveBuffer;

		/// <summary>
		/// The home points start as the designer locations, so the designer layout defines the
		/// 800x600 reference frame.
		/// </summary>
		public Form1()
		{
			InitializeComponent();
			comport = 0;
			thermometerHome = thermometer.Location;
			digitalClockHome = digitalClock.Location;
			meterVoltmeterHome = meterVoltmeter.Location;
			ledStatusHome = ledStatus.Location;
			// An empty base Name means the base has no callsign yet, which keeps Online disabled
			// until ID sets one.
			tabPage1.Name = "";
		}

		/// <summary>
		/// The serial link is closed whether or not managed resources are being disposed.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (term != null)
			{
				term.Close();
			}
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Windows Forms and its common dialogs need a single-threaded apartment.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new Form1());
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Builds the controls; the three Move items share menuItemMove_Click, Com1 starts checked
		/// to match comport 0, and Online and Delete start disabled.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.contextMenuMainSite = new System.Windows.Forms.ContextMenu();
			this.menuItemClock = new System.Windows.Forms.MenuItem();
			this.menuItemThermometer = new System.Windows.Forms.MenuItem();
			this.menuItemVoltmeter = new System.Windows.Forms.MenuItem();
			this.menuItemStatusLed = new System.Windows.Forms.MenuItem();
			this.meterVoltmeter = new NineRays.Win.Widgets.MyMeter();
			this.contextMenuVoltmeter = new System.Windows.Forms.ContextMenu();
			this.menuItemVoltmeterMove = new System.Windows.Forms.MenuItem();
			this.menuItemVoltmeterHide = new System.Windows.Forms.MenuItem();
			this.ledStatus = new NineRays.Win.Widgets.Led();
			this.contextMenuLed = new System.Windows.Forms.ContextMenu();
			this.menuItemLedMove = new System.Windows.Forms.MenuItem();
			this.menuItemLedHide = new System.Windows.Forms.MenuItem();
			this.textBoxReceiveBuffer = new System.Windows.Forms.TextBox();
			this.textBoxKeyInput = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxRS232 = new System.Windows.Forms.TextBox();
			this.shapeLedCTS = new NineRays.Win.Widgets.ShapeLed();
			this.shapeLedRTS = new NineRays.Win.Widgets.ShapeLed();
			this.shapeLedDSR = new NineRays.Win.Widgets.ShapeLed();
			this.thermometer = new NineRays.Win.Widgets.Thermometer();
			this.contextMenuThermometer = new System.Windows.Forms.ContextMenu();
			this.menuItemThermometerMove = new System.Windows.Forms.MenuItem();
			this.menuItemThermometerHide = new System.Windows.Forms.MenuItem();
			this.digitalClock = new NineRays.Win.Widgets.DigitalClock();
			this.contextMenuClock = new System.Windows.Forms.ContextMenu();
			this.menuItemClockMove = new System.Windows.Forms.MenuItem();
			this.menuItemClockHide = new System.Windows.Forms.MenuItem();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItemFile = new System.Windows.Forms.MenuItem();
			this.menuItemLoad = new System.Windows.Forms.MenuItem();
			this.menuItemSave = new System.Windows.Forms.MenuItem();
			this.menuItemSites = new System.Windows.Forms.MenuItem();
			this.menuItemOnline = new System.Windows.Forms.MenuItem();
			this.menuItemAdd = new System.Windows.Forms.MenuItem();
			this.menuItemDelete = new System.Windows.Forms.MenuItem();
			this.menuItemID = new System.Windows.Forms.MenuItem();
			this.menuItemUpdateTimer = new System.Windows.Forms.MenuItem();
			this.menuItemCommPort = new System.Windows.Forms.MenuItem();
			this.menuItemCom1 = new System.Windows.Forms.MenuItem();
			this.menuItemCom2 = new System.Windows.Forms.MenuItem();
			this.menuItemCom3 = new System.Windows.Forms.MenuItem();
			this.menuItemCom4 = new System.Windows.Forms.MenuItem();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.ImageList = this.imageList1;
			this.tabControl1.Location = new System.Drawing.Point(0, 0);
			this.tabControl1.Multiline = true;
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(792, 552);
			this.tabControl1.TabIndex = 0;
			this.tabControl1.TabStop = false;
			this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
			// 
			// tabPage1
			// 
			this.tabPage1.ContextMenu = this.contextMenuMainSite;
			this.tabPage1.Controls.Add(this.meterVoltmeter);
			this.tabPage1.Controls.Add(this.ledStatus);
			this.tabPage1.Controls.Add(this.textBoxReceiveBuffer);
			this.tabPage1.Controls.Add(this.textBoxKeyInput);
			this.tabPage1.Controls.Add(this.label3);
			this.tabPage1.Controls.Add(this.label2);
			this.tabPage1.Controls.Add(this.label1);
			this.tabPage1.Controls.Add(this.textBoxRS232);
			this.tabPage1.Controls.Add(this.shapeLedCTS);
			this.tabPage1.Controls.Add(this.shapeLedRTS);
			this.tabPage1.Controls.Add(this.shapeLedDSR);
			this.tabPage1.Controls.Add(this.thermometer);
			this.tabPage1.Controls.Add(this.digitalClock);
			this.tabPage1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.tabPage1.ImageIndex = 0;
			this.tabPage1.Location = new System.Drawing.Point(4, 23);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(784, 525);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "Base";
			// 
			// contextMenuMainSite
			// 
			this.contextMenuMainSite.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								this.menuItemClock,
																								this.menuItemThermometer,
																								this.menuItemVoltmeter,
																								this.menuItemStatusLed});
			// 
			// menuItemClock
			// 
			this.menuItemClock.Checked = true;
			this.menuItemClock.Index = 0;
			this.menuItemClock.Text = "Clock";
			this.menuItemClock.Click += new System.EventHandler(this.menuItemClock_Click);
			// 
			// menuItemThermometer
			// 
			this.menuItemThermometer.Checked = true;
			this.menuItemThermometer.Index = 1;
			this.menuItemThermometer.Text = "Thermometer";
			this.menuItemThermometer.Click += new System.EventHandler(this.menuItemThermometer_Click);
			// 
			// menuItemVoltmeter
			// 
			this.menuItemVoltmeter.Checked = true;
			this.menuItemVoltmeter.Index = 2;
			this.menuItemVoltmeter.Text = "Voltmeter";
			this.menuItemVoltmeter.Click += new System.EventHandler(this.menuItemVoltmeter_Click);
			// 
			// menuItemStatusLed
			// 
			this.menuItemStatusLed.Checked = true;
			this.menuItemStatusLed.Index = 3;
			this.menuItemStatusLed.Text = "StatusLed";
			this.menuItemStatusLed.Click += new System.EventHandler(this.menuItemStatusLed_Click);
			// 
			// meterVoltmeter
			// 
			this.meterVoltmeter.Bevel.Style = NineRays.Win.Widgets.BevelStyle.Lowered;
			this.meterVoltmeter.ContextMenu = this.contextMenuVoltmeter;
			this.meterVoltmeter.Increment = 1;
			this.meterVoltmeter.Location = new System.Drawing.Point(552, 296);
			this.meterVoltmeter.Name = "meterVoltmeter";
			this.meterVoltmeter.ScaledMaximum = 25;
			this.meterVoltmeter.ScalePrecision = 0;
			this.meterVoltmeter.Size = new System.Drawing.Size(168, 84);
			this.meterVoltmeter.SmallTicks = 4;
			this.meterVoltmeter.TabIndex = 0;
			this.meterVoltmeter.TabStop = false;
			this.meterVoltmeter.Text = "Site Voltage";
			// 
			// contextMenuVoltmeter
			// 
			this.contextMenuVoltmeter.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								  this.menuItemVoltmeterMove,
																								  this.menuItemVoltmeterHide});
			// 
			// menuItemVoltmeterMove
			// 
			this.menuItemVoltmeterMove.Index = 0;
			this.menuItemVoltmeterMove.Text = "Move";
			this.menuItemVoltmeterMove.Click += new System.EventHandler(this.menuItemMove_Click);
			// 
			// menuItemVoltmeterHide
			// 
			this.menuItemVoltmeterHide.Index = 1;
			this.menuItemVoltmeterHide.Text = "Hide";
			this.menuItemVoltmeterHide.Click += new System.EventHandler(this.menuItemVoltmeterHide_Click);
			// 
			// ledStatus
			// 
			this.ledStatus.Bevel.InnerBorder = true;
			this.ledStatus.Bevel.OutterBorder = true;
			this.ledStatus.Bevel.Style = NineRays.Win.Widgets.BevelStyle.Raised;
			this.ledStatus.ContextMenu = this.contextMenuLed;
			this.ledStatus.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ledStatus.InactiveLedColor = System.Drawing.Color.DarkOliveGreen;
			this.ledStatus.Location = new System.Drawing.Point(64, 312);
			this.ledStatus.Name = "ledStatus";
			this.ledStatus.Size = new System.Drawing.Size(96, 40);
			this.ledStatus.TabIndex = 0;
			this.ledStatus.TabStop = false;
			this.ledStatus.Text = "STATUS";
			// 
			// contextMenuLed
			// 
			this.contextMenuLed.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.menuItemLedMove,
																						   this.menuItemLedHide});
			// 
			// menuItemLedMove
			// 
			this.menuItemLedMove.Index = 0;
			this.menuItemLedMove.Text = "Move";
			this.menuItemLedMove.Click += new System.EventHandler(this.menuItemMove_Click);
			// 
			// menuItemLedHide
			// 
			this.menuItemLedHide.Index = 1;
			this.menuItemLedHide.Text = "Hide";
			this.menuItemLedHide.Click += new System.EventHandler(this.menuItemLedHide_Click);
			// 
			// textBoxReceiveBuffer
			// 
			this.textBoxReceiveBuffer.Location = new System.Drawing.Point(440, 224);
			this.textBoxReceiveBuffer.MaxLength = 2048;
			this.textBoxReceiveBuffer.Name = "textBoxReceiveBuffer";
			this.textBoxReceiveBuffer.TabIndex = 0;
			this.textBoxReceiveBuffer.TabStop = false;
			this.textBoxReceiveBuffer.Text = "";
			this.textBoxReceiveBuffer.Visible = false;
			this.textBoxReceiveBuffer.TextChanged += new System.EventHandler(this.textBoxReceiveBuffer_TextChanged);
			// 
			// textBoxKeyInput
			// 
			this.textBoxKeyInput.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.textBoxKeyInput.Location = new System.Drawing.Point(16, 184);
			this.textBoxKeyInput.MaxLength = 32000;
			this.textBoxKeyInput.Name = "textBoxKeyInput";
			this.textBoxKeyInput.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxKeyInput.Size = new System.Drawing.Size(584, 20);
			this.textBoxKeyInput.TabIndex = 1;
			this.textBoxKeyInput.Text = "";
			this.textBoxKeyInput.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxKeyInput_KeyPress);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(328, 256);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(40, 23);
			this.label3.TabIndex = 3;
			this.label3.Text = "CTS";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(256, 256);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(40, 23);
			this.label2.TabIndex = 2;
			this.label2.Text = "RTS";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(176, 256);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(40, 23);
			this.label1.TabIndex = 1;
			this.label1.Text = "DSR";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxRS232
			// 
			this.textBoxRS232.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.textBoxRS232.Location = new System.Drawing.Point(16, 16);
			this.textBoxRS232.MaxLength = 32000;
			this.textBoxRS232.Multiline = true;
			this.textBoxRS232.Name = "textBoxRS232";
			this.textBoxRS232.ReadOnly = true;
			this.textBoxRS232.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxRS232.Size = new System.Drawing.Size(584, 168);
			this.textBoxRS232.TabIndex = 0;
			this.textBoxRS232.TabStop = false;
			this.textBoxRS232.Text = "";
			this.textBoxRS232.TextChanged += new System.EventHandler(this.textBoxRS232_TextChanged);
			// 
			// shapeLedCTS
			// 
			this.shapeLedCTS.ActiveLedColor = System.Drawing.Color.Green;
			this.shapeLedCTS.Bevel.Style = NineRays.Win.Widgets.BevelStyle.Flat;
			this.shapeLedCTS.InactiveLedColor = System.Drawing.Color.Red;
			this.shapeLedCTS.Location = new System.Drawing.Point(336, 224);
			this.shapeLedCTS.Name = "shapeLedCTS";
			this.shapeLedCTS.Size = new System.Drawing.Size(24, 23);
			this.shapeLedCTS.TabIndex = 0;
			this.shapeLedCTS.TabStop = false;
			this.shapeLedCTS.Text = "CTS";
			// 
			// shapeLedRTS
			// 
			this.shapeLedRTS.ActiveLedColor = System.Drawing.Color.Green;
			this.shapeLedRTS.Bevel.Style = NineRays.Win.Widgets.BevelStyle.Flat;
			this.shapeLedRTS.InactiveLedColor = System.Drawing.Color.Red;
			this.shapeLedRTS.Location = new System.Drawing.Point(264, 224);
			this.shapeLedRTS.Name = "shapeLedRTS";
			this.shapeLedRTS.Size = new System.Drawing.Size(24, 23);
			this.shapeLedRTS.TabIndex = 0;
			this.shapeLedRTS.TabStop = false;
			this.shapeLedRTS.Text = "RTS";
			// 
			// shapeLedDSR
			// 
			this.shapeLedDSR.ActiveLedColor = System.Drawing.Color.Green;
			this.shapeLedDSR.Bevel.Style = NineRays.Win.Widgets.BevelStyle.Flat;
			this.shapeLedDSR.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.shapeLedDSR.InactiveLedColor = System.Drawing.Color.Red;
			this.shapeLedDSR.Location = new System.Drawing.Point(184, 224);
			this.shapeLedDSR.Name = "shapeLedDSR";
			this.shapeLedDSR.Size = new System.Drawing.Size(24, 23);
			this.shapeLedDSR.TabIndex = 0;
			this.shapeLedDSR.TabStop = false;
			this.shapeLedDSR.Text = "DSR";
			// 
			// thermometer
			// 
			this.thermometer.Bevel.Style = NineRays.Win.Widgets.BevelStyle.Flat;
			this.thermometer.ContextMenu = this.contextMenuThermometer;
			this.thermometer.LargeTickFrequency = 20;
			this.thermometer.Location = new System.Drawing.Point(632, 8);
			this.thermometer.Maximum = 127;
			this.thermometer.Minimum = 65;
			this.thermometer.Name = "thermometer";
			this.thermometer.Size = new System.Drawing.Size(80, 264);
			this.thermometer.SmallTickFrequency = 5;
			this.thermometer.TabIndex = 0;
			this.thermometer.TabStop = false;
			// 
			// contextMenuThermometer
			// 
			this.contextMenuThermometer.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																									this.menuItemThermometerMove,
																									this.menuItemThermometerHide});
			// 
			// menuItemThermometerMove
			// 
			this.menuItemThermometerMove.Index = 0;
			this.menuItemThermometerMove.Text = "Move";
			this.menuItemThermometerMove.Click += new System.EventHandler(this.menuItemMove_Click);
			// 
			// menuItemThermometerHide
			// 
			this.menuItemThermometerHide.Index = 1;
			this.menuItemThermometerHide.Text = "Hide";
			this.menuItemThermometerHide.Click += new System.EventHandler(this.menuItemThermometerHide_Click);
			// 
			// digitalClock
			// 
			this.digitalClock.BackColor = System.Drawing.SystemColors.Control;
			this.digitalClock.Bevel.InnerBorder = true;
			this.digitalClock.Bevel.OutterBorder = true;
			this.digitalClock.Bevel.Style = NineRays.Win.Widgets.BevelStyle.Raised;
			this.digitalClock.ContextMenu = this.contextMenuClock;
			this.digitalClock.Digits.ActiveColor = System.Drawing.Color.Blue;
			this.digitalClock.Digits.DigitHeight = 48;
			this.digitalClock.Digits.DigitSpace = 6;
			this.digitalClock.Digits.DigitWidth = 24;
			this.digitalClock.Digits.InactiveColor = System.Drawing.SystemColors.Control;
			this.digitalClock.Digits.SegmentSpace = 0;
			this.digitalClock.Digits.SegmentThickness = 4;
			this.digitalClock.Location = new System.Drawing.Point(256, 312);
			this.digitalClock.Name = "digitalClock";
			this.digitalClock.Size = new System.Drawing.Size(224, 96);
			this.digitalClock.TabIndex = 0;
			this.digitalClock.TabStop = false;
			// 
			// contextMenuClock
			// 
			this.contextMenuClock.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							  this.menuItemClockMove,
																							  this.menuItemClockHide});
			// 
			// menuItemClockMove
			// 
			this.menuItemClockMove.Index = 0;
			this.menuItemClockMove.Text = "Move";
			this.menuItemClockMove.Click += new System.EventHandler(this.menuItemMove_Click);
			// 
			// menuItemClockHide
			// 
			this.menuItemClockHide.Index = 1;
			this.menuItemClockHide.Text = "Hide";
			this.menuItemClockHide.Click += new System.EventHandler(this.menuItemClockHide_Click);
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItemFile,
																					  this.menuItemSites,
																					  this.menuItemCommPort});
			// 
			// menuItemFile
			// 
			this.menuItemFile.Index = 0;
			this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemLoad,
																						 this.menuItemSave});
			this.menuItemFile.Text = "File";
			// 
			// menuItemLoad
			// 
			this.menuItemLoad.Index = 0;
			this.menuItemLoad.Text = "Load";
			this.menuItemLoad.Click += new System.EventHandler(this.menuItemLoad_Click);
			// 
			// menuItemSave
			// 
			this.menuItemSave.Index = 1;
			this.menuItemSave.Text = "Save";
			this.menuItemSave.Click += new System.EventHandler(this.menuItemSave_Click);
			// 
			// menuItemSites
			// 
			this.menuItemSites.Index = 1;
			this.menuItemSites.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuItemOnline,
																						  this.menuItemAdd,
																						  this.menuItemDelete,
																						  this.menuItemID,
																						  this.menuItemUpdateTimer});
			this.menuItemSites.Text = "Sites";
			// 
			// menuItemOnline
			// 
			this.menuItemOnline.Enabled = false;
			this.menuItemOnline.Index = 0;
			this.menuItemOnline.Text = "Online";
			this.menuItemOnline.Click += new System.EventHandler(this.menuItemOnline_Click);
			// 
			// menuItemAdd
			// 
			this.menuItemAdd.Index = 1;
			this.menuItemAdd.Text = "Add";
			this.menuItemAdd.Click += new System.EventHandler(this.menuItemAdd_Click);
			// 
			// menuItemDelete
			// 
			this.menuItemDelete.Enabled = false;
			this.menuItemDelete.Index = 2;
			this.menuItemDelete.Text = "Delete";
			this.menuItemDelete.Click += new System.EventHandler(this.menuItemDelete_Click);
			// 
			// menuItemID
			// 
			this.menuItemID.Index = 3;
			this.menuItemID.Text = "ID";
			this.menuItemID.Click += new System.EventHandler(this.menuItemID_Click);
			// 
			// menuItemUpdateTimer
			// 
			this.menuItemUpdateTimer.Index = 4;
			this.menuItemUpdateTimer.Text = "Update Timer";
			this.menuItemUpdateTimer.Click += new System.EventHandler(this.menuItemUpdateTimer_Click);
			// 
			// menuItemCommPort
			// 
			this.menuItemCommPort.Index = 2;
			this.menuItemCommPort.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							 this.menuItemCom1,
																							 this.menuItemCom2,
																							 this.menuItemCom3,
																							 this.menuItemCom4});
			this.menuItemCommPort.Text = "Comm Port";
			// 
			// menuItemCom1
			// 
			this.menuItemCom1.Checked = true;
			this.menuItemCom1.Index = 0;
			this.menuItemCom1.RadioCheck = true;
			this.menuItemCom1.Text = "Com1";
			this.menuItemCom1.Click += new System.EventHandler(this.menuItemCom1_Click);
			// 
			// menuItemCom2
			// 
			this.menuItemCom2.Index = 1;
			this.menuItemCom2.RadioCheck = true;
			this.menuItemCom2.Text = "Com2";
			this.menuItemCom2.Click += new System.EventHandler(this.menuItemCom2_Click);
			// 
			// menuItemCom3
			// 
			this.menuItemCom3.Index = 2;
			this.menuItemCom3.RadioCheck = true;
			this.menuItemCom3.Text = "Com3";
			this.menuItemCom3.Click += new System.EventHandler(this.menuItemCom3_Click);
			// 
			// menuItemCom4
			// 
			this.menuItemCom4.Index = 3;
			this.menuItemCom4.RadioCheck = true;
			this.menuItemCom4.Text = "Com4";
			this.menuItemCom4.Click += new System.EventHandler(this.menuItemCom4_Click);
			// 
			// timer1
			// 
			this.timer1.Interval = 10000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(792, 573);
			this.Controls.Add(this.tabControl1);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Menu = this.mainMenu1;
			this.MinimumSize = new System.Drawing.Size(800, 600);
			this.Name = "Form1";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Syvefen Talon Telemetry";
			this.Resize += new System.EventHandler(this.Form1_Resize);
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Reads a file in the layout menuItemSave_Click writes, then rebuilds the site tabs from
		/// the rest of it. A rejected line stops the load, but the lines read before it have
		/// already been applied.
		/// </summary>
		private void menuItemLoad_Click(object sender, System.EventArgs e)
		{

			OpenFileDialog openFileDialog=new OpenFileDialog();
			openFileDialog.Filter="Telemetry Configuration Files (*.txt)|*.txt";
			if(openFileDialog.ShowDialog()==DialogResult.OK)
			{
				StreamReader reader=null;
				try
				{
					// Each line is split on the space in the first slot of this separator array.
					char[] split=new Char[Module.SeparatorCount];
					split.Initialize();
					split[0]=' ';
					reader=new StreamReader(new FileStream(openFileDialog.FileName,FileMode.Open));

					string text=reader.ReadLine();
					// An empty file makes text null, so this call throws and the catch below
					// reports it.
					if(!text.Equals("Talon Telemetry Configuration Data Version 1.0"))
					{
						MessageBox.Show("Invalid File Format","File Error");
						return;
					}

					tabPage1.Text=reader.ReadLine();
					tabPage1.Name=reader.ReadLine();
					// A non-numeric port line throws and is reported; a value outside 0..3 leaves
					// all four port items unchecked.
					comport=Convert.ToInt32(reader.ReadLine());
					menuItemCom1.Checked=(comport==0);
					menuItemCom2.Checked=(comport==1);
					menuItemCom3.Checked=(comport==2);
					menuItemCom4.Checked=(comport==3);
					
					text=reader.ReadLine();
					string[] s;
					// For example, "Timer 10000" splits into "Timer" and "10000", giving a
					// ten-second poll.
					s=text.Split(split);
					if(!s[0].Equals("Timer"))
					{
						MessageBox.Show("Invalid File Format","File Error");
						return;
					}
					timer1.Interval=Convert.ToInt32(s[1]);
					
					text=reader.ReadLine();
					s=text.Split(split);
					if(!s[0].Equals("Thermometer"))
					{
						MessageBox.Show("Invalid File Format","File Error");
						return;
					}
					// The flag must be exactly "True" or "False", as Boolean.ToString writes it in
					// Save; Enabled holds the shown state, and Visible copies it.
					if(s[3].Equals("True"))
						thermometer.Enabled=true;
					else if(s[3].Equals("False"))
						thermometer.Enabled=false;
					else
					{
						MessageBox.Show("Invalid File Format","File Error");
						return;
					}
					thermometer.Visible=thermometer.Enabled;
					thermometerHome.X=Convert.ToInt32(s[1]);
					thermometerHome.Y=Convert.ToInt32(s[2]);
					// The saved home is scaled to the current size, so X 552 on a 1000-wide form
					// is placed at 690.
					thermometer.Location=new Point(thermometerHome.X*Width/800,thermometerHome.Y*Height/600);
					menuItemThermometer.Checked=thermometer.Enabled;

					text=reader.ReadLine();
					s=text.Split(split);
					if(!s[0].Equals("Voltmeter"))
					{
						MessageBox.Show("Invalid File Format","File Error");
						return;
					}
					if(s[3].Equals("True"))
						meterVoltmeter.Enabled=true;
					else if(s[3].Equals("False"))
						meterVoltmeter.Enabled=false;
					else
					{
						MessageBox.Show("Invalid File Format","File Error");
						return;
					}
					meterVoltmeter.Visible=meterVoltmeter.Enabled;
					meterVoltmeterHome.X=Convert.ToInt32(s[1]);
					meterVoltmeterHome.Y=Convert.ToInt32(s[2]);
					meterVoltmeter.Location=new Point(meterVoltmeterHome.X*Width/800,meterVoltmeterHome.Y*Height/600);
					menuItemVoltmeter.Checked=meterVoltmeter.Enabled;

					text=reader.ReadLine();
					s=text.Split(split);
					if(!s[0].Equals("Clock"))
					{
						MessageBox.Show("Invalid File Format","File Error");
						return;
					}
					if(s[3].Equals("True"))
						digitalClock.Enabled=true;
					else if(s[3].Equals("False"))
						digitalClock.Enabled=false;
					else
					{
						MessageBox.Show("Invalid File Format","File Error");
						return;
					}
					digitalClock.Visible=digitalClock.Enabled;
					digitalClockHome.X=Convert.ToInt32(s[1]);
					digitalClockHome.Y=Convert.ToInt32(s[2]);
					digitalClock.Location=new Point(digitalClockHome.X*Width/800,digitalClockHome.Y*Height/600);
					menuItemClock.Checked=digitalClock.Enabled;

					text=reader.ReadLine();
					s=text.Split(split);
					if(!s[0].Equals("StatusLed"))
					{
						MessageBox.Show("Invalid File Format", "File Error");
						return;
					}
					if(s[3].Equals("True"))
						ledStatus.Enabled=true;
					else if(s[3].Equals("False"))
						ledStatus.Enabled=false;
					else
					{
						MessageBox.Show("Invalid File Format", "File Error");
						return;
					}
					ledStatus.Visible=ledStatus.Enabled;
					ledStatusHome.X=Convert.ToInt32(s[1]);
					ledStatusHome.Y=Convert.ToInt32(s[2]);
					ledStatus.Location=new Point(ledStatusHome.X*Width/800,ledStatusHome.Y*Height/600);
					menuItemStatusLed.Checked=ledStatus.Enabled;

					// Removes every site tab until only the base is left. Selecting index 1 first
					// makes SelectedTab the page being cleared.
					while (tabControl1.TabCount-1!=0)
					{
						tabControl1.SelectedIndex=1;
						foreach(Control control in tabControl1.SelectedTab.Controls)
						{
							control.Dispose();
						}
						tabControl1.TabPages.RemoveAt(1);
					}
					Site1.Site1Control site=null;

					// Each site gets a page built the same way as in menuItemAdd_Click, and
					// LoadSite then fills it from the following lines.
					while(!reader.EndOfStream)
					{
						SuspendLayout();
						TabPage page=new TabPage();
						tabControl1.Controls.Add(page);
						page.Location=new System.Drawing.Point(4,4);
						site=new Site1.Site1Control();
						page.Controls.Add(site);
						page.Tag=site;
						site.Size=tabControl1.ClientSize;
						site.UpdateInterval=10000;
						// A zero return from LoadSite ends the site list; the page just created
						// for it is taken out again.
						if(site.LoadSite(reader)==0)
						{
							tabControl1.TabPages.Remove(page);
							ResumeLayout(false);
							break;
						}
						// Handlers are attached only after a successful LoadSite, so a page that
						// is taken out again never raises events into the form.
						site.OutputsChanged+=new EventHandler(site_OutputsChanged);
						site.StatusChanged+=new EventHandler(site_StatusChanged);
						page.ImageIndex=0;
						ResumeLayout(false);
					}
					// A load leaves everything offline: icons reset, polling stopped and the
					// widget menus restored. Load is disabled while online, so no terminal is open
					// here.
					tabPage1.ImageIndex=0;
					timer1.Stop();
					menuItemOnline.Checked=false;
					// Online is offered only when the loaded base name, used as the base callsign,
					// is not empty.
					menuItemOnline.Enabled=(tabPage1.Name.Length)!=0;
					thermometer.ContextMenu=contextMenuThermometer;
					ledStatus.ContextMenu=contextMenuLed;
					tabPage1.ContextMenu=contextMenuMainSite;
					meterVoltmeter.ContextMenu=contextMenuVoltmeter;
					digitalClock.ContextMenu=contextMenuClock;
					textBoxRS232.Text="";
				}
				catch(Exception exception)
				{
					MessageBox.Show(exception.ToString(),"File Error");
				}
				finally
				{
					// A rejected line returns from inside the try, so the file and the dialog are
					// let go here, on every way out.
					if(reader!=null) reader.Close();
					openFileDialog.Dispose();
				}
			}
			else openFileDialog.Dispose();
		}

		private void menuItemSave_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog saveFileDialog=new SaveFileDialog();
			saveFileDialog.Filter="Telemetry Configuration Files (*.txt)|*.txt";
			if(saveFileDialog.ShowDialog()==DialogResult.OK)
			{
				try
				{
					// The chosen file is overwritten.
					StreamWriter writer=new StreamWriter(saveFileDialog.FileName);
					// The layout menuItemLoad_Click reads. The shown flags come from the base tab's
					// menu items, since the widgets report themselves hidden while a site tab is up.
					writer.WriteLine("Talon Telemetry Configuration Data Version 1.0");
					writer.WriteLine(tabPage1.Text);
					writer.WriteLine(tabPage1.Name);
					writer.WriteLine(comport);
					writer.WriteLine("Timer "+timer1.Interval);
					writer.WriteLine("Thermometer "+thermometerHome.X+" "+thermometerHome.Y+" "+menuItemThermometer.Checked);
					writer.WriteLine("Voltmeter "+meterVoltmeterHome.X+" "+meterVoltmeterHome.Y+" "+menuItemVoltmeter.Checked);
					writer.WriteLine("Clock "+digitalClockHome.X+" "+digitalClockHome.Y+" "+menuItemClock.Checked);
					writer.WriteLine("StatusLed "+ledStatusHome.X+" "+ledStatusHome.Y+" "+menuItemStatusLed.Checked);
					// The base page is skipped, and each site appends its own record in tab order
					// for LoadSite to read back.
					IEnumerator pages=tabControl1.TabPages.GetEnumerator();
					pages.MoveNext();
					while(pages.MoveNext())
						((pages.Current as TabPage).Tag as Site1.Site1Control).SaveSite(writer);
					writer.Close();
				}
				catch(Exception exception)
				{
					MessageBox.Show(exception.ToString(),"File Error");
				}
			}
			saveFileDialog.Dispose();
		}

		/// <summary>
		/// Recomputes each widget's place from its home point and stretches the tab control and
		/// every site control to the new client area; at 800x600 the widgets sit on their home
		/// points.
		/// </summary>
		private void Form1_Resize(object sender, System.EventArgs e)
		{
			thermometer.Location=new Point(thermometerHome.X*Width/800,thermometerHome.Y*Height/600);
			meterVoltmeter.Location=new Point(meterVoltmeterHome.X*Width/800,meterVoltmeterHome.Y*Height/600);
			digitalClock.Location=new Point(digitalClockHome.X*Width/800,digitalClockHome.Y*Height/600);
			ledStatus.Location=new Point(ledStatusHome.X*Width/800,ledStatusHome.Y*Height/600);
			tabControl1.Size=ClientSize;

			IEnumerator pages=tabControl1.TabPages.GetEnumerator();
			pages.MoveNext();
			while(pages.MoveNext())
			{
				Site1.Site1Control site=(pages.Current as TabPage).Tag as Site1.Site1Control;
				site.Size=tabControl1.ClientSize;
			}
		}

		/// <summary>
		/// On a site tab this toggles that site online or offline, and only while the base terminal
		/// exists. On the base tab it opens or closes the terminal, and with it every site that has
		/// a callsign.
		/// </summary>
		private void menuItemOnline_Click(object sender, System.EventArgs e)
		{
			if(tabControl1.SelectedIndex!=0)
			{
				if(term==null) return;
				// A site tab's icon index is its online flag: 0 is offline and 1 is online.
				if(tabControl1.SelectedTab.ImageIndex!=0)
				{
					tabControl1.SelectedTab.ImageIndex=0;
					menuItemOnline.Checked=false;
				}
				else
				{
					tabControl1.SelectedTab.ImageIndex=1;
					menuItemOnline.Checked=true;
				}
				Site1.Site1Control site=tabControl1.SelectedTab.Tag as Site1.Site1Control;
				site.Online=(tabControl1.SelectedTab.ImageIndex!=0);
			}
			else if(menuItemOnline.Checked==false)
			{
				term=new BaseTerm();
				// The terminal is given the hidden buffer box, whose TextChanged handler below
				// parses whatever text lands in it, and the three modem-line LEDs.
				term.tb=textBoxReceiveBuffer;
				term.ledRTS=shapeLedRTS;
				term.ledCTS=shapeLedCTS;
				term.ledDSR=shapeLedDSR;
				try
				{
					term.Initialize(comport);
				}
				catch(Exception)
				{
					// The message shows the 1-based port, so comport 2 reports Commport 3.
					MessageBox.Show(String.Format("Commport {0} not available",comport+1),"Commport Error");
					term.Close();
					term=null;
					return;
				}

				menuItemOnline.Checked=true;
				// The port and Load are locked while online; the widget context menus are removed
				// so widgets can't be moved or hidden.
				menuItemCommPort.Enabled=false;
				menuItemLoad.Enabled=false;
				tabControl1.SelectedTab.ImageIndex=1;

				thermometer.ContextMenu=null;
				ledStatus.ContextMenu=null;
				tabPage1.ContextMenu=null;
				meterVoltmeter.ContextMenu=null;
				digitalClock.ContextMenu=null;

				// Calling the tick directly sends the first poll now instead of after a full timer
				// interval.
				timer1_Tick(this,EventArgs.Empty);
				timer1.Start();
				
				IEnumerator pages=tabControl1.TabPages.GetEnumerator();
				pages.MoveNext();
				while(pages.MoveNext())
				{
					Site1.Site1Control site=(pages.Current as TabPage).Tag as Site1.Site1Control;
					// Sites without a callsign stay offline, since replies are matched to sites by
					// callsign prefix.
					if(site.Callsign.Length!=0)
						site.Online=true;
				}
			}
			else
			{
				IEnumerator pages=tabControl1.TabPages.GetEnumerator();
				pages.MoveNext();
				while(pages.MoveNext())
				{
					Site1.Site1Control site=(pages.Current as TabPage).Tag as Site1.Site1Control;
					if(site.Callsign.Length!=0)
						site.Online=false;
				}
                
				menuItemLoad.Enabled=true;
				menuItemFile.Enabled=true;
				menuItemCommPort.Enabled=true;
				tabControl1.SelectedTab.ImageIndex=0;
				menuItemOnline.Checked=false;

				thermometer.ContextMenu=contextMenuThermometer;
				ledStatus.ContextMenu=contextMenuLed;
				tabPage1.ContextMenu=contextMenuMainSite;
				meterVoltmeter.ContextMenu=contextMenuVoltmeter;
				digitalClock.ContextMenu=contextMenuClock;

				timer1.Stop();
				if(term!=null)
				{
					term.Close();
				}
				term=null;
			}
		}

		/// <summary>
		/// Adds an empty site tab numbered from the tab count after the add, so a base plus two
		/// sites gives "Site 3". Numbers can repeat after deletes, and the new site has no
		/// callsign, so Online stays off for it until ID sets one.
		/// </summary>
		private void menuItemAdd_Click(object sender, System.EventArgs e)
		{
			TabPage page=null;
			Site1.Site1Control site=null;

			SuspendLayout();
			page=new TabPage();
			tabControl1.Controls.Add (page);
			page.Location=new System.Drawing.Point(4,4);
			page.Text="Site "+(tabControl1.TabCount-1);
			site=new Site1.Site1Control();
			page.Controls.Add (site);
			page.Tag=site;
			site.Size=tabControl1.ClientSize;
			site.UpdateInterval=10000;
			site.Text=page.Text;
			site.OutputsChanged+=new EventHandler(site_OutputsChanged);
			site.StatusChanged+=new EventHandler(site_StatusChanged);
			page.ImageIndex=0;
			page.TabIndex=0;
			ResumeLayout(false);
		}

		/// <summary>
		/// Disposes the selected tab's controls and removes the tab; Delete is enabled only on site
		/// tabs, so the base page is never removed here.
		/// </summary>
		private void menuItemDelete_Click(object sender, System.EventArgs e)
		{
			foreach(Control control in tabControl1.SelectedTab.Controls)
			{
				control.Dispose();
			}
			tabControl1.TabPages.Remove(tabControl1.SelectedTab);
		}

		/// <summary>
		/// Brings Online in line with the newly selected tab: its check follows the tab icon, and
		/// it is enabled on the base when a base name exists, or on a site when the site has a
		/// callsign and the terminal is open.
		/// </summary>
		private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			menuItemOnline.Checked=(tabControl1.SelectedTab.ImageIndex!=0);
			if(tabControl1.SelectedIndex==0)
			{
				menuItemOnline.Enabled=(tabControl1.SelectedTab.Name.Length)!=0;
				menuItemDelete.Enabled=false;
			}
			else
			{
				menuItemDelete.Enabled=true;
				Site1.Site1Control site=tabControl1.SelectedTab.Tag as Site1.Site1Control;
				menuItemOnline.Enabled=(site.Callsign.Length!=0)&&(term!=null);
			}

		}

		/// <summary>
		/// Starts a drag: all four widgets are disabled so mouse events fall through to tabPage1,
		/// whose handlers then move the chosen widget until a left click.
		/// </summary>
		private void menuItemMove_Click(object sender, System.EventArgs e)
		{
			ContextMenu contextMenu=null;
			MenuItem menuItem=null;

			menuItem=sender as MenuItem;
			contextMenu=menuItem.Parent as ContextMenu;
			controlPointer=contextMenu.SourceControl;
			controlPointer.BringToFront();
			thermometer.Enabled=false;
			meterVoltmeter.Enabled=false;
			digitalClock.Enabled=false;
			ledStatus.Enabled=false;
			tabPage1.MouseMove+=new MouseEventHandler(controlMouseMove);
			tabPage1.MouseDown+=new MouseEventHandler(controlMouseDown);
		}
		private void controlMouseMove(object sender, MouseEventArgs e)
		{
			// The widget's top-left corner follows the cursor.
			controlPointer.Location=new System.Drawing.Point(e.X,e.Y);
		}
		/// <summary>
		/// Other buttons keep the drag going; a left click ends it, unhooks both handlers,
		/// re-enables the widgets that are shown, and stores the drop point as the new home.
		/// </summary>
		private void controlMouseDown(object sender, MouseEventArgs e)
		{
			if(e.Button==MouseButtons.Left)
			{
				// Mono hands tabPage1 a click on the disabled widget in the widget's own
				// coordinates, so the drop point is where the last move put the widget.
				e=new MouseEventArgs(e.Button,e.Clicks,controlPointer.Left,controlPointer.Top,e.Delta);
				tabPage1.MouseMove-=new MouseEventHandler(controlMouseMove);
				tabPage1.MouseDown-=new MouseEventHandler(controlMouseDown);
				thermometer.Enabled=thermometer.Visible;
				meterVoltmeter.Enabled=meterVoltmeter.Visible;
				digitalClock.Enabled=digitalClock.Visible;
				ledStatus.Enabled=ledStatus.Visible;
				// The widget is recognised by its designer Name; the drop point is converted back
				// to the 800x600 frame, so (400,300) on a 1000x750 form becomes (320,240).
				if(controlPointer.Name.Equals("thermometer"))
				{
					thermometerHome=new Point(e.X*800/Width,e.Y*600/Height);
				}
				else if(controlPointer.Name.Equals("meterVoltmeter"))
				{
					meterVoltmeterHome=new Point(e.X*800/Width,e.Y*600/Height);
				}
				else if(controlPointer.Name.Equals("digitalClock"))
				{
					digitalClockHome=new Point(e.X*800/Width,e.Y*600/Height);
				}
				else if(controlPointer.Name.Equals("ledStatus"))
				{
					ledStatusHome=new Point(e.X*800/Width,e.Y*600/Height);
				}
			}
		}
		/// <summary>
		/// Hiding clears the base menu check and Enabled as well, since Save reads the check and
		/// the timer polls only enabled gauges.
		/// </summary>
		private void menuItemClockHide_Click(object sender, System.EventArgs e)
		{
			menuItemClock.Checked=false;
			digitalClock.Visible=false;
			digitalClock.Enabled=false;
		}

		private void menuItemThermometerHide_Click(object sender, System.EventArgs e)
		{
			menuItemThermometer.Checked=false;
			thermometer.Visible=false;
			thermometer.Enabled=false;
		}

		private void menuItemVoltmeterHide_Click(object sender, System.EventArgs e)
		{
			menuItemVoltmeter.Checked=false;
			meterVoltmeter.Visible=false;
			meterVoltmeter.Enabled=false;
		}

		private void menuItemLedHide_Click(object sender, System.EventArgs e)
		{
			menuItemStatusLed.Checked=false;
			ledStatus.Visible=false;
			ledStatus.Enabled=false;
		}

		/// <summary>
		/// Toggles keep the menu check, visibility and Enabled equal.
		/// </summary>
		private void menuItemClock_Click(object sender, System.EventArgs e)
		{
			menuItemClock.Checked=!menuItemClock.Checked;
			digitalClock.Visible=menuItemClock.Checked;
			digitalClock.Enabled=menuItemClock.Checked;
		}

		private void menuItemThermometer_Click(object sender, System.EventArgs e)
		{
			menuItemThermometer.Checked=!menuItemThermometer.Checked;
			thermometer.Visible=menuItemThermometer.Checked;
			thermometer.Enabled=menuItemThermometer.Checked;
		}

		private void menuItemVoltmeter_Click(object sender, System.EventArgs e)
		{
			menuItemVoltmeter.Checked=!menuItemVoltmeter.Checked;
			meterVoltmeter.Visible=menuItemVoltmeter.Checked;
			meterVoltmeter.Enabled=menuItemVoltmeter.Checked;
		}

		private void menuItemStatusLed_Click(object sender, System.EventArgs e)
		{
			menuItemStatusLed.Checked=!menuItemStatusLed.Checked;
			ledStatus.Visible=menuItemStatusLed.Checked;
			ledStatus.Enabled=menuItemStatusLed.Checked;
		}

		/// <summary>
		/// Edits identity in a dialog: on a site tab the callsign, vias, password and remote; on
		/// the base tab the tab text and its Name, which serves as the base callsign. Online is
		/// re-enabled from whether a callsign is now set.
		/// </summary>
		private void menuItemID_Click(object sender, System.EventArgs e)
		{
			IdentityForm identityForm=new IdentityForm();
			identityForm.textBoxName.Text=tabControl1.SelectedTab.Text;
			if(tabControl1.SelectedIndex!=0)
			{
				Site1.Site1Control site=tabControl1.SelectedTab.Tag as Site1.Site1Control;
				identityForm.textBoxCall.Text=site.Callsign;
                identityForm.checkBoxVia.Enabled=true;
				identityForm.textBoxPassword.Enabled=true;
				identityForm.textBoxRemote.Enabled=true;
                identityForm.textBoxPassword.Text=site.Password;
				identityForm.textBoxRemote.Text=site.Remote;
				// The via field is filled and checked only when the site already has vias.
				if(site.Vias.Length!=0)
				{
					identityForm.checkBoxVia.Checked=true;
					identityForm.textBoxVia.Text=site.Vias;
				}
				if(identityForm.ShowDialog()==DialogResult.OK)
				{
					site.Callsign=identityForm.textBoxCall.Text;
					site.Vias=identityForm.textBoxVia.Text;
					site.Password=identityForm.textBoxPassword.Text;
                    site.Remote=identityForm.textBoxRemote.Text;
					tabControl1.SelectedTab.Text=identityForm.textBoxName.Text;
				}
				menuItemOnline.Enabled=(site.Callsign.Length)!=0;
			}
			else
			{
				identityForm.textBoxCall.Text=tabControl1.SelectedTab.Name;
				if(identityForm.ShowDialog()==DialogResult.OK)
				{
					tabControl1.SelectedTab.Name=identityForm.textBoxCall.Text;
					tabControl1.SelectedTab.Text=identityForm.textBoxName.Text;
				}
				menuItemOnline.Enabled=(tabControl1.SelectedTab.Name.Length)!=0;
			}
			identityForm.Close();
			identityForm.Dispose();
		}

		/// <summary>
		/// Trims the log once it passes MaxLength minus 1000 (31000 characters) by clearing up to
		/// and including the first newline. With no newline, i is -1 and an empty selection is
		/// cleared.
		/// </summary>
		private void textBoxRS232_TextChanged(object sender, System.EventArgs e)
		{
			if(textBoxRS232.Text.Length>textBoxRS232.MaxLength-1000)
			{
				int i=textBoxRS232.Text.IndexOf('\n');
				textBoxRS232.Select(0,i+1);
				// The line is cleared, not cut, to leave the user's clipboard alone, and the box is
				// made editable only for that.
				textBoxRS232.ReadOnly=false;
				textBoxRS232.SelectedText="";
				textBoxRS232.ReadOnly=true;
			}
		}

		private void textBoxKeyInput_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Enter sends the typed line as a "C1A"-prefixed host command when DSR is lit. The box
			// is cleared either way, and marking the key handled keeps the Enter out of the box.
			if(e.KeyChar.Equals('\r'))
			{
				if(shapeLedDSR.Checked)term.SendHostLine("C1A"+textBoxKeyInput.Text);
				textBoxKeyInput.Text="";
				e.Handled=true;
			}
			else e.Handled=false;
		}

		private void textBoxReceiveBuffer_TextChanged(object sender, System.EventArgs e)
		{
			// Each complete line is taken out of the buffer, logged and acted on; an unfinished
			// tail stays in the buffer until the rest of it arrives.
			string text=textBoxReceiveBuffer.Text;
			int i;
			// Returning without a newline matters: the write-back at the end re-raises this event,
			// and the leftover text, which has no newline, ends here.
			if(text.IndexOf('\n')<0) return;
			while((i=text.IndexOf('\n'))>=0)
			{
				// For example, "VOLTAGE 12.6" sets the meter to 12.6, parsed with the invariant
				// culture so the dot reads as a decimal point in any locale.
				string line=text.Substring(0,i).Trim();
				text=text.Substring(i+1);
				textBoxRS232.AppendText(line+"\r\n");
				string[] s=line.Split(' ');
				if(s[0].Equals("VOLTAGE"))
					meterVoltmeter.Value=Convert.ToSingle(s[1],System.Globalization.CultureInfo.InvariantCulture);
				else if(s[0].Equals("TEMPERAT"))
					thermometer.Value=Convert.ToSingle(s[1],System.Globalization.CultureInfo.InvariantCulture);
				IEnumerator pages=tabControl1.TabPages.GetEnumerator();
				pages.MoveNext();
				while(pages.MoveNext())
				{
					Site1.Site1Control site=(pages.Current as TabPage).Tag as Site1.Site1Control;
					// A line goes to every site whose callsign followed by a colon starts it, so
					// "AB1:..." reaches the site with callsign AB1.
					if(site.Callsign.Length!=0 && line.StartsWith(site.Callsign+":"))
						site.TakeReply(line);
				}
			}
			textBoxReceiveBuffer.Text=text;
		}

		private void site_OutputsChanged(object sender, System.EventArgs e)
		{
			// A site's request goes out through the base terminal, and like every other request
			// only while DSR is lit.
			Site1.Site1Control site=sender as Site1.Site1Control;
			// For example, callsign AB1, vias X, password pw, remote r and outputs o give "C1ASEND
			// AB1 VIA X:pw r o"; without vias the " VIA X" part is left out.
			if(shapeLedDSR.Checked)
				term.SendHostLine("C1ASEND "+site.Callsign+(site.Vias.Length!=0?" VIA "+site.Vias:"")+":"+site.Password+" "+site.Remote+" "+site.Outputs);
		}

		/// <summary>
		/// Polls only the gauges that are shown, and only while DSR is lit; the answers come back
		/// as VOLTAGE and TEMPERAT lines in the buffer handler.
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			if(shapeLedDSR.Checked)
			{
				if(meterVoltmeter.Enabled)
					term.SendHostLine("C1AVOLTAGE");
				if(thermometer.Enabled)
					term.SendHostLine("C1ATEMPERAT");
			}
		}

		private void site_StatusChanged(object sender, System.EventArgs e)
		{
			Site1.Site1Control site=sender as Site1.Site1Control;
			TabPage page=site.Parent as TabPage;
			// The site's status number doubles as its tab's image index.
			page.ImageIndex=site.Status;
			if(site.Status==0 && tabControl1.SelectedTab.Equals(page))
			{
				menuItemOnline.Checked=false;
			}
			// The status LED shows the highest status over all sites: statuses 1 and 3 give red,
			// and all zero turns it off. A level outside 1..3 leaves the current colour unchanged.
			int level=0;
			IEnumerator pages=tabControl1.TabPages.GetEnumerator();
			pages.MoveNext();
			while(pages.MoveNext())
			{
				site=(pages.Current as TabPage).Tag as Site1.Site1Control;
				if(site.Status>level)
					level=site.Status;
			}
			ledStatus.Checked=(level>0);
			switch(level)
			{
				case 1:
					ledStatus.ActiveLedColor=System.Drawing.Color.LightGreen;
					break;
				case 2:
					ledStatus.ActiveLedColor=System.Drawing.Color.Yellow;
					break;
				case 3:
					ledStatus.ActiveLedColor=System.Drawing.Color.Red;
					break;
			}
		}

		/// <summary>
		/// The dialog works in whole seconds and the intervals in milliseconds, so 10000 shows as
		/// 10 and 2500 truncates to 2; entering 30 stores 30000.
		/// </summary>
		private void menuItemUpdateTimer_Click(object sender, System.EventArgs e)
		{
			UpdateTimerForm updateTimerForm=new UpdateTimerForm();
			if(tabControl1.SelectedIndex!=0)
			{
				Site1.Site1Control site=tabControl1.SelectedTab.Tag as Site1.Site1Control;
				updateTimerForm.numericUpDownUpdateTimer.Value=site.UpdateInterval/1000;
				if(updateTimerForm.ShowDialog()==DialogResult.OK)
					site.UpdateInterval=(int)updateTimerForm.numericUpDownUpdateTimer.Value*1000;
			}
			else
			{
				updateTimerForm.numericUpDownUpdateTimer.Value=timer1.Interval/1000;
				if(updateTimerForm.ShowDialog()==DialogResult.OK)
					timer1.Interval=(int)updateTimerForm.numericUpDownUpdateTimer.Value*1000;
			}
			updateTimerForm.Close();
			updateTimerForm.Dispose();
		}

		/// <summary>
		/// The port choice takes effect the next time the base goes online; the Comm Port menu is
		/// disabled while it is online.
		/// </summary>
		private void menuItemCom1_Click(object sender, System.EventArgs e)
		{
			menuItemCom1.Checked=true;
			menuItemCom2.Checked=false;
			menuItemCom3.Checked=false;
			menuItemCom4.Checked=false;
			comport=0;
		}

		private void menuItemCom2_Click(object sender, System.EventArgs e)
		{
			menuItemCom1.Checked=false;
			menuItemCom2.Checked=true;
			menuItemCom3.Checked=false;
			menuItemCom4.Checked=false;
			comport=1;
		}

		private void menuItemCom3_Click(object sender, System.EventArgs e)
		{
			menuItemCom1.Checked=false;
			menuItemCom2.Checked=false;
			menuItemCom3.Checked=true;
			menuItemCom4.Checked=false;
			comport=2;
		}

		private void menuItemCom4_Click(object sender, System.EventArgs e)
		{
			menuItemCom1.Checked=false;
			menuItemCom2.Checked=false;
			menuItemCom3.Checked=false;
			menuItemCom4.Checked=true;
			comport=3;
		}
	}
}
