using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace GpsCycleComputer.Utils
{
	/// <summary>
	/// Summary description for FormTools.
	/// </summary>
	public static class FormTools
	{
		const int SW_SHOWMINIMIZED = 2;
		const int SW_MINIMIZED = 6;
		const int SW_SHOWMINNOACTIVE = 7;
		const int SW_FORCEMINIMIZE = 11;

		[DllImport("coredll.dll")]
		static extern int ShowWindow(IntPtr hWnd, int nCmdShow);

		public static void MinimizeForm(Form f)
		{
			FormTools.MinimizeFormPart1(f);
			// Pumps pending messages so the style changes from part 1 are processed before
			// ShowWindow minimizes the window.
			Application.DoEvents();
			FormTools.MinimizeFormPart2(f);
		}

		/// <summary>
		/// After much experimentation, this shows a minimized window
		/// </summary>
		/// <param name="f"></param>
		public static void MinimizeFormPart1(Form f)
		{
			// Puts the form back into a normal, sizable window with all boxes before part 2
			// minimizes it. Callers that use the two parts separately must keep this order.
			f.WindowState = FormWindowState.Normal;
			f.FormBorderStyle = FormBorderStyle.Sizable;
			f.ControlBox = true;
			f.MinimizeBox = true;
			f.MaximizeBox = true;
		}

		public static void MinimizeFormPart2(Form f)
		{
			FormTools.ShowWindow(f.Handle, SW_MINIMIZED);
		}

		/// <summary>
		/// Shows a modal dialog box, and returns when it closes.
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="dialogChild"></param>
		/// <returns></returns>
		public static DialogResult ShowDialogChild(Control parent, Form dialogChild)
		{
			// The responder is reachable only through the dialog's event handlers. When parent has
			// no enclosing form, nothing is attached and it does nothing.
			FormEventResponder fer = new FormEventResponder(FormTools.GetForm(parent), dialogChild);
			return dialogChild.ShowDialog();
		}

		private static void ShowForm(Control c)
		{
			ShowHideForm(c, true);
		}

		private static void HideForm(Control c)
		{
			ShowHideForm(c, false);
		}

		/// <summary>
		/// Returns c itself if it is a Form, otherwise the nearest Form ancestor. Returns null when
		/// the chain ends without one.
		/// </summary>
		private static Form GetForm(Control c)
		{
			// Unit test harness creates nests of stacking panels, we do want this to crash out
			// anyway if the tree gets too deep and we get biblical.
			//
			for (int i = 0; i < 1000; i++)
			{
				if (c is Form)
					return (Form) c;
				c = c.Parent;
				if (c == null)
					return null;
			}
			throw new ApplicationException("Deep control nesting seen - sorry!");
		}

		private static void ShowHideForm(Control c, bool show)
		{
			Form f = GetForm(c);
			if (f != null)
			{
				if (show)
					f.Visible = true;
				else
					f.Visible = false;
			}
		}

		private class FormEventResponder
		{
			bool firstActivationSeen = false;
			// Parent not necessarily modal parent.
			//
			Form parentForm;
			public bool ChildClosed = false;
			public DialogResult DialogResult;

			public FormEventResponder(Form parent, Form dialog)
			{
				this.parentForm = parent;
				if (this.parentForm != null)
				{
					dialog.Closing += new CancelEventHandler(this.dialog_Closing);
					dialog.Activated += new EventHandler(this.dialog_Activated);
					dialog.Load += new EventHandler(this.dialog_Load);
				}
			}

			private void dialog_Load(object sender, EventArgs e)
			{
			}

			private void dialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
			{
				try
				{
					// A cancelled close leaves the dialog open, so no result is recorded.
					if (!e.Cancel)
					{
						DialogResult = ((Form)sender).DialogResult;
						ChildClosed = true;
					}
				}
				catch (Exception)
				{
					// try and ignore, if guard clauses are clean enough.
					//
				}
			}

			private void dialog_Activated(object sender, EventArgs e)
			{
				OnFirstActivationLikeThing();
			}

			private void OnFirstActivationLikeThing()
			{
				// Only the first Activated event counts; later ones return at once.
				if (this.firstActivationSeen)
					return;

				try
				{
					this.firstActivationSeen = true;
				}
				catch (Exception)
				{
					// guard, swallow
				}
			}
		}

	}
}
