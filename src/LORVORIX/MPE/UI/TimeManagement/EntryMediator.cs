using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using LORVORIX.MPE.Domain;
using LORVORIX.MPE.DataMapper;
using Microsoft.WindowsCE.Forms;
using System.Data;

namespace LORVORIX.MPE.UI.TimeManagement
{
	/// <summary>
	/// Mediates between the controls of the time entry form.
	/// </summary>
	public class EntryMediator
	{
		private Form formEntry;
		private DateTimePicker dateTimePickerDate;
		private System.Windows.Forms.RadioButton radioButtonScheduled;
		private System.Windows.Forms.RadioButton radioButtonReported;
		private System.Windows.Forms.ComboBox comboBoxProject;
		private System.Windows.Forms.ComboBox comboBoxTask;
		private NumericTextBox numericTextBoxHHours;
		private NumericTextBox numericTextBoxHMinutes;
		private System.Windows.Forms.CheckBox checkBoxRecurrence;
		private InputPanel inputPanel;
		private System.Windows.Forms.TextBox textBoxComment;
		private DateTimePicker dateTimePickerStartDate;
		private DateTimePicker dateTimePickerEndDate;
		private System.Windows.Forms.CheckBox checkBoxMonday;
		private System.Windows.Forms.CheckBox checkBoxTuesday;
		private System.Windows.Forms.CheckBox checkBoxWednesday;
		private System.Windows.Forms.CheckBox checkBoxThursday;
		private System.Windows.Forms.CheckBox checkBoxFriday;
		private System.Windows.Forms.CheckBox checkBoxSaturday;
		private System.Windows.Forms.CheckBox checkBoxSunday;
		private System.Windows.Forms.TabControl tabControlEntry;
		private System.Windows.Forms.PictureBox pictureBoxRecurring;
		private System.Windows.Forms.Form parentForm;
		private CancelButton cancelButtonGeneral;
		private CancelButton cancelButtonRecurrence;
		private System.Windows.Forms.TabPage tabPageGeneral;
		private System.Windows.Forms.Label labelTask;
		private System.Windows.Forms.Label labelHMinutes;
		private System.Windows.Forms.Label labelHHours;
		private System.Windows.Forms.Label labelHours;
		private System.Windows.Forms.Label labelProject;
		private System.Windows.Forms.Label labelType;
		private System.Windows.Forms.Label labelDate;
		private System.Windows.Forms.TabPage tabPageRecurrence;
		private System.Windows.Forms.Label labelEndDate;
		private System.Windows.Forms.Label labelStartDate;
		private System.Windows.Forms.Panel panelEntry;
		private System.Windows.Forms.Label labelComment;
		private System.Windows.Forms.CheckBox checkBoxRecording;

		private ArrayList projectIds;
		private ArrayList taskIds;
		private int entryId;
		private bool isRecurringEntry;
		private int existingRecurrenceId;
		private Recurrence defaultRecurrence;
		private bool dontUpdateDate;
		private bool dontUpdateStartDate;
		private bool dontUpdateInputPanel;
		private int closeUpCount;
		private bool dontSave;
		private bool saving;

		// Used for the recording hours
		// If the employee is recording their hours
		private bool isRecording;
		// If the employee was recording their hours but they chose
		// to pause the timer
		private bool isPaused;
		// If the employee was recording their hours but they chose
		// to pause the timer, the last recorded hours
		private Hours recordedHours;
		// The DateTime ticks when the recording started, 0 otherwise
		private long recordingTime;

		private ProjectNotifier projectNotifier;
		private TaskNotifier taskNotifier;

		private Screen currentScreen;

		/// <summary>
		/// Creates the mediator.
		/// </summary>
		public EntryMediator() {
			// Created once. InitProjects and InitTasks clear and refill these lists instead of
			// replacing them.
			this.taskIds = new ArrayList();
			this.projectIds = new ArrayList();
		}

		/// <summary>
		/// To be called when adding a new time entry.
		/// </summary>
		/// <param name="date"></param>
		public void Init(DateTime date) {
			this.Activate();

			// An entryId of -1 marks a new entry, so SaveAndQuit inserts instead of updating.
			// existingRecurrenceId -1 means no series exists yet.
			this.entryId = -1;
			this.existingRecurrenceId = -1;

			this.dateTimePickerDate.Value = date;
			this.InitProjects(-1);
			this.InitTasks(-1);

			// Snapshot of the recurrence tab after the date is set. Unchecking recurrence restores
			// the tab to this state.
			this.defaultRecurrence = this.GetRecurrence();
			this.checkBoxRecurrence.Text = "Recurring entry";
			this.checkBoxRecording.Text = "Start rec.";

			this.InitCommon();
		}

