using System;
using System.Data;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

using Microsoft.WindowsCE.Forms;

using LORVORIX.MPE;
using LORVORIX.MPE.Domain;
using LORVORIX.MPE.DataMapper;
using LORVORIX.MPE.Util;

using Action = LORVORIX.MPE.Domain.Action;

namespace LORVORIX.MPE.UI.Money
{
	/// <summary>
	/// Mediates between the transaction form controls and the data layer.
	/// </summary>
	public class TransactionMediator
	{

		#region Constants

		/// <summary>
		/// Shown as the first combo box item while splitting.
		/// </summary>
		private const string SPLIT_PATH = "Splitted";
		/// <summary>
		/// The category id stored on a split parent. Init tests for it to reload the children.
		/// </summary>
		private const int SPLIT_CATEGORY_ID = 0;

		#endregion

		#region Private variables

		private Form formTransaction;
		private Form parentForm;
		private TextBox textBoxDescription;
		private ComboBox comboBoxAction;
		private ComboBox comboBoxCategory;
		private NumericTextBox numericTextBoxAmount;
		private CheckBox checkBoxReconciled;
		private InputPanel inputPanel;
		private ComboBox comboBoxCurrency;
		private TextBox textBoxReference;
		private DateTimePicker dateTimePicker;
		private CancelButton cancelButtonGeneral;
		private CancelButton cancelButtonRepeat;
		private CancelButton cancelButtonSplit;
		private CheckBox checkBoxRepeat;
		private NumericUpDown numericUpDownEvery;
		private ComboBox comboBoxRepeatType;
		private DateTimePicker dateTimePickerStopAfter;
		private TabControl tabControlTransaction;
		private TabPage tabPageGeneral;
		private Label labelReference;
		private Label labelReconciled;
		private Label labelAmount;
		private Label labelCategory;
		private Label labelAction;
		private Label labelDescription;
		private Label labelDate;
		private TabPage tabPageRepeat;
		private TabPage tabPageSplit;
		private Label labelStopAfter;
		private Label labelEvery;
		private CheckBox checkBoxSplit;
		private ListView listViewSplit;
		private ColumnHeader columnHeaderSplitCategory;
		private ColumnHeader columnHeaderSplitAmount;
		private Label labelSplitTotalTitle;
		private Label labelSplitTotalContent;
		private MenuItem menuItemAdd;
		private MenuItem menuItemModifySplit;
		private MenuItem menuItemDeleteSplit;
		private Panel panelTransaction;

		/// <summary>
		/// Set only by Quit. After that, saving and input panel toggling are skipped.
		/// </summary>
		private bool dontSave;
		/// <summary>
		/// Once set, it stays true after a successful save. It is cleared only when saving throws.
		/// </summary>
		private bool saving;
		private bool scheduled;
		private int transactionId;
		/// <summary>
		/// The transfer category whose destination is the current account. It is kept out of the
		/// combo box and passed to the mapper as the counterpart category.
		/// </summary>
		private CategoryInfo destinationCategory;
		private int previousCategoryId;
		private CategoryType previousCategoryType;
		private int transferSourceId;

		private Account account;
		/// <summary>
		/// While true, GotFocus does not lay the form out again.
		/// </summary>
		private bool dontUpdateInputPanel;
		private CategoryInfoList categories;
		private IndexedCategoryInfoList indexedCategories;
		private CurrencyInfoList currencies;
		private SplitList splits;
		/// <summary>
		/// Running total of the split amounts, also shown in the amount box.
		/// </summary>
		private double splitAmount;

		private bool allowCrossProfileTransfers;

		private SplitNotifier splitNotifier;
		private CurrencyNotifier currencyNotifier;
		private CategoryNotifier categoryNotifier;

