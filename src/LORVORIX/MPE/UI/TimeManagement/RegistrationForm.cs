using System;
using System.Drawing;
using System.Windows.Forms;

using LORVORIX.MPE.Domain;
using LORVORIX.MPE.DataMapper;
using LORVORIX.MPE.UI.Money;

namespace LORVORIX.MPE.UI.TimeManagement 
{
	/// <summary>
	/// Форма регистрации
	/// </summary>
	public class RegistrationForm : Form
	{	
		// Объекты управления
		private System.Windows.Forms.Button buttonSubmit;
		private System.Windows.Forms.TextBox textBoxKey;
		private System.Windows.Forms.Label labelMessage;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Label labelOwnerNameDescription;
		private System.Windows.Forms.Label labelOwnerName;
		private System.Windows.Forms.Label labelHandango;
		// Главное экранное меню
		private System.Windows.Forms.MainMenu mainMenu;
		// Ввод с экрана
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
		// Панель
		private Panel panelRegistration;

		// Медиатор опперирует и окном и меню
		private RegistrationMediator mediator;

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="parentForm">Родительская форма из которой было вызвано данное диалоговое окно</param>
		public RegistrationForm(Form parentForm) 
		{
			// InitializeComponents must run first. The Register calls below hand the mediator the
			// controls it creates, and those fields are null until then.
			InitializeComponents();
			mediator = new RegistrationMediator();
			mediator.RegisterFormRegistration(this);
			mediator.RegisterParentForm(parentForm);
			mediator.RegisterTextBoxKey(textBoxKey);
			mediator.RegisterInputPanel(inputPanel);
			mediator.RegisterButtonSubmit(buttonSubmit);
			mediator.RegisterButtonCancel(buttonCancel);
			mediator.RegisterLabelOwnerName(labelOwnerName);
			mediator.RegisterLabelHandango(labelHandango);
			mediator.RegisterLabelMessage(labelMessage);
			mediator.RegisterLabelOwnerNameDescription(labelOwnerNameDescription);
			mediator.RegisterPanelRegistration(panelRegistration);
			// Init runs only after every control and both forms are registered, so it can use any
			// of them.
			mediator.Init();
		}

		/// <summary>
		/// Возвращает результат работы формы (как правило DialogResult). Имитируем свойство DialogResult
		/// Сделано это потому, что глюки в WindowsCE в любом случае вызывают закрытие формы со значением OK
		/// </summary>
		public DialogResult Result
		{
			get
			{
				// Callers read the outcome here instead of from DialogResult. The mediator keeps
				// the value, so it does not depend on how the form was closed.
				return mediator.Result;
			}
		}

		/// <summary>
		/// Проверка регистрации
		/// </summary>
		public bool Registered
		{
			get
			{
				return mediator.Registered;
			}
		}

		/// <summary>
		/// Ключ регистрации
		/// </summary>
		public string Key
		{
			get
			{
				return mediator.Key;
			}
		}

		/// <summary>
		/// Освобождаем все занятые ресурсы
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			buttonSubmit.Dispose();
			textBoxKey.Dispose();
			labelMessage.Dispose();
			buttonCancel.Dispose();
			labelOwnerNameDescription.Dispose();
			labelOwnerName.Dispose();
			labelHandango.Dispose();
			inputPanel.Dispose();
			panelRegistration.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Инициализация компонентов формы
		/// </summary>
		private void InitializeComponents() 
		{
			buttonSubmit = new Button();
			buttonCancel = new Button();
			mainMenu = new MainMenu();
			inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
			textBoxKey = new TextBox();
			labelMessage = new Label();
			labelOwnerNameDescription = new Label();
			labelOwnerName = new Label();
			labelHandango = new Label();
			panelRegistration = new Panel();

			buttonSubmit.Text = "Submit";
			buttonSubmit.Font = new Font("Microsoft Sans Serif", 7F, FontStyle.Regular);
			buttonSubmit.Click += new System.EventHandler(this.buttonSubmit_Click);

			buttonCancel.Text = "Cancel";
			buttonCancel.Font = new Font("Microsoft Sans Serif", 7F, FontStyle.Regular);
			buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);