		/// <summary>
		/// To be called when updating a time entry.
		/// </summary>
		/// <param name="entryId"></param>
		public void Init(int entryId) {
			this.Activate();

			Entry entry = EntryMapper.Load(entryId);
			this.entryId = entryId;
			// Guarded so loading the entry's date does not run SetDate and overwrite the start and
			// end pickers. For recurring entries, SetRecurrence fills those pickers below.
			this.dontUpdateDate = true;
			this.dateTimePickerDate.Value = entry.Date;
			this.dontUpdateDate = false;
			if (entry.Type == EntryType.Scheduled) {
				this.radioButtonScheduled.Checked = true;
			} else if (entry.Type == EntryType.Reported) {
				this.radioButtonReported.Checked = true;
			}
			this.InitProjects(entry.ProjectId);
			this.InitTasks(entry.TaskId);
			this.textBoxComment.Text = entry.Comment;
			this.isRecurringEntry = entry.IsRecurring;

			Hours hours;
			if (this.isRecurringEntry) {
				// The date of an occurrence in a series is not editable. SetRecurrence() leaves
				// this picker alone for recurring entries.
				this.dateTimePickerDate.Enabled = false;
				this.existingRecurrenceId = entry.Recurrence.Id;
				this.SetRecurrence(entry.Recurrence);
				this.defaultRecurrence = entry.Recurrence;
				this.checkBoxRecurrence.Text = "Modify recurrence";
				this.pictureBoxRecurring.Visible = true;
				// Recording is not offered for recurring entries.
				this.checkBoxRecording.Visible = false;
				hours = entry.Hours;
			} else {
				this.existingRecurrenceId = -1;
				this.defaultRecurrence = this.GetRecurrence();
				this.checkBoxRecurrence.Text = "Recurring entry";
				this.pictureBoxRecurring.Visible = false;

				this.isRecording = entry.IsRecording;
				if (entry.IsRecording) {
					this.checkBoxRecording.Text = "Recording";
					this.checkBoxRecording.Checked = true;
					this.numericTextBoxHHours.Enabled = false;
					this.numericTextBoxHMinutes.Enabled = false;
					// A recording entry with RecordingTime 0 is paused. Its stored hours are the
					// frozen total. A non-zero value is the start in DateTime ticks, and the shown
					// hours run from then to now.
					if (entry.RecordingTime == 0) {
						hours = entry.Hours;
						this.isPaused = true;
						this.recordedHours = hours;
					} else {
						hours = new Hours(new DateTime(entry.RecordingTime), DateTime.Now);
						this.recordingTime = entry.RecordingTime;
					}
				} else {
					this.checkBoxRecording.Text = "Start rec.";
					hours = entry.Hours;
				}
			}
			this.numericTextBoxHHours.IntegerValue = hours.NumberOfHours;
			this.numericTextBoxHMinutes.IntegerValue = hours.NumberOfMinutes;

			this.InitCommon();
		}

		/// <summary>
		/// To be called when clicking some other place on the
		/// form than just in a dropdown.
		/// </summary>
		public void CloseAllDropDown() {
			if (this.dateTimePickerDate.Enabled) {
				this.dateTimePickerDate.CloseDropDown();
			}
			if (this.dateTimePickerStartDate.Enabled) {
				this.dateTimePickerStartDate.CloseDropDown();
			}
			if (this.dateTimePickerEndDate.Enabled) {
				this.dateTimePickerEndDate.CloseDropDown();
			}

			// All dropdowns are closed, so no close-ups are pending.
			this.closeUpCount = 0;
		}

		/// <summary>
		/// To be called when closing dropdown to sync input panel.
		/// </summary>
		public void EnableInputPanel() {
			// closeUpCount counts dropdowns opened and not yet closed. The panel comes back only
			// when the last one closes. CloseAllDropDown and SetRecurrence() reset it to 0.
			this.closeUpCount--;
			if (!this.inputPanel.Enabled && this.closeUpCount == 0) {
				this.inputPanel.Enabled = true;
			}
		}

		/// <summary>
		///  To be called when opening dropdown to sync input panel.
		/// </summary>
		public void DisableInputPanel() {
			this.closeUpCount++;
			if (this.inputPanel.Enabled) {
				this.inputPanel.Enabled = false;
			}
		}

		/// <summary>
		/// To be called when clicking on the edit projects button
		/// accordingly to the screen size.
		/// </summary>
		public void ShowProjects()
		{
			// The input panel is toggled around the dialog on every screen except a small one in
			// landscape or square layout. The same rule decides in InitCommon whether the panel is
			// shown at start.
			if (this.currentScreen.Size != ScreenSize.Small
				|| (this.currentScreen.Orientation != ScreenOrientation.Landscape 
				&& !this.currentScreen.IsSquare)) {

				this.inputPanel.Enabled = false;
			}

			FormManager.ShowDialogForm(this.formEntry, new ProjectsForm(this.formEntry));

			if (this.currentScreen.Size != ScreenSize.Small
				|| (this.currentScreen.Orientation != ScreenOrientation.Landscape 
				&& !this.currentScreen.IsSquare)) {

				this.inputPanel.Enabled = true;
			}
		}

		/// <summary>
		/// To be called when clicking on the edit tasks button
		/// accordingly to the screen size.
		/// </summary>
		public void ShowTasks()
		{
			if (this.currentScreen.Size != ScreenSize.Small
				|| (this.currentScreen.Orientation != ScreenOrientation.Landscape 
				&& !this.currentScreen.IsSquare)) {

				this.inputPanel.Enabled = false;
			}

			FormManager.ShowDialogForm(this.formEntry, new TasksForm(this.formEntry));

			if (this.currentScreen.Size != ScreenSize.Small
				|| (this.currentScreen.Orientation != ScreenOrientation.Landscape 
				&& !this.currentScreen.IsSquare)) {

				this.inputPanel.Enabled = true;
			}
		}

		/// <summary>
		/// To be called to refresh the comboBoxProject.
		/// </summary>
		public void NotifyInsertProject(Project project)
		{
			// Rebuilds the list while keeping the current selection. An empty list has no selected
			// index to read, so -1 selects the first item.
			if (this.comboBoxProject.Items.Count == 0) {
				this.InitProjects(-1);
			} else {
				this.InitProjects((int)this.projectIds[this.comboBoxProject.SelectedIndex]);
			}
		}

