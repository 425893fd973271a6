/*
 * A zoom strip whose bar, minus, plus and menu buttons all go through SetZoom, which clamps the
 * wanted position to the option bounds and writes it to the controller's Zoom. In the other
 * direction, camera property notifications are marshalled to the UI thread and move the bar to the
 * camera's zoom without writing it back. Setting Controller again replaces the subscription, and
 * dispose ends it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mars.quariVia.Core;
using Mars.quariVia.Ps.Gui.Properties;

namespace Mars.quariVia.Ps.Gui
{
	/// <summary>
	/// Zoom of the camera: minus and plus buttons around a track bar, and a menu with fixed positions
	/// </summary>
	[ServiceMeta(RegisterSelf = true)]
	public class ZoomControl : UserControl, IService
	{
		private readonly TrackBar tbZoom;
		private ApplicationController controller;
		private IDisposable propertyChangedSubscription;

		public ZoomControl()
		{
			Step = 1;
			StepLarge = 1;
			Height = 45;

			// Maximum starts at 0, so the bar has no range until a connected camera's maximum is
			// known.
			tbZoom = new TrackBar { Dock = DockStyle.Fill, TickStyle = TickStyle.None, Maximum = 0 };
			// Dragging only moves the thumb; the zoom is sent on mouse or key release, so the
			// camera gets one command per gesture.
			tbZoom.MouseUp += delegate { SetZoom(tbZoom.Value); };
			tbZoom.KeyUp += delegate { SetZoom(tbZoom.Value); };

			var btnMinus = new Button { Text = "-", Dock = DockStyle.Left, Width = 35 };
			btnMinus.Click += delegate { DecreaseZoom(); };
			var btnPlus = new Button { Text = "+", Dock = DockStyle.Right, Width = 35 };
			btnPlus.Click += delegate { IncreaseZoom(); };

			var zoomMenu = new ContextMenuStrip();
			zoomMenu.Items.Add(Resources.ZoomMenuText_Reset, null, delegate { MinimizeZoom(); });
			// Half lies midway between the option bounds by integer division, e.g. bounds 2 and 9
			// give 5.
			zoomMenu.Items.Add(Resources.ZoomMenuText_Half, null, delegate { SetZoom((MinZoom + MaxZoom) / 2); });
			zoomMenu.Items.Add(Resources.ZoomMenuText_Max, null, delegate { MaximizeZoom(); });
			var btnZoom = new Button { Text = Resources.ZoomButtonText, Dock = DockStyle.Right, Width = 70, ContextMenuStrip = zoomMenu };
			btnZoom.Click += delegate { zoomMenu.Show(btnZoom, new Point(0, btnZoom.Height)); };

			Controls.Add(tbZoom);
			Controls.Add(btnMinus);
			Controls.Add(btnPlus);
			Controls.Add(btnZoom);
		}

		public ApplicationController Controller
		{
			get { return controller; }
			set
			{
				if (propertyChangedSubscription != null)
				{
					propertyChangedSubscription.Dispose();
				}
				controller = value;
				propertyChangedSubscription = controller.CameraPropertyChanged.Subscribe(_ => CameraPropertyChanged());
			}
		}

		public int Step { get; set; }

		public int StepLarge { get; set; }

		public void DecreaseZoom()
		{
			SetZoom(tbZoom.Value - Step);
		}

		public void DecreaseZoomLarge()
		{
			SetZoom(tbZoom.Value - StepLarge);
		}

		public void IncreaseZoom()
		{
			SetZoom(tbZoom.Value + Step);
		}

		public void IncreaseZoomLarge()
		{
			SetZoom(tbZoom.Value + StepLarge);
		}

		public void MinimizeZoom()
		{
			SetZoom(MinZoom);
		}

		public void MaximizeZoom()
		{
			SetZoom(MaxZoom);
		}

		/// <summary>
		/// Lower bound set in the zoom options
		/// </summary>
		private int MinZoom
		{
			// Without the option the lower bound is 0; with it, a minimum above the camera's
			// maximum is cut to that maximum, e.g. 12 against a maximum of 10 gives 10.
			get { return Settings.Default.UseMinZoomValue ? Math.Min(Settings.Default.MinZoom, controller.MaxZoom) : 0; }
		}

		/// <summary>
		/// Upper bound set in the zoom options, at most the camera's maximal zoom
		/// </summary>
		private int MaxZoom
		{
			get { return Settings.Default.UseMaxZoomValue ? Math.Min(Settings.Default.MaxZoom, controller.MaxZoom) : controller.MaxZoom; }
		}

		private void SetZoom(int zoom)
		{
			if (!Enabled || !controller.IsCameraConnected)
			{
				return;
			}
			tbZoom.Maximum = controller.MaxZoom;
			// Maximum is set first, because TrackBar.Value throws outside Minimum..Maximum.
			// MinZoom is applied last, so crossed option bounds, e.g. min 8 and max 5, give 8.
			tbZoom.Value = Math.Max(MinZoom, Math.Min(MaxZoom, zoom));
			controller.Zoom = tbZoom.Value;
		}

		private void CameraPropertyChanged()
		{
			// BeginInvoke needs a window handle, so notifications that come before one exists are
			// dropped.
			if (!IsHandleCreated)
			{
				return;
			}
			BeginInvoke(new Action(() =>
			{
				if (controller.IsCameraConnected)
				{
					tbZoom.Maximum = controller.MaxZoom;
					// Only the bar moves, so the camera's own zoom changes are shown without being
					// sent back; the cut to Maximum keeps Value from throwing.
					tbZoom.Value = Math.Min(controller.Zoom, tbZoom.Maximum);
				}
			}));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && propertyChangedSubscription != null)
			{
				propertyChangedSubscription.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
