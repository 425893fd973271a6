using System.Windows.Forms;
using Mars.quariVia.Core.UI;

namespace Mars.quariVia.Core
{
	/// <summary>
	/// Starts the controller and the presenter, runs the main form's message loop, stops the controller
	/// </summary>
	public class Bootstrapper
	{
		private readonly ApplicationControllerBase controller;
		private readonly MainFormPresenterBase presenter;
		private readonly MainForm mainForm;

		public Bootstrapper(ApplicationControllerBase controller, MainFormPresenterBase presenter, MainForm mainForm)
		{
			this.controller = controller;
			this.presenter = presenter;
			this.mainForm = mainForm;
		}

		public void Run()
		{
			controller.Initialize();
			presenter.Initialize();
			Application.Run(mainForm);
			controller.Stop();
		}
	}
}
