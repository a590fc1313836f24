using System;

namespace LORVORIX.MPE.Util.Qif
{
	/// <summary>
	/// Holds one QIF record as QifReader fills it and QifWriter writes it: Date from D, Amount from
	/// T, Description from P, CategoryName from L, Reconciled from C and Reference from N.
	/// </summary>
	public class QifTransaction
	{
		private DateTime date;
		private string description;
		private string categoryName;
		private double amount;
		private bool reconciled;
		private string reference;

		public QifTransaction()
		{
		}

		public DateTime Date
		{
			get { return date; }
			set { date = value; }
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		public string CategoryName
		{
			get { return categoryName; }
			set { categoryName = value; }
		}

		public double Amount
		{
			get { return amount; }
			set { amount = value; }
		}

		public bool Reconciled
		{
			get { return reconciled; }
			set { reconciled = value; }
		}

		public string Reference
		{
			get { return reference; }
			set { reference = value; }
		}
	}
}
