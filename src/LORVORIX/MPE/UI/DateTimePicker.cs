using System;
using System.Globalization;
using System.Reflection;

namespace LORVORIX.MPE.UI
{
	public enum DateTimePickerFormat
	{
		Long = 1,
		Short = 2,
		Custom = 8
	}

	public enum DateTimePickerMode
	{
		DateTime,
		Date
	}

	// The date picker of the forms: in Date mode its value is a day, without a time.
	public class DateTimePicker : System.Windows.Forms.DateTimePicker
	{
		private DateTimePickerMode mode;
		private bool droppedDown;

		public DateTimePicker()
		{
		}

		// A custom format that the form does not give shows the culture's short date.
		public new DateTimePickerFormat Format
		{
			set
			{
				base.Format = (System.Windows.Forms.DateTimePickerFormat) value;
				if (value == DateTimePickerFormat.Custom && CustomFormat == null)
				{
					CustomFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
				}
			}
		}

		public DateTimePickerMode Mode
		{
			// Write-only. DateTime, the default, keeps the time of day.
			set { mode = value; }
		}

		public new DateTime Value
		{
			get
			{
				// Date mode drops the time of day: 14:30 on a day reads as 00:00 of that day.
				if (mode == DateTimePickerMode.Date)
				{
					return base.Value.Date;
				}
				return base.Value;
			}
			set { base.Value = value; }
		}

		public void CloseDropDown()
		{
			// HideMonthCalendar is a non-public member reached by reflection. It is called only
			// while the calendar is open, which droppedDown tracks through OnDropDown and
			// OnCloseUp.
			if (droppedDown)
			{
				typeof(System.Windows.Forms.DateTimePicker).GetMethod("HideMonthCalendar", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
			}
		}

		protected override void OnDropDown(EventArgs e)
		{
			droppedDown = true;
			base.OnDropDown(e);
		}

		protected override void OnCloseUp(EventArgs e)
		{
			droppedDown = false;
			base.OnCloseUp(e);
		}
	}
}