		/// <summary>
		/// To be called to refresh the comboBoxProject.
		/// </summary>
		public void NotifyUpdateProject(Project project)
		{
			if (this.comboBoxProject.Items.Count == 0) {
				this.InitProjects(-1);
			} else {
				this.InitProjects((int)this.projectIds[this.comboBoxProject.SelectedIndex]);
			}
		}

		/// <summary>
		/// To be called to refresh the comboBoxProject.
		/// </summary>
		public void NotifyDeleteProject(int projectId)
		{
			// projectIds[i] is always the id of comboBoxProject.Items[i]. Both are removed at the
			// same index to keep that pairing, and the selection falls back to the first item.
			for (int i = 0; i < this.projectIds.Count; i++) {
				if ((int)this.projectIds[i] == projectId) {
					this.projectIds.RemoveAt(i);
					this.comboBoxProject.Items.RemoveAt(i);
					if (this.comboBoxProject.Items.Count > 0) {
						this.comboBoxProject.SelectedIndex = 0;
					}
					break;
				}
			}
		}

		/// <summary>
		/// To be called to refresh the comboBoxTask.
		/// </summary>
		public void NotifyInsertTask(Task task)
		{
			if (this.comboBoxTask.Items.Count == 0) {
				this.InitTasks(-1);
			} else {
				this.InitTasks((int)this.taskIds[this.comboBoxTask.SelectedIndex]);
			}
		}

		/// <summary>
		/// To be called to refresh the comboBoxTask.
		/// </summary>
		public void NotifyUpdateTask(Task task)
		{
			this.InitTasks((int)this.taskIds[this.comboBoxTask.SelectedIndex]);
		}

		/// <summary>
		/// To be called to refresh the comboBoxTask.
		/// </summary>
		public void NotifyDeleteTask(int taskId)
		{
			// taskIds and comboBoxTask.Items are parallel and are removed at the same index. The
			// selection falls back to the first item.
			for (int i = 0; i < this.taskIds.Count; i++) {
				if ((int)this.taskIds[i] == taskId) {
					this.taskIds.RemoveAt(i);
					this.comboBoxTask.Items.RemoveAt(i);
					if (this.comboBoxTask.Items.Count > 0) {
						this.comboBoxTask.SelectedIndex = 0;
					}
					break;
				}
			}
		}

		/// <summary>
		/// To be called when the Form is opened / activated.
		/// </summary>
		public void Activate()
		{
			Screen newScreen = Screen.Current;
			
			// Layout runs only when the screen differs from the one last laid out, so repeated
			// activation on the same screen costs nothing.
			if (this.currentScreen == null || !this.currentScreen.Equals(newScreen)) {
				Rectangle vd = this.inputPanel.VisibleDesktop;

				this.tabPageGeneral.Bounds = new Rectangle(4, 4, newScreen.Bounds.Width - 8, vd.Height);
				this.tabPageRecurrence.Bounds = new Rectangle(4, 4, newScreen.Bounds.Width - 8, vd.Height);

				this.labelDate.Bounds = new Rectangle(4, 4, 70, 16);
				this.dateTimePickerDate.Bounds = new Rectangle(74, 2, 84, 20);
				this.labelType.Bounds = new Rectangle(4, 26, 70, 16);
				this.radioButtonReported.Bounds = new Rectangle(74, 26, 80, 16);
				this.radioButtonScheduled.Bounds = new Rectangle(158, 26, 80, 16);
				this.labelProject.Bounds = new Rectangle(4, 48, 70, 16);
				// Starts at 74 and leaves a 4 pixel right margin. A visible desktop 240 wide gives
				// a width of 162.
				this.comboBoxProject.Bounds = new Rectangle(74, 46, vd.Width - 78, 21);
				this.labelTask.Bounds = new Rectangle(4, 70, 70, 16);
				this.comboBoxTask.Bounds = new Rectangle(74, 68, vd.Width - 78, 21);
				this.labelHours.Bounds = new Rectangle(4, 92, 70, 16);
				this.numericTextBoxHHours.Bounds = new Rectangle(74, 90, 20, 20);
				this.labelHHours.Bounds = new Rectangle(98, 92, 12, 16);
				this.numericTextBoxHMinutes.Bounds = new Rectangle(110, 90, 20, 20);
				this.labelHMinutes.Bounds = new Rectangle(134, 92, 24, 16);
				this.labelComment.Bounds = new Rectangle(4, 114, 70, 16);

				this.checkBoxRecurrence.Bounds = new Rectangle(8, 8, 220, 16);
				this.labelStartDate.Bounds = new Rectangle(8, 30, 40, 16);
				this.dateTimePickerStartDate.Bounds = new Rectangle(52, 28, 84, 20);
				this.labelEndDate.Bounds = new Rectangle(8, 54, 40, 16);
				this.dateTimePickerEndDate.Bounds = new Rectangle(52, 52, 84, 20);
				this.checkBoxMonday.Bounds = new Rectangle(4, 74, 52, 20);
				this.checkBoxTuesday.Bounds = new Rectangle(56, 74, 52, 20);
				this.checkBoxWednesday.Bounds = new Rectangle(108, 74, 52, 20);
				this.checkBoxThursday.Bounds = new Rectangle(160, 74, 52, 20);
				this.checkBoxFriday.Bounds = new Rectangle(4, 96, 52, 20);
				this.checkBoxSaturday.Bounds = new Rectangle(56, 96, 52, 20);
				this.checkBoxSunday.Bounds = new Rectangle(108, 96, 52, 20);

				this.checkBoxRecording.Bounds = new Rectangle(158, 90, 78, 20);

				// Pinned to the right edge: with a width of 240 it sits at x 216, 21 wide, leaving
				// 3 pixels.
				this.cancelButtonGeneral.Bounds = new Rectangle(vd.Width - 24, 0, 21, 21);
				this.cancelButtonRecurrence.Bounds = new Rectangle(vd.Width - 24, 0, 21, 21);

				this.currentScreen = newScreen;
			}
		}

