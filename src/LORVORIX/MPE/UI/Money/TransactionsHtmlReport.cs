/*
 * Builds an HTML transactions report as one string. Generate fetches a DataSet from
 * MoneyReportMapper for the stored filter values and sorts it so each account's rows sit together.
 * It then walks the rows once, opening a box per account, writing each transaction through AddRow
 * and closing the box with its subtotal. The subtotals feed a grand total written in a final box.
 */
using System;
using System.Data;
using System.Text;

using LORVORIX.MPE.Domain;
using LORVORIX.MPE.DataMapper;
using LORVORIX.MPE.Util;

namespace LORVORIX.MPE.UI.Money
{
	public class TransactionsHtmlReport : HtmlReport
	{
		/// <summary>
		/// Filter values set by the constructor and passed unchanged to the mapper on each Generate
		/// call.
		/// </summary>
		private int profileId;
		private int accountId;
		private DateTime from;
		private DateTime to;
		private string rangeTitle;
		private int categoryId;
		private LORVORIX.MPE.Domain.Action action;
		private TransactionState state;

		public TransactionsHtmlReport(int profileId, int accountId, DateTime from, DateTime to,
			string rangeTitle, int categoryId, LORVORIX.MPE.Domain.Action action, TransactionState state)
		{
			this.profileId = profileId;
			this.accountId = accountId;
			this.from = from;
			this.to = to;
			this.rangeTitle = rangeTitle;
			this.categoryId = categoryId;
			this.action = action;
			this.state = state;
		}

		public override String Generate()
		{
			// Amounts are rounded to this many digits before summing, so subtotals add the rounded
			// values; with 2 digits, 3.004 counts as 3.00.
			int decimalDigits = CultureInfoSingleton.Current.NumberFormat.CurrencyDecimalDigits;

			// Get data
			DataSet dataSet = MoneyReportMapper.GenerateTransactionsReport(profileId, accountId, from, to, categoryId, action, state, 100);
			
			// A null DataSet yields null rather than an empty report.
			if (dataSet == null)
				return null;

			DataView dataView = dataSet.Tables[0].DefaultView;
			// The grouping below relies on this sort: one account's rows must be contiguous, and
			// AccountId separates accounts that share a name.
			dataView.Sort = "AccountName, AccountId, TransactionDate";

			StringBuilder sb = new StringBuilder();

			// Add start
			HtmlReportToolkit.AddReportHeader(sb, "Transactions");
			HtmlReportToolkit.AddRangeTitle(sb, rangeTitle);
			HtmlReportToolkit.AddSeparator(sb);

			// -1 marks that no row has been read yet, so the first row does not close a box.
			int lastAccountId = -1;
			bool alternate = false;
			double amount;
			double subTotal = 0;
			double grandTotal = 0;

			for (int i = 0; i < dataView.Count; i++)
			{
				if (i == 0)
				{
					HtmlReportToolkit.AddBoxHeader(sb, (String) dataView[i]["AccountName"]);
					HtmlReportToolkit.AddBoxBodyHeader(sb);
				}

				// On an account change, close the previous box with its subtotal, open the next
				// one, and reset the subtotal and row shading.
				if ((lastAccountId != -1) && ((int) dataView[i]["AccountId"] != lastAccountId))
				{
					HtmlReportToolkit.AddBoxBodyFooter(sb);
					HtmlReportToolkit.AddTotal(sb, subTotal);
					HtmlReportToolkit.AddBoxFooter(sb);
					HtmlReportToolkit.AddSeparator(sb);
					HtmlReportToolkit.AddBoxHeader(sb, (String) dataView[i]["AccountName"]);
					HtmlReportToolkit.AddBoxBodyHeader(sb);
					grandTotal += subTotal;
					subTotal = 0;
					alternate = false;
				}

				amount = Math.Round((Double) dataView[i]["TransactionAmount"], decimalDigits);
				subTotal += amount;

				if ((bool) dataView[i]["IsSplit"])
				{
					AddRow(sb, (DateTime) dataView[i]["TransactionDate"], "(S) " + (String) dataView[i]["TransactionDescription"], amount, alternate);
				}
				else
				{
					AddRow(sb, (DateTime) dataView[i]["TransactionDate"], (String) dataView[i]["TransactionDescription"], amount, alternate);
				}
				// Shading alternates per transaction, and both rows written by AddRow share one
				// colour.
				alternate = !alternate;

				lastAccountId = (int) dataView[i]["AccountId"];
			}

			// Closes the last open box; an empty view skips this, and the grand total stays 0.
			if (dataView.Count > 0)
			{
				HtmlReportToolkit.AddBoxBodyFooter(sb);
				HtmlReportToolkit.AddTotal(sb, subTotal);
				HtmlReportToolkit.AddBoxFooter(sb);
				HtmlReportToolkit.AddSeparator(sb);
				grandTotal += subTotal;
			}

			HtmlReportToolkit.AddTotalBox(sb, grandTotal);

			// Add end
			HtmlReportToolkit.AddReportFooter(sb);
			dataView.Dispose();

			return sb.ToString();
		}

		/// <summary>
		/// Writes two table rows per transaction: the date and amount, then the HTML-encoded
		/// description spanning both columns.
		/// </summary>
		private void AddRow(StringBuilder sb, DateTime date, String description, double amount, bool alternateRow)
		{
			if (alternateRow)
			{
				sb.Append("<tr bgColor=\"#e1ffff\">");
			}
			else
			{
				sb.Append("<tr>");
			}
			sb.Append("<td align=\"left\" valign=\"top\">");
			sb.Append(date.ToShortDateString());
			sb.Append("</td>");

			sb.Append("<td align=\"right\" valign=\"top\">");
			sb.Append(Formator.Format(amount));
			sb.Append("</td>");
			sb.Append("</tr>");
			if (alternateRow)
			{
				sb.Append("<tr bgColor=\"#e1ffff\">");
			}
			else
			{
				sb.Append("<tr>");
			}
			sb.Append("<td colspan=\"2\" align=\"left\">");
			sb.Append(System.Net.WebUtility.HtmlEncode(description));
			sb.Append("</td>");
			sb.Append("</tr>");
		}
	}
}
