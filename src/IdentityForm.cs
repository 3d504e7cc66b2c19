/*
 * A fixed-size dialog whose public boxes and via check box the caller fills before showing it and
 * reads back after OK. The via check box, via path, password and remote start disabled, so they
 * stay read-only unless the caller enables them. Ticking via enables the path box, and unticking
 * disables and empties it. OK and Cancel close the dialog with their DialogResult, and Enter and
 * Escape press them.
 */
using System;
using System.Windows.Forms;

namespace TalonTelemetryDemo
{
	/// <summary>
	/// Names the base or a site. Form1 fills the boxes, enables the via path, password and remote
	/// for a site only, and reads them back on OK.
	/// </summary>
	public class IdentityForm : System.Windows.Forms.Form
	{
		public System.Windows.Forms.TextBox textBoxName;
		public System.Windows.Forms.TextBox textBoxCall;
		public System.Windows.Forms.CheckBox checkBoxVia;
		public System.Windows.Forms.TextBox textBoxVia;
		public System.Windows.Forms.TextBox textBoxPassword;
		public System.Windows.Forms.TextBox textBoxRemote;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		public IdentityForm()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.textBoxCall = new System.Windows.Forms.TextBox();
			this.checkBoxVia = new System.Windows.Forms.CheckBox();
			this.textBoxVia = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.textBoxRemote = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 20);
			this.label1.Text = "Name";
			// 
			// textBoxName
			// 
			this.textBoxName.Location = new System.Drawing.Point(96, 16);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(160, 20);
			this.textBoxName.TabIndex = 0;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 48);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(72, 20);
			this.label2.Text = "Callsign";
			// 
			// textBoxCall
			// 
			this.textBoxCall.Location = new System.Drawing.Point(96, 48);
			this.textBoxCall.Name = "textBoxCall";
			this.textBoxCall.Size = new System.Drawing.Size(160, 20);
			this.textBoxCall.TabIndex = 1;
			// 
			// checkBoxVia
			// 
			this.checkBoxVia.Enabled = false;
			this.checkBoxVia.Location = new System.Drawing.Point(16, 80);
			this.checkBoxVia.Name = "checkBoxVia";
			this.checkBoxVia.Size = new System.Drawing.Size(72, 20);
			this.checkBoxVia.TabIndex = 2;
			this.checkBoxVia.Text = "Via";
			this.checkBoxVia.CheckedChanged += new System.EventHandler(this.checkBoxVia_CheckedChanged);
			// 
			// textBoxVia
			// 
			this.textBoxVia.Enabled = false;
			this.textBoxVia.Location = new System.Drawing.Point(96, 80);
			this.textBoxVia.Name = "textBoxVia";
			this.textBoxVia.Size = new System.Drawing.Size(160, 20);
			this.textBoxVia.TabIndex = 3;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(16, 112);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(72, 20);
			this.label3.Text = "Password";
			// 
			// textBoxPassword
			// 
			this.textBoxPassword.Enabled = false;
			this.textBoxPassword.Location = new System.Drawing.Point(96, 112);
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.Size = new System.Drawing.Size(160, 20);
			this.textBoxPassword.TabIndex = 4;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(16, 144);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(72, 20);
			this.label4.Text = "Remote";
			// 
			// textBoxRemote
			// 
			this.textBoxRemote.Enabled = false;
			this.textBoxRemote.Location = new System.Drawing.Point(96, 144);
			this.textBoxRemote.Name = "textBoxRemote";
			this.textBoxRemote.Size = new System.Drawing.Size(160, 20);
			this.textBoxRemote.TabIndex = 5;
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(96, 184);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 6;
			this.buttonOK.Text = "OK";
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(181, 184);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 7;
			this.buttonCancel.Text = "Cancel";
			// 
			// IdentityForm
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(272, 224);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.textBoxCall);
			this.Controls.Add(this.checkBoxVia);
			this.Controls.Add(this.textBoxVia);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.textBoxPassword);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.textBoxRemote);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "IdentityForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ID";
			this.ResumeLayout(false);
		}
		#endregion

		private void checkBoxVia_CheckedChanged(object sender, System.EventArgs e)
		{
			// Form1 reads textBoxVia whatever the check box says, so an unchecked via path is
			// emptied rather than only disabled.
			textBoxVia.Enabled=checkBoxVia.Checked;
			if(!checkBoxVia.Checked) textBoxVia.Text="";
		}
	}
}
