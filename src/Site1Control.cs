using System;
using System.IO;
using System.Windows.Forms;

namespace Site1
{
	/// <summary>
	/// A remote site on a tab of its own: who it is, its four outputs and what it last answered.
	/// Online, it asks for an answer at once and then every UpdateInterval through OutputsChanged;
	/// Status is 0 offline, 1 answering, and rises to 3 while the answers stay away.
	/// </summary>
	public class Site1Control : System.Windows.Forms.UserControl
	{
		public string Callsign="";
		public string Vias="";
		public string Password="";
		public string Remote="";
		public event EventHandler OutputsChanged;
		public event EventHandler StatusChanged;
		int status;
		bool answered;
		private System.Windows.Forms.CheckBox checkBoxOutput1;
		private System.Windows.Forms.CheckBox checkBoxOutput2;
		private System.Windows.Forms.CheckBox checkBoxOutput3;
		private System.Windows.Forms.CheckBox checkBoxOutput4;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxReply;
		private System.Windows.Forms.Timer timer1;
		private System.ComponentModel.IContainer components;

		public Site1Control()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.checkBoxOutput1 = new System.Windows.Forms.CheckBox();
			this.checkBoxOutput2 = new System.Windows.Forms.CheckBox();
			this.checkBoxOutput3 = new System.Windows.Forms.CheckBox();
			this.checkBoxOutput4 = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxReply = new System.Windows.Forms.TextBox();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// checkBoxOutput1
			// 
			this.checkBoxOutput1.Location = new System.Drawing.Point(16, 16);
			this.checkBoxOutput1.Name = "checkBoxOutput1";
			this.checkBoxOutput1.TabIndex = 0;
			this.checkBoxOutput1.Text = "Output 1";
			this.checkBoxOutput1.CheckedChanged += new System.EventHandler(this.checkBoxOutput_CheckedChanged);
			// 
			// checkBoxOutput2
			// 
			this.checkBoxOutput2.Location = new System.Drawing.Point(16, 40);
			this.checkBoxOutput2.Name = "checkBoxOutput2";
			this.checkBoxOutput2.TabIndex = 1;
			this.checkBoxOutput2.Text = "Output 2";
			this.checkBoxOutput2.CheckedChanged += new System.EventHandler(this.checkBoxOutput_CheckedChanged);
			// 
			// checkBoxOutput3
			// 
			this.checkBoxOutput3.Location = new System.Drawing.Point(16, 64);
			this.checkBoxOutput3.Name = "checkBoxOutput3";
			this.checkBoxOutput3.TabIndex = 2;
			this.checkBoxOutput3.Text = "Output 3";
			this.checkBoxOutput3.CheckedChanged += new System.EventHandler(this.checkBoxOutput_CheckedChanged);
			// 
			// checkBoxOutput4
			// 
			this.checkBoxOutput4.Location = new System.Drawing.Point(16, 88);
			this.checkBoxOutput4.Name = "checkBoxOutput4";
			this.checkBoxOutput4.TabIndex = 3;
			this.checkBoxOutput4.Text = "Output 4";
			this.checkBoxOutput4.CheckedChanged += new System.EventHandler(this.checkBoxOutput_CheckedChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 124);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 16);
			this.label1.TabIndex = 4;
			this.label1.Text = "Last reply";
			// 
			// textBoxReply
			// 
			this.textBoxReply.Location = new System.Drawing.Point(16, 144);
			this.textBoxReply.Name = "textBoxReply";
			this.textBoxReply.ReadOnly = true;
			this.textBoxReply.Size = new System.Drawing.Size(584, 20);
			this.textBoxReply.TabIndex = 5;
			this.textBoxReply.TabStop = false;
			this.textBoxReply.Text = "";
			// 
			// timer1
			// 
			this.timer1.Interval = 10000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// Site1Control
			// 
			this.Controls.Add(this.checkBoxOutput1);
			this.Controls.Add(this.checkBoxOutput2);
			this.Controls.Add(this.checkBoxOutput3);
			this.Controls.Add(this.checkBoxOutput4);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBoxReply);
			this.Name = "Site1Control";
			this.Size = new System.Drawing.Size(784, 525);
			this.ResumeLayout(false);
		}
		#endregion

		public int UpdateInterval
		{
			get { return timer1.Interval; }
			set { timer1.Interval=value; }
		}

		public int Status
		{
			get { return status; }
		}

		public bool Online
		{
			get { return timer1.Enabled; }
			set
			{
				timer1.Enabled=value;
				SetStatus(value?1:0);
				// Going online is the first request; the first tick looks for its answer.
				if(value)
				{
					answered=false;
					OutputsChanged?.Invoke(this,EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// The four output states as 0 or 1, output 1 first, as a SEND line carries them.
		/// </summary>
		public string Outputs
		{
			get { return string.Concat(checkBoxOutput1.Checked?1:0,checkBoxOutput2.Checked?1:0,checkBoxOutput3.Checked?1:0,checkBoxOutput4.Checked?1:0); }
		}

		/// <summary>
		/// Takes a "callsign:answer" line the base received for this site.
		/// </summary>
		public void TakeReply(string line)
		{
			textBoxReply.Text=line.Substring(Callsign.Length+1);
			// A late reply to a site already taken offline leaves it offline.
			if(Online)
			{
				answered=true;
				SetStatus(1);
			}
		}

		/// <summary>
		/// Reads one "Site" record, sets the tab's text and returns 1; returns 0 where no record
		/// starts.
		/// </summary>
		public int LoadSite(StreamReader reader)
		{
			if(reader.ReadLine()!="Site")
				return 0;
			Parent.Text=reader.ReadLine();
			Text=Parent.Text;
			Callsign=reader.ReadLine();
			Vias=reader.ReadLine();
			Password=reader.ReadLine();
			Remote=reader.ReadLine();
			UpdateInterval=Convert.ToInt32(reader.ReadLine().Split(' ')[1]);
			return 1;
		}

		public void SaveSite(StreamWriter writer)
		{
			writer.WriteLine("Site");
			writer.WriteLine(Parent.Text);
			writer.WriteLine(Callsign);
			writer.WriteLine(Vias);
			writer.WriteLine(Password);
			writer.WriteLine(Remote);
			writer.WriteLine("Timer "+UpdateInterval);
		}

		private void SetStatus(int value)
		{
			if(status==value) return;
			status=value;
			StatusChanged?.Invoke(this,EventArgs.Empty);
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// A request still unanswered at the next tick raises the status one level, to 3.
			if(!answered && status<3)
				SetStatus(status+1);
			answered=false;
			OutputsChanged?.Invoke(this,EventArgs.Empty);
		}

		private void checkBoxOutput_CheckedChanged(object sender, System.EventArgs e)
		{
			// A switched output goes out at once while the site is online.
			if(Online)
				OutputsChanged?.Invoke(this,EventArgs.Empty);
		}
	}
}