		/// <summary>
		/// To be called when a control got the focus in order
		/// to resize the controls to visible desktop.
		/// </summary>
		public void GotFocus()
		{
			// Skipped while the input panel is switched on or off from code (see
			// dontUpdateInputPanel).
			if (!this.dontUpdateInputPanel) {
				Screen screen = Screen.Current;
				Rectangle vd = screen.GetVisibleDesktop(this.inputPanel);
				int offset = screen.Offset;

				// Comment box from y 112 to 26 pixels above the visible bottom. A height of 268
				// gives 130.
				this.textBoxComment.Bounds = new Rectangle(74, 112, vd.Width - 78, vd.Height - 138);

				this.pictureBoxRecurring.Bounds = new Rectangle(4, vd.Height - 44, 20, 20);
				// The tab control is one pixel taller than the visible desktop, plus the screen's
				// offset. The panel gets only the extra pixel.
				this.tabControlEntry.Bounds = new Rectangle(0, 0, vd.Width, vd.Height + 1 + offset);
				this.panelEntry.Bounds = new Rectangle(0, 0, vd.Width, vd.Height + 1);
			}
		}

		/// <summary>
		/// To be called when the recurrence is set.
		/// </summary>
		public void SetRecurrence()
		{
			if (this.checkBoxRecurrence.Checked) {
				// Recurrence and recording are exclusive. Turning recurrence on stops recording
				// and gives the hour boxes back to the user.
				this.checkBoxRecording.Checked = false;
				this.numericTextBoxHHours.Enabled = true;
				this.numericTextBoxHMinutes.Enabled = true;
			} else {
				// Unchecking closes any open start or end dropdown and resets the open-dropdown
				// count, so the input panel is not left waiting for close-ups that will not
				// arrive.
				this.dateTimePickerStartDate.CloseDropDown();
				this.dateTimePickerEndDate.CloseDropDown();
				this.closeUpCount = 0;
			}

			this.checkBoxRecording.Enabled = !this.checkBoxRecurrence.Checked;

			if (!this.isRecurringEntry) {
				this.dateTimePickerDate.Enabled = !this.checkBoxRecurrence.Checked;
				this.pictureBoxRecurring.Visible = this.checkBoxRecurrence.Checked;
			}

			this.dateTimePickerStartDate.Enabled = this.checkBoxRecurrence.Checked;
			this.dateTimePickerEndDate.Enabled = this.checkBoxRecurrence.Checked;

			this.checkBoxMonday.Enabled = this.checkBoxRecurrence.Checked;
			this.checkBoxTuesday.Enabled = this.checkBoxRecurrence.Checked;
			this.checkBoxWednesday.Enabled = this.checkBoxRecurrence.Checked;
			this.checkBoxThursday.Enabled = this.checkBoxRecurrence.Checked;
			this.checkBoxFriday.Enabled = this.checkBoxRecurrence.Checked;
			this.checkBoxSaturday.Enabled = this.checkBoxRecurrence.Checked;
			this.checkBoxSunday.Enabled = this.checkBoxRecurrence.Checked;

			// While recurrence is on, the entry date follows the start date. The guard keeps
			// SetDate from writing back to the start and end pickers. Unchecking discards edits on
			// the recurrence tab by restoring defaultRecurrence.
			if (this.checkBoxRecurrence.Checked) {
				this.dontUpdateDate = true;
				this.dateTimePickerDate.Value = this.dateTimePickerStartDate.Value;
				this.dontUpdateDate = false;
			} else {
				this.SetRecurrence(this.defaultRecurrence);
			}
		}

		/// <summary>
		/// To be called when the date changes.
		/// </summary>
		public void SetDate()
		{
			if (!this.dontUpdateDate) {
				// Guard pair with SetStartDate: each sets the other's flag while it writes the
				// other picker, so a change does not bounce back and forth. A new entry date
				// resets both the start and the end date to it.
				this.dontUpdateStartDate = true;
				this.dateTimePickerStartDate.Value = this.dateTimePickerDate.Value;
				this.dateTimePickerEndDate.Value = this.dateTimePickerDate.Value;
				this.dontUpdateStartDate = false;
			}
		}

		/// <summary>
		/// To be called when the start date changes.
		/// </summary>
		public void SetStartDate()
		{
			if (!this.dontUpdateStartDate) {
				this.dontUpdateDate = true;
				this.dateTimePickerDate.Value = this.dateTimePickerStartDate.Value;
				this.dontUpdateDate = false;
			}
		}

		/// <summary>
		/// To be called when starting a recording.
		/// </summary>
		public void Record()
		{
			if (this.checkBoxRecording.Checked) {
				this.numericTextBoxHHours.Enabled = false;
				this.numericTextBoxHMinutes.Enabled = false;
				// Paused shows the frozen hours. Running shows the time since the start ticks.
				// Otherwise a new recording starts from 0:00. The hour boxes stay read-only while
				// recording is checked.
				if (this.isPaused) {
					this.numericTextBoxHHours.IntegerValue = this.recordedHours.NumberOfHours;
					this.numericTextBoxHMinutes.IntegerValue = this.recordedHours.NumberOfMinutes;
					return;
				} else if (this.isRecording) {
					Hours recordedHours = new Hours(new DateTime(this.recordingTime), DateTime.Now);
					this.numericTextBoxHHours.IntegerValue = recordedHours.NumberOfHours;
					this.numericTextBoxHMinutes.IntegerValue = recordedHours.NumberOfMinutes;
					return;
				} else {
					this.numericTextBoxHHours.IntegerValue = 0;
					this.numericTextBoxHMinutes.IntegerValue = 0;
				}
			} else {
				// Unchecking only re-enables typing and keeps the values last shown.
				this.numericTextBoxHHours.Enabled = true;
				this.numericTextBoxHMinutes.Enabled = true;
			}
		}