			// The on-screen keyboard opening or closing is sent to the same mediator call as the
			// form gaining focus. Both cases change the visible area the form has to fit.
			inputPanel.EnabledChanged += new System.EventHandler(this.inputPanel_EnabledChanged);
			
			// The user cannot type or paste more than 5 characters into the key box. Setting Text
			// from code is not limited by this.
			textBoxKey.MaxLength = 5;
			textBoxKey.Text = "";

			labelMessage.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular);
			labelMessage.Text = "Please enter your registration key";
			labelMessage.TextAlign = ContentAlignment.TopRight;

			labelOwnerNameDescription.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular);
			labelOwnerNameDescription.Text = "Owner Name / Pocket PC ID";
			labelOwnerNameDescription.TextAlign = ContentAlignment.TopRight;

			labelOwnerName.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular);
			labelOwnerName.TextAlign = ContentAlignment.TopRight;

			labelHandango.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular);
			labelHandango.Text = "Get your registration key at www.handango.com";
			labelHandango.TextAlign = ContentAlignment.TopRight;

			// Every control sits on the panel and only the panel sits on the form. Sizing the
			// panel to the visible area therefore covers all of them.
			labelMessage.Parent = panelRegistration;
			labelHandango.Parent = panelRegistration;
			textBoxKey.Parent = panelRegistration;
			labelOwnerNameDescription.Parent = panelRegistration;
			labelOwnerName.Parent = panelRegistration;
			buttonSubmit.Parent = panelRegistration;
			buttonCancel.Parent = panelRegistration;
			panelRegistration.Parent = this;

			// With no close box in the title bar, the Submit and Cancel buttons are the form's own
			// way to close.
			this.ControlBox = false;
			this.Menu = mainMenu;
			this.Text = "";
			this.GotFocus += new System.EventHandler(this.RegistrationForm_GotFocus);
			// Closed is used to bring the parent back to the front once the dialog is gone.
			this.Closed += new System.EventHandler(this.RegistrationForm_Closed);
			this.Activated += new System.EventHandler(this.RegistrationForm_Activated);
		}

		/// <summary>
		/// Обработка события на выбор команды применить данные и закрыть форму
		/// </summary>
		/// <param name="sender">Объект который инициировал событие</param>
		/// <param name="e">Параметры события</param>
		private void buttonSubmit_Click(object sender, EventArgs e)
		{
			// Any failure while submitting is shown in a message box instead of escaping the click
			// handler.
			try
			{
				mediator.SubmitAndQuit();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
	
		/// <summary>
		/// Обработка события на выбор команды закрыть форму
		/// </summary>
		/// <param name="sender">Объект который инициировал событие</param>
		/// <param name="e">Параметры события</param>
		private void buttonCancel_Click(object sender, EventArgs e)
		{
			try
			{
				// A failure during Cancel is not shown, so cancelling never leaves the user with
				// an error box.
				mediator.Quit();
			}
			catch(Exception)
			{
				// Ошибки при завершении формы игнорируются
			}
		}

		/// <summary>
		/// Обработка события на вызов экранной клавиатуры
		/// </summary>
		/// <param name="sender">Объект который инициировал событие</param>
		/// <param name="e">Параметры события</param>
		private void inputPanel_EnabledChanged(object sender, EventArgs e)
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
		/// Обработка события на активацию окна
		/// </summary>
		/// <param name="sender">Объект который инициировал событие</param>
		/// <param name="e">Параметры события</param>
		private void RegistrationForm_Activated(object sender, EventArgs e)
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
		/// Обработка события закрытия окна
		/// </summary>
		/// <param name="sender">Объект который инициировал событие</param>
		/// <param name="e">Параметры события</param>
		private void RegistrationForm_Closed(object sender, EventArgs e)
		{
			try
			{
				// If the parent form cannot be brought forward, the error is shown but the close
				// still goes ahead.
				mediator.BringParentFormToFront();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);	
			}
		}

		/// <summary>
		/// Обработка события на получение формой фокуса
		/// </summary>
		/// <param name="sender">Объект который инициировал событие</param>
		/// <param name="e">Параметры события</param>
		private void RegistrationForm_GotFocus(object sender, EventArgs e)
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
	}
}
