/*
 * A fixed-size dialog with one up-down box, at least 1 and opening at 10, whose Value the caller
 * reads after OK. Enter and Escape press OK and Cancel.
 */
using System;
using System.Windows.Forms;

namespace TalonTelemetryDemo
{
	/// <summary>
	/// Sets a polling interval in whole seconds; Form1 stores it times 1000 as a timer interval.
	/// </summary>
	public class UpdateTimerForm : System.Windows.Forms.Form
	{
		public System.Windows.Forms.NumericUpDown numericUpDownUpdateTimer;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		public UpdateTimerForm()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.numericUpDownUpdateTimer = new System.Windows.Forms.NumericUpDown();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownUpdateTimer)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(120, 20);
			this.label1.Text = "Update every (s)";
			// 
			// numericUpDownUpdateTimer
			// 
			// A timer takes no interval of 0, so the dialog starts at 1 second.
			this.numericUpDownUpdateTimer.Location = new System.Drawing.Point(144, 16);
			this.numericUpDownUpdateTimer.Minimum = new decimal(new int[] {1, 0, 0, 0});
			this.numericUpDownUpdateTimer.Name = "numericUpDownUpdateTimer";
			this.numericUpDownUpdateTimer.Size = new System.Drawing.Size(64, 20);
			this.numericUpDownUpdateTimer.TabIndex = 0;
			this.numericUpDownUpdateTimer.Value = new decimal(new int[] {10, 0, 0, 0});
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(48, 56);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "OK";
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(133, 56);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";
			// 
			// UpdateTimerForm
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(224, 96);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.numericUpDownUpdateTimer);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UpdateTimerForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Update Timer";
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownUpdateTimer)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
