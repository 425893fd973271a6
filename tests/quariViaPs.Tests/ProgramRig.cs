using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using LibUsbDotNet.StandIn;
using Mars.quariVia.Core.UI;
using Mars.quariVia.Ps.Gui;
using Xunit;
using Application = System.Windows.Forms.Application;

namespace quariViaPs.Tests
{
	/// <summary>
	/// The program started as a user starts it (Program.Main), on one UI thread kept for all runs
	/// </summary>
	public sealed class ProgramRig : IDisposable
	{
		/// <summary>
		/// Each queued run executes to its end on the single UI thread before the next one starts,
		/// so a program that never ends blocks every later rig.
		/// </summary>
		private static readonly BlockingCollection<Action> runs = new BlockingCollection<Action>();
		private static readonly ConcurrentQueue<Exception> uiErrors = new ConcurrentQueue<Exception>();

		public readonly MainForm Form;
		private readonly ManualResetEventSlim finished = new ManualResetEventSlim();

		static ProgramRig()
		{
			// Registered once for the whole test process: UI-thread exceptions from every run land
			// in one queue, which Dispose reports.
			Application.ThreadException += (s, e) => uiErrors.Enqueue(e.Exception);
			var thread = new Thread(() =>
			{
				foreach (Action run in runs.GetConsumingEnumerable())
					run();
			}) { IsBackground = true };
			// Windows Forms needs a single-threaded apartment, and it must be set before Start.
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
		}

		public ProgramRig(params string[] products) : this(null, products)
		{
		}

		/// <summary>
		/// Puts the settings back to their defaults, plugs in the stand-in cameras, runs the setup,
		/// starts the program and waits for the live view
		/// </summary>
		public ProgramRig(Action setup, params string[] products)
		{
			PsRig.ResetSettings();
			PsRig.PlugOnly(products);
			if (setup != null)
				setup();
			Exception ignored;
			// Drops errors left by an earlier run, so Dispose reports only this run's failures.
			while (uiErrors.TryDequeue(out ignored)) { }
			runs.Add(() =>
			{
				try
				{
					// Invoke wraps whatever Main throws in a TargetInvocationException, so the
					// inner exception is the one recorded.
					typeof(PsGuiModule).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
				}
				catch (TargetInvocationException e)
				{
					uiErrors.Enqueue(e.InnerException);
				}
				finally
				{
					// Set even when Main threw, so Exit and Dispose do not wait out the whole
					// timeout.
					finished.Set();
				}
			});
			PsRig.WaitUntil(() => FindForm<MainForm>() != null);
			Form = FindForm<MainForm>();
			Ui(() => { }); // the program has handled its Shown event (the first connect)
			// With no camera plugged no frame ever arrives, and this wait would only time out.
			if (StandInUsb.Cameras.Count > 0)
				PsRig.WaitUntil(() => Ui(() => Frame != null));
		}

		public static T FindForm<T>(Func<T, bool> condition = null) where T : Form
		{
			try
			{
				return Application.OpenForms.OfType<T>().FirstOrDefault(form => form.Visible && (condition == null || condition(form)));
			}
			catch (InvalidOperationException)
			{
				return null; // the collection changed while it was read
			}
		}

		public static T WaitForForm<T>() where T : Form
		{
			PsRig.WaitUntil(() => FindForm<T>() != null);
			return FindForm<T>();
		}

		public T Ui<T>(Func<T> function)
		{
			// Already on the UI thread, BeginInvoke followed by a wait would deadlock, so the
			// function is called directly.
			if (!Form.InvokeRequired)
				return function();
			IAsyncResult result = Form.BeginInvoke(function);
			Assert.True(result.AsyncWaitHandle.WaitOne(PsRig.Timeout), "The UI thread did not answer");
			// EndInvoke rethrows an exception thrown by the function, so it fails the test here.
			return (T)Form.EndInvoke(result);
		}

		public void Ui(Action action)
		{
			Ui<object>(() =>
			{
				action();
				return null;
			});
		}

		/// <summary>
		/// Runs an action that opens a modal dialog, without waiting for it
		/// </summary>
		public IAsyncResult BeginUi(Action action)
		{
			// Returns at once: the modal dialog runs its own message loop, so later Ui calls still
			// run while it is open.
			return Form.BeginInvoke(action);
		}

		/// <summary>
		/// Waits until the action, with the dialog it opened and what follows its closing, has run
		/// </summary>
		public static void EndUi(IAsyncResult started)
		{
			PsRig.WaitUntil(() => started.IsCompleted);
		}

