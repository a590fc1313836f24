/*
 * Reads a QIF file one transaction at a time: the constructor skips leading blank lines and takes
 * the account type from the first other line, then each ReadTransaction call builds a
 * QifTransaction from the lines up to the next ^. Dates and amounts are parsed with the culture
 * passed in, and a record lacking a date or amount, or ending without ^, raises
 * InvalidQifFormatException. Close releases the file.
 */
using System;
using System.Globalization;
using System.IO;

namespace LORVORIX.MPE.Util.Qif
{
	public class QifReader
	{
		private StreamReader reader;
		private CultureInfo culture;
		private string accountType;

		// Opens a QIF file and reads its header, "!Type:<account type>".
		public QifReader(string path, CultureInfo culture)
		{
			string line;

			this.culture = culture;
			reader = new StreamReader(path);

			do
				line = reader.ReadLine();
			while (line != null && line.Trim().Length == 0);

			if (line == null || ! line.Trim().StartsWith("!Type:"))
			{
				// Closes the file before throwing, since the caller gets no reader to close.
				reader.Close();
				throw new InvalidQifFormatException();
			}

			// The text after the six characters of "!Type:", e.g. "Bank" from "!Type:Bank".
			accountType = line.Trim().Substring(6);
		}

		public string AccountType
		{
			get { return accountType; }
		}

		// Reads the next record (D date, T amount, P payee, L category, C cleared, N number, ended by ^); null at the end of the file.
		public QifTransaction ReadTransaction()
		{
			QifTransaction transaction = null;
			bool hasDate = false, hasAmount = false;
			string line;

			while ((line = reader.ReadLine()) != null)
			{
				line = line.Trim();

				if (line.Length == 0)
					continue;

				if (line.Equals("^"))
				{
					// A ^ with no lines before it fails too, since hasDate and hasAmount are still
					// false.
					if (! (hasDate && hasAmount))
						throw new InvalidQifFormatException();
					return transaction;
				}

				if (transaction == null)
					transaction = new QifTransaction();

				// The first character picks the field and the rest is its value; letters other
				// than those below are ignored.
				string value = line.Substring(1);

				try
				{
					switch (line[0])
					{
						case 'D':
							transaction.Date = DateTime.Parse(value, culture);
							hasDate = true;
							break;
						case 'T':
							transaction.Amount = Double.Parse(value, NumberStyles.Any, culture);
							hasAmount = true;
							break;
						case 'P':
							transaction.Description = value;
							break;
						case 'L':
							transaction.CategoryName = value;
							break;
						case 'C':
							// Any text after C marks the record reconciled, e.g. "CX" or "C*"; a
							// bare "C" does not.
							transaction.Reconciled = value.Length > 0;
							break;
						case 'N':
							transaction.Reference = value;
							break;
					}
				}
				catch (FormatException)
				{
					throw new InvalidQifFormatException();
				}
			}

			// Lines after the last ^ with no closing ^ form an unfinished record.
			if (transaction != null)
				throw new InvalidQifFormatException();

			return null;
		}

		public void Close()
		{
			reader.Close();
		}
	}
}