		/// <summary>
		/// To be called when clicking the "Save" button.
		/// </summary>
		public void SaveAndQuit()
		{
			// saving blocks a second save while one is running, for example from a repeated tap.
			// dontSave is set by Quit, so a save arriving after cancel is ignored. saving is
			// cleared only when an exception escapes, so a failed save can be retried; after a
			// successful save it stays set.
			if (!this.dontSave && !this.saving) {
				this.saving = true;
				try {
					if (this.comboBoxProject.Items.Count == 0) {
						throw new NoProjectException();
					} else if (this.comboBoxTask.Items.Count == 0) {
						throw new NoTaskException();
					}

					Entry detail = new Entry();
					detail.Id = this.entryId;
					detail.Date = dateTimePickerDate.Value;
					if (this.radioButtonScheduled.Checked) {
						detail.Type = EntryType.Scheduled;
					} else {
						detail.Type = EntryType.Reported;
					}
					detail.ProjectId = (int)this.projectIds[this.comboBoxProject.SelectedIndex];
					detail.TaskId = (int)this.taskIds[this.comboBoxTask.SelectedIndex];
					detail.Hours = Hours.Parse(this.numericTextBoxHHours.IntegerValue, 
						this.numericTextBoxHMinutes.IntegerValue);
					detail.Comment = this.textBoxComment.Text;
					try {
						if (this.entryId == -1) {
							// Insert the database
							detail.IsRecurring = this.checkBoxRecurrence.Checked;
							if (detail.IsRecurring) {
								detail.Recurrence = this.GetRecurrence();
								Cursor.Current = Cursors.WaitCursor;
							}
							if (this.checkBoxRecording.Checked) {
								detail.IsRecording = true;
								// A new recording entry starts counting at the moment it is saved.
								detail.RecordingTime = DateTime.Now.Ticks;
							}
							EntryMapper.Insert(detail);
							EntryNotifier.Insert(detail);
						} else {
							// Update the database
							if (this.checkBoxRecording.Checked) {
								detail.IsRecording = true;
								if (this.isPaused) {
									detail.Hours = this.recordedHours;
								} else {
									detail.Hours = new Hours();
									if (this.isRecording) {
										detail.RecordingTime = this.recordingTime;
									} else {
										detail.RecordingTime = DateTime.Now.Ticks;
									}
								}
							}
							detail.IsRecurring = this.isRecurringEntry;
							// Existing recurring entry. A checked recurrence box means the series
							// definition is being changed, and Update receives true for it.
							if (this.isRecurringEntry) {
								if (this.checkBoxRecurrence.Checked) {
									detail.Recurrence = this.GetRecurrence();
									detail.Recurrence.Id = this.existingRecurrenceId;
									Cursor.Current = Cursors.WaitCursor;
								} else {
									// Recurrence not being edited: the user chooses between this
									// occurrence only (No, sent as non-recurring) and the whole
									// series. Either way the loaded recurrence with its original
									// id is sent unchanged.
									if (UpdateRecurringEntriesMessageBox.Show() == DialogResult.No) {
										// Modify just one time entry.
										detail.IsRecurring = false;
									} else {
										// Modify all entries.
										Application.DoEvents();
										Cursor.Current = Cursors.WaitCursor;
									}
									detail.Recurrence = this.defaultRecurrence;
									detail.Recurrence.Id = this.existingRecurrenceId;
								}
								EntryMapper.Update(detail, this.checkBoxRecurrence.Checked);
							} else {
								// A plain entry may be turned into a series here. Update gets
								// false because no existing recurrence is being modified.
								detail.IsRecurring = this.checkBoxRecurrence.Checked;
								if (detail.IsRecurring) {
									detail.Recurrence = this.GetRecurrence();
									Cursor.Current = Cursors.WaitCursor;
								}
								EntryMapper.Update(detail, false);
							}
							EntryNotifier.Update(detail);
						}
					} finally {
						Cursor.Current = Cursors.Default;
					}

					if (this.inputPanel.Enabled) {
						// dontUpdateInputPanel is raised while the panel is switched off, so
						// GotFocus does not resize the controls for a form that is closing.
						this.dontUpdateInputPanel = true;
						this.inputPanel.Enabled = false;
						this.dontUpdateInputPanel = false;
					}
					// Stops project and task notifications to a form that is about to close.
					// formEntry must implement both ProjectObserver and TaskObserver, or these
					// casts throw.
					this.projectNotifier.Unregister((ProjectObserver)this.formEntry);
					this.taskNotifier.Unregister((TaskObserver)this.formEntry);
				} catch(Exception e) {
					// Cleared before rethrowing so the user can correct the form (for example by
					// adding a project after NoProjectException) and save again.
					this.saving = false;
					throw e;
				}
			}
		}

		/// <summary>
		/// To be called when clicking the "Cancel" button.
		/// </summary>
		public void Quit()
		{
			// Set first so a save triggered while the form closes is ignored.
			this.dontSave = true;
			if (this.inputPanel.Enabled) {
				this.dontUpdateInputPanel = true;
				this.inputPanel.Enabled = false;
				this.dontUpdateInputPanel = false;
			}
			this.projectNotifier.Unregister((ProjectObserver)this.formEntry);
			this.taskNotifier.Unregister((TaskObserver)this.formEntry);
			this.formEntry.Close();
		}

