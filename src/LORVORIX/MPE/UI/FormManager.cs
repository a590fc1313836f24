using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using LORVORIX.MPE.Util;

namespace LORVORIX.MPE.UI
{
	public class FormManager
	{
		/// <summary>
		/// The parent's title is cleared while the dialog is up, so only one window carries the
		/// application name. The form is disposed once it closes and cannot be shown again.
		/// </summary>
		public static void ShowDialogForm(Form parentForm, Form form)
		{
			parentForm.Text = "";
            form.Text = ApplicationSingleton.ApplicationName;
			FitToScreen(form);
			AddOk(form);
			
			form.ShowDialog();
			form.Dispose();

            parentForm.Text = ApplicationSingleton.ApplicationName;
		}

		// A Pocket PC shows every form on the whole screen, without a frame.
		public static void FitToScreen(Form form)
		{
			form.FormBorderStyle = FormBorderStyle.None;
			form.StartPosition = FormStartPosition.Manual;
			form.Bounds = Screen.Current.Bounds;
			// Shown comes once, after the form first appears, so both handlers run with the
			// controls already created.
			form.Shown += new EventHandler(RaiseActivatedAndGotFocus);
			SetDeviceControls(form);
		}

		// A combo box of the Compact Framework is a list to pick from: nothing can be typed into it;
		// a list view selects one item at a time; tab pages span the screen.
		private static void SetDeviceControls(Control control)
		{
			foreach (Control child in control.Controls)
			{
				if (child is ComboBox)
				{
					((ComboBox) child).DropDownStyle = ComboBoxStyle.DropDownList;
				}
				else if (child is ListView)
				{
					((ListView) child).MultiSelect = false;
				}
				else if (child is TabControl)
				{
					child.LocationChanged += new EventHandler(WidenTabPages);
					// Widened now, and again each time the tab control moves.
					WidenTabPages(child, EventArgs.Empty);
				}
				SetDeviceControls(child);
			}
		}

		// Mono frames the pages inside their tab control, which the forms place at the left of the screen, as wide as it:
		// there it reaches beyond the screen by the frame, so that its pages span the screen as on the device.
		private static void WidenTabPages(object sender, EventArgs e)
		{
			Control tabControl = (Control) sender;
			Rectangle page = tabControl.DisplayRectangle;
			if (tabControl.Left == 0)
			{
				// The width grows by the frame on both sides. A 240-wide control with 236-wide
				// pages at x 2 becomes 244 wide at -2, so its pages start at 0 and are 240 wide.
				// After the move Left is no longer 0, so the LocationChanged it raises changes
				// nothing.
				tabControl.SetBounds(-page.X, tabControl.Top, 2 * tabControl.Width - page.Width, tabControl.Height);
			}
		}

		// A form that comes up on the device gets Activated and GotFocus, where the forms lay out their controls;
		// Mono raises neither without a window manager, nor GotFocus on a form when one of its controls takes the focus.
		private static void RaiseActivatedAndGotFocus(object sender, EventArgs e)
		{
			BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
			// Reflection reaches the protected handlers, which raise the form's Activated and then
			// its GotFocus.
			typeof(Form).GetMethod("OnActivated", flags).Invoke(sender, new object[] { e });
			typeof(Control).GetMethod("OnGotFocus", flags).Invoke(sender, new object[] { e });
		}

		// The "ok" of a Pocket PC title bar closes the form, which saves it: without a frame it ends the menu bar.
		private static void AddOk(Form form)
		{
			if (form.Menu == null)
			{
				form.Menu = new MainMenu();
			}
			MenuItem menuItemOk = new MenuItem();
			menuItemOk.Text = "ok";
			menuItemOk.Click += new System.EventHandler(menuItemOk_Click);
			form.Menu.MenuItems.Add(menuItemOk);
		}

		/// <summary>
		/// The item's main menu belongs to the form it was added to, so this closes that form.
		/// </summary>
		private static void menuItemOk_Click(object sender, System.EventArgs e)
		{
			((MenuItem)sender).GetMainMenu().GetForm().Close();
		}
	}
}
