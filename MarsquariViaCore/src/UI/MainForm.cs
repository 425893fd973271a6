/*
 * Builds the main window in code: a black, zooming picture box inside a filling panel, a status
 * strip with a camera label and a right-aligned info label, and an empty menu strip for others to
 * fill. Frames replace one another in the preview, and command keys reach the hot key manager
 * before the form's own handling.
 */
using System.Drawing;
using System.Windows.Forms;
using Mars.quariVia.Core.UI.HotKeys;

namespace Mars.quariVia.Core.UI
{
	/// <summary>
	/// Main window: menus, the live preview and a status strip
	/// </summary>
	public class MainForm : Form, IMainForm
	{
		private readonly IHotKeyManager hotKeyManager;
		private readonly PictureBox preview;
		private readonly ToolStripStatusLabel cameraStatus;
		private readonly ToolStripStatusLabel infoText;

		public MainForm(ApplicationInformation applicationInformation, IHotKeyManager hotKeyManager)
		{
			this.hotKeyManager = hotKeyManager;

			Text = applicationInformation.Name;
			Icon = applicationInformation.Icon;
			ClientSize = new Size(660, 560);

			preview = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom, BackColor = Color.Black };
			MainPanel = new Panel { Dock = DockStyle.Fill };
			MainPanel.Controls.Add(preview);

			cameraStatus = new ToolStripStatusLabel();
			infoText = new ToolStripStatusLabel { Spring = true, TextAlign = ContentAlignment.MiddleRight };
			var statusStrip = new StatusStrip();
			statusStrip.Items.AddRange(new ToolStripItem[] { cameraStatus, infoText });

			MainMenuStrip = new MenuStrip();
			// Docking runs from the last added control back to the first, so the menu and status
			// strips claim their edges before the panel fills what is left.
			Controls.Add(MainPanel);
			Controls.Add(statusStrip);
			Controls.Add(MainMenuStrip);
		}

		public Panel MainPanel { get; private set; }

		public string CameraStatus
		{
			get { return cameraStatus.Text; }
			set { cameraStatus.Text = value; }
		}

		public string InfoText
		{
			get { return infoText.Text; }
			set { infoText.Text = value; }
		}

		public void ShowFrame(Bitmap frame)
		{
			Image old = preview.Image;
			preview.Image = frame;
			// The old image is disposed only after the new one is set, so the picture box never
			// draws a disposed bitmap; each frame passed in is owned by the form from then on.
			if (old != null)
			{
				old.Dispose();
			}
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// A registered hot key consumes the keys; otherwise normal handling, including menu
			// shortcuts, runs.
			return hotKeyManager.ProcessKey(keyData) || base.ProcessCmdKey(ref msg, keyData);
		}
	}
}