		/// <summary>
		/// To be called when it is necessary to bring
		/// the parent Form to front.
		/// </summary>
		public void BringParentFormToFront()
		{
			this.parentForm.BringToFront();
		}

		/// <summary>
		/// Register the form.
		/// </summary>
		/// <param name="formEntry"></param>
		public void RegisterFormEntry(Form formEntry)
		{
			this.formEntry = formEntry;
		}

		/// <summary>
		/// Register the dateTimePickerDate.
		/// </summary>
		/// <param name="dateTimePickerDate"></param>
		public void RegisterDateTimePickerDate(DateTimePicker dateTimePickerDate)
		{
			this.dateTimePickerDate = dateTimePickerDate;
		}

		/// <summary>
		/// Register the radioButtonScheduled.
		/// </summary>
		/// <param name="radioButtonScheduled"></param>
		public void RegisterRadioButtonScheduled(System.Windows.Forms.RadioButton radioButtonScheduled)
		{
			this.radioButtonScheduled = radioButtonScheduled;
		}

		/// <summary>
		/// Register the radioButtonReported.
		/// </summary>
		/// <param name="radioButtonReported"></param>
		public void RegisterRadioButtonReported(System.Windows.Forms.RadioButton radioButtonReported)
		{
			this.radioButtonReported = radioButtonReported;
		}

		/// <summary>
		/// Register the comboBoxProject.
		/// </summary>
		/// <param name="comboBoxProject"></param>
		public void RegisterComboBoxProject(System.Windows.Forms.ComboBox comboBoxProject)
		{
			this.comboBoxProject = comboBoxProject;
		}

		/// <summary>
		/// Register the numericTextBoxHHours.
		/// </summary>
		/// <param name="numericTextBoxHHours"></param>
		public void RegisterNumericTextBoxHHours(NumericTextBox numericTextBoxHHours)
		{
			this.numericTextBoxHHours = numericTextBoxHHours;
		}

		/// <summary>
		/// Register the numericTextBoxHMinutes.
		/// </summary>
		/// <param name="numericTextBoxHMinutes"></param>
		public void RegisterNumericTextBoxHMinutes(NumericTextBox numericTextBoxHMinutes)
		{
			this.numericTextBoxHMinutes = numericTextBoxHMinutes;
		}

		/// <summary>
		/// Register the checkBoxRecurrence.
		/// </summary>
		/// <param name="checkBoxRecurrence"></param>
		public void RegisterCheckBoxRecurrence(System.Windows.Forms.CheckBox checkBoxRecurrence)
		{
			this.checkBoxRecurrence = checkBoxRecurrence;
		}

		/// <summary>
		/// Register the inputPanel.
		/// </summary>
		/// <param name="inputPanel"></param>
		public void RegisterInputPanel(InputPanel inputPanel)
		{
			this.inputPanel = inputPanel;
		}

		/// <summary>
		/// Register the textBoxComment.
		/// </summary>
		/// <param name="textBoxComment"></param>
		public void RegisterTextBoxComment(System.Windows.Forms.TextBox textBoxComment)
		{
			this.textBoxComment = textBoxComment;
		}

		/// <summary>
		/// Register the comboBoxTask.
		/// </summary>
		/// <param name="comboBoxTask"></param>
		public void RegisterComboBoxTask(System.Windows.Forms.ComboBox comboBoxTask)
		{
			this.comboBoxTask = comboBoxTask;
		}

		/// <summary>
		/// Register the dateTimePickerStartDate.
		/// </summary>
		/// <param name="dateTimePickerStartDate"></param>
		public void RegisterDateTimePickerStartDate(DateTimePicker dateTimePickerStartDate)
		{
			this.dateTimePickerStartDate = dateTimePickerStartDate;
		}

		/// <summary>
		/// Register the dateTimePickerEndDate.
		/// </summary>
		/// <param name="dateTimePickerEndDate"></param>
		public void RegisterDateTimePickerEndDate(DateTimePicker dateTimePickerEndDate)
		{
			this.dateTimePickerEndDate = dateTimePickerEndDate;
		}

		/// <summary>
		/// Register the checkBoxMonday.
		/// </summary>
		/// <param name="checkBoxMonday"></param>
		public void RegisterCheckBoxMonday(System.Windows.Forms.CheckBox checkBoxMonday)
		{
			this.checkBoxMonday = checkBoxMonday;
		}

		/// <summary>
		/// Register the checkBoxTuesday.
		/// </summary>
		/// <param name="checkBoxTuesday"></param>
		public void RegisterCheckBoxTuesday(System.Windows.Forms.CheckBox checkBoxTuesday)
		{
			this.checkBoxTuesday = checkBoxTuesday;
		}

		/// <summary>
		/// Register the checkBoxWednesday.
		/// </summary>
		/// <param name="checkBoxWednesday"></param>
		public void RegisterCheckBoxWednesday(System.Windows.Forms.CheckBox checkBoxWednesday)
		{
			this.checkBoxWednesday = checkBoxWednesday;
		}

		/// <summary>
		/// Register the checkBoxThursday.
		/// </summary>
		/// <param name="checkBoxThursday"></param>
		public void RegisterCheckBoxThursday(System.Windows.Forms.CheckBox checkBoxThursday)
		{
			this.checkBoxThursday = checkBoxThursday;
		}

