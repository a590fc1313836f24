/*
 * Writes a QIF file: the constructor writes the !Type header and the opening-balance record, then
 * each WriteTransaction appends one record, and Close flushes and releases the file. Dates and
 * amounts use the given culture, so reading the file back with QifReader needs the same culture.
 */
using System;
using System.Globalization;
using System.IO;

namespace LORVORIX.MPE.Util.Qif
{
	public class QifWriter
	{
		private StreamWriter writer;
		private CultureInfo culture;

		// Writes the header and, as its first record, the account's opening balance ("Opening Balance", L[account name]).
		public QifWriter(string path, QifAccount account, CultureInfo culture)
		{
			QifTransaction openingBalance = new QifTransaction();

			this.culture = culture;
			writer = new StreamWriter(path, false);
			writer.WriteLine("!Type:" + account.Type);

			openingBalance.Date = DateTime.Today;
			openingBalance.Description = "Opening Balance";
			openingBalance.CategoryName = "[" + account.Name + "]";
			openingBalance.Amount = account.OpeningBalance;
			openingBalance.Reconciled = true;
			WriteTransaction(openingBalance);
		}

		public void WriteTransaction(QifTransaction transaction)
		{
			writer.WriteLine("D" + transaction.Date.ToString("d", culture));
			// Amounts keep the culture's currency digits and no group separators: 1234.5 with two
			// digits, in a culture using a point, is written T1234.50.
			writer.WriteLine("T" + transaction.Amount.ToString("F" + culture.NumberFormat.CurrencyDecimalDigits, culture));
			if (transaction.Reconciled)
				writer.WriteLine("CX");
			// N is written only when a reference is set; P and L are always written, empty when
			// their values are.
			if (transaction.Reference != null && transaction.Reference.Length > 0)
				writer.WriteLine("N" + transaction.Reference);
			writer.WriteLine("P" + transaction.Description);
			writer.WriteLine("L" + transaction.CategoryName);
			writer.WriteLine("^");
		}

		public void Close()
		{
			writer.Close();
		}
	}
}
