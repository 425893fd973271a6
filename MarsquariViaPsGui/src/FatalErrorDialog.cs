/*
 * Shows a fixed-size fatal-error dialog with four choices: send an error report, reconnect, close,
 * or show the report text. Sending and showing details both go through the injected help service.
 * Reconnect sets DialogResult.Retry, so the caller can tell it apart from a plain close. The
 * details button fills the text box once and switches the form between a fixed extended height and
 * the height recorded at construction.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mars.quariVia.Core.Services;

namespace Mars.quariVia.Ps.Gui
{
	/// <summary>
	/// Represents error mesage about fatal application error
	/// </summary>
	public class FatalErrorDialog : Form
	{
		private const int ExtendedHeight = 450;
		private readonly IHelpService helpService;
		/// <summary>
		/// Recorded after InitializeComponent has applied resource sizes, so the details toggle can
		/// return to the collapsed size.
		/// </summary>
		private readonly int            initialHeight;
		private          IContainer     components;
		private          Button         btnSendReport;
		private          GroupBox       groupBox1;
		private          Label          label1;
		private          Button         btnClose;
		private          Button         btnReconnect;
		private          Button         btnDetails;
		private          TextBox        txtDetails;

		public FatalErrorDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The send and details handlers call helpService, so those buttons need this constructor.
		/// </summary>
		public FatalErrorDialog(IHelpService helpService) : this()
		{
			this.helpService = helpService;
			initialHeight    = Height;
		}

		private void BtnSendReportClick(object sender, EventArgs e)
		{
			helpService.SendErrorReport();
			Close();
		}

		private void BtnReconnectClick(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Retry;
			Close();
		}

		private void BtnCloseClick(object sender, EventArgs e)
		{
			Close();
		}

		private void BtnDetailsClick(object sender, EventArgs e)
		{
			// The report is built only on the first expansion, and later toggles reuse the same
			// text.
			if (txtDetails.Text == "")
			{
				txtDetails.Text = helpService.CreateErrorReport().GetTextReport();
			}

			// A height below 450 becomes 450, and at 450 the next click restores initialHeight, so
			// each click flips between the two.
			Height = (Height < ExtendedHeight) ? ExtendedHeight : initialHeight;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(FatalErrorDialog));
			btnSendReport = new System.Windows.Forms.Button();
			groupBox1 = new System.Windows.Forms.GroupBox();
			label1 = new System.Windows.Forms.Label();
			btnClose = new System.Windows.Forms.Button();
			btnReconnect = new System.Windows.Forms.Button();
			btnDetails = new System.Windows.Forms.Button();
			txtDetails = new System.Windows.Forms.TextBox();
			groupBox1.SuspendLayout();
			SuspendLayout();
			// 
			// btnSendReport
			// 
			resources.ApplyResources(btnSendReport, "btnSendReport");
			btnSendReport.Name = "btnSendReport";
			btnSendReport.UseVisualStyleBackColor = true;
			btnSendReport.Click += new System.EventHandler(BtnSendReportClick);
			// 
			// groupBox1
			// 
			resources.ApplyResources(groupBox1, "groupBox1");
			groupBox1.Controls.Add(label1);
			groupBox1.Name = "groupBox1";
			groupBox1.TabStop = false;
			// 
			// label1
			// 
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			// 
			// btnClose
			// 
			resources.ApplyResources(btnClose, "btnClose");
			btnClose.Name = "btnClose";
			btnClose.UseVisualStyleBackColor = true;
			btnClose.Click += new System.EventHandler(BtnCloseClick);
			// 
			// btnReconnect
			// 
			resources.ApplyResources(btnReconnect, "btnReconnect");
			btnReconnect.Name = "btnReconnect";
			btnReconnect.UseVisualStyleBackColor = true;
			btnReconnect.Click += new System.EventHandler(BtnReconnectClick);
			// 
			// btnDetails
			// 
			resources.ApplyResources(btnDetails, "btnDetails");
			btnDetails.Name = "btnDetails";
			btnDetails.UseVisualStyleBackColor = true;
			btnDetails.Click += new System.EventHandler(BtnDetailsClick);
			// 
			// txtDetails
			// 
			resources.ApplyResources(txtDetails, "txtDetails");
			txtDetails.Name = "txtDetails";
			// 
			// FatalErrorDialog
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(txtDetails);
			Controls.Add(btnDetails);
			Controls.Add(btnReconnect);
			Controls.Add(btnClose);
			Controls.Add(groupBox1);
			Controls.Add(btnSendReport);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "FatalErrorDialog";
			groupBox1.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