		/// <summary>
		/// Register the checkBoxFriday.
		/// </summary>
		/// <param name="checkBoxFriday"></param>
		public void RegisterCheckBoxFriday(System.Windows.Forms.CheckBox checkBoxFriday)
		{
			this.checkBoxFriday = checkBoxFriday;
		}

		/// <summary>
		/// Register the checkBoxSaturday.
		/// </summary>
		/// <param name="checkBoxSaturday"></param>
		public void RegisterCheckBoxSaturday(System.Windows.Forms.CheckBox checkBoxSaturday)
		{
			this.checkBoxSaturday = checkBoxSaturday;
		}

		/// <summary>
		/// Register the checkBoxSunday.
		/// </summary>
		/// <param name="checkBoxSunday"></param>
		public void RegisterCheckBoxSunday(System.Windows.Forms.CheckBox checkBoxSunday)
		{
			this.checkBoxSunday = checkBoxSunday;
		}

		/// <summary>
		/// Register the tabControlEntry.
		/// </summary>
		/// <param name="tabControlEntry"></param>
		public void RegisterTabControlEntry(System.Windows.Forms.TabControl tabControlEntry)
		{
			this.tabControlEntry = tabControlEntry;
		}

		/// <summary>
		/// Register the pictureBoxRecurring.
		/// </summary>
		/// <param name="pictureBoxRecurring"></param>
		public void RegisterPictureBoxRecurring(System.Windows.Forms.PictureBox pictureBoxRecurring)
		{
			this.pictureBoxRecurring = pictureBoxRecurring;
		}

		/// <summary>
		/// Register the parentForm.
		/// </summary>
		/// <param name="parentForm"></param>
		public void RegisterParentForm(Form parentForm)
		{
			this.parentForm = parentForm;
		}

		/// <summary>
		/// Register the cancelButtonGeneral.
		/// </summary>
		/// <param name="cancelButtonGeneral"></param>
		public void RegisterCancelButtonGeneral(CancelButton cancelButtonGeneral)
		{
			this.cancelButtonGeneral = cancelButtonGeneral;
		}

		/// <summary>
		/// Register the cancelButtonRecurrence.
		/// </summary>
		/// <param name="cancelButtonRecurrence"></param>
		public void RegisterCancelButtonRecurrence(CancelButton cancelButtonRecurrence)
		{
			this.cancelButtonRecurrence = cancelButtonRecurrence;
		}

		/// <summary>
		/// Register the tabPageGeneral.
		/// </summary>
		/// <param name="tabPageGeneral"></param>
		public void RegisterTabPageGeneral(System.Windows.Forms.TabPage tabPageGeneral)
		{
			this.tabPageGeneral = tabPageGeneral;
		}

		/// <summary>
		/// Register the labelTask.
		/// </summary>
		/// <param name="labelTask"></param>
		public void RegisterLabelTask(System.Windows.Forms.Label labelTask)
		{
			this.labelTask = labelTask;
		}

		/// <summary>
		/// Register the labelHMinutes.
		/// </summary>
		/// <param name="labelHMinutes"></param>
		public void RegisterLabelHMinutes(System.Windows.Forms.Label labelHMinutes)
		{
			this.labelHMinutes = labelHMinutes;
		}

		/// <summary>
		/// Register the labelHHours.
		/// </summary>
		/// <param name="labelHHours"></param>
		public void RegisterLabelHHours(System.Windows.Forms.Label labelHHours)
		{
			this.labelHHours = labelHHours;
		}

		/// <summary>
		/// Register the labelHours.
		/// </summary>
		/// <param name="labelHours"></param>
		public void RegisterLabelHours(System.Windows.Forms.Label labelHours)
		{
			this.labelHours = labelHours;
		}

		/// <summary>
		/// Register the labelProject.
		/// </summary>
		/// <param name="labelProject"></param>
		public void RegisterLabelProject(System.Windows.Forms.Label labelProject)
		{
			this.labelProject = labelProject;
		}

		/// <summary>
		/// Register the labelType.
		/// </summary>
		/// <param name="labelType"></param>
		public void RegisterLabelType(System.Windows.Forms.Label labelType)
		{
			this.labelType = labelType;
		}

		/// <summary>
		/// Register the labelDate.
		/// </summary>
		/// <param name="labelDate"></param>
		public void RegisterLabelDate(System.Windows.Forms.Label labelDate)
		{
			this.labelDate = labelDate;
		}

		/// <summary>
		/// Register the tabPageRecurrence.
		/// </summary>
		/// <param name="tabPageRecurrence"></param>
		public void RegisterTabPageRecurrence(System.Windows.Forms.TabPage tabPageRecurrence)
		{
			this.tabPageRecurrence = tabPageRecurrence;
		}

		/// <summary>
		/// Register the labelEndDate.
		/// </summary>
		/// <param name="labelEndDate"></param>
		public void RegisterLabelEndDate(System.Windows.Forms.Label labelEndDate)
		{
			this.labelEndDate = labelEndDate;
		}

		/// <summary>
		/// Register the labelStartDate.
		/// </summary>
		/// <param name="labelStartDate"></param>
		public void RegisterLabelStartDate(System.Windows.Forms.Label labelStartDate)
		{
			this.labelStartDate = labelStartDate;
		}

		/// <summary>
		/// Register the panelEntry.
		/// </summary>
		/// <param name="panelEntry"></param>
		public void RegisterPanelEntry(System.Windows.Forms.Panel panelEntry)
		{
			this.panelEntry = panelEntry;
		}

