/*
 * Builds and runs the time-management screen of a Windows CE application. It creates its own
 * menus, list views, tab pages and navigation controls, then passes nearly all of them to a
 * TimeManagementMediator, which holds the screen's behavior. Construction runs in a fixed order:
 * InitializeComponents, attaching the shared context menu, creating and filling the mediator,
 * mediator.Init, and only then installing the main menu and toolbar layout. After that, each UI
 * event handler and each forwarding observer callback is a thin wrapper around one mediator
 * method. Most wrappers show any exception through ErrorMessageBox, but the two quit handlers
 * discard exceptions silently. The mediator field is the only state these wrappers share.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using LORVORIX.MPE.Domain;
using System.Reflection;

namespace LORVORIX.MPE.UI.TimeManagement
{
	/// <summary>
	/// Receives change notifications through the three observer interfaces. Entry inserts, updates
	/// and deletes are passed to the mediator, as are task updates and project updates. Task and
	/// project inserts and deletes have empty bodies and do nothing.
	/// </summary>
	public class TimeManagementForm : System.Windows.Forms.Form, EntryObserver, TaskObserver, ProjectObserver
	{
		/// <summary>
		/// Custom ImageButton controls from LORVORIX.MPE.UI. InitializeComponents gives each one a
		/// bitmap read from an embedded manifest resource and places it in panelNavigation.
		/// </summary>
		private ImageButton imageButtonPrevious;
		private ImageButton imageButtonNext;
		private ImageButton imageButtonGotoToday;
		/// <summary>
		/// The form's menu bar. It is assigned to this.Menu in InitMenu, after the mediator has
		/// been initialised, not in InitializeComponents.
		/// </summary>
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItemAbout;
		private System.Windows.Forms.MenuItem menuItemInformation;
		/// <summary>
		/// White panel holding the six weekly summary labels; its parent is panelWeeklyView.
		/// </summary>
		private System.Windows.Forms.Panel panelWeeklyViewInfo;
		private System.Windows.Forms.ListView listViewWeeklyView;
		/// <summary>
		/// White panel holding the six daily summary labels. It is registered with the mediator as
		/// RegisterPanelDailyViewInfo.
		/// </summary>
		private System.Windows.Forms.Panel panelDailyViewInfo;
		private System.Windows.Forms.ColumnHeader columnHeaderWVDay;
		private System.Windows.Forms.ColumnHeader columnHeaderWVScheduledHours;
		private System.Windows.Forms.ColumnHeader columnHeaderWVReportedHours;
		private System.Windows.Forms.ColumnHeader columnHeaderWVProject;
		private System.Windows.Forms.ListView listViewDailyView;
		private System.Windows.Forms.ColumnHeader columnHeaderDVProject;
		private System.Windows.Forms.ColumnHeader columnHeaderDVType;
		private System.Windows.Forms.ColumnHeader columnHeaderDVHours;
		/// <summary>
		/// Windows CE soft input panel. Its EnabledChanged event is routed to mediator.GotFocus,
		/// the same call the form's GotFocus event makes.
		/// </summary>
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
		private DateTimePicker dateTimePicker;
		/// <summary>
		/// Title labels for the daily summary. InitializeComponents gives them the fixed texts
		/// "Total:", "Scheduled:" and "Reported:"; only the matching content labels are left
		/// without text for the mediator to fill.
		/// </summary>
		private System.Windows.Forms.Label labelDVTHTitle;
		private System.Windows.Forms.Label labelDVSHTitle;
		private System.Windows.Forms.Label labelDVRHTitle;
		private System.Windows.Forms.Label labelDVTHContent;
		private System.Windows.Forms.Label labelDVRHContent;

		/// <summary>
		/// Right-aligned content labels for the weekly summary. No Text is set on them here; they
		/// are handed to the mediator in InitMediator.
		/// </summary>
		private System.Windows.Forms.Label labelWVTHContent;
		private System.Windows.Forms.Label labelWVRHContent;
		private System.Windows.Forms.Label labelWVSHContent;

		private System.Windows.Forms.Label labelWVTHTitle;

		private System.Windows.Forms.Label labelWVSHTitle;

		private System.Windows.Forms.Label labelWVRHTitle;
		private System.Windows.Forms.MenuItem menuItemTools;
		private System.Windows.Forms.MenuItem menuItemQuitMPE;
		
		private System.Windows.Forms.Label labelDVSHContent;
		private System.Windows.Forms.MenuItem menuItemGoto;
		/// <summary>
		/// Holds seven tab pages labelled "1" to "7" and is placed at the bottom of panelDailyView.
		/// Changing the selected tab calls mediator.UpdateDateFromTab.
		/// </summary>
		private System.Windows.Forms.TabControl tabControlDailyView;
		private System.Windows.Forms.TabPage tabPageDay1;
		private System.Windows.Forms.TabPage tabPageDay2;
		private System.Windows.Forms.TabPage tabPageDay3;
		private System.Windows.Forms.TabPage tabPageDay4;
		private System.Windows.Forms.TabPage tabPageDay5;
		private System.Windows.Forms.TabPage tabPageDay6;
		private System.Windows.Forms.TabPage tabPageDay7;
		/// <summary>
		/// "New" entry at the top level of the menu bar; clicking it calls mediator.AddEntry.
		/// </summary>
		private System.Windows.Forms.MenuItem menuItemMainAddEntry;
		private System.Windows.Forms.MenuItem menuItemContextModifyEntry;
		private System.Windows.Forms.MenuItem menuItemContextDeleteEntry;
		private System.Windows.Forms.MenuItem menuItemContextPauseRecording;
		private System.Windows.Forms.MenuItem menuItemContextStartRecording;
		private System.Windows.Forms.MenuItem menuItemContextStopRecording;
		private System.Windows.Forms.MenuItem menuItemContextSeparator1;
		private System.Windows.Forms.MenuItem menuItemMainPreviousWeek;
		private System.Windows.Forms.MenuItem menuItemMainNextWeek;
		private System.Windows.Forms.MenuItem menuItemMainPreviousDay;
		private System.Windows.Forms.MenuItem menuItemMainNextDay;
		/// <summary>
		/// A single context menu shared by listViewDailyView and listViewWeeklyView. Its item
		/// handlers therefore serve whichever list the user opened it from.
		/// </summary>
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem menuItemMainGotoSeparator1;
		private System.Windows.Forms.MenuItem menuItemMainGotoSeparator2;
		private System.Windows.Forms.MenuItem menuItemMainToday;
		private System.Windows.Forms.ColumnHeader columnHeaderDVTask;
		private System.Windows.Forms.Panel panelNavigation;
		/// <summary>
		/// Five 16x16 images loaded in a fixed order: Recurring, DailyView, WeeklyView, Recording,
		/// Paused. Anything that selects these by index depends on that order; InitMenu uses
		/// indexes 1 and 2 for the two toolbar buttons.
		/// </summary>
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.MenuItem menuItemTasks;
		private System.Windows.Forms.MenuItem menuItemProjects;
		private System.Windows.Forms.MenuItem menuItemReports;
		private System.Windows.Forms.MenuItem menuItemToolsSeparator1;
		private System.Windows.Forms.MenuItem menuItemToolsSeparator2;
		private System.Windows.Forms.MenuItem menuItemToolsSeparator3;
		private System.Windows.Forms.MenuItem menuItemToolsSeparator4;

		private System.Windows.Forms.MenuItem menuItemQuitTimeManagement;
		private System.Windows.Forms.MenuItem menuItemRegistration;
		/// <summary>
		/// Holds the daily-view and weekly-view buttons. InitMenu re-parents it into
		/// panelNavigation with fixed bounds.
		/// </summary>
		private System.Windows.Forms.ToolBar toolBar;
		private System.Windows.Forms.ToolBarButton toolBarButtonDailyView;
		private System.Windows.Forms.ToolBarButton toolBarButtonWeeklyView;
		private System.Windows.Forms.Panel panelWeeklyView;
		private System.Windows.Forms.Panel panelDailyView;
		private System.Windows.Forms.Panel panelTimeManagement;
		/// <summary>
		/// Ticks every 30000 ms, which is 30 seconds, and calls mediator.SynchronizeRecordingTime.
		/// Enabled is not set in InitializeComponents; the timer is passed to the mediator through
		/// RegisterTimerSynchronizeRecordingTime.
		/// </summary>
		private System.Windows.Forms.Timer timerSynchronizeRecordingTime;
		private System.Windows.Forms.MenuItem menuItemExtra;
		private System.Windows.Forms.MenuItem menuItemImport;
		private System.Windows.Forms.MenuItem menuItemExport;
		private System.Windows.Forms.MenuItem menuItemImportCsv;
		private System.Windows.Forms.MenuItem menuItemExportCsv;
		private System.Windows.Forms.MenuItem menuItemMaintenance;
		private System.Windows.Forms.MenuItem menuItemContextSeparator2;
		private System.Windows.Forms.MenuItem menuItemContextType;
		private System.Windows.Forms.MenuItem menuItemContextReported;
		private System.Windows.Forms.MenuItem menuItemContextScheduled;
		/// <summary>
		/// Created in InitMediator during Init. Every handler and forwarding observer method
		/// dereferences it, so none of them may run before InitMediator has assigned it.
		/// </summary>
		private TimeManagementMediator mediator;
		/// <summary>
		/// Assigned only by the parameterless constructor, as its very first step, with this form
		/// as argument. The constructor that takes a parent form leaves it null.
		/// </summary>
		private OneInstance oneInstance;
		
		/// <summary>
		/// Constructor used without a parent form. It creates OneInstance before anything else,
		/// calls PulseNotifier.Pulse around Init, passes a null parent so the mediator receives
		/// null from RegisterParentForm, and calls mediator.Init with true.
		/// </summary>
		public TimeManagementForm()
		{
			oneInstance = new OneInstance(this);
			PulseNotifier.Pulse();
			Init(null);
			PulseNotifier.Pulse();
			mediator.Init(true);
			InitMenu();
		}

		/// <summary>
		/// Constructor used when another form opens this one. It skips OneInstance and
		/// PulseNotifier, registers the given form as parent, and calls mediator.Init with false.
		/// InitMenu still runs last.
		/// </summary>
		public TimeManagementForm(Form parentForm)
		{
			Init(parentForm);
			mediator.Init(false);
			InitMenu();
		}
		
		/// <summary>
		/// Shared first stage of both constructors. InitializeComponents must run before the next
		/// lines and before InitMediator, because they read fields that it creates; otherwise they
		/// would meet null references.
		/// </summary>
		private void Init(Form parentForm)
		{
			InitializeComponents();
			// The same ContextMenu instance goes to both list views, so its items act on whichever
			// view is showing.
			listViewDailyView.ContextMenu = contextMenu;
			listViewWeeklyView.ContextMenu = contextMenu;
			PulseNotifier.Pulse();
			// After this call the mediator exists and holds every registered control, but it has
			// not been initialised yet; each constructor does that right after Init returns.
			InitMediator(parentForm);
			PulseNotifier.Pulse();
		}
		
		/// <summary>
		/// Runs after mediator.Init in both constructors. It installs the menu bar and moves the
		/// toolbar out of its default docked place into panelNavigation, at x=90 and y=0, 50 wide
		/// and 22 high.
		/// </summary>
		private void InitMenu()
		{
			this.Menu = mainMenu;
			toolBar.Parent = panelNavigation;
			toolBar.Dock = DockStyle.None;
			toolBar.Bounds = new Rectangle(90, 0, 50, 22);
			// ImageList is assigned before the ImageIndex values so that they resolve against this
			// list. Index 1 is DailyView.gif and index 2 is WeeklyView.gif; index 0,
			// Recurring.gif, is skipped.
			toolBar.ImageList = imageList;
			toolBarButtonDailyView.ImageIndex = 1;
			toolBarButtonWeeklyView.ImageIndex = 2;
		}
		
		/// <summary>
		/// Replaces the mediator with a new instance and gives it the form and the controls it
		/// manipulates, from summary labels and list views to tab pages, navigation buttons,
		/// panels, context items and the timer. parentForm is null when called from the
		/// parameterless constructor.
		/// </summary>
		private void InitMediator(Form parentForm)
		{
			mediator = new TimeManagementMediator();
			mediator.RegisterFormTimeManagement(this);
			mediator.RegisterPanelWeeklyViewInfo(panelWeeklyViewInfo);
			mediator.RegisterPanelDailyViewInfo(panelDailyViewInfo);
			mediator.RegisterDateTimePicker(dateTimePicker);
			mediator.RegisterLabelDVRHContent(labelDVRHContent);
			mediator.RegisterLabelDVSHContent(labelDVSHContent);
			mediator.RegisterLabelDVTHContent(labelDVTHContent);
			mediator.RegisterListViewDailyView(listViewDailyView);
			mediator.RegisterLabelWVRHContent(labelWVRHContent);
			mediator.RegisterLabelWVSHContent(labelWVSHContent);
			mediator.RegisterLabelWVTHContent(labelWVTHContent);
			mediator.RegisterListViewWeeklyView(listViewWeeklyView);
			mediator.RegisterTabControlDailyView(tabControlDailyView);
			mediator.RegisterMenuItemContextModifyEntry(menuItemContextModifyEntry);
			mediator.RegisterMenuItemContextPauseRecording(menuItemContextPauseRecording);
			mediator.RegisterMenuItemContextDeleteEntry(menuItemContextDeleteEntry);
			mediator.RegisterInputPanel(inputPanel);
			// Receives null from the parameterless constructor and the caller's form from the
			// other constructor. TimeManagementForm_Closed later asks the mediator to bring this
			// parent to the front.
			mediator.RegisterParentForm(parentForm);
			// menuItemQuitMPE is built in InitializeComponents but added to no menu there; the
			// mediator receives the item here.
			mediator.RegisterMenuItemQuitMPE(menuItemQuitMPE);
			mediator.RegisterMenuItemRegistration(menuItemRegistration);
			mediator.RegisterToolBarButtonDailyView(toolBarButtonDailyView);
			mediator.RegisterToolBarButtonWeeklyView(toolBarButtonWeeklyView);
			mediator.RegisterLabelWVTHTitle(labelWVTHTitle);
			mediator.RegisterLabelWVSHTitle(labelWVSHTitle);
			mediator.RegisterLabelWVRHTitle(labelWVRHTitle);
			mediator.RegisterColumnHeaderWVScheduledHours(columnHeaderWVScheduledHours);
			mediator.RegisterColumnHeaderWVReportedHours(columnHeaderWVReportedHours);
			mediator.RegisterColumnHeaderWVProject(columnHeaderWVProject);
			mediator.RegisterColumnHeaderDVProject(columnHeaderDVProject);
			mediator.RegisterColumnHeaderDVTask(columnHeaderDVTask);
			mediator.RegisterColumnHeaderDVType(columnHeaderDVType);
			mediator.RegisterColumnHeaderDVHours(columnHeaderDVHours);
			mediator.RegisterLabelDVTHTitle(labelDVTHTitle);
			mediator.RegisterLabelDVSHTitle(labelDVSHTitle);
			mediator.RegisterLabelDVRHTitle(labelDVRHTitle);
			// Tab pages are registered one by one as well as being children of
			// tabControlDailyView, so the mediator can address each day's page directly.
			mediator.RegisterTabPageDay1(tabPageDay1);
			mediator.RegisterTabPageDay2(tabPageDay2);
			mediator.RegisterTabPageDay3(tabPageDay3);
			mediator.RegisterTabPageDay4(tabPageDay4);
			mediator.RegisterTabPageDay5(tabPageDay5);
			mediator.RegisterTabPageDay6(tabPageDay6);
			mediator.RegisterTabPageDay7(tabPageDay7);
			mediator.RegisterPanelNavigation(panelNavigation);
			mediator.RegisterImageButtonPrevious(imageButtonPrevious);
			mediator.RegisterImageButtonNext(imageButtonNext);
			mediator.RegisterImageButtonGotoToday(imageButtonGotoToday);
			mediator.RegisterPanelWeeklyView(panelWeeklyView);
			mediator.RegisterPanelDailyView(panelDailyView);
			mediator.RegisterPanelTimeManagement(panelTimeManagement);
			mediator.RegisterMenuItemContextStartRecording(menuItemContextStartRecording);
			mediator.RegisterMenuItemContextStopRecording(menuItemContextStopRecording);
			mediator.RegisterTimerSynchronizeRecordingTime(timerSynchronizeRecordingTime);
			mediator.RegisterMenuItemContextType(menuItemContextType);
			mediator.RegisterMenuItemContextReported(menuItemContextReported);
			mediator.RegisterMenuItemContextScheduled(menuItemContextScheduled);
		}
		
		/// <summary>
		/// Disposes the listed controls one after another, then the base form. These calls run on
		/// every Dispose call, whatever the value of disposing.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			tabControlDailyView.Dispose();
			imageButtonPrevious.Dispose();
			imageButtonNext.Dispose();
			imageButtonGotoToday.Dispose();
			panelWeeklyViewInfo.Dispose();
			listViewWeeklyView.Dispose();
			panelDailyViewInfo.Dispose();
			listViewDailyView.Dispose();
			dateTimePicker.Dispose();
			labelDVTHTitle.Dispose();
			labelDVSHTitle.Dispose();
			labelDVRHTitle.Dispose();
			labelDVTHContent.Dispose();
			labelDVRHContent.Dispose();
			labelWVTHContent.Dispose();
			labelWVRHContent.Dispose();
			labelWVSHContent.Dispose();
			labelWVTHTitle.Dispose();
			labelWVSHTitle.Dispose();
			labelWVRHTitle.Dispose();
			labelDVSHContent.Dispose();
			panelNavigation.Dispose();
			toolBar.Dispose();
			panelWeeklyView.Dispose();
			panelDailyView.Dispose();
			panelTimeManagement.Dispose();
			timerSynchronizeRecordingTime.Dispose();
			inputPanel.Dispose();
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// Forwards a newly inserted entry to the mediator. A failure is shown in a message box and
		/// not rethrown, so it does not propagate back to whoever raised the notification.
		/// </summary>
		public void NotifyInsertEntry(Entry entry)
		{
			try
			{
				mediator.NotifyInsertEntry(entry);
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		
		/// <summary>
		/// Forwards an updated entry to the mediator, with the same catch-and-show handling as the
		/// insert case.
		/// </summary>
		public void NotifyUpdateEntry(Entry entry)
		{
			try
			{
				mediator.NotifyUpdateEntry(entry);
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		
		/// <summary>
		/// Only the id of a deleted entry arrives here; it is passed on unchanged to
		/// mediator.NotifyDeleteEntry.
		/// </summary>
		public void NotifyDeleteEntry(int entryId)
		{
			try
			{
				mediator.NotifyDeleteEntry(entryId);
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		
		/// <summary>
		/// Part of TaskObserver; a task insert changes nothing on this form.
		/// </summary>
		public void NotifyInsertTask(Task task)
		{
		}
		
		/// <summary>
		/// The updated task itself is not passed on; mediator.NotifyUpdateTask is called with no
		/// argument.
		/// </summary>
		public void NotifyUpdateTask(Task task)
		{
			try
			{
				mediator.NotifyUpdateTask();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		
		/// <summary>
		/// Part of TaskObserver; a task delete is ignored here.
		/// </summary>
		public void NotifyDeleteTask(int taskId)
		{
		}
		
		/// <summary>
		/// Part of ProjectObserver; a project insert is ignored here.
		/// </summary>
		public void NotifyInsertProject(Project project)
		{
		}
		
		/// <summary>
		/// As with tasks, only the fact of a project update reaches the mediator, not the project
		/// object.
		/// </summary>
		public void NotifyUpdateProject(Project project)
		{
			try
			{
				mediator.NotifyUpdateProject();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		
		/// <summary>
		/// Part of ProjectObserver; a project delete is ignored here.
		/// </summary>
		public void NotifyDeleteProject(int projectId)
		{
		}

		/// <summary>
		/// Creates every control first and configures them afterwards, so each control a later
		/// setting references already exists. Event handlers are attached inside this method, but
		/// mediator is still null while it runs; settings made before a handler is attached cannot
		/// reach it.
		/// </summary>
		private void InitializeComponents()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TimeManagementForm));
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemTools = new System.Windows.Forms.MenuItem();
			this.menuItemTasks = new System.Windows.Forms.MenuItem();
			this.menuItemProjects = new System.Windows.Forms.MenuItem();
			this.menuItemToolsSeparator2 = new System.Windows.Forms.MenuItem();
			this.menuItemReports = new System.Windows.Forms.MenuItem();
			this.menuItemToolsSeparator1 = new System.Windows.Forms.MenuItem();
			this.menuItemQuitTimeManagement = new System.Windows.Forms.MenuItem();
			this.menuItemQuitMPE = new System.Windows.Forms.MenuItem();
			this.menuItemMainAddEntry = new System.Windows.Forms.MenuItem();
			this.menuItemGoto = new System.Windows.Forms.MenuItem();
			this.menuItemMainToday = new System.Windows.Forms.MenuItem();
			this.menuItemMainGotoSeparator2 = new System.Windows.Forms.MenuItem();
			this.menuItemMainPreviousDay = new System.Windows.Forms.MenuItem();
			this.menuItemMainNextDay = new System.Windows.Forms.MenuItem();
			this.menuItemMainGotoSeparator1 = new System.Windows.Forms.MenuItem();
			this.menuItemMainPreviousWeek = new System.Windows.Forms.MenuItem();
			this.menuItemMainNextWeek = new System.Windows.Forms.MenuItem();
			this.menuItemAbout = new System.Windows.Forms.MenuItem();
			this.menuItemInformation = new System.Windows.Forms.MenuItem();
			this.menuItemRegistration = new System.Windows.Forms.MenuItem();
			this.panelWeeklyViewInfo = new System.Windows.Forms.Panel();
			this.labelWVTHContent = new System.Windows.Forms.Label();
			this.labelWVRHContent = new System.Windows.Forms.Label();
			this.labelWVSHContent = new System.Windows.Forms.Label();
			this.labelWVTHTitle = new System.Windows.Forms.Label();
			this.labelWVSHTitle = new System.Windows.Forms.Label();
			this.labelWVRHTitle = new System.Windows.Forms.Label();
			this.listViewWeeklyView = new System.Windows.Forms.ListView();
			this.columnHeaderWVDay = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderWVScheduledHours = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderWVReportedHours = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderWVProject = new System.Windows.Forms.ColumnHeader();
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.menuItemContextPauseRecording = new System.Windows.Forms.MenuItem();
			this.menuItemContextModifyEntry = new System.Windows.Forms.MenuItem();
			this.menuItemContextDeleteEntry = new System.Windows.Forms.MenuItem();
			this.panelDailyViewInfo = new System.Windows.Forms.Panel();
			this.listViewDailyView = new System.Windows.Forms.ListView();
			this.columnHeaderDVProject = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderDVTask = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderDVType = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderDVHours = new System.Windows.Forms.ColumnHeader();
			this.imageList = new System.Windows.Forms.ImageList();
			this.labelDVTHContent = new System.Windows.Forms.Label();
			this.labelDVRHContent = new System.Windows.Forms.Label();
			this.labelDVSHContent = new System.Windows.Forms.Label();
			this.labelDVTHTitle = new System.Windows.Forms.Label();
			this.labelDVSHTitle = new System.Windows.Forms.Label();
			this.labelDVRHTitle = new System.Windows.Forms.Label();
			this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
			this.tabControlDailyView = new System.Windows.Forms.TabControl();
			this.tabPageDay1 = new System.Windows.Forms.TabPage();
			this.tabPageDay2 = new System.Windows.Forms.TabPage();
			this.tabPageDay3 = new System.Windows.Forms.TabPage();
			this.tabPageDay4 = new System.Windows.Forms.TabPage();
			this.tabPageDay5 = new System.Windows.Forms.TabPage();
			this.tabPageDay6 = new System.Windows.Forms.TabPage();
			this.tabPageDay7 = new System.Windows.Forms.TabPage();
			this.panelNavigation = new System.Windows.Forms.Panel();
			this.menuItemToolsSeparator3 = new System.Windows.Forms.MenuItem();
			this.menuItemToolsSeparator4 = new System.Windows.Forms.MenuItem();
			this.toolBar = new System.Windows.Forms.ToolBar();
			this.toolBarButtonDailyView = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonWeeklyView = new System.Windows.Forms.ToolBarButton();
			this.dateTimePicker = new LORVORIX.MPE.UI.DateTimePicker();
			this.imageButtonPrevious = new LORVORIX.MPE.UI.ImageButton();
			this.imageButtonNext = new LORVORIX.MPE.UI.ImageButton();
			this.imageButtonGotoToday = new LORVORIX.MPE.UI.ImageButton();
			this.panelWeeklyView = new System.Windows.Forms.Panel();
			this.panelDailyView = new System.Windows.Forms.Panel();
			this.panelTimeManagement = new System.Windows.Forms.Panel();
			this.menuItemContextSeparator1 = new System.Windows.Forms.MenuItem();
			this.menuItemContextStartRecording = new System.Windows.Forms.MenuItem();
			this.menuItemContextStopRecording = new System.Windows.Forms.MenuItem();
			this.timerSynchronizeRecordingTime = new System.Windows.Forms.Timer();
			this.menuItemExtra = new System.Windows.Forms.MenuItem();
			this.menuItemImport = new System.Windows.Forms.MenuItem();
			this.menuItemExport = new System.Windows.Forms.MenuItem();
			this.menuItemImportCsv = new System.Windows.Forms.MenuItem();
			this.menuItemExportCsv = new System.Windows.Forms.MenuItem();
			this.menuItemMaintenance = new System.Windows.Forms.MenuItem();
			this.menuItemContextSeparator2 = new System.Windows.Forms.MenuItem();
			this.menuItemContextType = new System.Windows.Forms.MenuItem();
			this.menuItemContextReported = new System.Windows.Forms.MenuItem();
			this.menuItemContextScheduled = new System.Windows.Forms.MenuItem();
			// 
			// imageList
			// 
			this.imageList.Images.Add(new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("LORVORIX.MPE.UI.TimeManagement.Recurring.gif")));
			// Second image, index 1, used by toolBarButtonDailyView.
			this.imageList.Images.Add(new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("LORVORIX.MPE.UI.TimeManagement.DailyView.gif")));
			// Third image, index 2, used by toolBarButtonWeeklyView.
			this.imageList.Images.Add(new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("LORVORIX.MPE.UI.TimeManagement.WeeklyView.gif")));
			// Images 3 and 4, Recording and Paused, are also available to listViewDailyView, which
			// uses this list for both icon sizes.
			this.imageList.Images.Add(new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("LORVORIX.MPE.UI.TimeManagement.Recording.gif")));
			this.imageList.Images.Add(new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("LORVORIX.MPE.UI.TimeManagement.Paused.gif")));
			// Every image added here is shown at 16x16.
			this.imageList.ImageSize = new Size(16, 16);
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.Add(this.menuItemMainAddEntry);
			// The menu bar has two top-level entries, "New" followed by "Tools". Everything else
			// sits under Tools.
			this.mainMenu.MenuItems.Add(this.menuItemTools);
			// 
			// menuItemMaintenance
			// 
			this.menuItemMaintenance.Text = "Maintenance";
			// Maintenance groups Tasks and Projects and is itself added as the third item of
			// Tools.
			this.menuItemMaintenance.MenuItems.Add(this.menuItemTasks);
			this.menuItemMaintenance.MenuItems.Add(this.menuItemProjects);
			// 
			// menuItemTools
			// 
			this.menuItemTools.MenuItems.Add(this.menuItemGoto);
			// Tools order: Go to, separator, Maintenance, Extra, Reports, separator, About,
			// Information, separator, Registration, separator, Quit. Items whose Text is "-" act
			// as separators.
			this.menuItemTools.MenuItems.Add(this.menuItemToolsSeparator3);
			this.menuItemTools.MenuItems.Add(this.menuItemMaintenance);
			this.menuItemTools.MenuItems.Add(this.menuItemExtra);
			this.menuItemTools.MenuItems.Add(this.menuItemReports);
			this.menuItemTools.MenuItems.Add(this.menuItemToolsSeparator2);
			this.menuItemTools.MenuItems.Add(this.menuItemAbout);
			this.menuItemTools.MenuItems.Add(this.menuItemInformation);
			this.menuItemTools.MenuItems.Add(this.menuItemToolsSeparator4);
			this.menuItemTools.MenuItems.Add(this.menuItemRegistration);
			this.menuItemTools.MenuItems.Add(this.menuItemToolsSeparator1);
			this.menuItemTools.MenuItems.Add(this.menuItemQuitTimeManagement);
			this.menuItemTools.Text = "Tools";
			// 
			// menuItemTasks
			// 
			this.menuItemTasks.Text = "Tasks...";
			// Opens task maintenance through mediator.ShowTasks.
			this.menuItemTasks.Click += new System.EventHandler(this.menuItemTasks_Click);
			// 
			// menuItemProjects
			// 
			this.menuItemProjects.Text = "Projects...";
			this.menuItemProjects.Click += new System.EventHandler(this.menuItemProjects_Click);
			// 
			// menuItemToolsSeparator2
			// 
			this.menuItemToolsSeparator2.Text = "-";
			// 
			// menuItemToolsSeparator3
			// 
			this.menuItemToolsSeparator3.Text = "-";
			// 
			// menuItemToolsSeparator4
			// 
			this.menuItemToolsSeparator4.Text = "-";
			// 
			// menuItemReports
			// 
			this.menuItemReports.Text = "Reports...";
			this.menuItemReports.Click += new System.EventHandler(this.menuItemReports_Click);
			// 
			// menuItemToolsSeparator1
			// 
			this.menuItemToolsSeparator1.Text = "-";
			// 
			// menuItemQuitTimeManagement
			// 
			this.menuItemQuitTimeManagement.Text = "Quit";
			// This "Quit" calls mediator.Close, and any exception from it is discarded without a
			// message.
			this.menuItemQuitTimeManagement.Click += new System.EventHandler(this.menuItemQuitTimeManagement_Click);
			// 
			// menuItemQuitMPE
			// 
			this.menuItemQuitMPE.Text = "Quit MPE";
			// "Quit MPE" calls mediator.Quit and also discards exceptions. The item is not added
			// to any menu in this method.
			this.menuItemQuitMPE.Click += new System.EventHandler(this.menuItemQuitMPE_Click);
			// 
			// menuItemMainAddEntry
			// 
			this.menuItemMainAddEntry.Text = "New";
			this.menuItemMainAddEntry.Click += new System.EventHandler(this.menuItemMainAddEntry_Click);
			// 
			// menuItemGoto
			// 
			this.menuItemGoto.MenuItems.Add(this.menuItemMainToday);
			this.menuItemGoto.MenuItems.Add(this.menuItemMainGotoSeparator2);
			this.menuItemGoto.MenuItems.Add(this.menuItemMainPreviousDay);
			this.menuItemGoto.MenuItems.Add(this.menuItemMainNextDay);
			this.menuItemGoto.MenuItems.Add(this.menuItemMainGotoSeparator1);
			this.menuItemGoto.MenuItems.Add(this.menuItemMainPreviousWeek);
			this.menuItemGoto.MenuItems.Add(this.menuItemMainNextWeek);
			this.menuItemGoto.Text = "Go to";
			// 
			// menuItemMainToday
			// 
			this.menuItemMainToday.Text = "Today";
			// Calls the same mediator.GoToToday as imageButtonGotoToday.
			this.menuItemMainToday.Click += new System.EventHandler(this.menuItemMainToday_Click);
			// 
			// menuItemMainGotoSeparator2
			// 
			this.menuItemMainGotoSeparator2.Text = "-";
			// 
			// menuItemMainPreviousDay
			// 
			this.menuItemMainPreviousDay.Text = "Previous day";
			// Day and week steps from the menu call PreviousDay, NextDay, PreviousWeek and
			// NextWeek, which are distinct from the Previous and Next calls of the arrow buttons.
			this.menuItemMainPreviousDay.Click += new System.EventHandler(this.menuItemMainPreviousDay_Click);
			// 
			// menuItemMainNextDay
			// 
			this.menuItemMainNextDay.Text = "Next day";
			this.menuItemMainNextDay.Click += new System.EventHandler(this.menuItemMainNextDay_Click);
			// 
			// menuItemMainGotoSeparator1
			// 
			this.menuItemMainGotoSeparator1.Text = "-";
			// 
			// menuItemMainPreviousWeek
			// 
			this.menuItemMainPreviousWeek.Text = "Previous week";
			this.menuItemMainPreviousWeek.Click += new System.EventHandler(this.menuItemMainPreviousWeek_Click);
			// 
			// menuItemMainNextWeek
			// 
			this.menuItemMainNextWeek.Text = "Next week";
			this.menuItemMainNextWeek.Click += new System.EventHandler(this.menuItemMainNextWeek_Click);
			// 
			// menuItemAbout
			// 
			this.menuItemAbout.Text = "About...";
			this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
			// 
			// menuItemInformation
			// 
			this.menuItemInformation.Text = "Information...";
			this.menuItemInformation.Click += new System.EventHandler(this.menuItemInformation_Click);
			// 
			// menuItemRegistration
			// 
			this.menuItemRegistration.Text = "Registration...";
			this.menuItemRegistration.Click += new System.EventHandler(this.menuItemRegistration_Click);
			
			// 
			// menuItemExtra
			// 
			this.menuItemExtra.Text = "Extra";
			// Extra holds Import and Export, each with a single CSV child.
			this.menuItemExtra.MenuItems.Add(this.menuItemImport);
			this.menuItemExtra.MenuItems.Add(this.menuItemExport);
			
			// 
			// menuItemImport
			// 
			this.menuItemImport.Text = "Import";
			this.menuItemImport.MenuItems.Add(this.menuItemImportCsv);
			
			// 
			// menuItemExport
			// 
			this.menuItemExport.Text = "Export";
			this.menuItemExport.MenuItems.Add(this.menuItemExportCsv);
			
			// 
			// menuItemImportCsv
			// 
			this.menuItemImportCsv.Text = "CSV";
			// Both CSV items have the same Text "CSV"; only the parent menu and the handler tell
			// them apart.
			this.menuItemImportCsv.Click += new System.EventHandler(this.menuItemImportCsv_Click);
			
			// 
			// menuItemExportCsv
			// 
			this.menuItemExportCsv.Text = "CSV";
			this.menuItemExportCsv.Click += new System.EventHandler(this.menuItemExportCsv_Click);
			
			// 
			// toolBar
			// 
			this.toolBar.Buttons.Add(this.toolBarButtonDailyView);
			this.toolBar.Buttons.Add(this.toolBarButtonWeeklyView);
			// The clicked ToolBarButton is passed to mediator.SwitchView as it is; both buttons
			// are also registered with the mediator.
			this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
			// 
			// toolBarButtonDailyView
			// 
			this.toolBarButtonDailyView.Style = System.Windows.Forms.ToolBarButtonStyle.PushButton;
			// 
			// toolBarButtonWeeklyView
			// 
			this.toolBarButtonWeeklyView.Style = System.Windows.Forms.ToolBarButtonStyle.PushButton;
			// 
			// panelWeeklyViewInfo
			// 
			this.panelWeeklyViewInfo.BackColor = System.Drawing.Color.White;
			// The six weekly labels are added to this panel, and the panel is itself placed in
			// panelWeeklyView on the next line.
			this.panelWeeklyViewInfo.Controls.Add(this.labelWVSHTitle);
			this.panelWeeklyViewInfo.Controls.Add(this.labelWVSHContent);
			this.panelWeeklyViewInfo.Controls.Add(this.labelWVTHTitle);
			this.panelWeeklyViewInfo.Controls.Add(this.labelWVRHContent);
			this.panelWeeklyViewInfo.Controls.Add(this.labelWVRHTitle);
			this.panelWeeklyViewInfo.Controls.Add(this.labelWVTHContent);
			this.panelWeeklyViewInfo.Parent = this.panelWeeklyView;
			// 
			// labelWVTHContent
			// 
			this.labelWVTHContent.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(128)), ((System.Byte)(255)));
			// Content labels are right-aligned so their values line up; the title labels keep the
			// default alignment.
			this.labelWVTHContent.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// labelWVRHContent
			// 
			this.labelWVRHContent.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(128)), ((System.Byte)(255)));
			this.labelWVRHContent.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// labelWVSHContent
			// 
			this.labelWVSHContent.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(128)), ((System.Byte)(255)));
			this.labelWVSHContent.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// labelWVTHTitle
			// 
			this.labelWVTHTitle.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(128)), ((System.Byte)(255)));
			// Fixed title texts; only the content labels beside them change at run time.
			this.labelWVTHTitle.Text = "Total:";
			// 
			// labelWVSHTitle
			// 
			this.labelWVSHTitle.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(128)), ((System.Byte)(255)));
			this.labelWVSHTitle.Text = "Scheduled:";
			// 
			// labelWVRHTitle
			// 
			this.labelWVRHTitle.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(128)), ((System.Byte)(255)));
			this.labelWVRHTitle.Text = "Reported:";
			// 
			// listViewWeeklyView
			// 
			this.listViewWeeklyView.Columns.Add(this.columnHeaderWVDay);
			this.listViewWeeklyView.Columns.Add(this.columnHeaderWVScheduledHours);
			this.listViewWeeklyView.Columns.Add(this.columnHeaderWVReportedHours);
			this.listViewWeeklyView.Columns.Add(this.columnHeaderWVProject);
			this.listViewWeeklyView.FullRowSelect = true;
			// Nonclickable headers do not respond to taps, so the column order stays as built.
			this.listViewWeeklyView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listViewWeeklyView.Parent = this.panelWeeklyView;
			this.listViewWeeklyView.View = System.Windows.Forms.View.Details;
			// Weekly and daily lists both report selection changes through mediator.SetEntry.
			this.listViewWeeklyView.SelectedIndexChanged += new System.EventHandler(this.listViewWeeklyView_SelectedIndexChanged);
			// 
			// columnHeaderWVDay
			// 
			this.columnHeaderWVDay.Text = "Day";
			this.columnHeaderWVDay.Width = 90;
			// 
			// columnHeaderWVScheduledHours
			// 
			this.columnHeaderWVScheduledHours.Text = "Scheduled Hours";
			this.columnHeaderWVScheduledHours.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// columnHeaderWVReportedHours
			// 
			this.columnHeaderWVReportedHours.Text = "Reported Hours";
			this.columnHeaderWVReportedHours.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// columnHeaderWVProject
			// 
			this.columnHeaderWVProject.Text = "Project(s)";
			// 
			// contextMenu
			// 
			this.contextMenu.MenuItems.Add(this.menuItemContextModifyEntry);
			// Context order: Edit, Delete, separator, Start, Pause, Stop, separator, Type. The
			// Pause item gets a click handler but no Text in this method.
			this.contextMenu.MenuItems.Add(this.menuItemContextDeleteEntry);
			this.contextMenu.MenuItems.Add(this.menuItemContextSeparator1);
			this.contextMenu.MenuItems.Add(this.menuItemContextStartRecording);
			this.contextMenu.MenuItems.Add(this.menuItemContextPauseRecording);
			this.contextMenu.MenuItems.Add(this.menuItemContextStopRecording);
			this.contextMenu.MenuItems.Add(this.menuItemContextSeparator2);
			this.contextMenu.MenuItems.Add(this.menuItemContextType);
			// 
			// menuItemContextPauseRecording
			// 
			this.menuItemContextPauseRecording.Click += new System.EventHandler(this.menuItemContextPauseRecording_Click);
			// 
			// menuItemContextModifyEntry
			// 
			this.menuItemContextModifyEntry.Text = "Edit...";
			// Edit calls mediator.ModifyEntry; Delete calls mediator.DeleteEntry.
			this.menuItemContextModifyEntry.Click += new System.EventHandler(this.menuItemContextModifyEntry_Click);
			// 
			// menuItemContextDeleteEntry
			// 
			this.menuItemContextDeleteEntry.Text = "Delete";
			this.menuItemContextDeleteEntry.Click += new System.EventHandler(this.menuItemContextDeleteEntry_Click);
			// 
			// menuItemContextSeparator1
			// 
			this.menuItemContextSeparator1.Text = "-";
			// 
			// menuItemContextStartRecording
			// 
			this.menuItemContextStartRecording.Text = "Start";
			this.menuItemContextStartRecording.Click += new System.EventHandler(this.menuItemContextStartRecording_Click);
			// 
			// menuItemContextStopRecording
			// 
			this.menuItemContextStopRecording.Text = "Stop";
			this.menuItemContextStopRecording.Click += new System.EventHandler(this.menuItemContextStopRecording_Click);
			// 
			// menuItemContextSeparator2
			// 
			this.menuItemContextSeparator2.Text = "-";
			// 
			// menuItemContextType
			// 
			this.menuItemContextType.Text = "Type";
			// Type opens a submenu with Reported and Scheduled, which call SetReported and
			// SetScheduled.
			this.menuItemContextType.MenuItems.Add(this.menuItemContextReported);
			this.menuItemContextType.MenuItems.Add(this.menuItemContextScheduled);
			// 
			// menuItemContextReported
			// 
			this.menuItemContextReported.Text = "Reported";
			this.menuItemContextReported.Click += new System.EventHandler(this.menuItemContextReported_Click);
			// 
			// menuItemContextScheduled
			// 
			this.menuItemContextScheduled.Text = "Scheduled";
			this.menuItemContextScheduled.Click += new System.EventHandler(this.menuItemContextScheduled_Click);
			// 
			// panelDailyViewInfo
			// 
			this.panelDailyViewInfo.BackColor = System.Drawing.Color.White;
			// Six daily summary labels in title/content pairs: Scheduled, Reported, Total.
			this.panelDailyViewInfo.Controls.Add(this.labelDVSHTitle);
			this.panelDailyViewInfo.Controls.Add(this.labelDVSHContent);
			this.panelDailyViewInfo.Controls.Add(this.labelDVRHTitle);
			this.panelDailyViewInfo.Controls.Add(this.labelDVRHContent);
			this.panelDailyViewInfo.Controls.Add(this.labelDVTHTitle);
			this.panelDailyViewInfo.Controls.Add(this.labelDVTHContent);
			// 
			// listViewDailyView
			// 
			this.listViewDailyView.Columns.Add(this.columnHeaderDVProject);
			// Daily columns in order: Project, Task, Type, Hours.
			this.listViewDailyView.Columns.Add(this.columnHeaderDVTask);
			this.listViewDailyView.Columns.Add(this.columnHeaderDVType);
			this.listViewDailyView.Columns.Add(this.columnHeaderDVHours);
			this.listViewDailyView.FullRowSelect = true;
			this.listViewDailyView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			// Both image lists point at the same list. In Details view a ListView draws
			// SmallImageList icons, so that setting is the one that matters here.
			this.listViewDailyView.LargeImageList = this.imageList;
			this.listViewDailyView.SmallImageList = this.imageList;
			this.listViewDailyView.View = System.Windows.Forms.View.Details;
			this.listViewDailyView.SelectedIndexChanged += new System.EventHandler(this.listViewDailyView_SelectedIndexChanged);
			// 
			// columnHeaderDVProject
			// 
			this.columnHeaderDVProject.Text = "Project";
			// 
			// columnHeaderDVTask
			// 
			this.columnHeaderDVTask.Text = "Task";
			// 
			// columnHeaderDVType
			// 
			this.columnHeaderDVType.Text = "Type";
			// Type is centred and Hours right-aligned; Project and Task keep default left
			// alignment and width.
			this.columnHeaderDVType.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// columnHeaderDVHours
			// 
			this.columnHeaderDVHours.Text = "Hours";
			this.columnHeaderDVHours.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// labelDVTHContent
			// 
			this.labelDVTHContent.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(128)), ((System.Byte)(255)));
			this.labelDVTHContent.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// labelDVRHContent
			// 
			this.labelDVRHContent.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(128)), ((System.Byte)(255)));
			this.labelDVRHContent.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// labelDVSHContent
			// 
			this.labelDVSHContent.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(128)), ((System.Byte)(255)));
			this.labelDVSHContent.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// labelDVTHTitle
			// 
			this.labelDVTHTitle.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(128)), ((System.Byte)(255)));
			this.labelDVTHTitle.Text = "Total:";
			// 
			// labelDVSHTitle
			// 
			this.labelDVSHTitle.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(128)), ((System.Byte)(255)));
			this.labelDVSHTitle.Text = "Scheduled:";
			// 
			// labelDVRHTitle
			// 
			this.labelDVRHTitle.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(128)), ((System.Byte)(255)));
			this.labelDVRHTitle.Text = "Reported:";
			// 
			// inputPanel
			// 
			this.inputPanel.EnabledChanged += new System.EventHandler(this.inputPanel_EnabledChanged);
			// 
			// tabControlDailyView
			// 
			this.tabControlDailyView.Controls.Add(this.tabPageDay1);
			// Pages are added in order, so tab index 0 is tabPageDay1 and index 6 is tabPageDay7.
			this.tabControlDailyView.Controls.Add(this.tabPageDay2);
			this.tabControlDailyView.Controls.Add(this.tabPageDay3);
			this.tabControlDailyView.Controls.Add(this.tabPageDay4);
			this.tabControlDailyView.Controls.Add(this.tabPageDay5);
			this.tabControlDailyView.Controls.Add(this.tabPageDay6);
			this.tabControlDailyView.Controls.Add(this.tabPageDay7);
			this.tabControlDailyView.Parent = this.panelDailyView;
			// Tabs are drawn below the page area.
			this.tabControlDailyView.Alignment = System.Windows.Forms.TabAlignment.Bottom;
			// Set before the SelectedIndexChanged handler is attached on the next line, so this
			// initial selection does not call UpdateDateFromTab on the still-null mediator.
			this.tabControlDailyView.SelectedIndex = 0;
			this.tabControlDailyView.SelectedIndexChanged += new System.EventHandler(this.tabControlDailyView_SelectedIndexChanged);
			// 
			// tabPageDay1
			// 
			this.tabPageDay1.Text = "1";
			// 
			// tabPageDay2
			// 
			this.tabPageDay2.Text = "2";
			// 
			// tabPageDay3
			// 
			this.tabPageDay3.Text = "3";
			// 
			// tabPageDay4
			// 
			this.tabPageDay4.Text = "4";
			// 
			// tabPageDay5
			// 
			this.tabPageDay5.Text = "5";
			// 
			// tabPageDay6
			// 
			this.tabPageDay6.Text = "6";
			// 
			// tabPageDay7
			// 
			this.tabPageDay7.Text = "7";
			// 
			// dateTimePicker
			// 
			this.dateTimePicker.Format = LORVORIX.MPE.UI.DateTimePickerFormat.Custom;
			// The custom picker shows a date only, in its Custom format; the format string is not
			// set here.
			this.dateTimePicker.Mode = LORVORIX.MPE.UI.DateTimePickerMode.Date;
			this.dateTimePicker.Parent = this.panelNavigation;
			// Attached after Format and Mode are set, so any change event those setters raise
			// would not reach the mediator, which is still null at this point.
			this.dateTimePicker.ValueChanged += new System.EventHandler(this.dateTimePicker_ValueChanged);
			// 
			// imageButtonPrevious
			// 
			this.imageButtonPrevious.Image = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("LORVORIX.MPE.UI.TimeManagement.LeftArrow.gif"));
			// The left-arrow button calls mediator.Previous.
			this.imageButtonPrevious.Parent = this.panelNavigation;
			this.imageButtonPrevious.Click += new System.EventHandler(this.buttonPrevious_Click);
			// 
			// imageButtonNext
			// 
			this.imageButtonNext.Image = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("LORVORIX.MPE.UI.TimeManagement.RightArrow.gif"));
			// The right-arrow button calls mediator.Next.
			this.imageButtonNext.Parent = this.panelNavigation;
			this.imageButtonNext.Click += new System.EventHandler(this.buttonNext_Click);
			// 
			// imageButtonGotoToday
			// 
			this.imageButtonGotoToday.Image = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("LORVORIX.MPE.UI.TimeManagement.Today.gif"));
			// The Today button shares mediator.GoToToday with the Go to > Today menu item.
			this.imageButtonGotoToday.Parent = this.panelNavigation;
			this.imageButtonGotoToday.Click += new System.EventHandler(this.buttonGoToToday_Click);
			// 
			// panelNavigation
			// 
			this.panelNavigation.BackColor = System.Drawing.SystemColors.Control;
			// panelNavigation holds the date picker and three image buttons. InitMenu adds the
			// toolbar later. No bounds are set on any of these here.
			this.panelNavigation.Controls.Add(this.dateTimePicker);
			this.panelNavigation.Controls.Add(this.imageButtonPrevious);
			this.panelNavigation.Controls.Add(this.imageButtonGotoToday);
			this.panelNavigation.Controls.Add(this.imageButtonNext);
			// Layout tree: the form contains panelTimeManagement, which holds panelNavigation,
			// panelWeeklyView and panelDailyView. panelWeeklyView holds the weekly info panel and
			// list; panelDailyView holds the tab control.
			this.panelNavigation.Parent = this.panelTimeManagement;
			// 
			// panelWeeklyView
			// 
			this.panelWeeklyView.Parent = this.panelTimeManagement;
			// 
			// panelDailyView
			// 
			this.panelDailyView.Parent = this.panelTimeManagement;
			// 
			// panelTimeManagement
			// 
			this.panelTimeManagement.Parent = this;
			// 
			// menuItemContextSeparator1
			// 
			this.menuItemContextSeparator1.Text = "-";
			// 
			// timerSynchronizeRecordingTime
			// 
			this.timerSynchronizeRecordingTime.Interval = 30000;
			this.timerSynchronizeRecordingTime.Tick += new System.EventHandler(this.timerSynchronizeRecordingTime_Tick);
			// 
			// TimeManagementForm
			// 
			this.GotFocus += new System.EventHandler(this.TimeManagementForm_GotFocus);
			// Closing the form asks the mediator to bring the registered parent form to the front.
			this.Closed += new System.EventHandler(this.TimeManagementForm_Closed);
			// Activated and GotFocus are separate events with separate mediator calls, Activate
			// and GotFocus.
			this.Activated += new System.EventHandler(this.TimeManagementForm_Activated);

		}

		/// <summary>
		/// Fires every 30 seconds while the timer runs. An exception that keeps recurring produces
		/// a new message box on each tick.
		/// </summary>
		private void timerSynchronizeRecordingTime_Tick(object sender, System.EventArgs e)
		{
			try
			{
				mediator.SynchronizeRecordingTime();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		
		/// <summary>
		/// No value is passed; the picker itself was registered with the mediator through
		/// RegisterDateTimePicker.
		/// </summary>
		private void dateTimePicker_ValueChanged(object sender, System.EventArgs e)
		{
			try
			{
				mediator.SetDate();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}

		/// <summary>
		/// The left-arrow button calls Previous, not PreviousDay or PreviousWeek.
		/// </summary>
		private void buttonPrevious_Click(object sender, System.EventArgs e)
		{
			try
			{
				mediator.Previous();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}

		/// <summary>
		/// The right-arrow button calls Next, not NextDay or NextWeek.
		/// </summary>
		private void buttonNext_Click(object sender, System.EventArgs e)
		{
			try
			{
				mediator.Next();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		
		/// <summary>
		/// Unlike most handlers, this one discards any exception from mediator.Quit without showing
		/// it.
		/// </summary>
		private void menuItemQuitMPE_Click(object sender, System.EventArgs e)
		{
			try
			{
				mediator.Quit();
			}
			catch(Exception)
			{
			}
		}
		
		/// <summary>
		/// Handler for the top-level "New" menu entry.
		/// </summary>
		private void menuItemMainAddEntry_Click(object sender, System.EventArgs e)
		{
			try
			{
				mediator.AddEntry();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		
		/// <summary>
		/// Menu step forward one day.
		/// </summary>
		private void menuItemMainNextDay_Click(object sender, System.EventArgs e)
		{
			try
			{
				mediator.NextDay();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		
		/// <summary>
		/// Menu step back one day.
		/// </summary>
		private void menuItemMainPreviousDay_Click(object sender, System.EventArgs e)
		{
			try
			{
				mediator.PreviousDay();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		
		/// <summary>
		/// Menu step forward one week.
		/// </summary>
		private void menuItemMainNextWeek_Click(object sender, System.EventArgs e)
		{
			try
			{
				mediator.NextWeek();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		
		/// <summary>
		/// Menu step back one week.
		/// </summary>
		private void menuItemMainPreviousWeek_Click(object sender, System.EventArgs e)
		{
			try
			{
				mediator.PreviousWeek();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		
		/// <summary>
		/// Same call as buttonGoToToday_Click, reached from the menu instead of the image button.
		/// </summary>
		private void menuItemMainToday_Click(object sender, System.EventArgs e)
		{
			try
			{
				mediator.GoToToday();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		
		/// <summary>
		/// The context menu is shared by both lists, so this one handler serves edits started from
		/// either view.
		/// </summary>
		private void menuItemContextModifyEntry_Click(object sender, System.EventArgs e)
		{
			try
			{
				mediator.ModifyEntry();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		
		/// <summary>
		/// Context-menu delete, shared by both list views.
		/// </summary>
		private void menuItemContextDeleteEntry_Click(object sender, System.EventArgs e)
		{
			try
			{
				mediator.DeleteEntry();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		
		/// <summary>
		/// Start, Pause and Stop are the three recording items in the shared context menu. Each
		/// calls its own mediator method.
		/// </summary>
		private void menuItemContextStartRecording_Click(object sender, System.EventArgs e)
		{
			try
			{
				mediator.StartRecording();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		
		/// <summary>
		/// Reached from the context item that has no Text assigned in InitializeComponents.
		/// </summary>
		private void menuItemContextPauseRecording_Click(object sender, System.EventArgs e)
		{
			try
			{
				mediator.PauseRecording();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		
		/// <summary>
		/// Stop is the last of the three recording items.
		/// </summary>
		private void menuItemContextStopRecording_Click(object sender, System.EventArgs e)
		{
			try
			{
				mediator.StopRecording();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		
		/// <summary>
		/// Both list views route selection changes into the same mediator.SetEntry.
		/// </summary>
		private void listViewWeeklyView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				mediator.SetEntry();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		
		/// <summary>
		/// Same mediator call as the weekly list's selection handler.
		/// </summary>
		private void listViewDailyView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				mediator.SetEntry();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		
		/// <summary>
		/// Fires when the user picks another of the seven day tabs. The initial selection set in
		/// InitializeComponents happens before this handler is attached.
		/// </summary>
		private void tabControlDailyView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				mediator.UpdateDateFromTab();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		
		/// <summary>
		/// Showing or hiding the soft input panel calls the same mediator.GotFocus as the form's
		/// GotFocus event.
		/// </summary>
		private void inputPanel_EnabledChanged(object sender, System.EventArgs e)
		{
			try
			{
				mediator.GotFocus();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		
		/// <summary>
		/// Handler of imageButtonGotoToday.
		/// </summary>
		private void buttonGoToToday_Click(object sender, System.EventArgs e)
		{
			try
			{
				mediator.GoToToday();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		
		/// <summary>
		/// Runs on every activation of the form, separately from GotFocus.
		/// </summary>
		private void TimeManagementForm_Activated(object sender, System.EventArgs e)
		{
			try
			{
				mediator.Activate();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		
		/// <summary>
		/// Also reached indirectly through inputPanel_EnabledChanged, which makes the same call.
		/// </summary>
		private void TimeManagementForm_GotFocus(object sender, System.EventArgs e)
		{
			try
			{
				mediator.GotFocus();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		
		/// <summary>
		/// Handler of Tools &gt; Maintenance &gt; Tasks.
		/// </summary>
		private void menuItemTasks_Click(object sender, System.EventArgs e)
		{
			try
			{
				mediator.ShowTasks();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}

		/// <summary>
		/// Handler of Tools &gt; Maintenance &gt; Projects.
		/// </summary>
		private void menuItemProjects_Click(object sender, System.EventArgs e)
		{
			try
			{
				mediator.ShowProjects();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		
		/// <summary>
		/// The parent form was registered in InitMediator; for the parameterless constructor it was
		/// null.
		/// </summary>
		private void TimeManagementForm_Closed(object sender, System.EventArgs e)
		{
			try
			{
				mediator.BringParentFormToFront();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}

		/// <summary>
		/// "Quit" under Tools. Like the Quit MPE handler, it discards exceptions silently.
		/// </summary>
		private void menuItemQuitTimeManagement_Click(object sender, System.EventArgs e)
		{
			try
			{
				mediator.Close();
			}
			catch(Exception)
			{
			}
		}
		
		/// <summary>
		/// Handler of Tools &gt; About.
		/// </summary>
		private void menuItemAbout_Click(object sender, System.EventArgs e)
		{
			try
			{
				mediator.ShowAbout();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}

		/// <summary>
		/// Handler of Tools &gt; Information.
		/// </summary>
		private void menuItemInformation_Click(object sender, System.EventArgs e)
		{
			try
			{
				mediator.ShowInformation();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}

		/// <summary>
		/// Handler of Tools &gt; Registration; the item is also registered with the mediator.
		/// </summary>
		private void menuItemRegistration_Click(object sender, System.EventArgs e)
		{
			try
			{
				mediator.ShowRegistration();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		
		/// <summary>
		/// Handler of Tools &gt; Reports.
		/// </summary>
		private void menuItemReports_Click(object sender, System.EventArgs e)
		{
			try
			{
				mediator.ShowReports();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}

		
		/// <summary>
		/// Handler of Extra &gt; Import &gt; CSV.
		/// </summary>
		private void menuItemImportCsv_Click(object sender, System.EventArgs e)
		{
			try
			{
				mediator.ImportCsv();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		
		/// <summary>
		/// Handler of Extra &gt; Export &gt; CSV.
		/// </summary>
		private void menuItemExportCsv_Click(object sender, System.EventArgs e)
		{
			try
			{
				mediator.ExportCsv();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		
		/// <summary>
		/// e.Button is either toolBarButtonDailyView or toolBarButtonWeeklyView, the two buttons in
		/// the toolbar.
		/// </summary>
		private void toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			try
			{
				mediator.SwitchView(e.Button);
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}		
		}
	
		/// <summary>
		/// Context Type &gt; Reported.
		/// </summary>
		private void menuItemContextReported_Click(object sender, System.EventArgs e)
		{
			try
			{
				mediator.SetReported();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		/// <summary>
		/// Context Type &gt; Scheduled, the counterpart of SetReported.
		/// </summary>
		private void menuItemContextScheduled_Click(object sender, System.EventArgs e)
		{
			try
			{
				mediator.SetScheduled();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
	}
}
