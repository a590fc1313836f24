/*
 * Holds the currency form's controls and does its work: filling them, laying them out and storing
 * the currency. Every Register method must be called before either Init, which lays out the
 * controls and fills them for a new or an existing currency. SaveAndQuit turns the field values
 * into a Currency, inserts or updates it through CurrencyMapper, then informs observers through
 * CurrencyNotifier. Three flags coordinate the form's events: dontSave after Quit, saving against
 * a second save, and dontUpdateInputPanel to skip resizing while the mediator toggles the input
 * panel itself.
 */
namespace LORVORIX.MPE.UI.Money
{
	using System;
	using System.Windows.Forms;
	using Screen = LORVORIX.MPE.UI.Screen;
	using System.Drawing;
	using Microsoft.WindowsCE.Forms;
	using LORVORIX.MPE.Domain;
	using LORVORIX.MPE.DataMapper;

	public class CurrencyMediator
	{
		Form formCurrency;
		Form parentForm;

		InputPanel inputPanel;
		Label labelCode;
		TextBox textBoxCode;
		Label labelName;
		TextBox textBoxName;
		Label labelRate;
		NumericTextBox numericTextBoxRate;
		CancelButton cancelButton;
		Panel panelCurrency;

		/// <summary>
		/// -1 marks a currency not yet stored; any other value is the id to update.
		/// </summary>
		int currencyId;
		bool isLocal;
		bool dontSave = false;
		/// <summary>
		/// Set on entry to SaveAndQuit and left set after success, so a later Closing does not
		/// store again; cleared on failure so a retry can happen.
		/// </summary>
		bool saving = false;
		/// <summary>
		/// Set while this class toggles the input panel, so the GotFocus call raised by that change
		/// leaves the panel size alone.
		/// </summary>
		bool dontUpdateInputPanel = false;

		Screen currentScreen;

		public CurrencyMediator()
		{
		}

		public void Init(bool localCurrency)
		{
			// The controls are laid out before they are filled.
			Activate();
			currencyId = -1;
			isLocal = localCurrency;
			// A new currency starts at rate 1.
			numericTextBoxRate.DoubleValue = 1;
			InitCommon();
		}

		public void Init(int currencyId)
		{
			Activate();
			Currency currency = CurrencyMapper.Load(currencyId);
			this.currencyId = currencyId;
			// Whether the currency is local comes from the stored record, not from the caller.
			isLocal = currency.IsLocal;
			textBoxCode.Text = currency.Code;
			textBoxName.Text = currency.Name;
			numericTextBoxRate.DoubleValue = currency.Rate;
			InitCommon();
		}

		public void SaveAndQuit()
		{
			// Skipped after Quit and after a save has succeeded.
			if (!dontSave && !saving)
			{
				saving = true;
				try
				{
					Currency currency = new Currency();
					currency.Id = currencyId;
					currency.Code = textBoxCode.Text;
					currency.Name = textBoxName.Text;
					currency.IsLocal = isLocal;
					// The local currency is the unit, so its rate is stored as 1 whatever the box
					// shows.
					currency.Rate = isLocal ? 1 : numericTextBoxRate.DoubleValue;
					Cursor.Current = Cursors.WaitCursor;
					try
					{
						// Example: a form opened through Init(true) has id -1 and is inserted; one
						// opened through Init(5) updates currency 5.
						if (currencyId == -1)
						{
							CurrencyMapper.Insert(currency);
							// Observers are told only after the mapper call has returned without
							// an exception.
							CurrencyNotifier.Insert(currency);
						}
						else
						{
							CurrencyMapper.Update(currency);
							CurrencyNotifier.Update(currency);
						}
					}
					finally
					{
						// The cursor returns to default even when storing throws.
						Cursor.Current = Cursors.Default;
					}
					if (inputPanel.Enabled)
					{
						// Hides the input panel after a successful save without triggering a
						// resize.
						dontUpdateInputPanel = true;
						inputPanel.Enabled = false;
						dontUpdateInputPanel = false;
					}
				}
				catch (Exception ex)
				{
					// Clearing the flag lets the next close attempt save again.
					saving = false;
					throw ex;
				}
			}
		}

		public void Quit()
		{
			dontSave = true;
			if (inputPanel.Enabled)
			{
				dontUpdateInputPanel = true;
				inputPanel.Enabled = false;
				dontUpdateInputPanel = false;
			}
			formCurrency.Close();
		}

		public void Activate()
		{
			Screen screen = Screen.Current;

			if (currentScreen == null || !currentScreen.Equals(screen))
			{
				// textBoxName ends 4 pixels before the right edge: on a 240-wide desktop it is 162
				// wide (74 to 236), and the cancel button spans 216 to 237.
				Rectangle desktop = inputPanel.VisibleDesktop;
				labelCode.Bounds = new Rectangle(4, 4, 70, 16);
				textBoxCode.Bounds = new Rectangle(74, 2, 40, 20);
				labelName.Bounds = new Rectangle(4, 26, 70, 16);
				textBoxName.Bounds = new Rectangle(74, 24, desktop.Width - 78, 20);
				labelRate.Bounds = new Rectangle(4, 48, 70, 16);
				numericTextBoxRate.Bounds = new Rectangle(74, 46, 86, 20);
				cancelButton.Bounds = new Rectangle(desktop.Width - 24, 0, 21, 21);
				currentScreen = screen;
			}
		}

		public void GotFocus()
		{
			if (!dontUpdateInputPanel)
			{
				// The panel fills the area the input panel leaves visible, one pixel taller than
				// that area.
				Rectangle desktop = Screen.Current.GetVisibleDesktop(inputPanel);
				panelCurrency.Bounds = new Rectangle(0, 0, desktop.Width, desktop.Height + 1);
			}
		}

		public void BringParentFormToFront()
		{
			parentForm.BringToFront();
		}

		public void RegisterFormCurrency(Form formCurrency)
		{
			this.formCurrency = formCurrency;
		}

		public void RegisterParentForm(Form parentForm)
		{
			this.parentForm = parentForm;
		}

		public void RegisterInputPanel(InputPanel inputPanel)
		{
			this.inputPanel = inputPanel;
		}

		public void RegisterLabelCode(Label labelCode)
		{
			this.labelCode = labelCode;
		}

		public void RegisterTextBoxCode(TextBox textBoxCode)
		{
			this.textBoxCode = textBoxCode;
		}

		public void RegisterLabelName(Label labelName)
		{
			this.labelName = labelName;
		}

		public void RegisterTextBoxName(TextBox textBoxName)
		{
			this.textBoxName = textBoxName;
		}

		public void RegisterLabelRate(Label labelRate)
		{
			this.labelRate = labelRate;
		}

		public void RegisterNumericTextBoxRate(NumericTextBox numericTextBoxRate)
		{
			this.numericTextBoxRate = numericTextBoxRate;
		}

		public void RegisterCancelButton(CancelButton cancelButton)
		{
			this.cancelButton = cancelButton;
		}

		public void RegisterPanelCurrency(Panel panelCurrency)
		{
			this.panelCurrency = panelCurrency;
		}

		private void InitCommon()
		{
			// the local currency is the unit of every rate
			labelRate.Enabled = !isLocal;
			numericTextBoxRate.Enabled = !isLocal;
			// Focus goes to the code box, the first field.
			textBoxCode.Focus();
			// The input panel is shown for typing, flagged so GotFocus does not resize the panel
			// meanwhile.
			if (!inputPanel.Enabled)
			{
				dontUpdateInputPanel = true;
				inputPanel.Enabled = true;
				dontUpdateInputPanel = false;
			}
		}
	}
}
