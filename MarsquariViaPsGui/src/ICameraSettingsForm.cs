/*
 * Declares what a camera settings window must expose: close and dispose events, position,
 * visibility, locking, showing, closing and camera assignment.
 */
using System;
using System.Windows.Forms;

namespace Mars.quariVia.Ps.Gui
{
	internal interface ICameraSettingsForm
    {
		event EventHandler Disposed;
		event FormClosedEventHandler FormClosed;
		System.Drawing.Point Location { get; set; }
		bool Visible { get; set; }

		void SetLocked(bool locked);
		void SetCamera(AbstractCamera camera);

        void Show();
        void Close();
    }
}
