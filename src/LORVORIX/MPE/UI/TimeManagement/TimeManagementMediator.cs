/*
 * Connects the time-management form's controls to the entry data. The form passes in each control
 * through a Register method. Init then builds a seven-day week, fills the daily or weekly list,
 * and starts the timer and the change notifiers. In the daily view, ListView row i always shows
 * data.Entries[i]; in the weekly view, the seven fixed rows match data.CurrentWeek.Days by index.
 * Navigation, entry commands and notifier callbacks reload from EntryMapper and then restore the
 * selection, and SetEntry keeps the context menu in step with it. Three flags stop the date
 * picker, the day tabs and the weekly selection from triggering each other, and LoadDateData and
 * SynchronizeRecordingTime both lock on data.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;

using System.Drawing;
using System.Windows.Forms;

using Microsoft.WindowsCE.Forms;

using LORVORIX.MPE.DataMapper;
using LORVORIX.MPE.Domain;
using LORVORIX.MPE.Util;

namespace LORVORIX.MPE.UI.TimeManagement
{
	/// <summary>
	/// Owns no control itself: every control field is filled by a Register call. The public methods
	/// dereference those fields without null checks, so all registrations and Init must come first.
	/// </summary>
	public class TimeManagementMediator
	{
		#region Members

		// Registered
		private Form formTimeManagement;
		/// <summary>
		/// Each control field stays null until its Register method runs.
		/// </summary>
		private Panel panelWeeklyViewInfo;
		private Panel panelDailyViewInfo;
		private DateTimePicker dateTimePicker;
		private Label labelDVRHContent;
		private Label labelDVSHContent;
		private Label labelDVTHContent;
		/// <summary>
		/// One ListView is shared by all seven day tabs. UpdateDateFromTab and SelectTab move it,
		/// together with panelDailyViewInfo, into whichever tab is selected.
		/// </summary>
		private ListView listViewDailyView;
		private Label labelWVRHContent;
		private Label labelWVSHContent;
		private Label labelWVTHContent;
		/// <summary>
		/// Holds exactly seven rows, created once in Init and reused by LoadWeekData. Row i is day
		/// i of data.CurrentWeek. SubItems 1, 2 and 3 hold scheduled hours, reported hours and
		/// project names.
		/// </summary>
		private ListView listViewWeeklyView;
		private TabControl tabControlDailyView;
		private InputPanel inputPanel;
		private MenuItem menuItemContextModifyEntry;
		private MenuItem menuItemContextDeleteEntry;

		private Form parentForm;
		private MenuItem menuItemQuitMPE;

		private MenuItem menuItemRegistration;
		private ToolBarButton toolBarButtonDailyView;
		private ToolBarButton toolBarButtonWeeklyView;
		private Label labelWVTHTitle;
		private Label labelWVSHTitle;
		private Label labelWVRHTitle;
		private ColumnHeader columnHeaderWVScheduledHours;
		private ColumnHeader columnHeaderWVReportedHours;
		private ColumnHeader columnHeaderWVProject;
		private ColumnHeader columnHeaderDVProject;
		private ColumnHeader columnHeaderDVTask;
		private ColumnHeader columnHeaderDVType;
		private ColumnHeader columnHeaderDVHours;
		private Label labelDVTHTitle;
		private Label labelDVSHTitle;
		private Label labelDVRHTitle;
		private TabPage tabPageDay1;
		private TabPage tabPageDay2;
		private TabPage tabPageDay3;
		private TabPage tabPageDay4;
		private TabPage tabPageDay5;
		private TabPage tabPageDay6;
		private TabPage tabPageDay7;

		private Panel panelNavigation;
		private ImageButton imageButtonPrevious;
		private ImageButton imageButtonNext;
		private ImageButton imageButtonGotoToday;

		private Panel panelWeeklyView;
		private Panel panelDailyView;
		private Panel panelTimeManagement;
		private MenuItem menuItemContextPauseRecording;
		private MenuItem menuItemContextStartRecording;
		private MenuItem menuItemContextStopRecording;

		/// <summary>
		/// Enabled only after Init has loaded data, and disabled in Close and Quit before the form
		/// closes.
		/// </summary>
		private System.Windows.Forms.Timer timerSynchronizeRecordingTime;
		private MenuItem menuItemContextType;
		private MenuItem menuItemContextReported;
		private MenuItem menuItemContextScheduled;

		/// <summary>
		/// Created and registered in Init with the form cast to each observer interface, so the
		/// form must implement all three or the cast throws. Close and Quit unregister the same
		/// form.
		/// </summary>
		private EntryNotifier entryNotifier;
		private TaskNotifier taskNotifier;
		private ProjectNotifier projectNotifier;

		// Data
		private TimeManagementData data;

		/// <summary>
		/// While true, SetDate does nothing. It is raised around picker assignments that must not
		/// rebuild the view, and during Init's first load.
		/// </summary>
		private bool doNotSetDate;
		/// <summary>
		/// While true, SetEntry does not write the selected weekday back into the picker. SetDate
		/// raises it while it moves the weekly selection itself.
		/// </summary>
		private bool doNotUpdateDate;
		/// <summary>
		/// While true, UpdateDateFromTab does nothing. This keeps a tab change made from code
		/// (SelectTab) from writing the date back and reloading a second time.
		/// </summary>
		private bool doNotUpdateDateFromTab;
		
		/// <summary>
		/// The screen the Activate layout was last computed for. It is null until the first
		/// Activate, which forces the first layout.
		/// </summary>
		private Screen currentScreen;
		
		/// <summary>
		/// True only while Init runs. During that time Activate skips SynchronizeRecordingTime, and
		/// SetEntry takes its daily-view branch.
		/// </summary>
		private bool init;

		#endregion

		#region Public methods

		public TimeManagementMediator()
		{
		}

		/// <summary>
		/// Every Register call must have been made first. standAlone only decides whether the quit
		/// menu item is enabled.
		/// </summary>
		public void Init(bool standAlone)
		{
			// Raised before Activate so that Activate skips SynchronizeRecordingTime. That method
			// locks on data, which stays null until a few lines below, and Monitor.Enter on null
			// throws.
			init = true;
			Activate();		
			PulseNotifier.Pulse();

			// Set the form text to the same as the assembly
			formTimeManagement.Text = ApplicationSingleton.ApplicationName;

			// Set the options
			menuItemQuitMPE.Enabled = !standAlone;

			// Show the DailyView
			panelDailyView.Visible = true;
			panelWeeklyView.Visible = false;
			toolBarButtonDailyView.Pushed = true;

			// Is the program unregistered?
			if(VersionSingleton.DemoVersion)
			{
				menuItemRegistration.Enabled = true;
			}
			else
			{
				menuItemRegistration.Enabled = false;
			}

			// Init internal data
			data = new TimeManagementData();

			// Init the ListView of WeeklyView
			ListViewItem lvi;
			// Build the seven blank four-column rows once. LoadWeekData and
			// SynchronizeRecordingTime index Items[0..6] and SubItems[1..3] directly and would
			// throw without them.
			for(int i=0;i<7;i++)
			{
				lvi = new ListViewItem("");
				lvi.SubItems.Add("");
				lvi.SubItems.Add("");
				lvi.SubItems.Add("");
				listViewWeeklyView.Items.Add(lvi);
			}

			PulseNotifier.Pulse();

			// Set the date information
			doNotSetDate = true;
			doNotUpdateDateFromTab = true;
			// The week must be built around the picker's date before SelectTab runs. SelectTab
			// finds that date with FindDayPosition, and a position of -1 would fail the TabPages
			// index. The two flags stop SetDate and UpdateDateFromTab from reloading while the tab
			// changes.
			data.SetCurrentWeek(GetCurrentDate());
			UpdateTabs();
			SelectTab();
			LoadDateData();
			doNotSetDate = false;
			doNotUpdateDateFromTab = false;

			Application.DoEvents();

			init = false;

			PulseNotifier.Pulse();

			// The timer and notifiers start only after the first load, so no refresh or change
			// callback reaches half-built data.
			timerSynchronizeRecordingTime.Enabled = true;
			entryNotifier = new EntryNotifier();
			entryNotifier.Register((EntryObserver)formTimeManagement);
			taskNotifier = new TaskNotifier();
			taskNotifier.Register((TaskObserver)formTimeManagement);
			projectNotifier = new ProjectNotifier();
			projectNotifier.Register((ProjectObserver)formTimeManagement);

			PulseNotifier.Pulse();
		}

		/// <summary>
		/// Acts only when the pressed button is not already pushed. A pushed button, or any other
		/// button, changes nothing.
		/// </summary>
		public void SwitchView(ToolBarButton button)
		{
			if (!button.Pushed)
			{
				if (button == toolBarButtonDailyView)
				{
					SetDailyViewAsActive();
				}
				else if (button == toolBarButtonWeeklyView)
				{
					SetWeeklyViewAsActive();
				}
			}
		}

		/// <summary>
		/// Rebuilds the visible view around the picker's date, unless doNotSetDate was raised by
		/// the code assigning the picker.
		/// </summary>
		public void SetDate()
		{
			if (!doNotSetDate)
			{
				if (panelDailyView.Visible)
				{
					doNotUpdateDateFromTab = true;
					// Daily order: rebuild the seven days around the date, relabel the tabs, load
					// that day's entries, then select its tab. doNotUpdateDateFromTab stops the
					// tab change in SelectTab from running UpdateDateFromTab's reload again.
					data.SetCurrentWeek(GetCurrentDate());
					UpdateTabs();
					LoadDateData();
					SelectTab();
					doNotUpdateDateFromTab = false;
				}
				else if (panelWeeklyView.Visible)
				{
					// Weekly: reload the week and select the day's row. doNotUpdateDate keeps
					// SetEntry from writing the selected day back into the picker meanwhile.
					DateTime date = GetCurrentDate();
					doNotUpdateDate = true;
					SetWeek(date);
					SelectDay(date);
					doNotUpdateDate = false;
				}
			}
		}

		/// <summary>
		/// Brings the context menu items in line with the current selection. In the weekly view it
		/// also moves the picker to the selected day. Modify and delete need exactly one selected
		/// row with at least one entry behind it.
		/// </summary>
		public void SetEntry()
		{
			if (panelDailyView.Visible || init)
			{
				if (listViewDailyView.SelectedIndices.Count == 1)
				{
					menuItemContextModifyEntry.Enabled = true;
					menuItemContextDeleteEntry.Enabled = true;

					// data.Entries lines up with the daily rows by index, so the selected index
					// picks the entry directly.
					SetRecordingEntry(data.Entries[listViewDailyView.SelectedIndices[0]]);

					menuItemContextType.Enabled = true;
					if(data.Entries[listViewDailyView.SelectedIndices[0]].Type == EntryType.Reported)
					{
						menuItemContextReported.Checked = true;
						menuItemContextScheduled.Checked = false;
					}
					else
					{
						menuItemContextReported.Checked = false;
						menuItemContextScheduled.Checked = true;
					}
				}
				else
				{
					menuItemContextModifyEntry.Enabled = false;
					menuItemContextDeleteEntry.Enabled = false;

					SetNotRecordableEntry();
	
					menuItemContextType.Enabled = false;
				}
			}
			else if (panelWeeklyView.Visible)
			{
				if (listViewWeeklyView.SelectedIndices.Count == 1)
				{
					if (!doNotUpdateDate)
					{
						doNotSetDate = true;
						// The picker follows the selected weekday. doNotSetDate stops SetDate from
						// reloading the week for this write.
						dateTimePicker.Value = data.CurrentWeek.Days[listViewWeeklyView.SelectedIndices[0]].Date;
						doNotSetDate = false;
					}

					if (data.CurrentWeek.Days[listViewWeeklyView.SelectedIndices[0]].Entries.Count == 0)
					{
						menuItemContextModifyEntry.Enabled = false;
						menuItemContextDeleteEntry.Enabled = false;

						SetNotRecordableEntry();
						
						menuItemContextType.Enabled = false;
					}
					else
					{
						menuItemContextModifyEntry.Enabled = true;
						menuItemContextDeleteEntry.Enabled = true;

						// A day with one entry behaves like that entry. With two or more entries,
						// recording stays disabled and neither Reported nor Scheduled is checked,
						// while modify, delete and the type submenu stay enabled.
						if (data.CurrentWeek.Days[listViewWeeklyView.SelectedIndices[0]].Entries.Count == 1)
						{
							SetRecordingEntry(data.CurrentWeek.Days[listViewWeeklyView.SelectedIndices[0]].Entries[0]);

							if(data.CurrentWeek.Days[listViewWeeklyView.SelectedIndices[0]].Entries[0].Type == EntryType.Reported)
							{
								menuItemContextReported.Checked = true;
								menuItemContextScheduled.Checked = false;
							}
							else
							{
								menuItemContextReported.Checked = false;
								menuItemContextScheduled.Checked = true;
							}
						}
						else
						{
							SetNotRecordableEntry();

							menuItemContextReported.Checked = false;
							menuItemContextScheduled.Checked = false;
						}
	
						menuItemContextType.Enabled = true;
					}
				}
				else
				{
					if (!doNotUpdateDate)
					{
						doNotSetDate = true;
						// With no row selected, the picker goes to the first day of the week.
						dateTimePicker.Value = data.CurrentWeek.Days[0].Date;
						doNotSetDate = false;
					}

					menuItemContextModifyEntry.Enabled = false;
					menuItemContextDeleteEntry.Enabled = false;

					SetNotRecordableEntry();

					menuItemContextType.Enabled = false;
				}
			}
		}

		public void Previous()
		{
			if (panelDailyView.Visible)
			{
				PreviousDay();
			}
			else if (panelWeeklyView.Visible)
			{
				PreviousWeek();
			}
		}

		public void Next()
		{
			if (panelDailyView.Visible)
			{
				NextDay();
			}
			else if (panelWeeklyView.Visible)
			{
				NextWeek();
			}
		}

		public void PreviousDay()
		{
			if (panelDailyView.Visible)
			{
				// On the first tab, the previous day lies in the prior week, so only the picker
				// moves, to the day before Days[0]. Otherwise the tab index steps back by one.
				if (tabControlDailyView.SelectedIndex == 0)
				{
					dateTimePicker.Value = data.CurrentWeek.Days[0].Date.AddDays(-1);
				}
				else
				{
					tabControlDailyView.SelectedIndex = tabControlDailyView.SelectedIndex - 1;
				}
			}
			else if (panelWeeklyView.Visible)
			{
				if (listViewWeeklyView.SelectedIndices.Count == 1)
				{
					// Row 0 means the previous day is outside the loaded week. The week is rebuilt
					// around that date, then its row is selected.
					if (listViewWeeklyView.SelectedIndices[0] == 0)
					{
						DateTime date = data.CurrentWeek.Days[0].Date.AddDays(-1);
						SetWeek(date);
						SelectDay(date);
					}
					else
					{
						SelectDay(data.CurrentWeek.Days[listViewWeeklyView.SelectedIndices[0]-1].Date);
					}
				}

				SetEntry();
			}
		}

		public void NextDay()
		{
			if (panelDailyView.Visible)
			{
				// Mirror of PreviousDay: stepping past the last tab or row rebuilds the week
				// around the day after Days[6].
				if (tabControlDailyView.SelectedIndex == 6)
				{
					dateTimePicker.Value = data.CurrentWeek.Days[6].Date.AddDays(1);
				}
				else
				{
					tabControlDailyView.SelectedIndex = tabControlDailyView.SelectedIndex + 1;
				}
			}
			else if (panelWeeklyView.Visible)
			{
				if (listViewWeeklyView.SelectedIndices.Count == 1)
				{
					if (listViewWeeklyView.SelectedIndices[0] == 6)
					{
						DateTime date = data.CurrentWeek.Days[6].Date.AddDays(1);
						SetWeek(date);
						SelectDay(date);
					}
					else
					{
						SelectDay(data.CurrentWeek.Days[listViewWeeklyView.SelectedIndices[0]+1].Date);
					}
				}
			}
		}

		public void PreviousWeek()
		{
			if (panelDailyView.Visible)
			{
				// The daily view keeps the weekday: the picker moves seven days back from the
				// selected tab's date. The weekly view shifts the whole week from its first day
				// and selects no row.
				dateTimePicker.Value = data.CurrentWeek.Days[tabControlDailyView.SelectedIndex].Date.AddDays(-7);
			}
			else if (panelWeeklyView.Visible)
			{
				SetWeek(data.CurrentWeek.Days[0].Date.AddDays(-7));
			}

			SetEntry();
		}

		public void NextWeek()
		{
			if (panelDailyView.Visible)
			{
				dateTimePicker.Value = data.CurrentWeek.Days[tabControlDailyView.SelectedIndex].Date.AddDays(7);
			}
			else if (panelWeeklyView.Visible)
			{
				SetWeek(data.CurrentWeek.Days[0].Date.AddDays(7));
			}

			SetEntry();
		}

		public void GoToToday()
		{
			if (panelDailyView.Visible)
			{
				dateTimePicker.Value = DateTime.Now;
			}
			else if (panelWeeklyView.Visible)
			{
				// The time is stripped because week days are stored without time and
				// FindDayPosition compares with Equals. A result of -1 means today is outside the
				// loaded week, which is then rebuilt around it.
				DateTime today = Calendar.GetDateWithoutTime(DateTime.Now);

				int pos = FindDayPosition(today);
				if (pos == -1)
				{
					SetWeek(today);
					SelectDay(today);
				}
				else
				{
					SelectDay(pos);
				}

				SetEntry();
			}
		}

		/// <summary>
		/// The new-entry form opens on the picked date in the daily view. In the weekly view it
		/// opens on the selected weekday, or on the week's first day when no row is selected.
		/// </summary>
		public void AddEntry()
		{
			if (panelDailyView.Visible)
			{
				FormManager.ShowDialogForm(formTimeManagement, new EntryForm(formTimeManagement, GetCurrentDate()));
			}
			else if (panelWeeklyView.Visible)
			{
				if (listViewWeeklyView.SelectedIndices.Count == 1)
				{
					FormManager.ShowDialogForm(formTimeManagement, new EntryForm(formTimeManagement, data.CurrentWeek.Days[listViewWeeklyView.SelectedIndices[0]].Date));
				}
				else
				{
					FormManager.ShowDialogForm(formTimeManagement, new EntryForm(formTimeManagement, data.CurrentWeek.Days[0].Date));
				}
			}	
		}

		/// <summary>
		/// A day with several entries cannot be edited from its weekly row, so the view switches to
		/// daily, where one entry can be picked. A day with no entries does nothing.
		/// </summary>
		public void ModifyEntry()
		{
			if (panelDailyView.Visible)
			{
				if (listViewDailyView.SelectedIndices.Count == 1)
				{
					FormManager.ShowDialogForm(formTimeManagement, new EntryForm(formTimeManagement, data.Entries[listViewDailyView.SelectedIndices[0]].Id));
				}
			}
			else if (panelWeeklyView.Visible)
			{
				if (listViewWeeklyView.SelectedIndices.Count == 1)
				{
					if (data.CurrentWeek.Days[listViewWeeklyView.SelectedIndices[0]].Entries.Count == 1)
					{
						FormManager.ShowDialogForm(formTimeManagement, new EntryForm(formTimeManagement, data.CurrentWeek.Days[listViewWeeklyView.SelectedIndices[0]].Entries[0].Id));
					}
					else if (data.CurrentWeek.Days[listViewWeeklyView.SelectedIndices[0]].Entries.Count > 1)
					{
						SetDailyViewAsActive();
					}
				}
			}
		}

		/// <summary>
		/// Asks for confirmation, deletes through the private overload, then notifies once. For a
		/// weekly day with several entries, one confirmation covers all of them, and
		/// EntryNotifier.Delete receives only the first id.
		/// </summary>
		public void DeleteEntry()
		{
			try
			{
				// Shared by every deletion in this call, so the recurrence question is asked at
				// most once.
				bool alreadyAsked = false;
				bool deleteRecurrence = false;

				if (panelDailyView.Visible)
				{
					if (listViewDailyView.SelectedIndices.Count == 1)
					{
						if (DeleteEntryMessageBox.Show() == DialogResult.Yes)
						{
							int entryId = data.Entries[listViewDailyView.SelectedIndices[0]].Id;
							DeleteEntry(entryId, ref alreadyAsked, ref deleteRecurrence);
							EntryNotifier.Delete(entryId);
						}
					}
				}
				else if (panelWeeklyView.Visible)
				{
					if (listViewWeeklyView.SelectedIndices.Count == 1)
					{
						EntryInfoList entries = data.CurrentWeek.Days[listViewWeeklyView.SelectedIndices[0]].Entries;

						if (entries.Count == 1)
						{
							if (DeleteEntryMessageBox.Show() == DialogResult.Yes)
							{
								int entryId = entries[0].Id;
								DeleteEntry(entryId, ref alreadyAsked, ref deleteRecurrence);
								EntryNotifier.Delete(entryId);
							}
						}
						else if (entries.Count > 1)
						{
							if (DeleteEntriesMessageBox.Show() == DialogResult.Yes)
							{
								int entryId = entries[0].Id;
								DeleteEntry(entryId, ref alreadyAsked, ref deleteRecurrence);
								for(int i = 1; i < entries.Count; i++)
								{
									DeleteEntry(entries[i].Id, ref alreadyAsked, ref deleteRecurrence);
								}
								EntryNotifier.Delete(entryId);
							}
						}
					}
				}
			}
			finally
			{
				// The private overload may switch to the wait cursor, so the cursor is reset here
				// whatever happens.
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// alreadyAsked and deleteRecurrence carry the user's answer from one call to the next.
		/// Trace for three recurring entries: the first call asks, gets Yes, and deletes with true.
		/// The next two find both flags true and delete with true without asking. A non-recurring
		/// entry is always deleted with false and leaves both flags unchanged.
		/// </summary>
		private void DeleteEntry(int entryId, ref bool alreadyAsked, ref bool deleteRecurrence)
		{
			if (EntryMapper.IsRecurringEntry(entryId))
			{
				if (alreadyAsked)
				{
					if (deleteRecurrence)
					{
						EntryMapper.Delete(entryId, true);
						return;
					}
				}
				
				if (alreadyAsked && !deleteRecurrence)
				{
					EntryMapper.Delete(entryId, false);
					return;
				}

				// First recurring entry of the batch: the answer decides whether the recurrence is
				// deleted too, and it is remembered for the rest.
				if (DeleteRecurrenceMessageBox.Show() == DialogResult.Yes)
				{
					Application.DoEvents();
					Cursor.Current = Cursors.WaitCursor;
					EntryMapper.Delete(entryId, true);
					deleteRecurrence = true;
				}
				else
				{
					EntryMapper.Delete(entryId, false);
					deleteRecurrence = false;
				}

				alreadyAsked = true;
			}
			else
			{
				EntryMapper.Delete(entryId, false);
			}
		}

		/// <summary>
		/// Starts recording the single selected entry. If the entry already has hours, the user is
		/// asked whether to record again, and No returns before anything changes. The reload clears
		/// the list, so the row at the same position is selected again afterwards.
		/// </summary>
		public void StartRecording()
		{
			if (panelDailyView.Visible)
			{
				if (listViewDailyView.SelectedIndices.Count == 1)
				{
					int position = listViewDailyView.SelectedIndices[0];
					EntryInfo entry = data.Entries[position];

					if (entry.Hours.Value > 0)
					{
						if (ReRecordMessageBox.Show() == DialogResult.No)
						{
							return;
						}
					}

					EntryMapper.StartRecording(entry.Id);

					LoadDateData();
					listViewDailyView.Items[position].Selected = true;
				}
			}
			else if (panelWeeklyView.Visible)
			{
				// In the weekly view, recording is possible only for a day with exactly one entry.
				if (listViewWeeklyView.SelectedIndices.Count == 1 && 
					data.CurrentWeek.Days[listViewWeeklyView.SelectedIndices[0]].Entries.Count == 1)
				{
					int position = listViewWeeklyView.SelectedIndices[0];
					EntryInfo entry = data.CurrentWeek.Days[position].Entries[0];

					if (entry.Hours.Value > 0)
					{
						if (ReRecordMessageBox.Show() == DialogResult.No)
						{
							return;
						}
					}

					EntryMapper.StartRecording(entry.Id);

					LoadWeekData();
					listViewWeeklyView.Items[position].Selected = true;
					// SetEntry sets the recording menu items from the entry's state after the
					// reload.
					this.SetEntry();
				}
			}
		}

		/// <summary>
		/// Same selection rules and reload-then-reselect steps as StartRecording, without the
		/// re-record question.
		/// </summary>
		public void StopRecording()
		{
			if (panelDailyView.Visible)
			{
				if (listViewDailyView.SelectedIndices.Count == 1)
				{
					int position = listViewDailyView.SelectedIndices[0];

					EntryMapper.StopRecording(data.Entries[position].Id);

					LoadDateData();
					listViewDailyView.Items[position].Selected = true;
				}
			}
			else if (panelWeeklyView.Visible)
			{
				if (listViewWeeklyView.SelectedIndices.Count == 1 && 
					data.CurrentWeek.Days[listViewWeeklyView.SelectedIndices[0]].Entries.Count == 1)
				{
					int position = listViewWeeklyView.SelectedIndices[0];

					EntryMapper.StopRecording(data.CurrentWeek.Days[position].Entries[0].Id);

					LoadWeekData();
					listViewWeeklyView.Items[position].Selected = true;
					this.SetEntry();
				}
			}
		}

		/// <summary>
		/// One call serves both pause and continue. SetRecordingEntry labels the menu item
		/// according to whether the entry is running.
		/// </summary>
		public void PauseRecording()
		{
			if (panelDailyView.Visible)
			{
				if (listViewDailyView.SelectedIndices.Count == 1)
				{
					int position = listViewDailyView.SelectedIndices[0];

					EntryMapper.PauseRecording(data.Entries[position].Id);

					LoadDateData();
					listViewDailyView.Items[position].Selected = true;
				}
			}
			else if (panelWeeklyView.Visible)
			{
				if (listViewWeeklyView.SelectedIndices.Count == 1 && 
					data.CurrentWeek.Days[listViewWeeklyView.SelectedIndices[0]].Entries.Count == 1)
				{
					int position = listViewWeeklyView.SelectedIndices[0];

					EntryMapper.PauseRecording(data.CurrentWeek.Days[position].Entries[0].Id);

					LoadWeekData();
					listViewWeeklyView.Items[position].Selected = true;
					this.SetEntry();
				}
			}
		}

		public void SetReported()
		{
			SetEntryType(EntryType.Reported);
		}

		public void SetScheduled()
		{
			SetEntryType(EntryType.Scheduled);
		}

		/// <summary>
		/// Refreshes the hours of running recordings to the current time without reloading from
		/// EntryMapper. An entry counts as running when IsRecording is set, its stored hours are 0
		/// and RecordingTime is above 0. Its hours then run from the RecordingTime ticks to now.
		/// Cells and labels are written only when their text changes.
		/// </summary>
		public void SynchronizeRecordingTime()
		{		
			EntryInfo entry;

			Hours scheduledHours = new Hours();
			Hours reportedHours = new Hours();
			Hours hours;

			bool changed = false;

			// Takes the same lock as LoadDateData, so the entries are not cleared and refilled
			// while they are summed here.
			Monitor.Enter(data);

			try
			{
				if (panelDailyView.Visible)
				{
					for(int i = 0; i < data.Entries.Count; i++)
					{
						entry = data.Entries[i];
						hours = entry.Hours;

						// Only a running entry's hours move between loads. Paused or stopped
						// entries keep their stored hours.
						if (entry.IsRecording && entry.Hours.Value == 0 && entry.RecordingTime > 0)
						{
							hours = new Hours(new DateTime(entry.RecordingTime), DateTime.Now);

							// Comparing the formatted text skips rewriting a cell whose text is
							// unchanged, for example when the elapsed hours format the same.
							if (hours.ToString() != listViewDailyView.Items[i].SubItems[3].Text)
							{
								listViewDailyView.Items[i].SubItems[3].Text = hours.ToString();
								changed = true;
							}
						}

						if (entry.Type == EntryType.Scheduled)
						{
							scheduledHours = scheduledHours.Add(hours);
						}
						else if (entry.Type == EntryType.Reported)
						{
							reportedHours = reportedHours.Add(hours);
						}
					}

					// Totals are summed on every call but written only when a row changed. A day
					// with no running entry keeps the labels LoadDateData set.
					if (changed) 
					{
						labelDVSHContent.Text = scheduledHours.ToString();
						labelDVRHContent.Text = reportedHours.ToString();
						labelDVTHContent.Text = scheduledHours.Add(reportedHours).ToString();
					}
				}
				else if (panelWeeklyView.Visible)
				{
					for(int i = 0; i < data.CurrentWeek.Days.Count; i++)
					{
						Hours dayScheduledHours = new Hours();
						Hours dayReportedHours = new Hours();

						string text;

						for(int j = 0; j < data.CurrentWeek.Days[i].Entries.Count; j++)
						{
							entry = data.CurrentWeek.Days[i].Entries[j];
							hours = entry.Hours;

							if (entry.IsRecording && entry.Hours.Value == 0 && entry.RecordingTime > 0)
							{
								hours = new Hours(new DateTime(entry.RecordingTime), DateTime.Now);
							}

							if (entry.Type == EntryType.Scheduled)
							{
								dayScheduledHours = dayScheduledHours.Add(hours);
							}
							else if (entry.Type == EntryType.Reported)
							{
								dayReportedHours = dayReportedHours.Add(hours);
							}
						}

						// Zero shows as an empty cell, matching UpdateDay, which leaves zero
						// totals blank.
						if (dayScheduledHours.Value == 0)
						{
							text = "";
						}
						else
						{
							text = dayScheduledHours.ToString();
						}

						if (text != listViewWeeklyView.Items[i].SubItems[1].Text)
						{
							listViewWeeklyView.Items[i].SubItems[1].Text = text;
							changed = true;
						}

						if (dayReportedHours.Value == 0)
						{
							text = "";
						}
						else
						{
							text = dayReportedHours.ToString();
						}

						if (text != listViewWeeklyView.Items[i].SubItems[2].Text)
						{
							listViewWeeklyView.Items[i].SubItems[2].Text = text;
							changed = true;
						}

						// Week totals add the per-day sums, including running entries at their
						// current elapsed hours.
						scheduledHours = scheduledHours.Add(dayScheduledHours);
						reportedHours = reportedHours.Add(dayReportedHours);
					}

					if (changed)
					{
						labelWVSHContent.Text = scheduledHours.ToString();
						labelWVRHContent.Text = reportedHours.ToString();
						labelWVTHContent.Text = scheduledHours.Add(reportedHours).ToString();
					}
				}
			}
			finally
			{
				Monitor.Exit(data);
			}
		}

		/// <summary>
		/// A null entry means the change is not tied to one entry: the current view is reloaded and
		/// the selected position restored. Otherwise the view moves to the entry's date and selects
		/// it.
		/// </summary>
		public void NotifyInsertEntry(Entry entry)
		{
			if (panelDailyView.Visible)
			{
				if (entry == null)
				{
					int pos = -1;

					if (listViewDailyView.SelectedIndices.Count == 1)
					{
						pos = listViewDailyView.SelectedIndices[0];
					}

					LoadDateData();

					if (pos != -1)
					{
						listViewDailyView.Items[pos].Selected = true;
					}
				}
				else
				{
					// A different date is shown by moving the picker; the same date only needs a
					// reload. SelectEntry then finds the row by id and selects nothing if the id
					// is missing.
					if (!GetCurrentDate().Equals(Calendar.GetDateWithoutTime(entry.Date)))
					{
						dateTimePicker.Value = entry.Date;
					}
					else
					{
						LoadDateData();
					}

					SelectEntry(entry.Id);
				}
			}
			else if (panelWeeklyView.Visible)
			{
				if (entry == null)
				{
					LoadWeekData();
				}
				else
				{
					int pos = FindDayPosition(Calendar.GetDateWithoutTime(entry.Date));

					// FindDayPosition returns -1 when the date is outside the loaded week. The
					// week is then rebuilt around the entry's date.
					if (pos < 0 || pos > 6)
					{
						SetWeek(entry.Date);
					}
					else
					{
						LoadWeekData();
					}

					// If there isn't any selected day or the selected day is not the same as the day of the new entry
					if (listViewWeeklyView.SelectedIndices.Count == 1)
					{
						if (data.CurrentWeek.Days[listViewWeeklyView.SelectedIndices[0]].Date != Calendar.GetDateWithoutTime(entry.Date))
						{
							this.SelectDay(entry.Date);
						}
					}
					else
					{
						this.SelectDay(entry.Date);
					}
				}

				this.SetEntry();
			}
		}

		public void NotifyUpdateEntry(Entry entry)
		{
			int pos = -1;

			if (panelDailyView.Visible)
			{
				// If the date to which the entry belongs is different than the current selected date
				if (!GetCurrentDate().Equals(Calendar.GetDateWithoutTime(entry.Date)))
				{
					// Set the current date to the date of the updated entry
					dateTimePicker.Value = entry.Date;

					// Select de modified entry
					SelectEntry(entry.Id);
				}
				else
				{
					if (listViewDailyView.SelectedIndices.Count == 1)
					{
						pos = listViewDailyView.SelectedIndices[0];
					}

					LoadDateData();

					if (pos != -1)
					{
						listViewDailyView.Items[pos].Selected = true;
					}
				}
			}
			else if (panelWeeklyView.Visible)
			{
				// The weekly view handles an update exactly like an insert.
				this.NotifyInsertEntry(entry);
			}
		}

		/// <summary>
		/// Reloads the visible view and refreshes the menu. Unlike the update callbacks, it
		/// restores no selected position after the reload.
		/// </summary>
		public void NotifyDeleteEntry(int entryId)
		{
			if (panelDailyView.Visible)
			{
				LoadDateData();
			}
			else if (panelWeeklyView.Visible)
			{
				LoadWeekData();
			}

			this.SetEntry();
		}

		/// <summary>
		/// Only the daily view shows task names, so the weekly view is left as it is.
		/// </summary>
		public void NotifyUpdateTask()
		{
			if (panelDailyView.Visible)
			{
				int pos = -1;

				if (listViewDailyView.SelectedIndices.Count == 1)
				{
					pos = listViewDailyView.SelectedIndices[0];
				}

				LoadDateData();

				if (pos != -1)
				{
					listViewDailyView.Items[pos].Selected = true;
				}
			}
		}

		/// <summary>
		/// Both views show project names, so both reload and keep the selected position.
		/// </summary>
		public void NotifyUpdateProject()
		{
			int pos = -1;

			if (panelDailyView.Visible)
			{
				if (listViewDailyView.SelectedIndices.Count == 1)
				{
					pos = listViewDailyView.SelectedIndices[0];
				}

				LoadDateData();

				if (pos != -1)
				{
					listViewDailyView.Items[pos].Selected = true;
				}
			}
			else if (panelWeeklyView.Visible)
			{
				if (listViewWeeklyView.SelectedIndices.Count == 1)
				{
					pos = listViewWeeklyView.SelectedIndices[0];
				}

				LoadWeekData();

				if (pos != -1)
				{
					listViewWeeklyView.Items[pos].Selected = true;
				}
			}
		}

		/// <summary>
		/// Moves the picker to the selected tab's day, moves the shared list and info panel into
		/// that tab, then loads its entries. doNotSetDate keeps SetDate from rebuilding the week
		/// for a date already inside it.
		/// </summary>
		public void UpdateDateFromTab()
		{
			if (!doNotUpdateDateFromTab)
			{
				doNotSetDate = true;

				dateTimePicker.Value = data.CurrentWeek.Days[tabControlDailyView.SelectedIndex].Date;

				// Move the TimesListView and the DateInfoPanel to the new selected tab
				for (int i = 0; i <tabControlDailyView.TabPages.Count; i++)
				{
					// Remove both controls from every page first, since either may sit in
					// whichever page held them before.
					tabControlDailyView.TabPages[i].Controls.Remove(this.listViewDailyView);

					tabControlDailyView.TabPages[i].Controls.Remove(this.panelDailyViewInfo);
				}

				TabPage newTabPage = tabControlDailyView.TabPages[tabControlDailyView.SelectedIndex];
				listViewDailyView.Parent = newTabPage;
				panelDailyViewInfo.Parent = newTabPage;

				// Load the entries of the new selected day
				LoadDateData();

				doNotSetDate = false;
			}
		}

		/// <summary>
		/// Lays out the navigation bar, tab pages, column headers and info labels for the visible
		/// desktop, but only when the screen differs from the last one laid out. Outside Init it
		/// then refreshes the running recording times.
		/// </summary>
		public void Activate()
		{
			Screen screen = Screen.Current;

			if (currentScreen == null || !currentScreen.Equals(screen))
			{
				Rectangle visibleDesktop = inputPanel.VisibleDesktop;

				// panelNavigation
				panelNavigation.Bounds = new Rectangle(0, 0, visibleDesktop.Width, 22);

				// dateTimePicker
				dateTimePicker.Bounds = new Rectangle(1, 1, 88, 20);

				// imageButtonGotoToday
				imageButtonGotoToday.Bounds = new Rectangle(visibleDesktop.Width - 89, 1, 50, 20);

				// imageButtonPrevious
				imageButtonPrevious.Bounds = new Rectangle(visibleDesktop.Width - 38, 1, 18, 20);

				// imageButtonNext
				imageButtonNext.Bounds = new Rectangle(visibleDesktop.Width - 19, 1, 18, 20);

				// tabPageDay
				tabPageDay1.Bounds = new Rectangle(4, 4, screen.Bounds.Width - 8, visibleDesktop.Height);
				tabPageDay2.Bounds = new Rectangle(4, 4, screen.Bounds.Width - 8, visibleDesktop.Height);
				tabPageDay3.Bounds = new Rectangle(4, 4, screen.Bounds.Width - 8, visibleDesktop.Height);
				tabPageDay4.Bounds = new Rectangle(4, 4, screen.Bounds.Width - 8, visibleDesktop.Height);
				tabPageDay5.Bounds = new Rectangle(4, 4, screen.Bounds.Width - 8, visibleDesktop.Height);
				tabPageDay6.Bounds = new Rectangle(4, 4, screen.Bounds.Width - 8, visibleDesktop.Height);
				tabPageDay7.Bounds = new Rectangle(4, 4, screen.Bounds.Width - 8, visibleDesktop.Height);

				// columnHeaderWVScheduledHours
				columnHeaderWVScheduledHours.Width = 50;

				// columnHeaderWVReportedHours
				columnHeaderWVReportedHours.Width = 50;

				// columnHeaderWVProject
				columnHeaderWVProject.Width = 150;

				// Width beyond 240 is split two thirds to the project column and one third to the
				// task column. The next assignment then sets the project width to whatever task,
				// type and hours leave. At width 240: res is 0, task 60, and project becomes
				// 240-60-25-50 = 105. At width 480: res is 240, task 140, and project becomes
				// 480-140-25-50 = 265.
				int res = visibleDesktop.Width - 240;

				// columnHeaderDVProject
				columnHeaderDVProject.Width = 104 + (res * 2) / 3;

				// columnHeaderDVTask
				columnHeaderDVTask.Width = 60 + (res / 3);

				// columnHeaderDVType
				columnHeaderDVType.Width = 25;

				// columnHeaderDVHours
				columnHeaderDVHours.Width = 50;

				// Fit the ColumnHeaders to the parent's width
				columnHeaderDVProject.Width = columnHeaderDVProject.Width + visibleDesktop.Width - columnHeaderDVProject.Width - columnHeaderDVTask.Width - columnHeaderDVType.Width - columnHeaderDVHours.Width;

				// DailyViewInfoPanel
				labelDVSHTitle.Bounds = new Rectangle(4, 2, 70, 16);
				// Each content label ends 2 pixels left of mid-screen. At width 240 it spans 74 to
				// 118, and the totals title starts at 124.
				labelDVSHContent.Bounds = new Rectangle((screen.Bounds.Width / 2) - 46, 2, 44, 16);

				labelDVRHTitle.Bounds = new Rectangle(4, 20, 70, 16);
				labelDVRHContent.Bounds = new Rectangle((screen.Bounds.Width / 2) - 46, 20, 44, 16);

				labelDVTHTitle.Bounds = new Rectangle((screen.Bounds.Width / 2) + 4, 2, 70, 16);
				labelDVTHContent.Bounds = new Rectangle(screen.Bounds.Width - 48, 2, 44, 16);

				// WeeklyViewInfoPanel
				labelWVSHTitle.Bounds = new Rectangle(4, 2, 70, 16);
				labelWVSHContent.Bounds = new Rectangle((screen.Bounds.Width / 2) - 46, 2, 44, 16);

				labelWVRHTitle.Bounds = new Rectangle(4, 20, 70, 16);
				labelWVRHContent.Bounds = new Rectangle((screen.Bounds.Width / 2) - 46, 20, 44, 16);

				labelWVTHTitle.Bounds = new Rectangle((screen.Bounds.Width / 2) + 4, 2, 70, 16);
				labelWVTHContent.Bounds = new Rectangle(screen.Bounds.Width - 48, 2, 44, 16);

				// Remembered so that later activations on the same screen skip the layout.
				currentScreen = screen;
			}

			// Do not synchronize the recording time at initialization time
			if(!init)
			{
				this.SynchronizeRecordingTime();
			}
		}

		/// <summary>
		/// Sizes the panels and lists to the desktop area the input panel leaves, shifted by the
		/// screen offset. Each list starts at y 22, below the navigation bar, and ends where its
		/// info panel begins. The daily list ends at 22 + (H - 81 + offset) = H - 59 + offset, the
		/// daily panel's top. The weekly list ends at H - 37 + offset, the weekly panel's top.
		/// </summary>
		public void GotFocus()
		{	
			Screen screen = Screen.Current;

			// Available size on screen
			Rectangle availableSize = screen.GetVisibleDesktop(this.inputPanel);

			// Offset to adjust the size when the layout is moved
			int offset = screen.Offset;

			// tabControlDailyView
			tabControlDailyView.Bounds = new Rectangle(0, 0, availableSize.Width, availableSize.Height + 1 + offset);

			// panelDailyViewInfo
			panelDailyViewInfo.Bounds = new Rectangle(0, availableSize.Height - 59 + offset, availableSize.Width, 37);
			
			// listViewDailyView
			listViewDailyView.Bounds = new Rectangle(-1, 22, availableSize.Width + 2, availableSize.Height - 81 + offset);

			// panelDailyView
			panelDailyView.Bounds = new Rectangle(0, 0, availableSize.Width, availableSize.Height + 1);

			// listViewWeeklyView
			listViewWeeklyView.Bounds = new Rectangle(-1, 22, availableSize.Width + 2, availableSize.Height - 59 + offset);

			// panelWeeklyViewInfo
			panelWeeklyViewInfo.Bounds = new Rectangle(0, availableSize.Height - 37 + offset, availableSize.Width, 37);

			// panelWeeklyView
			panelWeeklyView.Bounds = new Rectangle(0, 0, availableSize.Width, availableSize.Height + 1);

			// panelTimeManagement
			panelTimeManagement.Bounds = new Rectangle(0, 0, availableSize.Width, availableSize.Height + 1);
		}

		public void ShowProjects()
		{
			FormManager.ShowDialogForm(formTimeManagement, new ProjectsForm(formTimeManagement));
		}

		public void ShowTasks()
		{		
			FormManager.ShowDialogForm(formTimeManagement, new TasksForm(formTimeManagement));
		}

		public void ShowReports()
		{
			FormManager.ShowDialogForm(formTimeManagement, new ReportFiltersForm(formTimeManagement));
		}

		/// <summary>
		/// Does nothing if no parent form was registered.
		/// </summary>
		public void BringParentFormToFront()
		{
			if (parentForm != null)
			{
				parentForm.BringToFront();
			}
		}

		/// <summary>
		/// Stops the timer and unregisters the form before closing it. Needs Init to have run,
		/// since the notifiers are created there.
		/// </summary>
		public void Close()
		{
			timerSynchronizeRecordingTime.Enabled = false;
			entryNotifier.Unregister((EntryObserver)formTimeManagement);
			taskNotifier.Unregister((TaskObserver)formTimeManagement);
			projectNotifier.Unregister((ProjectObserver)formTimeManagement);

			this.formTimeManagement.Close();
		}

		/// <summary>
		/// Same teardown as Close, followed by MPENotifier.Quit.
		/// </summary>
		public void Quit()
		{
			timerSynchronizeRecordingTime.Enabled = false;
			entryNotifier.Unregister((EntryObserver)formTimeManagement);
			taskNotifier.Unregister((TaskObserver)formTimeManagement);
			projectNotifier.Unregister((ProjectObserver)formTimeManagement);

			this.formTimeManagement.Close();

			MPENotifier.Quit();
		}

		public void ShowAbout()
		{
			FormManager.ShowDialogForm(formTimeManagement, new AboutForm(formTimeManagement));
		}

		public void ShowInformation()
		{		
			FormManager.ShowDialogForm(formTimeManagement, new InformationForm(formTimeManagement));
		}

		/// <summary>
		/// The key is stored and the menu item disabled only when the dialog returns Yes and
		/// reports Registered. Otherwise registration stays available.
		/// </summary>
		public void ShowRegistration()
		{
			RegistrationForm registrationForm = new RegistrationForm(formTimeManagement);
			FormManager.ShowDialogForm(formTimeManagement, registrationForm);

			if (registrationForm.Result == DialogResult.Yes && registrationForm.Registered)
			{
				VersionSingleton.Register(registrationForm.Key);
				menuItemRegistration.Enabled = false;
			}
		}

		public void ShowContent()
		{
			Shell.RunCommand("peghelp.exe", "MPETimeManagement.htm#Main_Contents");
		}

		public void ImportCsv()
		{
			FormManager.ShowDialogForm(formTimeManagement, new ImportCsvForm(formTimeManagement));
		}

		public void ExportCsv()
		{			
			FormManager.ShowDialogForm(formTimeManagement, new ExportCsvForm(formTimeManagement));
		}
		
		#endregion

		#region several methods
		#region register

		/// <summary>
		/// Each Register method only stores its control, with no checks, and all of them must run
		/// before Init.
		/// </summary>
		public void RegisterFormTimeManagement(Form formTimeManagement)
		{
			this.formTimeManagement = formTimeManagement;
		}

		public void RegisterPanelWeeklyViewInfo(Panel panelWeeklyViewInfo)
		{
			this.panelWeeklyViewInfo = panelWeeklyViewInfo;
		}

		public void RegisterPanelDailyViewInfo(Panel panelDailyViewInfo)
		{
			this.panelDailyViewInfo = panelDailyViewInfo;
		}

		public void RegisterDateTimePicker(DateTimePicker dateTimePicker)
		{
			this.dateTimePicker = dateTimePicker;
		}

		public void RegisterLabelDVRHContent(Label labelDVRHContent)
		{
			this.labelDVRHContent = labelDVRHContent;
		}

		public void RegisterLabelDVSHContent(Label labelDVSHContent)
		{
			this.labelDVSHContent = labelDVSHContent;
		}

		public void RegisterLabelDVTHContent(Label labelDVTHContent)
		{
			this.labelDVTHContent = labelDVTHContent;
		}

		public void RegisterListViewDailyView(ListView listViewDailyView)
		{
			this.listViewDailyView = listViewDailyView;
		}

		public void RegisterLabelWVRHContent(Label labelWVRHContent)
		{
			this.labelWVRHContent = labelWVRHContent;
		}

		public void RegisterLabelWVSHContent(Label labelWVSHContent)
		{
			this.labelWVSHContent = labelWVSHContent;	
		}

		public void RegisterLabelWVTHContent(Label labelWVTHContent)
		{
			this.labelWVTHContent = labelWVTHContent;
		}

		public void RegisterListViewWeeklyView(ListView listViewWeeklyView)
		{
			this.listViewWeeklyView = listViewWeeklyView;
		}

		public void RegisterTabControlDailyView(TabControl tabControlDailyView)
		{
			this.tabControlDailyView = tabControlDailyView;
		}

		public void RegisterMenuItemContextModifyEntry(MenuItem menuItemContextModifyEntry)
		{
			this.menuItemContextModifyEntry = menuItemContextModifyEntry;
		}

		public void RegisterMenuItemContextDeleteEntry(MenuItem menuItemContextDeleteEntry)
		{
			this.menuItemContextDeleteEntry = menuItemContextDeleteEntry;
		}

		public void RegisterInputPanel(InputPanel inputPanel)
		{
			this.inputPanel = inputPanel;
		}

		public void RegisterParentForm(Form parentForm)
		{
			this.parentForm = parentForm;
		}

		public void RegisterMenuItemQuitMPE(MenuItem menuItemQuitMPE)
		{
			this.menuItemQuitMPE = menuItemQuitMPE;
		}
		
		public void RegisterMenuItemRegistration(MenuItem menuItemRegistration)
		{
			this.menuItemRegistration = menuItemRegistration;
		}
		
		public void RegisterToolBarButtonDailyView(ToolBarButton toolBarButtonDailyView)
		{
			this.toolBarButtonDailyView = toolBarButtonDailyView;
		}
		
		public void RegisterToolBarButtonWeeklyView(ToolBarButton toolBarButtonWeeklyView)
		{
			this.toolBarButtonWeeklyView = toolBarButtonWeeklyView;
		}
		
		public void RegisterLabelWVTHTitle(Label labelWVTHTitle)
		{
			this.labelWVTHTitle = labelWVTHTitle;
		}

		public void RegisterLabelWVSHTitle(Label labelWVSHTitle)
		{
			this.labelWVSHTitle = labelWVSHTitle;
		}

		public void RegisterLabelWVRHTitle(Label labelWVRHTitle)
		{
			this.labelWVRHTitle = labelWVRHTitle;
		}

		public void RegisterColumnHeaderWVScheduledHours(ColumnHeader columnHeaderWVScheduledHours)
		{
			this.columnHeaderWVScheduledHours = columnHeaderWVScheduledHours;
		}

		public void RegisterColumnHeaderWVReportedHours(ColumnHeader columnHeaderWVReportedHours)
		{
			this.columnHeaderWVReportedHours = columnHeaderWVReportedHours;
		}

		public void RegisterColumnHeaderWVProject(ColumnHeader columnHeaderWVProject)
		{
			this.columnHeaderWVProject = columnHeaderWVProject;
		}

		public void RegisterColumnHeaderDVProject(ColumnHeader columnHeaderDVProject)
		{
			this.columnHeaderDVProject = columnHeaderDVProject;
		}

		public void RegisterColumnHeaderDVTask(ColumnHeader columnHeaderDVTask)
		{
			this.columnHeaderDVTask = columnHeaderDVTask;
		}

		public void RegisterColumnHeaderDVType(ColumnHeader columnHeaderDVType)
		{
			this.columnHeaderDVType = columnHeaderDVType;
		}

		public void RegisterColumnHeaderDVHours(ColumnHeader columnHeaderDVHours)
		{
			this.columnHeaderDVHours = columnHeaderDVHours;
		}

		public void RegisterLabelDVTHTitle(Label labelDVTHTitle)
		{
			this.labelDVTHTitle = labelDVTHTitle;
		}

		public void RegisterLabelDVSHTitle(Label labelDVSHTitle)
		{
			this.labelDVSHTitle = labelDVSHTitle;
		}

		public void RegisterLabelDVRHTitle(Label labelDVRHTitle)
		{
			this.labelDVRHTitle = labelDVRHTitle;
		}

		public void RegisterTabPageDay1(TabPage tabPageDay1)
		{
			this.tabPageDay1 = tabPageDay1;
		}

		public void RegisterTabPageDay2(TabPage tabPageDay2)
		{
			this.tabPageDay2 = tabPageDay2;
		}

		public void RegisterTabPageDay3(TabPage tabPageDay3)
		{
			this.tabPageDay3 = tabPageDay3;
		}

		public void RegisterTabPageDay4(TabPage tabPageDay4)
		{
			this.tabPageDay4 = tabPageDay4;
		}

		public void RegisterTabPageDay5(TabPage tabPageDay5)
		{
			this.tabPageDay5 = tabPageDay5;
		}

		public void RegisterTabPageDay6(TabPage tabPageDay6)
		{
			this.tabPageDay6 = tabPageDay6;
		}

		public void RegisterTabPageDay7(TabPage tabPageDay7)
		{
			this.tabPageDay7 = tabPageDay7;
		}

		public void RegisterPanelNavigation(Panel panelNavigation)
		{
			this.panelNavigation = panelNavigation;
		}

		public void RegisterImageButtonPrevious(ImageButton imageButtonPrevious)
		{
			this.imageButtonPrevious = imageButtonPrevious;
		}

		public void RegisterImageButtonNext(ImageButton imageButtonNext)
		{
			this.imageButtonNext = imageButtonNext;
		}

		public void RegisterImageButtonGotoToday(ImageButton imageButtonGotoToday)
		{
			this.imageButtonGotoToday = imageButtonGotoToday;
		}

		public void RegisterPanelWeeklyView(Panel panelWeeklyView)
		{
			this.panelWeeklyView = panelWeeklyView;
		}

		public void RegisterPanelDailyView(Panel panelDailyView)
		{
			this.panelDailyView = panelDailyView;
		}

		public void RegisterPanelTimeManagement(Panel panelTimeManagement)
		{
			this.panelTimeManagement = panelTimeManagement;
		}

		public void RegisterMenuItemContextStartRecording(MenuItem menuItemContextStartRecording)
		{
			this.menuItemContextStartRecording = menuItemContextStartRecording;
		}

		public void RegisterMenuItemContextStopRecording(MenuItem menuItemContextStopRecording)
		{
			this.menuItemContextStopRecording = menuItemContextStopRecording;
		}

		public void RegisterMenuItemContextPauseRecording(MenuItem menuItemContextPauseRecording)
		{
			this.menuItemContextPauseRecording = menuItemContextPauseRecording;
		}

		public void RegisterTimerSynchronizeRecordingTime(System.Windows.Forms.Timer timerSynchronizeRecordingTime)
		{
			this.timerSynchronizeRecordingTime = timerSynchronizeRecordingTime;
		}

		public void RegisterMenuItemContextType(MenuItem menuItemContextType)
		{
			this.menuItemContextType = menuItemContextType;
		}

		public void RegisterMenuItemContextReported(MenuItem menuItemContextReported)
		{
			this.menuItemContextReported = menuItemContextReported;
		}

		public void RegisterMenuItemContextScheduled(MenuItem menuItemContextScheduled)
		{
			this.menuItemContextScheduled = menuItemContextScheduled;
		}
		#endregion


		/// <summary>
		/// Reloads the picked day from EntryMapper and rebuilds the daily rows and data.Entries in
		/// the same order, keeping row i paired with entry i. It also recomputes the three total
		/// labels, all under the lock it shares with SynchronizeRecordingTime.
		/// </summary>
		private void LoadDateData()
		{
			Monitor.Enter(data);

			try
			{
				// Clearing the list drops the selection; several callers reselect by position
				// afterwards.
				listViewDailyView.Items.Clear();
				data.Entries.Clear();

				DataTable entries = EntryMapper.LoadDailyViewList(GetCurrentDate()).Tables[0];

				Hours scheduledHours = new Hours();
				Hours reportedHours = new Hours();

				ListViewItem lvi;
				Hours hours;
				EntryType type;

				for(int i=0;i<entries.Rows.Count;i++)
				{
					lvi = new ListViewItem(entries.Rows[i]["ProjectName"].ToString());
					lvi.SubItems.Add(entries.Rows[i]["TaskName"].ToString());
					lvi.SubItems.Add(entries.Rows[i]["TypeName"].ToString());

					hours = new Hours((double)entries.Rows[i]["Hours"]);
					type = (EntryType)entries.Rows[i]["TypeId"];

					// Create the internal EntryInfo 
					EntryInfo eInfo = new EntryInfo((int)entries.Rows[i]["EntryId"], type, (bool)entries.Rows[i]["IsRecurring"], 
						(bool)entries.Rows[i]["IsRecording"], (long)entries.Rows[i]["RecordingTime"], hours);
					// EntryInfo keeps the stored hours, not the elapsed ones computed below. Later
					// checks can then still recognise a running entry by its stored hours of 0.
					data.Entries.Add(eInfo);

					// Calculate the visible hours depending on the recording state
					if ((bool)entries.Rows[i]["IsRecording"] && hours.Value == 0 && ((long)entries.Rows[i]["RecordingTime"]) > 0)
					{
						// Running entry: display the hours from the RecordingTime ticks to now
						// instead of the stored 0.
						hours = new Hours(new DateTime((long)entries.Rows[i]["RecordingTime"]), DateTime.Now);
					}

					lvi.SubItems.Add(hours.ToString());

					// Icon order: recurring wins over any recording state. A recording entry with
					// stored hours shows as paused, and every other entry gets no icon (-1).
					if((bool)entries.Rows[i]["IsRecurring"])
					{
						lvi.ImageIndex = (int)Icon.RECURRING;
					}
					else if (eInfo.IsRecording)
					{
						if (eInfo.Hours.Value == 0 && eInfo.RecordingTime > 0)
						{
							lvi.ImageIndex = (int)Icon.RECORDING;
						}
						else
						{
							lvi.ImageIndex = (int)Icon.RECORDING_PAUSED;
						}
					}
					else
					{
						lvi.ImageIndex = -1;
					}

					// Types other than Scheduled and Reported appear in the list but in neither
					// total.
					if (type == EntryType.Scheduled)
					{
						scheduledHours = scheduledHours.Add(hours);
					}
					else if (type == EntryType.Reported)
					{
						reportedHours = reportedHours.Add(hours);
					}

					listViewDailyView.Items.Add(lvi);
				}

				labelDVSHContent.Text = scheduledHours.ToString();
				labelDVRHContent.Text = reportedHours.ToString();
				// With no rows, all three labels show the text of an empty Hours.
				labelDVTHContent.Text = scheduledHours.Add(reportedHours).ToString();
			}
			finally
			{
				Monitor.Exit(data);
			}
		}

		/// <summary>
		/// Replaces the seven days around dow, which also drops every per-day entry list, then
		/// refills them. No row is selected here.
		/// </summary>
		private void SetWeek(DateTime dow)
		{
			data.SetCurrentWeek(dow);

			LoadWeekData();
		}

		/// <summary>
		/// Resets the seven fixed rows and loads all entries of the week starting at Days[0]. The
		/// rows must arrive grouped by date; each group is folded into per-day totals, a project
		/// list and an entry list. A group is flushed to UpdateDay when the date changes and after
		/// the last row. Example: rows Mon A, Mon B, Mon A, Tue C give Mon with projects "A, B" and
		/// three entries, and Tue with "C".
		/// </summary>
		private void LoadWeekData()
		{
			for(int i=0;i<7;i++)
			{
				ListViewItem lvi = listViewWeeklyView.Items[i];

				// The row label is the day name and the day of month: Tuesday and 14 give "Tuesday
				// 14".
				lvi.Text = data.DayNames[i] + " " + data.CurrentWeek.Days[i].Date.Day;
				lvi.SubItems[1].Text = "";
				lvi.SubItems[2].Text = "";
				lvi.SubItems[3].Text = "";

				// Days without rows keep this empty list; UpdateDay replaces it for days that have
				// entries.
				data.CurrentWeek.Days[i].Entries.Clear();
			}

			DataTable entries = EntryMapper.LoadWeeklyViewList(data.CurrentWeek.Days[0].Date).Tables[0];

			// Read only once i > 0, after the first row has set it.
			DateTime lastDate = new DateTime(0);

			Hours scheduledHours = new Hours();
			Hours reportedHours = new Hours();

			Hours weekScheduledHours = new Hours();
			Hours weekReportedHours = new Hours();

			Hashtable projects = new Hashtable();
			ArrayList projectNames = new ArrayList();

			EntryInfoList dayEntries = new EntryInfoList();

			for(int i=0;i<entries.Rows.Count;i++)
			{
				DateTime date = Calendar.GetDateWithoutTime((DateTime)entries.Rows[i]["EntryDate"]);

				// The date differs from the previous row, so the previous day is complete.
				if (i != 0 && !date.Equals(lastDate))
				{
					this.UpdateDay(lastDate, scheduledHours, reportedHours, projectNames, dayEntries);

					weekScheduledHours = weekScheduledHours.Add(scheduledHours);
					weekReportedHours = weekReportedHours.Add(reportedHours);

					// New objects rather than clearing, because UpdateDay kept a reference to the
					// old entry list for that day.
					scheduledHours = new Hours();
					reportedHours = new Hours();

					projects = new Hashtable();
					projectNames = new ArrayList();

					dayEntries = new EntryInfoList();
				}

				Hours hours = new Hours((double)entries.Rows[i]["Hours"]);
				EntryType type = (EntryType)entries.Rows[i]["TypeId"];

				// Save the id and the modifiers of the entry
				dayEntries.Add(new EntryInfo((int)entries.Rows[i]["EntryId"], type, (bool)entries.Rows[i]["IsRecurring"], 
					(bool)entries.Rows[i]["IsRecording"], (long)entries.Rows[i]["RecordingTime"], hours));

				// Calculate the visible hours depending on the recording state
				if ((bool)entries.Rows[i]["IsRecording"] && hours.Value == 0 && ((long)entries.Rows[i]["RecordingTime"]) > 0)
				{
					hours = new Hours(new DateTime((long)entries.Rows[i]["RecordingTime"]), DateTime.Now);
				}

				if (type == EntryType.Scheduled)
				{
					scheduledHours = scheduledHours.Add(hours);
				}
				else if (type == EntryType.Reported)
				{
					reportedHours = reportedHours.Add(hours);
				}

				int projectId = (int)entries.Rows[i]["ProjectId"];

				// The Hashtable removes duplicates by ProjectId, while projectNames keeps
				// first-seen order for display.
				if (!projects.ContainsKey(projectId))
				{
					projects.Add(projectId, projectId);
					projectNames.Add((string)entries.Rows[i]["ProjectName"]);
				}
				
				// The last row flushes the current day, which the date-change check above never
				// does.
				if (i == entries.Rows.Count - 1)
				{
					this.UpdateDay(date, scheduledHours, reportedHours, projectNames, dayEntries);

					weekScheduledHours = weekScheduledHours.Add(scheduledHours);
					weekReportedHours = weekReportedHours.Add(reportedHours);
				}

				lastDate = date;
			}

			// With no rows, the week totals stay empty Hours and every day row stays blank.
			labelWVSHContent.Text = weekScheduledHours.ToString();
			labelWVRHContent.Text = weekReportedHours.ToString();
			labelWVTHContent.Text = weekScheduledHours.Add(weekReportedHours).ToString();
		}

		/// <summary>
		/// Writes one day's totals and project names into its row and attaches its entry list to
		/// the day. Zero totals leave the cell as LoadWeekData blanked it. The date must be one of
		/// the loaded week's days, because FindDayPosition's -1 would fail the Items index.
		/// </summary>
		private void UpdateDay(DateTime date, Hours scheduledHours, Hours reportedHours, ArrayList projects, EntryInfoList entries)
		{
			int pos = this.FindDayPosition(date);

			if (scheduledHours.Value != 0)
			{
				listViewWeeklyView.Items[pos].SubItems[1].Text = scheduledHours.ToString();
			}

			if (reportedHours.Value != 0)
			{
				listViewWeeklyView.Items[pos].SubItems[2].Text = reportedHours.ToString();
			}

			listViewWeeklyView.Items[pos].SubItems[3].Text = this.FormatProjects(projects);

			data.CurrentWeek.Days[pos].Entries = entries;
		}

		/// <summary>
		/// Joins the names with ", " in list order, so A, B, C gives "A, B, C". An empty list gives
		/// null.
		/// </summary>
		private string FormatProjects(ArrayList projects)
		{
			string text = null;

			for(int i = 0; i < projects.Count; i++)
			{
				if (text == null)
				{
					text = (string)projects[i];
				}
				else
				{
					text += ", " + (string)projects[i];
				}
			}

			return text;
		}

		private void SelectDay(DateTime date)
		{
			int pos = this.FindDayPosition(date);

			this.SelectDay(pos);
		}

		private void SelectDay(int pos)
		{
			listViewWeeklyView.Items[pos].Selected = true;
		}

		/// <summary>
		/// Linear search over the loaded days by exact DateTime equality, so the argument needs no
		/// time of day to match. Returns -1 when the date is not in the week.
		/// </summary>
		private int FindDayPosition(DateTime date)
		{
			for(int i=0; i < data.CurrentWeek.Days.Count; i++)
			{
				if (data.CurrentWeek.Days[i].Date.Equals(date))
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Selects the first daily row whose entry has this id. With no match, the selection is
		/// left as it is.
		/// </summary>
		private void SelectEntry(int entryId)
		{
			for(int i=0;i<data.Entries.Count;i++)
			{
				if (data.Entries[i].Id == entryId)
				{
					listViewDailyView.Items[i].Selected = true;
					return;
				}
			}
		}

		/// <summary>
		/// The time is dropped so the value compares equal to the time-less day dates.
		/// </summary>
		private DateTime GetCurrentDate()
		{
			return Calendar.GetDateWithoutTime(dateTimePicker.Value);
		}

		/// <summary>
		/// Tab text is the uppercased first letter of the day name plus the day of month, so
		/// Tuesday 14 gives "T 14". Expects seven tab pages and seven days.
		/// </summary>
		private void UpdateTabs()
		{
			for (int i=0;i<7;i++)
			{
				tabControlDailyView.TabPages[i].Text = data.DayNames[i].Substring(0, 1).ToUpper() + " " + data.CurrentWeek.Days[i].Date.Day;
			}
		}

		/// <summary>
		/// The picked date must lie in the loaded week, since pos -1 would reach SelectedIndex and
		/// TabPages. The shared list and info panel are then moved into the selected page, as in
		/// UpdateDateFromTab.
		/// </summary>
		private void SelectTab()
		{
			int pos = FindDayPosition(this.GetCurrentDate());

			tabControlDailyView.SelectedIndex = pos;

			// Move the TimesListView and the DateInfoPanel to the new selected tab
			for (int i = 0; i < tabControlDailyView.TabPages.Count; i++)
			{
				tabControlDailyView.TabPages[i].Controls.Remove(this.listViewDailyView);

				tabControlDailyView.TabPages[i].Controls.Remove(this.panelDailyViewInfo);
			}

			TabPage newTabPage = tabControlDailyView.TabPages[pos];
			listViewDailyView.Parent = newTabPage;
			panelDailyViewInfo.Parent = newTabPage;
		}

		/// <summary>
		/// Shows the daily panel, toggles the toolbar buttons, then runs SetDate and SetEntry so
		/// the view loads the picked date and the menu follows its selection. Does nothing if the
		/// view is already active.
		/// </summary>
		private void SetDailyViewAsActive()
		{
			if (!panelDailyView.Visible)
			{
				panelDailyView.Visible = true;
				panelWeeklyView.Visible = false;
				
				toolBarButtonDailyView.Pushed = true;
				toolBarButtonWeeklyView.Pushed = false;

				this.SetDate();
				this.SetEntry();
			}
		}

		/// <summary>
		/// Weekly counterpart of SetDailyViewAsActive, with the same order of steps.
		/// </summary>
		private void SetWeeklyViewAsActive()
		{
			if (!panelWeeklyView.Visible)
			{
				panelDailyView.Visible = false;
				panelWeeklyView.Visible = true;
				
				toolBarButtonDailyView.Pushed = false;
				toolBarButtonWeeklyView.Pushed = true;

				this.SetDate();
				this.SetEntry();
			}
		}

		/// <summary>
		/// Disables all three recording items and resets the pause label. Used for recurring
		/// entries and for empty or multiple selections.
		/// </summary>
		private void SetNotRecordableEntry()
		{
			menuItemContextStartRecording.Enabled = false;
			menuItemContextStopRecording.Enabled = false;
			menuItemContextPauseRecording.Enabled = false;
			menuItemContextPauseRecording.Text = "Pause";
		}

		/// <summary>
		/// Recurring entries can never be recorded. A recording entry with stored hours 0 and a
		/// RecordingTime is running, so the item pauses it. With hours already stored the entry is
		/// paused, and the same item reads Continue. A non-recording entry can only be started.
		/// </summary>
		private void SetRecordingEntry(EntryInfo entry)
		{
			if (entry.IsRecurring)
			{
				this.SetNotRecordableEntry();
			}
			else if (entry.IsRecording)
			{
				menuItemContextStartRecording.Enabled = false;
				menuItemContextStopRecording.Enabled = true;
				menuItemContextPauseRecording.Enabled = true;

				if (entry.Hours.Value == 0 && entry.RecordingTime > 0)
				{
					menuItemContextPauseRecording.Text = "Pause";
				}
				else
				{
					menuItemContextPauseRecording.Text = "Continue";
				}
			}
			else
			{
				menuItemContextStartRecording.Enabled = true;
				menuItemContextStopRecording.Enabled = false;
				menuItemContextPauseRecording.Enabled = false;
				menuItemContextPauseRecording.Text = "Pause";
			}
		}

		/// <summary>
		/// Daily view: a recurring entry asks whether to change the whole recurrence; only an
		/// explicit No limits the change to this entry, and non-recurring entries are always sent
		/// with true. Weekly view: the question is asked once, at the day's first recurring entry,
		/// and the answer applies from then on. Example: plain, recurring (Yes), plain are sent
		/// with false, true, true.
		/// </summary>
		private void SetEntryType(EntryType type)
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;

				if (panelDailyView.Visible)
				{
					if (listViewDailyView.SelectedIndices.Count == 1)
					{
						int pos = listViewDailyView.SelectedIndices[0];

						// The message box appears only for recurring entries, because &&
						// short-circuits.
						if (data.Entries[pos].IsRecurring && UpdateRecurringEntriesMessageBox.Show() == DialogResult.No)
						{
							Application.DoEvents();
							EntryMapper.SetType(data.Entries[pos].Id, type, false);
						}
						else
						{
							Application.DoEvents();
							EntryMapper.SetType(data.Entries[pos].Id, type, true);
						}

						LoadDateData();
						listViewDailyView.Items[pos].Selected = true;
					}
				}
				else if (panelWeeklyView.Visible)
				{
					if (listViewWeeklyView.SelectedIndices.Count == 1 && data.CurrentWeek.Days[listViewWeeklyView.SelectedIndices[0]].Entries.Count > 0)
					{
						int pos = listViewWeeklyView.SelectedIndices[0];

						bool alreadyAsked = false;
						bool updateRecurringEntries = false;

						for(int i = 0; i < data.CurrentWeek.Days[listViewWeeklyView.SelectedIndices[0]].Entries.Count; i++)
						{
							EntryInfo entry = data.CurrentWeek.Days[listViewWeeklyView.SelectedIndices[0]].Entries[i];

							if (!alreadyAsked && entry.IsRecurring)
							{
								if (UpdateRecurringEntriesMessageBox.Show() == DialogResult.Yes)
								{
									updateRecurringEntries = true;
								}

								Application.DoEvents();
								alreadyAsked = true;
							}

							EntryMapper.SetType(entry.Id, type, updateRecurringEntries);
						}

						LoadWeekData();
						listViewWeeklyView.Items[pos].Selected = true;
						this.SetEntry();
					}
				}
			}
			finally
			{
				// Restore the cursor even if the mapper call throws.
				Cursor.Current = Cursors.Default;
			}
		}
		#endregion

		#region private classes

		/// <summary>
		/// Snapshot of one loaded entry row. Hours is the stored value, not the elapsed one.
		/// RecordingTime is in DateTime ticks, since the callers turn it into new
		/// DateTime(RecordingTime).
		/// </summary>
		private class EntryInfo
		{
			#region members

			int id;
			EntryType type;

			bool isRecurring;

			bool isRecording;
			long recordingTime;

			Hours hours;
			#endregion

			#region constructors

			public EntryInfo()
			{
			}

			public EntryInfo(int id, EntryType type, bool isRecurring, bool isRecording, long recordingTime, Hours hours)
			{
				this.id = id;
				this.type = type;

				this.isRecurring = isRecurring;

				this.isRecording = isRecording;
				this.recordingTime = recordingTime;

				this.hours = hours;;
			}
			#endregion

			#region properties

			public int Id
			{
				get { return id; }
				set { id = value; }
			}

			public EntryType Type
			{
				get { return type; }
				set { type = value; }
			}

			public bool IsRecurring
			{
				get { return isRecurring; }
				set { isRecurring = value; }
			}

			public bool IsRecording
			{
				get { return isRecording; }
				set { isRecording = value; }
			}

			public long RecordingTime
			{
				get { return recordingTime; }
				set { recordingTime = value; }
			}

			public Hours Hours
			{
				get { return hours; }
				set { hours = value; }
			}
			#endregion
		}

		/// <summary>
		/// Typed list over CollectionBase. Add returns the new index, which in LoadDateData matches
		/// the ListView row added alongside.
		/// </summary>
		private class EntryInfoList : CollectionBase
		{
			public EntryInfoList() : base()
			{
							
			}

			public int Add(EntryInfo entry)
			{
				return base.InnerList.Add(entry);
			}

			public EntryInfo this[int index]
			{
				get
				{
					return (EntryInfo)List[index];
				}
				set
				{
					List[index] = value;
				}
			}
		}
		
		/// <summary>
		/// Holds the days of one week; SetCurrentWeek fills it with seven consecutive days.
		/// </summary>
		private class WeekInfo
		{
			public DayInfoList Days = new DayInfoList();
		}

		private class DayInfoList : CollectionBase
		{
			public void Add(DayInfo day)
			{
				base.InnerList.Add(day);
			}

			public DayInfo this[int index]
			{
				get
				{
					return (DayInfo)List[index];
				}
				set
				{
					List[index] = value;
				}
			}
		}

		/// <summary>
		/// Date carries no time of day. Entries is replaced as a whole by UpdateDay.
		/// </summary>
		private class DayInfo
		{
			public DateTime Date;

			public EntryInfoList Entries = new EntryInfoList();

			public DayInfo(DateTime date)
			{
				Date = date;
			}
		}

		/// <summary>
		/// State shared by the mediator's methods: the loaded week, null until SetCurrentWeek, and
		/// the picked day's entries. The instance itself is the lock object in LoadDateData and
		/// SynchronizeRecordingTime.
		/// </summary>
		private class TimeManagementData
		{
			#region members

			private string[] dayNames;

			private WeekInfo currentWeek;
			private EntryInfoList entries = new EntryInfoList();
			#endregion

			#region constructors

			public TimeManagementData()
			{
			}
			#endregion

			#region properties
			/// <summary>
			/// Without an assigned array, each read returns a fresh Calendar.GetDayNames() result,
			/// which is not stored.
			/// </summary>
			public string[] DayNames
			{
				get 
				{
					if (dayNames == null)
					{
						return Calendar.GetDayNames();
					}
					else
					{
						return dayNames;
					}
				}
				set { dayNames = value; }
			}

			public WeekInfo CurrentWeek
			{
				get { return currentWeek; }
			}

			public EntryInfoList Entries
			{
				get { return entries; }
				set { entries = value; }
			}
			#endregion

			#region methods

			/// <summary>
			/// Always creates a new WeekInfo, so earlier DayInfo objects and their entry lists are
			/// dropped. The seven days start at Calendar.GetFirstDayOfWeek(date) and follow one day
			/// apart: a first day D gives D, D+1 through D+6.
			/// </summary>
			public void SetCurrentWeek(DateTime date)
			{
				currentWeek = new WeekInfo();

				DateTime firstDayOfWeek = Calendar.GetFirstDayOfWeek(date);

				currentWeek.Days.Add(new DayInfo(firstDayOfWeek));
				
				for(int i=1;i<7;i++)
				{
					currentWeek.Days.Add(new DayInfo(firstDayOfWeek.AddDays(i)));	
				}
			}

			#endregion
		}

		#endregion
	}
}