		private Screen currentScreen;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public TransactionMediator()
		{
			this.categories = new CategoryInfoList();
			this.indexedCategories = new IndexedCategoryInfoList();
			this.currencies = new CurrencyInfoList();
			this.splits = new SplitList();
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Initializes the TransactionForm with the date and the account
		/// </summary>
		/// <param name="date">The transaction date</param>
		/// <param name="account">The account perfomed to</param>
		/// <param name="scheduled">Value indicating wether the transaction is scheduled or not</param>
		/// <param name="allowCrossProfileTransfers">Value indicating wether the cross profile transfers are allowed or not</param>
		public void Init(DateTime date,
						 Account account,
						 bool scheduled,
						 bool allowCrossProfileTransfers)
		{
			// Activate must run first. It sets currentScreen, which InitCommon reads, and lays the
			// controls out for the current screen.
			this.Activate();
			this.account = account;
			// -1 marks a new transaction. SaveAndQuit then inserts instead of updating.
			this.transactionId = -1;
			this.scheduled = scheduled;
			this.allowCrossProfileTransfers = allowCrossProfileTransfers;

			// Display date
			this.dateTimePicker.Value = date;

			// Display actions
			this.InitActions(Action.Debit);

			// Display categories
			this.previousCategoryId = -1;
			// -1 matches no category, so the first entry is selected.
			this.InitCategories(-1);

			// Display currencies
			this.InitCurrencies(account.CurrencyId);

			// Display repeat types
			this.InitRepeatTypes(RepeatType.Months);

			// Display splitted transactions
			transferSourceId = -1;
			this.SetSplitAmount(0);

			// Common initialization
			this.InitCommon();
		}

		/// <summary>
		/// Initializes the TransactionForm with the transaction and the account 
		/// </summary>
		/// <param name="transactionId">The transaction identifier</param>
		/// <param name="account">The account perfomed to</param>
		/// <param name="allowCrossProfileTransfers">Value indicating wether cross profile transfers are allowed or not</param>
		public void Init(int transactionId, Account account, bool allowCrossProfileTransfers)
		{
			this.Activate();
			this.account = account;
			this.allowCrossProfileTransfers = allowCrossProfileTransfers;

			// Load transaction
			Transaction transaction = TransactionMapper.Load(transactionId);
			this.transactionId = transaction.Id;

			// Display date
			this.dateTimePicker.Value = transaction.Date;

			// Display description
			this.textBoxDescription.Text = transaction.Description;

			// Display actions
			this.InitActions(transaction.Action);

			// Display categories
			this.previousCategoryId = transaction.CategoryId;
			// previousCategoryId must be set before InitCategories, which records
			// previousCategoryType when it meets that id. Update relies on that type.
			this.InitCategories(transaction.CategoryId);

			// Display currencies
			this.InitCurrencies(account.CurrencyId);

			// Display reconciled value
			checkBoxReconciled.Checked = transaction.Reconciled;

			// Display reference
			this.textBoxReference.Text = transaction.Reference;

			// Display repeat values
			this.scheduled = transaction.Scheduled;
			if (transaction.Scheduled && transaction.Repeat)
			{
				// Display repetitions
				this.checkBoxRepeat.CheckState = CheckState.Checked;
				// NumericUpDown throws if the stored value lies outside its Minimum and Maximum.
				this.numericUpDownEvery.Value = transaction.Every;
				// Display repeat types
				this.InitRepeatTypes(transaction.RepeatType);
				// Display repetition limites
				this.dateTimePickerStopAfter.Value = transaction.StopAfter;
			}
			else
			{
				// Repeat types
				this.InitRepeatTypes(RepeatType.Months);
			}

			// Get the transfer source identifier
			transferSourceId = transaction.TransferSourceId;

			// A category id equal to SPLIT_CATEGORY_ID marks a parent whose amount is spread over
			// child transactions.
			if (transaction.CategoryId == SPLIT_CATEGORY_ID)
			{
				// Display splitted transactions
				this.checkBoxSplit.CheckState = CheckState.Checked;
				TransactionList list = TransactionMapper.LoadSplit(transaction.Id);
				for (int i = 0; i < list.Count; i++)
				{
					// The Index of -1 is replaced by AddSplit. The amounts come from stored child
					// transactions, so no currency conversion is applied.
					AddSplit(new Split(-1, list[i].CategoryId, list[i].Amount));
				}
				// The total is taken from the parent transaction's amount, not summed from the
				// loaded children.
				this.SetSplitAmount(transaction.Amount);
			}
			else
			{
				this.numericTextBoxAmount.DoubleValue = transaction.Amount;
				// This resets only the total label, so the loaded amount stays in the amount box;
				// SetSplitAmount(0) would clear it.
				this.labelSplitTotalContent.Text = Formator.Format(0);
			}

			// Common initialization
			this.InitCommon();
		}

		/// <summary>
		/// Save the current transaction then close the TransactionForm
		/// </summary>
		public void SaveAndQuit()
		{
			// dontSave is set by Quit and saving by an earlier call, so SaveAndQuit runs at most
			// once per form unless it throws.
			if (!dontSave && !saving)
			{
				// Block saving operation
				this.saving = true;
				try
				{
					// A description made only of spaces counts as empty.
					if (this.textBoxDescription.Text.Trim().Length == 0)
					{
						throw new InvalidDescriptionException();
					}
					// With an empty combo box, SelectedIndex would be -1 and the list lookups
					// below would fail. These checks stop that first.
					if (this.comboBoxCategory.Items.Count == 0)
					{
						throw new NoCategoryException();
					}
					if (this.comboBoxCurrency.Items.Count == 0)
					{
						throw new NoCurrencyException();
					}

					// Create category info instance
					CategoryInfo destinationCategory;
					if (checkBoxSplit.Checked)
					{
						destinationCategory = CategoryInfo.SplitCategory;
					}
					else
					{
						// Without the split entry at index 0, combo indices map one to one onto
						// the categories list.
						destinationCategory = this.categories[comboBoxCategory.SelectedIndex];
					}

					// Create common transaction
					TransactionList commonTransactionList;
					Transaction splitTransaction;
					Transaction commonTransaction = new Transaction();
					commonTransaction.Id = transactionId;
					commonTransaction.AccountId = account.Id;
					commonTransaction.Date = dateTimePicker.Value;
					commonTransaction.Description = this.textBoxDescription.Text;
					// Action values start at 1. Combo index 0 is Debit, as laid out by
					// InitActions.
					commonTransaction.Action = (Action)(comboBoxAction.SelectedIndex + 1);
					commonTransaction.CategoryId = destinationCategory.Id;

					// Compute amount
					commonTransaction.Amount = numericTextBoxAmount.DoubleValue;
					int currencyId = currencies[comboBoxCurrency.SelectedIndex].Id;
					// The entered amount is in the selected currency. It is stored converted into
					// the account's currency.
					if (account.CurrencyId != currencyId)
					{
						commonTransaction.Amount =
							CurrencyMapper.Convert(currencyId,
							account.CurrencyId,
							commonTransaction.Amount);
					}

					commonTransaction.Reconciled = checkBoxReconciled.Checked;
					commonTransaction.Reference = textBoxReference.Text;
					// DateTime.Today is midnight, so any value later than midnight today compares
					// greater. Scheduled is recomputed from the date on every save.
					if (dateTimePicker.Value > DateTime.Today)
					{
						commonTransaction.Scheduled = true;
					}
					else
					{
						commonTransaction.Scheduled = false;
					}
					commonTransaction.Repeat = checkBoxRepeat.Checked;
					// When repeat is off, Every, RepeatType and StopAfter keep whatever
					// Transaction leaves them at.
					if (commonTransaction.Repeat)
					{
						commonTransaction.Every = (int)numericUpDownEvery.Value;
						// Same offset as actions: combo index 0 ("Days") maps to RepeatType value
						// 1.
						commonTransaction.RepeatType = (RepeatType)(comboBoxRepeatType.SelectedIndex + 1);
						commonTransaction.StopAfter = dateTimePickerStopAfter.Value;
					}
					commonTransaction.TransferSourceId = transferSourceId;

					if (checkBoxSplit.Checked)
					{
						// Fill splitted transactions
						commonTransactionList = new TransactionList();
						for (int i = 0; i < this.splits.Count; i++)
						{
							// Clone common transaction
							splitTransaction = commonTransaction.Clone();
							splitTransaction.CategoryId = splits[i].CategoryId;
							// Each split is converted separately, with the same pair of currencies
							// used for the parent amount.
							if (account.CurrencyId == currencyId)
							{
								splitTransaction.Amount = splits[i].Amount;
							}
							else
							{
								splitTransaction.Amount =
									CurrencyMapper.Convert(currencyId,
															account.CurrencyId,
															splits[i].Amount);
							}
							commonTransactionList.Add(splitTransaction);
						}
					}
					else
					{
						// Prepare splitted transaction list as null
						commonTransactionList = null;
					}

					// For a transfer, the mapper gets the ratio of the destination account's
					// currency rate to this account's currency rate. For example, rates 2.0 and
					// 0.5 give 4. Find returns null for an id missing from the loaded list, and
					// this line then throws. Every non-transfer category uses 1.
					double destinationExchangeRatio;
					if (destinationCategory.Type == CategoryType.Transfer)
					{
						// Compute transfer exchange ratio
						destinationExchangeRatio =
							this.currencies.Find(AccountMapper.Load(destinationCategory.DestinationAccountId).CurrencyId).Rate /
							this.currencies.Find(account.CurrencyId).Rate;
					}
					else
					{
						destinationExchangeRatio = 1;
					}

					// Set cursor to WaitCursor
					Cursor.Current = Cursors.WaitCursor;
					// Save
					try
					{
						// Update receives the type of the category loaded at Init, so the mapper
						// knows both the old and the new category types.
						if (transactionId == -1)
						{
							TransactionMapper.Insert(commonTransaction,
													 destinationCategory.Type,
													 destinationCategory.DestinationAccountId,
													 this.destinationCategory.Id,
													 commonTransactionList,
													 destinationExchangeRatio);
							// Notify new elements
							TransactionNotifier.Insert(commonTransaction);
						}
						else
						{
							TransactionMapper.Update(commonTransaction,
													 previousCategoryType,
													 destinationCategory.Type,
													 destinationCategory.DestinationAccountId,
													 this.destinationCategory.Id,
													 commonTransactionList,
													 destinationExchangeRatio);
							// Notify changed elements
							TransactionNotifier.Update(commonTransaction);
						}
					}
					finally
					{
						// Restore cursor to the Default value
						Cursor.Current = Cursors.Default;
					}

					// The message appears only when a transaction opened as unscheduled becomes
					// scheduled. The cancel buttons stay hidden while it is shown.
					if(commonTransaction.Scheduled && !scheduled)
					{
						// Desable buttons
						this.cancelButtonGeneral.Visible = false;
						this.cancelButtonRepeat.Visible = false;
						this.cancelButtonSplit.Visible = false;
						// Display message box
						AddedToTheScheduledTransactionsMessageBox.Show();
						// Enable buttons
						this.cancelButtonGeneral.Visible = true;
						this.cancelButtonRepeat.Visible = true;
						this.cancelButtonSplit.Visible = true;
					}

					// The flag keeps GotFocus from laying the form out again while the panel is
					// being hidden.
					if (inputPanel.Enabled)
					{
						// Hide input panel
						this.dontUpdateInputPanel = true;
						this.inputPanel.Enabled = false;
						this.dontUpdateInputPanel = false;
					}

					// Unregister observers
					this.currencyNotifier.Unregister((CurrencyObserver)this.formTransaction);
					this.categoryNotifier.Unregister((CategoryObserver)this.formTransaction);
					this.splitNotifier.Unregister((SplitObserver)this.formTransaction);
				}
				catch (Exception exception)
				{
					// Clear the saving instance field
					saving = false;

					// Rethrow
					throw exception;
				}
			}
		}

		/// <summary>
		/// Close the TransactionForm
		/// </summary>
		public void Quit()
		{
			// Set first, so any SaveAndQuit after this point does nothing.
			this.dontSave = true;
			if (inputPanel.Enabled)
			{
				// Hide input panel
				this.dontUpdateInputPanel = true;
				this.inputPanel.Enabled = false;
				this.dontUpdateInputPanel = false;
			}
			// Unregister observers
			this.currencyNotifier.Unregister((CurrencyObserver)this.formTransaction);
			this.categoryNotifier.Unregister((CategoryObserver)this.formTransaction);
			this.splitNotifier.Unregister((SplitObserver)this.formTransaction);

			// Close
			this.formTransaction.Close();
		}

		/// <summary>
		/// Launch the SplitForm to notify a new split
		/// </summary>
		public void Add()
		{
			// Index 1 is the tab EnableButtonAdd also tests. Add does nothing on any other tab.
			if (tabControlTransaction.SelectedIndex == 1)
			{
				// The input panel is left alone only on small screens that are landscape or
				// square. Everywhere else it is hidden for the dialog and shown again afterwards.
				if (this.currentScreen.Size != ScreenSize.Small ||
					(this.currentScreen.Orientation != ScreenOrientation.Landscape && !this.currentScreen.IsSquare))
				{
					// Hide inut panel
					inputPanel.Enabled = false;
				}

				// Show splitform
				FormManager.ShowDialogForm(this.formTransaction, new SplitForm(this.formTransaction));

				if (this.currentScreen.Size != ScreenSize.Small ||
					(this.currentScreen.Orientation != ScreenOrientation.Landscape && !this.currentScreen.IsSquare))
				{
					// Display inut panel
					inputPanel.Enabled = true;
				}
			}
		}

		/// <summary>
		/// Launch the SplitForm to notify a modification of the current split
		/// </summary>
		public void ModifySplit()
		{
			// Exactly one selected row is required. The Split object at that row is handed to the
			// dialog.
			if (listViewSplit.SelectedIndices.Count == 1)
			{
				if (this.currentScreen.Size != ScreenSize.Small ||
					(this.currentScreen.Orientation != ScreenOrientation.Landscape && !this.currentScreen.IsSquare))
				{
					// Hide inut panel
					inputPanel.Enabled = false;
				}

				// Show splitform
				FormManager.ShowDialogForm(this.formTransaction,
											new SplitForm(this.formTransaction,
											this.splits[listViewSplit.SelectedIndices[0]]));

				if (this.currentScreen.Size != ScreenSize.Small ||
					(this.currentScreen.Orientation != ScreenOrientation.Landscape && !this.currentScreen.IsSquare))
				{
					// Display inut panel
					inputPanel.Enabled = true;
				}
			}
		}

		/// <summary>
		/// Display a message box to notify the suppression of the current split
		/// </summary>
		public void DeleteSplit()
		{
			// If a split is effectively selected
			if (listViewSplit.SelectedIndices.Count == 1)
			{
				// Dispay message box
				if (DeleteSplitMessageBox.Show() == DialogResult.Yes)
				{
					// Notify a deletion
					SplitNotifier.Delete(listViewSplit.SelectedIndices[0]);
				}
			}
		}

		/// <summary>
		/// Display or hide splitted inputs
		/// </summary>
		public void Split()
		{
			if (this.checkBoxSplit.Checked == true)
			{
				// The split entry goes in at combo index 0 and shifts every other item by one.
				// That is why the combo is disabled until the box is unchecked.
				this.comboBoxCategory.Items.Insert(0, SPLIT_PATH);
				this.comboBoxCategory.Enabled = false;
				this.numericTextBoxAmount.Enabled = false;
				// While splitting, the amount box is driven only by SetSplitAmount, so it always
				// shows the split total.
				this.numericTextBoxAmount.DoubleValue = 0;
				this.listViewSplit.Enabled = true;
			}
			else
			{
				// This assumes index 0 holds the split entry, added either by the branch above or
				// by InitCategories while the box was checked.
				this.comboBoxCategory.Items.RemoveAt(0);
				this.comboBoxCategory.Enabled = true;
				this.numericTextBoxAmount.Enabled = true;
				this.listViewSplit.Items.Clear();
				this.splits.Clear();
				this.SetSplitAmount(0);
				this.listViewSplit.Enabled = false;
			}
			if (this.comboBoxCategory.Items.Count > 0)
			{
				this.comboBoxCategory.SelectedIndex = 0;
			}
			this.EnableButtonAdd();
		}

		/// <summary>
		/// Display or hide repeat inputs
		/// </summary>
		public void SetRepeat()
		{
			if (this.checkBoxRepeat.Checked == true)
			{
				this.numericUpDownEvery.Enabled = true;
				this.comboBoxRepeatType.Enabled = true;
				this.dateTimePickerStopAfter.Enabled = true;
			}
			else
			{
				this.numericUpDownEvery.Enabled = false;
				this.comboBoxRepeatType.Enabled = false;
				this.dateTimePickerStopAfter.Enabled = false;
				// The drop-down is closed so it does not stay open on a disabled picker.
				this.dateTimePickerStopAfter.CloseDropDown();
			}
		}

		/// <summary>
		/// Close dropdown and enable or disable the button Add
		/// </summary>
		public void SwitchTab()
		{
			// Close dropdown
			this.dateTimePicker.CloseDropDown();
			// The stop-after picker is closed only while it is enabled. SetRepeat already closes
			// it when disabling.
			if (this.dateTimePickerStopAfter.Enabled)
			{
				this.dateTimePickerStopAfter.CloseDropDown();
			}
			// Set buttons
			this.EnableButtonAdd();
			this.SetCurrentSplit();
		}

		/// <summary>
		/// Enable or not the menu items to modify and delete a split
		/// </summary>
		public void SetCurrentSplit()
		{
			if (this.listViewSplit.SelectedIndices.Count == 1)
			{
				this.menuItemModifySplit.Enabled = true;
				this.menuItemDeleteSplit.Enabled = true;
			}
			else
			{
				this.menuItemModifySplit.Enabled = false;
				this.menuItemDeleteSplit.Enabled = false;
			}
		}

		/// <summary>
		/// Hide the input panel only if the current form is not saving
		/// </summary>
		public void DisableInputPanel()
		{
			// Smart phone case test
			if (this.currentScreen.Size != ScreenSize.Small ||
				(this.currentScreen.Orientation != ScreenOrientation.Landscape &&
				!this.currentScreen.IsSquare))
			{
				// Pocket PC test
				if (!dontSave && !saving &&
					this.inputPanel.Enabled)
				{
					// Hide input panel
					this.inputPanel.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Display the input panel only if the current form is not saving
		/// </summary>
		public void EnableInputPanel()
		{
			// Smart phone case test
			if (this.currentScreen.Size != ScreenSize.Small ||
				(this.currentScreen.Orientation != ScreenOrientation.Landscape &&
				!this.currentScreen.IsSquare))
			{
				// Pocket PC test
				if (!dontSave && !saving &&
					!this.inputPanel.Enabled)
				{
					// Display input panel
					this.inputPanel.Enabled = true;
				}
			}
		}

		/// <summary>
		/// Move and resize controls to fit the screen 
		/// </summary>
		public void Activate()
		{
			// Get the current screen
			Screen currentScreen = Screen.Current;
			// currentScreen is null on the first call. After that, the layout is redone only when
			// the screen changes.
			if (this.currentScreen == null ||
				!this.currentScreen.Equals(currentScreen))
			{
				// Get the visible desktop area
				Rectangle desktop = this.inputPanel.VisibleDesktop;

				// Widths follow the visible desktop; the positions are fixed pixels. With a width
				// of 240, the full-width fields span x 74 to 236 and the cancel buttons sit at x
				// 216.
				this.tabPageGeneral.Bounds =
					new Rectangle(4, 4, desktop.Width - 8, desktop.Height);
				this.tabPageRepeat.Bounds =
					new Rectangle(4, 4, desktop.Width - 8, desktop.Height);
				this.tabPageSplit.Bounds =
					new Rectangle(4, 4, desktop.Width - 8, desktop.Height);
				this.labelReference.Bounds =
					new Rectangle(4, 136, 70, 16);
				this.textBoxReference.Bounds =
					new Rectangle(74, 134, desktop.Width - 78, 20);
				this.labelReconciled.Bounds =
					new Rectangle(4, 114, 70, 16);
				this.checkBoxReconciled.Bounds =
					new Rectangle(74, 112, 20, 20);
				this.labelAmount.Bounds =
					new Rectangle(4, 92, 70, 14);
				this.numericTextBoxAmount.Bounds =
					new Rectangle(74, 90, 86, 20);
				this.comboBoxCurrency.Bounds =
					new Rectangle(164, 90, 72, 21);
				this.labelCategory.Bounds =
					new Rectangle(4, 70, 70, 16);
				this.comboBoxCategory.Bounds =
					new Rectangle(74, 68, desktop.Width - 78, 21);
				this.labelAction.Bounds =
					new Rectangle(4, 48, 64, 16);
				this.comboBoxAction.Bounds =
					new Rectangle(74, 46, desktop.Width - 78, 21);
				this.labelDescription.Bounds =
					new Rectangle(4, 26, 70, 16);
				this.textBoxDescription.Bounds =
					new Rectangle(74, 24, desktop.Width - 78, 20);
				this.labelDate.Bounds =
					new Rectangle(4, 4, 70, 16);
				this.dateTimePicker.Bounds =
					new Rectangle(74, 2, 84, 20);

				this.checkBoxRepeat.Bounds =
					new Rectangle(4, 2, 140, 20);
				this.comboBoxRepeatType.Bounds =
					new Rectangle(134, 24, 102, 21);
				this.labelStopAfter.Bounds =
					new Rectangle(4, 48, 70, 16);
				this.dateTimePickerStopAfter.Bounds =
					new Rectangle(74, 46, 84, 20);
				this.labelEvery.Bounds =
					new Rectangle(4, 26, 70, 16);
				this.numericUpDownEvery.Bounds =
					new Rectangle(74, 24, 56, 20);

				this.checkBoxSplit.Bounds =
					new Rectangle(4, 2, 120, 20);
				// The category column takes everything except the fixed 80-pixel amount column.
				this.columnHeaderSplitCategory.Width = desktop.Width - 80;
				this.columnHeaderSplitAmount.Width = 80;

				this.cancelButtonGeneral.Bounds =
					new Rectangle(desktop.Width - 24, 0, 21, 21);
				this.cancelButtonRepeat.Bounds =
					new Rectangle(desktop.Width - 24, 0, 21, 21);
				this.cancelButtonSplit.Bounds =
					new Rectangle(desktop.Width - 24, 0, 21, 21);

				// Stored only after the layout so an exception above leaves the next call
				// retrying.
				this.currentScreen = currentScreen;
			}
		}

		/// <summary>
		/// Move and resize controls to fit the screen
		/// </summary>
		public void GotFocus()
		{
			// Heights follow the visible desktop, which changes with the input panel. With a
			// height of 188 and offset 0, the list spans y 24 to 147 and the total labels sit at y
			// 149.
			if (!dontUpdateInputPanel)
			{
				// Get the current screen
				Screen currentScreen = Screen.Current;
				// Get the visible desktop area
				Rectangle desktop = currentScreen.GetVisibleDesktop(this.inputPanel);
				int offset = currentScreen.Offset;

				this.labelSplitTotalTitle.Bounds =
					new Rectangle(4,
					desktop.Height - 39 + offset,
					70,
					16);
				this.labelSplitTotalContent.Bounds =
					new Rectangle(desktop.Width - 94,
					desktop.Height - 39 + offset,
					90,
					16);
				// The list starts one pixel left of the edge and is two pixels wider than the
				// desktop.
				listViewSplit.Bounds =
					new Rectangle(-1,
					24,
					desktop.Width + 2,
					desktop.Height - 65 + offset);

				tabControlTransaction.Bounds =
					new Rectangle(0, 0, desktop.Width, desktop.Height + 1 + offset);
				// Unlike the tab control, the panel height ignores the screen offset.
				panelTransaction.Bounds =
					new Rectangle(0, 0, desktop.Width, desktop.Height + 1);
			}
		}

		/// <summary>
		/// Launch the CurrenciesForm
		/// </summary>
		public void ShowCurrencies()
		{
			if (this.currentScreen.Size != ScreenSize.Small ||
				(this.currentScreen.Orientation != ScreenOrientation.Landscape &&
				!this.currentScreen.IsSquare))
			{
				// Hide inut panel
				inputPanel.Enabled = false;
			}

			// Show currenciesform
			FormManager.ShowDialogForm(this.formTransaction, new CurrenciesForm(this.formTransaction));

			if (this.currentScreen.Size != ScreenSize.Small ||
				(this.currentScreen.Orientation != ScreenOrientation.Landscape &&
				!this.currentScreen.IsSquare))
			{
				// Display inut panel
				inputPanel.Enabled = true;
			}
		}

		/// <summary>
		/// Launch the CategoriesForm
		/// </summary>
		public void ShowCategories()
		{
			if (this.currentScreen.Size != ScreenSize.Small ||
				(this.currentScreen.Orientation != ScreenOrientation.Landscape &&
				!this.currentScreen.IsSquare))
			{
				// Hide inut panel
				inputPanel.Enabled = false;
			}

			// Show categoriesform
			FormManager.ShowDialogForm(this.formTransaction, new CategoriesForm(this.formTransaction));
			
			if (this.currentScreen.Size != ScreenSize.Small ||
				(this.currentScreen.Orientation != ScreenOrientation.Landscape &&
				!this.currentScreen.IsSquare))
			{
				// Display inut panel
				inputPanel.Enabled = true;
			}
		}

		/// <summary>
		/// React to a new split
		/// </summary>
		/// <param name="split">The inserted split</param>
		public void NotifyInsertSplit(Split split)
		{
			AddSplit(split);
			this.SetSplitAmount(splitAmount + split.Amount);
			// The new split is selected using the Index that AddSplit just assigned.
			this.listViewSplit.Items[split.Index].Selected = true;
		}

		/// <summary>
		/// React to a split modification
		/// </summary>
		/// <param name="split">The modified split</param>
		public void NotifyUpdateSplit(Split split)
		{
			// An Index of -1 marks a split that is not in the list, and it is ignored.
			if (split.Index != -1)
			{
				// The total moves by the difference. For example, a total of 100 with a split
				// changed from 30 to 45 becomes 115.
				this.SetSplitAmount(splitAmount - splits[split.Index].Amount + split.Amount);
				this.splits[split.Index] = split;
				ListViewItem listViewItem = this.listViewSplit.Items[split.Index];
				listViewItem.Text = this.FormatCategoryPath(split.CategoryId);
				listViewItem.SubItems[1].Text = Formator.Format(split.Amount);
			}
		}

		/// <summary>
		/// React to a split deletion
		/// </summary>
		/// <param name="index">The deleted splitted index</param>
		public void NotifyDeleteSplit(int index)
		{
			this.listViewSplit.Items.RemoveAt(index);
			// Subtract before RemoveAt, while the old amount is still reachable. The loop below
			// renumbers Index so each split again matches its list view row.
			this.SetSplitAmount(splitAmount - splits[index].Amount);
			this.splits.RemoveAt(index);
			for (int i = 0; i < splits.Count; i++)
			{
				splits[i].Index = i;
			}
		}

		/// <summary>
		/// React to a category insertion
		/// </summary>
		/// <param name="category">The inserted category</param>
		public void NotifyInsertCategory(Category category)
		{
			// If nothing is selected or the transaction is a split one
			if (this.comboBoxCategory.Items.Count == 0 ||
				this.checkBoxSplit.Checked)
			{
				// While splitting, -1 leaves the split entry at index 0 selected. Otherwise the
				// current category is selected again by id.
				this.InitCategories(-1);
			}
			else
			{
				// Reinit categories
				this.InitCategories(categories[comboBoxCategory.SelectedIndex].Id);
			}
		}

		/// <summary>
		/// React to a category modification
		/// </summary>
		/// <param name="category">The modified category</param>
		public void NotifyUpdateCategory(Category category)
		{
			// Redisplay categories
			this.InitCategories(categories[comboBoxCategory.SelectedIndex].Id);

			// Update splitted category path if necessary
			for (int i = 0; i < splits.Count; i++)
			{
				if (splits[i].CategoryId == category.Id)
				{
					this.listViewSplit.Items[i].Text = this.FormatCategoryPath(category.Id);
				}
			}
		}

		/// <summary>
		/// React to a category deletion
		/// </summary>
		/// <param name="categoryId">The deleted category</param>
		public void NotifyDeleteCategory(int categoryId)
		{
			int i = 0;
			// Reinit categories with the current selected category removed
			InitCategories(-1);
			// Suppress all splits linked to the given category
			while (i < splits.Count)
			{
				// Do not advance i after a delete. NotifyDeleteSplit removes the split, so the
				// next one moves into slot i.
				if (splits[i].CategoryId == categoryId)
				{
					// Notify the suppression: NotifyDeleteSplit removes the split
					SplitNotifier.Delete(i);
				}
				else
				{
					i++;
				}
			}
		}

		/// <summary>
		/// React to a currency insertion
		/// </summary>
		/// <param name="currency">The inserted currency</param>
		public void NotifyInsertCurrency(Currency currency)
		{
			// If nothing is selected then select the first one
			if (this.comboBoxCurrency.Items.Count == 0)
			{
				// -1 selects the local currency.
				this.InitCurrencies(-1);
			}
			else
			{
				// Reinit currencies
				this.InitCurrencies(currencies[comboBoxCurrency.SelectedIndex].Id);
			}
			
		}

		/// <summary>
		/// React to a currency modification
		/// </summary>
		/// <param name="currency">The modified currency</param>
		public void NotifyUpdateCurrency(Currency currency)
		{
			this.InitCurrencies(currencies[comboBoxCurrency.SelectedIndex].Id);
		}

		/// <summary>
		/// React to a currency deletion
		/// </summary>
		/// <param name="currencyId">The deleted currency</param>
		public void NotifyDeleteCurrency(int currencyId)
		{
			for (int i = 0; i < this.currencies.Count; i++)
			{
				if (this.currencies[i].Id == currencyId)
				{
					this.currencies.RemoveAt(i);
					this.comboBoxCurrency.Items.RemoveAt(i);
					if (this.comboBoxCurrency.Items.Count > 0)
					{
						this.comboBoxCurrency.SelectedIndex = 0;
					}
					break;
				}
			}
		}

		/// <summary>
		/// Bring to front the parentform
		/// </summary>
		public void BringParentFormToFront()
		{
			this.parentForm.BringToFront();
		}

		/// <summary>
		/// Bound mediator to form view
		/// </summary>
		/// <param name="formTransaction">The view</param>
		public void RegisterFormTransaction(Form formTransaction)
		{
			this.formTransaction = formTransaction;
		}

		/// <summary>
		/// Bound mediator to parent form view
		/// </summary>
		/// <param name="parentForm">The parent form view</param>
		public void RegisterParentForm(Form parentForm)
		{
			this.parentForm = parentForm;
		}

		/// <summary>
		/// Bound mediator to textbox description view
		/// </summary>
		/// <param name="textBoxDescription">The textbox description view</param>
		public void RegisterTextBoxDescription(TextBox textBoxDescription)
		{
			this.textBoxDescription = textBoxDescription;
		}

		/// <summary>
		/// Bound mediator to combobox action view
		/// </summary>
		/// <param name="comboBoxAction">The combobox action view</param>
		public void RegisterComboBoxAction(ComboBox comboBoxAction)
		{
			this.comboBoxAction = comboBoxAction;
		}

		/// <summary>
		/// Bound mediator to combobox category view
		/// </summary>
		/// <param name="comboBoxCategory">The combobox category view</param>
		public void RegisterComboBoxCategory(ComboBox comboBoxCategory)
		{
			this.comboBoxCategory = comboBoxCategory;
		}

		/// <summary>
		/// Bound mediator to numerictextbox amount view
		/// </summary>
		/// <param name="numericTextBoxAmount">The numerictextbox amount view</param>
		public void RegisterNumericTextBoxAmount(NumericTextBox numericTextBoxAmount)
		{
			this.numericTextBoxAmount = numericTextBoxAmount;
		}

		/// <summary>
		/// Bound mediator to checkbox reconciled view
		/// </summary>
		/// <param name="checkBoxReconciled">The checkbox reconciled view</param>
		public void RegisterCheckBoxReconciled(CheckBox checkBoxReconciled)
		{
			this.checkBoxReconciled = checkBoxReconciled;
		}

		/// <summary>
		/// Bound mediator to inputpanel view
		/// </summary>
		/// <param name="inputPanel">The inputpanel view</param>
		public void RegisterInputPanel(InputPanel inputPanel)
		{
			this.inputPanel = inputPanel;
		}

		/// <summary>
		/// Bound mediator to combobox currency view
		/// </summary>
		/// <param name="comboBoxCurrency">The combobox currency view</param>
		public void RegisterComboBoxCurrency(ComboBox comboBoxCurrency)
		{
			this.comboBoxCurrency = comboBoxCurrency;
		}

		/// <summary>
		/// Bound mediator to textbox reference view
		/// </summary>
		/// <param name="textBoxReference">The textbox reference view</param>
		public void RegisterTextBoxReference(TextBox textBoxReference)
		{
			this.textBoxReference = textBoxReference;
		}

		/// <summary>
		/// Bound mediator to datetimepicker view
		/// </summary>
		/// <param name="dateTimePicker">The datetimepicker view</param>
		public void RegisterDateTimePicker(DateTimePicker dateTimePicker)
		{
			this.dateTimePicker = dateTimePicker;
		}

		/// <summary>
		/// Bound mediator to cancelbuttongeneral view
		/// </summary>
		/// <param name="cancelButtonGeneral">The cancelbuttongeneral view</param>
		public void RegisterCancelButtonGeneral(CancelButton cancelButtonGeneral)
		{
			this.cancelButtonGeneral = cancelButtonGeneral;
		}

		/// <summary>
		/// Bound mediator to cancelbuttonrepeat view
		/// </summary>
		/// <param name="cancelButtonRepeat">The cancelbuttonrepeat view</param>
		public void RegisterCancelButtonRepeat(CancelButton cancelButtonRepeat)
		{
			this.cancelButtonRepeat = cancelButtonRepeat;
		}

		/// <summary>
		/// Bound mediator to cancelbuttonsplit view
		/// </summary>
		/// <param name="cancelButtonSplit">The cancelbuttonsplit view</param>
		public void RegisterCancelButtonSplit(CancelButton cancelButtonSplit)
		{
			this.cancelButtonSplit = cancelButtonSplit;
		}

		/// <summary>
		/// Bound mediator to checkbox repeat view
		/// </summary>
		/// <param name="checkBoxRepeat">The checkbox repeat view</param>
		public void RegisterCheckBoxRepeat(CheckBox checkBoxRepeat)
		{
			this.checkBoxRepeat = checkBoxRepeat;
		}

		/// <summary>
		/// Bound mediator to numericupdown every view
		/// </summary>
		/// <param name="numericUpDownEvery">The numericupdown every view</param>
		public void RegisterNumericUpDownEvery(NumericUpDown numericUpDownEvery)
		{
			this.numericUpDownEvery = numericUpDownEvery;
		}

		/// <summary>
		/// Bound mediator to combobox repeat type view
		/// </summary>
		/// <param name="comboBoxRepeatType">The combobox repeat type view</param>
		public void RegisterComboBoxRepeatType(ComboBox comboBoxRepeatType)
		{
			this.comboBoxRepeatType = comboBoxRepeatType;
		}

		/// <summary>
		/// Bound mediator to datetimepicker stop after view
		/// </summary>
		/// <param name="dateTimePickerStopAfter">The datetimepicker stop after view</param>
		public void RegisterDateTimePickerStopAfter(DateTimePicker dateTimePickerStopAfter)
		{
			this.dateTimePickerStopAfter = dateTimePickerStopAfter;
		}

		/// <summary>
		/// Bound mediator to tabcontrol transaction view
		/// </summary>
		/// <param name="tabControlTransaction">The tabcontrol transaction view</param>
		public void RegisterTabControlTransaction(TabControl tabControlTransaction)
		{
			this.tabControlTransaction = tabControlTransaction;
		}

		/// <summary>
		/// Bound mediator to tabpage general view
		/// </summary>
		/// <param name="tabPageGeneral">The tabpage general view</param>
		public void RegisterTabPageGeneral(TabPage tabPageGeneral)
		{
			this.tabPageGeneral = tabPageGeneral;
		}

		/// <summary>
		/// Bound mediator to label reference view
		/// </summary>
		/// <param name="labelReference">The label reference view</param>
		public void RegisterLabelReference(Label labelReference)
		{
			this.labelReference = labelReference;
		}

		/// <summary>
		/// Bound mediator to label reconciled view
		/// </summary>
		/// <param name="labelReconciled">The label reconciled view</param>
		public void RegisterLabelReconciled(Label labelReconciled)
		{
			this.labelReconciled = labelReconciled;
		}

		/// <summary>
		/// Bound mediator to label amount view
		/// </summary>
		/// <param name="labelAmount">The label amount view</param>
		public void RegisterLabelAmount(Label labelAmount)
		{
			this.labelAmount = labelAmount;
		}

		/// <summary>
		/// Bound mediator to label category view
		/// </summary>
		/// <param name="labelCategory">The label category view</param>
		public void RegisterLabelCategory(Label labelCategory)
		{
			this.labelCategory = labelCategory;
		}

		/// <summary>
		/// Bound mediator to label action view
		/// </summary>
		/// <param name="labelAction">The label action view</param>
		public void RegisterLabelAction(Label labelAction)
		{
			this.labelAction = labelAction;
		}

		/// <summary>
		/// Bound mediator to label description view
		/// </summary>
		/// <param name="labelDescription">The label description view</param>
		public void RegisterLabelDescription(Label labelDescription)
		{
			this.labelDescription = labelDescription;
		}

		/// <summary>
		/// Bound mediator to label date view
		/// </summary>
		/// <param name="labelDate">The label date view</param>
		public void RegisterLabelDate(Label labelDate)
		{
			this.labelDate = labelDate;
		}

		/// <summary>
		/// Bound mediator to tabpage repeat view
		/// </summary>
		/// <param name="tabPageRepeat">The tabpage repeat view</param>
		public void RegisterTabPageRepeat(TabPage tabPageRepeat)
		{
			this.tabPageRepeat = tabPageRepeat;
		}

		/// <summary>
		/// Bound mediator to tabpage split view
		/// </summary>
		/// <param name="tabPageSplit">The tabpage split view</param>
		public void RegisterTabPageSplit(TabPage tabPageSplit)
		{
			this.tabPageSplit = tabPageSplit;
		}

		/// <summary>
		/// Bound mediator to label stop after view
		/// </summary>
		/// <param name="labelStopAfter">The label stop after view</param>
		public void RegisterLabelStopAfter(Label labelStopAfter)
		{
			this.labelStopAfter = labelStopAfter;
		}

		/// <summary>
		/// Bound mediator to label every view
		/// </summary>
		/// <param name="labelEvery">The label every view</param>
		public void RegisterLabelEvery(Label labelEvery)
		{
			this.labelEvery = labelEvery;
		}

		/// <summary>
		/// Bound mediator to checkbox split view
		/// </summary>
		/// <param name="checkBoxSplit">The checkbox split view</param>
		public void RegisterCheckBoxSplit(CheckBox checkBoxSplit)
		{
			this.checkBoxSplit = checkBoxSplit;
		}

		/// <summary>
		/// Bound mediator to listview split view
		/// </summary>
		/// <param name="listViewSplit">The listview split view</param>
		public void RegisterListViewSplit(ListView listViewSplit)
		{
			this.listViewSplit = listViewSplit;
		}

		/// <summary>
		/// Bound mediator to columnheader split category view
		/// </summary>
		/// <param name="columnHeaderSplitCategory">The columnheader split category view</param>
		public void RegisterColumnHeaderSplitCategory(ColumnHeader columnHeaderSplitCategory)
		{
			this.columnHeaderSplitCategory = columnHeaderSplitCategory;
		}

		/// <summary>
		/// Bound mediator to columnheader split amount view
		/// </summary>
		/// <param name="columnHeaderSplitAmount">The columnheader split amount view</param>
		public void RegisterColumnHeaderSplitAmount(ColumnHeader columnHeaderSplitAmount)
		{
			this.columnHeaderSplitAmount = columnHeaderSplitAmount;
		}

		/// <summary>
		/// Bound mediator to label split total title view
		/// </summary>
		/// <param name="labelSplitTotalTitle">The label split total title view</param>
		public void RegisterLabelSplitTotalTitle(Label labelSplitTotalTitle)
		{
			this.labelSplitTotalTitle = labelSplitTotalTitle;
		}

		/// <summary>
		/// Bound mediator to label split total content view
		/// </summary>
		/// <param name="labelSplitTotalContent">The label split total content view</param>
		public void RegisterLabelSplitTotalContent(Label labelSplitTotalContent)
		{
			this.labelSplitTotalContent = labelSplitTotalContent;
		}

		/// <summary>
		/// Bound mediator to menuitem add view
		/// </summary>
		/// <param name="menuItemAdd">The menuitem add view</param>
		public void RegisterMenuItemAdd(MenuItem menuItemAdd)
		{
			this.menuItemAdd = menuItemAdd;
		}

		/// <summary>
		/// Bound mediator to menuitem modify split view
		/// </summary>
		/// <param name="menuItemModifySplit">The menuitem modify split view</param>
		public void RegisterMenuItemModifySplit(MenuItem menuItemModifySplit)
		{
			this.menuItemModifySplit = menuItemModifySplit;
		}

		/// <summary>
		/// Bound mediator to menuitem delete split view
		/// </summary>
		/// <param name="menuItemDeleteSplit">The menuitem delete split view</param>
		public void RegisterMenuItemDeleteSplit(MenuItem menuItemDeleteSplit)
		{
			this.menuItemDeleteSplit = menuItemDeleteSplit;
		}

		/// <summary>
		/// Bound mediator to panel transaction view
		/// </summary>
		/// <param name="panelTransaction">The panel transaction view</param>
		public void RegisterPanelTransaction(Panel panelTransaction)
		{
			this.panelTransaction = panelTransaction;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Fill the action combobox and select the given action
		/// </summary>
		/// <param name="action">The action to select</param>
		private void InitActions(Action action)
		{
			// Debit label
			if (this.account.NameOfDebit.Trim().Length == 0)
			{
				this.comboBoxAction.Items.Add("Debit");
			}
			else
			{
				this.comboBoxAction.Items.Add(this.account.NameOfDebit);
			}

			// Credit label
			if (this.account.NameOfCredit.Trim().Length == 0)
			{
				this.comboBoxAction.Items.Add("Credit");
			}
			else
			{
				this.comboBoxAction.Items.Add(this.account.NameOfCredit);
			}

			// This is the inverse of the cast in SaveAndQuit: enum value minus one gives the combo
			// index.
			this.comboBoxAction.SelectedIndex = (int)action - 1;
		}

		/// <summary>
		/// Fill the category combobox and select the given category
		/// </summary>
		/// <param name="categoryId">The category identifier to select</param>
		private void InitCategories(int categoryId)
		{
			DataSet dataSet;
			DataRow row;
			CategoryInfo info;
			int selectedIndex = 0;

			this.comboBoxCategory.Items.Clear();
			this.categories.Clear();
			this.indexedCategories.Clear();

			if (this.checkBoxSplit.Checked)
			{
				this.comboBoxCategory.Items.Add(SPLIT_PATH);
			}

			// Load categories
			if (this.allowCrossProfileTransfers)
			{
				// With cross-profile transfers allowed, the list is not narrowed to the account's
				// profile.
				dataSet = CategoryMapper.LoadSelectorList(false);
			}
			else
			{
				// The selected category is passed so the mapper can take it into account along
				// with the account's profile.
				dataSet = CategoryMapper.LoadSelectorList(this.account.ProfileId, categoryId, false);
			}

			for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
			{
				row = dataSet.Tables[0].Rows[i];
				info = new CategoryInfo();
				info.Id = (int)row["Id"];
				info.Path = (string)row["Path"];
				info.Type = (CategoryType)row["TypeId"];
				info.DestinationAccountId = (int)row["TransferAccountId"];

				// Remember the type of the previous category
				if (this.previousCategoryId != -1 && this.previousCategoryId == info.Id)
				{
					this.previousCategoryType = info.Type;
				}

				if (info.Type == CategoryType.Income)
				{
					this.comboBoxCategory.Items.Add("(I) " + info.Path);
				}
				else if (info.Type == CategoryType.Expense)
				{
					this.comboBoxCategory.Items.Add("(E) " + info.Path);
				}
				else
				{
					// The transfer towards the current account is kept aside
					if (info.DestinationAccountId == this.account.Id)
					{
						this.destinationCategory = info;
						// Skipping here keeps the own-account transfer out of the combo box and
						// both lists, so combo indices and categories indices stay aligned.
						continue;
					}
					this.comboBoxCategory.Items.Add("(T) " + info.Path);
				}

				// While splitting, no category is selected, so selectedIndex stays 0 and the combo
				// shows the split entry.
				if (info.Id == categoryId && !this.checkBoxSplit.Checked)
				{
					// ArrayList.Add returns the new position. It equals the combo index only while
					// no split entry sits at combo index 0.
					selectedIndex = this.categories.Add(info);
				}
				else
				{
					this.categories.Add(info);
				}
				// The id-keyed copy serves FormatCategoryPath. A duplicate id makes Hashtable.Add
				// throw.
				this.indexedCategories.Add(info);
			}

			if (this.comboBoxCategory.Items.Count > 0)
			{
				this.comboBoxCategory.SelectedIndex = selectedIndex;
			}
		}

		/// <summary>
		/// Fill the currency combobox and select the given currency
		/// </summary>
		/// <param name="currencyId">The currency identifier to select, -1 for the local currency</param>
		private void InitCurrencies(int currencyId)
		{
			DataSet dataSet;
			DataRow row;
			int id;
			int selectedIndex = 0;

			this.comboBoxCurrency.Items.Clear();
			this.currencies.Clear();

			// Load currencies
			dataSet = CurrencyMapper.LoadSelectorList();
			for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
			{
				row = dataSet.Tables[0].Rows[i];
				// The combo box and currencies are filled in the same order, so their indices
				// match.
				this.comboBoxCurrency.Items.Add(row["Code"]);
				id = (int)row["Id"];
				// A currencyId of -1 picks the row flagged IsLocal. If nothing matches, the first
				// currency is selected.
				if (id == currencyId || ((bool)row["IsLocal"] && currencyId == -1))
				{
					selectedIndex = this.currencies.Add(new CurrencyInfo(id, (double)row["Rate"]));
				}
				else
				{
					this.currencies.Add(new CurrencyInfo(id, (double)row["Rate"]));
				}
			}

			if (this.comboBoxCurrency.Items.Count > 0)
			{
				this.comboBoxCurrency.SelectedIndex = selectedIndex;
			}
		}

		/// <summary>
		/// Fill the repeat type combobox and select the given type
		/// </summary>
		/// <param name="type">The repeat type to select</param>
		private void InitRepeatTypes(RepeatType type)
		{
			this.comboBoxRepeatType.Items.Add("Days");
			this.comboBoxRepeatType.Items.Add("Weeks");
			this.comboBoxRepeatType.Items.Add("Months");
			this.comboBoxRepeatType.Items.Add("Years");
			// The item order here must match the RepeatType values minus one.
			this.comboBoxRepeatType.SelectedIndex = (int)type - 1;
		}

		/// <summary>
		/// Initialization shared by both Init overloads
		/// </summary>
		private void InitCommon()
		{
			// Set buttons
			this.EnableButtonAdd();

			// This repeats the screen test used elsewhere, so the panel is never forced on for
			// small landscape or square screens.
			if (!this.inputPanel.Enabled)
			{
				if (this.currentScreen.Size != ScreenSize.Small ||
					(this.currentScreen.Orientation != ScreenOrientation.Landscape &&
					!this.currentScreen.IsSquare))
				{
					// Display input panel
					this.inputPanel.Enabled = true;
				}
			}

			this.textBoxDescription.Focus();

			// Register observers
			this.splitNotifier = new SplitNotifier();
			this.splitNotifier.Register((SplitObserver)this.formTransaction);
			this.currencyNotifier = new CurrencyNotifier();
			this.currencyNotifier.Register((CurrencyObserver)this.formTransaction);
			this.categoryNotifier = new CategoryNotifier();
			this.categoryNotifier.Register((CategoryObserver)this.formTransaction);
		}

		/// <summary>
		/// Enable the menu item Add only on the split tab when splitting
		/// </summary>
		private void EnableButtonAdd()
		{
			// Add is enabled only on tab 1 with splitting on, which matches the guard in Add.
			if (this.tabControlTransaction.SelectedIndex == 1 && this.checkBoxSplit.Checked)
			{
				this.menuItemAdd.Enabled = true;
			}
			else
			{
				this.menuItemAdd.Enabled = false;
			}
		}

		/// <summary>
		/// Set and display the split total
		/// </summary>
		/// <param name="value">The split total</param>
		private void SetSplitAmount(double value)
		{
			this.splitAmount = value;
			this.labelSplitTotalContent.Text = Formator.Format(value);
			// SetSplitAmount overwrites the amount box as well. That makes the split total the
			// amount SaveAndQuit reads.
			this.numericTextBoxAmount.DoubleValue = value;
		}

		/// <summary>
		/// Add a split to the list view and to the split list
		/// </summary>
		/// <param name="split">The split to add</param>
		private void AddSplit(Split split)
		{
			ListViewItem listViewItem = new ListViewItem();
			listViewItem.Text = this.FormatCategoryPath(split.CategoryId);
			listViewItem.SubItems.Add(Formator.Format(split.Amount));
			this.listViewSplit.Items.Add(listViewItem);
			// Index always equals the split's row position in the list view and in splits.
			// NotifyDeleteSplit renumbers to keep this true.
			split.Index = this.listViewSplit.Items.Count - 1;
			this.splits.Add(split);
		}

		/// <summary>
		/// Format the category path prefixed by the first letter of its type
		/// </summary>
		/// <param name="categoryId">The category identifier</param>
		/// <returns>The formatted path</returns>
		private string FormatCategoryPath(int categoryId)
		{
			CategoryInfo info = this.indexedCategories[categoryId];
			// The first letter of the type name gives the same "(I)", "(E)" or "(T)" prefix as
			// InitCategories. An id missing from the table returns null here and this line throws.
			return "(" + info.Type.ToString().Substring(0, 1) + ") " + info.Path;
		}

		#endregion

		#region Private object memebers

		/// <summary>
		/// List of currencies
		/// </summary>
		private class CurrencyInfoList : CollectionBase
		{
			/// <summary>
			/// Indexer
			/// </summary>
			public CurrencyInfo this[int index]
			{
				get
				{
					return (CurrencyInfo)InnerList[index];
				}
				set
				{
					InnerList[index] = value;
				}
			}
			/// <summary>
			/// Add a new currency
			/// </summary>
			/// <param name="currency">The currency to add</param>
			/// <returns>The zero-based index of the added currency</returns>
			public int Add(CurrencyInfo currency)
			{
				return InnerList.Add(currency);
			}
			/// <summary>
			/// Find a currency by its identifier
			/// </summary>
			/// <param name="id">The currency identifier</param>
			/// <returns>The found instance of CurrencyInfo</returns>
			public CurrencyInfo Find(int id)
			{
				for (int i = 0; i < InnerList.Count; i++)
				{
					CurrencyInfo currency = (CurrencyInfo)InnerList[i];
					if (currency.Id == id)
					{
						return currency;
					}
				}
				// Not found
				return null;
			}
		}

		/// <summary>
		/// Represent the virtual view of a currency
		/// </summary>
		private class CurrencyInfo
		{
			public int Id;
			public double Rate;
			/// <summary>
			/// Constructor
			/// </summary>
			public CurrencyInfo()
			{
			}
			/// <summary>
			/// Constructor
			/// </summary>
			public CurrencyInfo(int id, double rate)
			{
				this.Id = id;
				this.Rate = rate;
			}
		}

		/// <summary>
		/// List of splits
		/// </summary>
		private class SplitList : CollectionBase
		{
			/// <summary>
			/// Indexer
			/// </summary>
			public Split this[int index]
			{
				get
				{
					return (Split)InnerList[index];
				}
				set
				{
					InnerList[index] = value;
				}
			}
			/// <summary>
			/// Add a new split
			/// </summary>
			/// <param name="split">The split to add</param>
			public void Add(Split split)
			{
				InnerList.Add(split);
			}
		}
		
		/// <summary>
		/// List of categories
		/// </summary>
		private class IndexedCategoryInfoList
		{
			private Hashtable innerHashtable;

			/// <summary>
			/// Constructor
			/// </summary>
			public IndexedCategoryInfoList()
			{
				this.innerHashtable = new Hashtable();
			}

			/// <summary>
			/// Indexer
			/// </summary>
			public CategoryInfo this[int categoryId]
			{
				get
				{
					// Hashtable returns null for a missing key instead of throwing.
					return (CategoryInfo)this.innerHashtable[categoryId];
				}
				set
				{
					this.innerHashtable[categoryId] = value;
				}
			}
			/// <summary>
			/// Add a new category
			/// </summary>
			/// <param name="info">The category to add</param>
			public void Add(CategoryInfo info)
			{
				this.innerHashtable.Add(info.Id, info);
			}
			/// <summary>
			/// Clear the collection
			/// </summary>
			public void Clear()
			{
				this.innerHashtable.Clear();
			}
		}

		/// <summary>
		/// List of categories
		/// </summary>
		private class CategoryInfoList : CollectionBase
		{
			/// <summary>
			/// Indexer
			/// </summary>
			public CategoryInfo this[int index]
			{
				get
				{
					return (CategoryInfo)InnerList[index];
				}
				set
				{
					InnerList[index] = value;
				}
			}
			/// <summary>
			/// Add a new category
			/// </summary>
			/// <param name="info">The category to add</param>
			/// <returns>The zero-based index of the added category</returns>
			public int Add(CategoryInfo info)
			{
				return InnerList.Add(info);
			}
		}
		
		/// <summary>
		/// Represent the virtual view of a category
		/// </summary>
		private class CategoryInfo
		{
			public int Id;
			public string Path;
			public CategoryType Type;
			public int DestinationAccountId;

			/// <summary>
			/// Return instance for the spliting category
			/// </summary>
			public static CategoryInfo SplitCategory
			{
				get
				{
					// A new instance is built on every call. Its Id of SPLIT_CATEGORY_ID is what
					// later loads recognise as a split parent.
					CategoryInfo categoryInfo = new CategoryInfo();
					categoryInfo.Id = SPLIT_CATEGORY_ID;
					categoryInfo.Path = SPLIT_PATH;
					categoryInfo.Type = CategoryType.Split;
					categoryInfo.DestinationAccountId = -1;
					return categoryInfo;
				}
			}
		}
 
		#endregion

	}
}