		public ToolStripMenuItem MenuItem(string text)
		{
			return Ui(() => Form.MainMenuStrip.Items.OfType<ToolStripMenuItem>()
				.SelectMany(menu => menu.DropDownItems.OfType<ToolStripMenuItem>())
				.First(item => item.Text.Replace("&", "") == text));
		}

		public void Click(string menuItem)
		{
			ToolStripMenuItem item = MenuItem(menuItem);
			Ui(() => item.PerformClick());
		}

		/// <summary>
		/// The live view shown in the main window (read it on the UI thread)
		/// </summary>
		public Bitmap Frame
		{
			// Not marshalled to the UI thread; call it inside Ui.
			get { return (Bitmap)Form.MainPanel.Controls.OfType<PictureBox>().Single().Image; }
		}

		public ZoomControl ZoomControl
		{
			get { return Ui(() => Form.MainPanel.Controls.OfType<ZoomControl>().Single()); }
		}

		public static TControl Control<TControl>(Form form, string name) where TControl : Control
		{
			return (TControl)form.Controls.Find(name, true).Single();
		}

		/// <summary>
		/// Presses keys as the form receives them (a key-down message to the form: the menus find their form from it)
		/// </summary>
		/// <returns>True when the form handled them</returns>
		public bool PressKeys(Form form, Keys keys)
		{
			// ProcessCmdKey is protected, so it is reached by reflection; 0x100 is WM_KEYDOWN.
			MethodInfo processCmdKey = form.GetType().GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic);
			return Ui(() => (bool)processCmdKey.Invoke(form, new object[] { Message.Create(form.Handle, 0x100, (IntPtr)(int)keys, IntPtr.Zero), keys }));
		}

		private Form FindMessageBox()
		{
			// Matched by type name, and the last one found is the most recently opened.
			return Ui(() => Application.OpenForms.Cast<Form>().LastOrDefault(form => form.GetType().Name == "MessageBoxForm"));
		}

		/// <summary>
		/// Waits for the message boxes the program shows and closes them, the last opened first
		/// </summary>
		/// <returns>Their messages (as Mono's message box holds them)</returns>
		public List<string> CloseMessageBoxes()
		{
			var messages = new List<string>();
			Form box = null;
			PsRig.WaitUntil(() => (box = FindMessageBox()) != null);
			// One deadline for all the boxes, so boxes that keep reopening fail the test instead
			// of looping forever.
			DateTime end = DateTime.Now + PsRig.Timeout;
			while (box != null)
			{
				Assert.True(DateTime.Now < end, "The message boxes did not close");
				// A private field of Mono's message box form.
				FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
				messages.Add(Ui(() => (string)text.GetValue(box)));
				Ui(() => box.Close());
				// Gives the program time to react to the close and show any box that follows.
				Thread.Sleep(1500);
				box = FindMessageBox();
			}
			return messages;
		}

		/// <summary>
		/// Plugs in a stand-in camera that the program connects to once the setup has run
		/// </summary>
		public StandInCamera PlugWhileBusy(string product, Action<StandInCamera> setup)
		{
			// Keeps the UI thread busy for half a second, so the program reacts to the plug only
			// after setup has run, as long as setup takes less than that.
			BeginUi(() => Thread.Sleep(500));
			StandInCamera camera = StandInUsb.Plug(product);
			setup(camera);
			return camera;
		}

		/// <summary>
		/// Closes the program as the user does and waits until it has ended
		/// </summary>
		public void Exit()
		{
			BeginUi(() => Form.Close());
			Assert.True(finished.Wait(PsRig.Timeout), "The program did not end");
		}

		/// <summary>
		/// Closes the program as the user does, and checks that nothing failed on the UI thread
		/// </summary>
		public void Dispose()
		{
			// After Exit the program has already ended and there is nothing to close.
			if (!finished.IsSet)
			{
				Ui(() =>
				{
					// Owned forms close with their owner. ToList is needed because closing forms
					// changes OpenForms.
					foreach (Form form in Application.OpenForms.Cast<Form>().Where(form => form != Form && form.Owner == null).ToList())
						form.Close();
				});
				BeginUi(() => Form.Close());
			}
			Assert.True(finished.Wait(PsRig.Timeout), "The program did not end");
			PsRig.PlugOnly();
			Exception error;
			// Only the first UI-thread error is reported.
			if (uiErrors.TryDequeue(out error))
				throw new Exception("The program failed", error);
		}
	}
}
