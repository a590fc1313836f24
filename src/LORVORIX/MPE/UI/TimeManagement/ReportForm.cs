/*
 * Shows a generated HTML report in a form with a File > Save as... menu. The constructor builds
 * the controls, hands them and the parent form to a ReportMediator and passes it the HTML through
 * Init; the form's event handlers forward to that mediator and show any exception with
 * ErrorMessageBox. If construction fails, the HTML control and input panel already created are
 * released before the exception is rethrown.
 */
using System;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using LORVORIX.MPE.Util;

namespace LORVORIX.MPE.UI.TimeManagement
{
	public class ReportForm : Form 
	{
        private MainMenu mainMenu;
        private InputPanel inputPanel;
        private HtmlViewer htmlViewerReport;
        private MenuItem menuItemFile;
        private MenuItem menuItemSaveAs;
        private SaveFileDialog saveFileDialog;

        /// <summary>
        /// Assigned after InitializeComponents has subscribed the form's events.
        /// </summary>
        private ReportMediator mediator;

        /// <summary>
        /// Every Register call precedes Init(content), which receives the HTML to show; GotFocus is
        /// then called once directly.
        /// </summary>
        public ReportForm(Form parentForm, string content)
        {
            try
            {
                this.InitializeComponents();
                this.mediator = new ReportMediator();
                this.mediator.RegisterFormReport(this);
                this.mediator.RegisterParentForm(parentForm);
                this.mediator.RegisterHtmlViewerReport(this.htmlViewerReport);
                this.mediator.RegisterInputPanel(this.inputPanel);
                this.mediator.RegisterSaveFileDialog(this.saveFileDialog);
                this.mediator.Init(content);
                this.mediator.GotFocus();
            }
            catch (Exception e)
            {
                // The HTML control is created in InitializeComponents, so a failure after that
                // point leaves it to be destroyed here; errors from this cleanup are swallowed so
                // that the original exception is the one rethrown.
                if (this.htmlViewerReport != null)
                {
                    try
                    {
                        this.htmlViewerReport.DestroyHTMLControl();
                        this.htmlViewerReport.Dispose();
                    }
                    catch
                    {
                    }
                }
                if (this.inputPanel != null)
                {
                    this.inputPanel.Dispose();
                }
                throw e;
            }
        }
        
        /// <summary>
        /// Creates the menu, input panel, save dialog and HTML viewer, creates the viewer's HTML
        /// control with this form as its parent, and subscribes the form and menu events.
        /// </summary>
        private void InitializeComponents()
        {
            this.mainMenu = new MainMenu();
            this.menuItemFile = new MenuItem();
            this.menuItemSaveAs = new MenuItem();
            this.inputPanel = new InputPanel();
            this.saveFileDialog = new SaveFileDialog();
            this.htmlViewerReport = new HtmlViewer();

            // Menu
            this.mainMenu.MenuItems.Add(this.menuItemFile);
            this.menuItemFile.MenuItems.Add(this.menuItemSaveAs);
            this.menuItemFile.Text = "File";
            this.menuItemSaveAs.Text = "Save as...";
            this.menuItemSaveAs.Click += new EventHandler(this.menuItemSaveAs_Click);

            // InputPanel
            this.inputPanel.EnabledChanged +=new EventHandler(inputPanel_EnabledChanged);

            // Form
            this.Text = ApplicationSingleton.ApplicationName;

            // HtmlViewer
            this.htmlViewerReport.ParentForm = this;
            this.htmlViewerReport.CreateHTMLControl();
            this.htmlViewerReport.Text = "html";
            this.htmlViewerReport.Enabled = true;
            this.htmlViewerReport.Visible = true;
            this.htmlViewerReport.Show();

            // Controls
            this.Menu = this.mainMenu;

            // Events
            this.GotFocus += new EventHandler(this.ReportForm_GotFocus);
            this.Closed += new EventHandler(this.ReportForm_Closed);
            this.Activated += new EventHandler(ReportForm_Activated);
        }

        /// <summary>
        /// Destroys the HTML control before disposing it and the input panel, whatever the value of
        /// disposing, then lets the base form dispose the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            this.htmlViewerReport.DestroyHTMLControl();
            this.htmlViewerReport.Dispose();
            this.inputPanel.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Showing or hiding the soft keyboard calls the mediator's GotFocus again, as the form's
        /// own GotFocus does.
        /// </summary>
        private void inputPanel_EnabledChanged(object sender, EventArgs e)
        {
            try
            {
                this.mediator.GotFocus();
            }
            catch (Exception exc)
            {
                ErrorMessageBox.Show(exc);
            }
        }

        /// <summary>
        /// Each activation lets the mediator lay the form out again.
        /// </summary>
        private void ReportForm_Activated(object sender, EventArgs e)
        {
            try
            {
                this.mediator.Activate();
            }
            catch (Exception exc)
            {
                ErrorMessageBox.Show(exc);
            } 
        }

        private void ReportForm_GotFocus(object sender, EventArgs e)
        {
            try
            {
                if (this.mediator != null)
                {
                    this.mediator.GotFocus();
                }
            }
            catch(Exception exc)
            {
                ErrorMessageBox.Show(exc);
            }
        }

        /// <summary>
        /// Errors while closing are swallowed, so closing the form never shows one.
        /// </summary>
        private void ReportForm_Closed(object sender, EventArgs e)
        {
            try
            {
                this.mediator.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// A failed save is reported in a message box and the form stays open.
        /// </summary>
        private void menuItemSaveAs_Click(object sender, EventArgs e)
        {
            try
            {
                this.mediator.SaveAs();
            }
            catch (Exception exc)
            {
                ErrorMessageBox.Show(exc);
            }
        }
    }
}
