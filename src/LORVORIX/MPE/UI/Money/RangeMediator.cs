/*
 * Drives a range combo box, two labels and two date pickers that a form hands over through the
 * Register methods, which must all run before Init. Init fills the combo in the order of the Range
 * enum and sets both pickers to today. Select picks a range by its enum value, and Set shows only
 * the pickers that range needs. Compute turns the selection into inclusive from and to dates plus
 * a period text.
 */
using System;
using System.Windows.Forms;
using LORVORIX.MPE.Util;

namespace LORVORIX.MPE.UI.Money
{
	public class RangeMediator
	{
		private ComboBox comboBoxRange;
		private Label labelFrom;
		private DateTimePicker dateTimePickerFrom;
		private Label labelTo;
		private DateTimePicker dateTimePickerTo;

		public RangeMediator()
		{
		}

		public void Init()
		{
			// Items must stay in the order of Range, since Select and Compute convert between the
			// enum and SelectedIndex by a plain cast.
			this.comboBoxRange.Items.Add("Custom");
			this.comboBoxRange.Items.Add("Until");
			this.comboBoxRange.Items.Add("Today");
			this.comboBoxRange.Items.Add("This week");
			this.comboBoxRange.Items.Add("This month");
			this.comboBoxRange.Items.Add("This year");
			this.comboBoxRange.Items.Add("Last month");
			this.comboBoxRange.Items.Add("Last year");
			this.dateTimePickerFrom.Value = DateTime.Today;
			this.dateTimePickerTo.Value = DateTime.Today;
		}

		public void SelectDefault()
		{
			this.Select(Range.ThisMonth);
		}

		public void Select(Range range)
		{
			this.comboBoxRange.SelectedIndex = (int) range;
		}

		// Shows the dates that the selected range asks
		public void Set()
		{
			Range range = (Range) this.comboBoxRange.SelectedIndex;
			bool from = range == Range.Custom || range == Range.Until;
			this.labelFrom.Visible = from;
			this.dateTimePickerFrom.Visible = from;
			this.labelTo.Visible = range == Range.Custom;
			this.dateTimePickerTo.Visible = range == Range.Custom;
			if (range == Range.Until)
			{
				this.labelFrom.Text = "Date:";
			}
			else
			{
				this.labelFrom.Text = "From:";
			}
		}

		public void Compute(out DateTime from, out DateTime to, out string period)
		{
			DateTime today = DateTime.Today;
			Range range = (Range) this.comboBoxRange.SelectedIndex;
			if (range == Range.Custom)
			{
				from = this.dateTimePickerFrom.Value.Date;
				to = this.dateTimePickerTo.Value.Date;
				period = "From " + from.ToShortDateString() + " to " + to.ToShortDateString();
				return;
			}
			if (range == Range.Until)
			{
				// MinValue as the start leaves the range open, from the earliest date up to the
				// chosen one.
				from = DateTime.MinValue;
				to = this.dateTimePickerFrom.Value.Date;
				period = "Until " + to.ToShortDateString();
				return;
			}
			if (range == Range.Today)
			{
				from = today;
				to = today;
			}
			else if (range == Range.ThisWeek)
			{
				from = Calendar.GetFirstDayOfWeek(today);
				// Six days after the week's first day gives seven days, both ends included.
				to = from.AddDays(6);
			}
			else if (range == Range.ThisMonth)
			{
				from = new DateTime(today.Year, today.Month, 1);
				// One month on and a day back gives the month's last day: a 30-day month runs from
				// day 1 to day 30.
				to = from.AddMonths(1).AddDays(-1);
			}
			else if (range == Range.ThisYear)
			{
				from = new DateTime(today.Year, 1, 1);
				to = from.AddYears(1).AddDays(-1);
			}
			else if (range == Range.LastMonth)
			{
				// AddMonths crosses the year, so in January this gives December of the year
				// before.
				from = new DateTime(today.Year, today.Month, 1).AddMonths(-1);
				to = from.AddMonths(1).AddDays(-1);
			}
			else
			{
				from = new DateTime(today.Year - 1, 1, 1);
				to = from.AddYears(1).AddDays(-1);
			}
			// For computed ranges the text begins with the combo's own item, as in This month
			// followed by both dates in brackets.
			period = this.comboBoxRange.SelectedItem + " (" + from.ToShortDateString() + " - " + to.ToShortDateString() + ")";
		}

		public void RegisterComboBoxRange(ComboBox comboBoxRange)
		{
			this.comboBoxRange = comboBoxRange;
		}

		public void RegisterLabelFrom(Label labelFrom)
		{
			this.labelFrom = labelFrom;
		}

		public void RegisterDateTimePickerFrom(DateTimePicker dateTimePickerFrom)
		{
			this.dateTimePickerFrom = dateTimePickerFrom;
		}

		public void RegisterLabelTo(Label labelTo)
		{
			this.labelTo = labelTo;
		}

		public void RegisterDateTimePickerTo(DateTimePicker dateTimePickerTo)
		{
			this.dateTimePickerTo = dateTimePickerTo;
		}
	}
}