		/// <summary>
		/// Register the labelComment.
		/// </summary>
		/// <param name="labelComment"></param>
		public void RegisterLabelComment(System.Windows.Forms.Label labelComment)
		{
			this.labelComment = labelComment;
		}

		/// <summary>
		/// Register the checkBoxRecording.
		/// </summary>
		/// <param name="checkBoxRecording"></param>
		public void RegisterCheckBoxRecording(System.Windows.Forms.CheckBox checkBoxRecording)
		{
			this.checkBoxRecording = checkBoxRecording;
		}

		/// <summary>
		/// Common Init method for the Init overloads above.
		/// </summary>
		private void InitCommon()
		{
			// Every first time the input panel will appear on a QVGA
			// screen.
			if (!this.inputPanel.Enabled) {
				// check if we need to resize the controls in order
				// to be visible in with input panel.
				if (this.currentScreen.Size != ScreenSize.Small
					|| (this.currentScreen.Orientation != ScreenOrientation.Landscape 
					&& !this.currentScreen.IsSquare)) {

					// The flag keeps GotFocus from resizing while the panel is switched on here.
					this.dontUpdateInputPanel = true;
					this.inputPanel.Enabled = true;
					this.dontUpdateInputPanel = false;
				}
			}

			// New notifiers on each Init. They are released again through Unregister in
			// SaveAndQuit or Quit.
			this.projectNotifier = new ProjectNotifier();
			this.projectNotifier.Register((ProjectObserver)this.formEntry);

			this.taskNotifier = new TaskNotifier();
			this.taskNotifier.Register((TaskObserver)this.formEntry);
		}

		/// <summary>
		/// Inits the comboBoxProject.
		/// </summary>
		/// <param name="projectId"></param>
		private void InitProjects(int projectId)
		{
			this.comboBoxProject.Items.Clear();
			this.projectIds.Clear();

			DataSet list = ProjectMapper.LoadSelectorList();
			int selectedIndex = 0;
			for (int i = 0; i < list.Tables[0].Rows.Count; i++) {
				DataRow row = list.Tables[0].Rows[i];
				int id = (int)row["Id"];
				// Closed projects are left out, except the one the entry already uses, so editing
				// an old entry still shows its project. ArrayList.Add returns the new index, which
				// becomes the selection. An id not found, including -1, selects index 0.
				if (id == projectId) {
					// Add the current (maybe closed) project.
					this.comboBoxProject.Items.Add(row["Name"]);
					selectedIndex = this.projectIds.Add(id);
				} else if (!(bool)row["Closed"]) {
					// Add the not closed projects.
					this.comboBoxProject.Items.Add(row["Name"]);
					this.projectIds.Add(id);
				}
			}
			if (this.comboBoxProject.Items.Count > 0) {
				this.comboBoxProject.SelectedIndex = selectedIndex;
			}
		}

		/// <summary>
		/// Inits the comboBoxTask.
		/// </summary>
		/// <param name="taskId"></param>
		private void InitTasks(int taskId)
		{
			this.comboBoxTask.Items.Clear();
			this.taskIds.Clear();

			DataSet list = TaskMapper.LoadSelectorList();
			int selectedIndex = 0;
			for (int i = 0; i < list.Tables[0].Rows.Count; i++) {
				DataRow row = list.Tables[0].Rows[i];
				// Unlike projects, every task is listed. The name and the id are added in step so
				// the indexes match.
				this.comboBoxTask.Items.Add(row["Name"]);
				int id = (int)row["Id"];
				if (id == taskId) {
					selectedIndex = this.taskIds.Add(id);
				} else {
					this.taskIds.Add(id);
				}
			}
			if (this.comboBoxTask.Items.Count > 0) {
				this.comboBoxTask.SelectedIndex = selectedIndex;
			}
		}

		/// <summary>
		/// Getter for recurrence.
		/// </summary>
		/// <returns></returns>
		private Recurrence GetRecurrence()
		{
			// Reads the recurrence tab as it stands. No Id is set, so callers that update an
			// existing series assign existingRecurrenceId.
			Recurrence detail = new Recurrence();
			detail.StartDate = this.dateTimePickerStartDate.Value;
			detail.EndDate = this.dateTimePickerEndDate.Value;
			detail.Monday = this.checkBoxMonday.Checked;
			detail.Tuesday = this.checkBoxTuesday.Checked;
			detail.Wednesday = this.checkBoxWednesday.Checked;
			detail.Thursday = this.checkBoxThursday.Checked;
			detail.Friday = this.checkBoxFriday.Checked;
			detail.Saturday = this.checkBoxSaturday.Checked;
			detail.Sunday = this.checkBoxSunday.Checked;
			return detail;
		}

		/// <summary>
		/// Setter for recurrence.
		/// </summary>
		/// <param name="recurrence"></param>
		private void SetRecurrence(Recurrence recurrence)
		{
			// Only the start and end pickers are guarded. Setting the start date here must not
			// move the entry date.
			this.dontUpdateStartDate = true;
			this.dateTimePickerStartDate.Value = recurrence.StartDate;
			this.dateTimePickerEndDate.Value = recurrence.EndDate;
			this.dontUpdateStartDate = false;
			this.checkBoxMonday.Checked = recurrence.Monday;
			this.checkBoxTuesday.Checked = recurrence.Tuesday;
			this.checkBoxWednesday.Checked = recurrence.Wednesday;
			this.checkBoxThursday.Checked = recurrence.Thursday;
			this.checkBoxFriday.Checked = recurrence.Friday;
			this.checkBoxSaturday.Checked = recurrence.Saturday;
			this.checkBoxSunday.Checked = recurrence.Sunday;
		}
	}
}
