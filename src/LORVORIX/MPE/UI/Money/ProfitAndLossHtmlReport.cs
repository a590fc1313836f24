/*
 * Builds the profit and loss report as an HTML string from rows that MoneyReportMapper returns for
 * one profile, account and date range. Generate walks the rows once, opening an Income box, then
 * an Expenses box, then a Transfers box as the category type changes. All three boxes are always
 * emitted, and any box with no rows gets a zero total. Each section keeps a running subtotal, and
 * the final total is income minus expenses plus transfers. When identCategories is set, BuildPath
 * turns each category path into an indented cell instead of a plain name.
 */
using System;
using System.Data;
using System.Text;
using LORVORIX.MPE.Domain;
using LORVORIX.MPE.DataMapper;
using LORVORIX.MPE.Util;

namespace LORVORIX.MPE.UI.Money
{
	public class ProfitAndLossHtmlReport : HtmlReport
	{
		// Parameters
		private int profileId;
		private int accountId;
		private DateTime from;
		private DateTime to;
		private string rangeTitle;
		private bool identCategories;

		public ProfitAndLossHtmlReport(
			int profileId, 
			int accountId, 
			DateTime from, 
			DateTime to,
			string rangeTitle,
			bool identCategories)
		{
			this.profileId = profileId;
			this.accountId = accountId;
			this.from = from;
			this.to = to;
			this.rangeTitle = rangeTitle;
			this.identCategories = identCategories;
		}

		public override string Generate()
		{
			// Amounts are rounded to the culture's currency digits before summing, so each section
			// total adds up the values shown in its rows; with two digits, 12.3456 is shown and
			// summed as 12.35.
			int decimals = 
				CultureInfoSingleton.Current.NumberFormat.CurrencyDecimalDigits;

			DataTable tblReport = 
				MoneyReportMapper.GenerateProfitAndLossReport(
				profileId, 
				accountId, 
				from, 
				to).Tables[0];

			StringBuilder html = new StringBuilder();

			// Report Header
			HtmlReportToolkit.AddReportHeader(html, "Profit and loss");
			HtmlReportToolkit.AddRangeTitle(html, rangeTitle);
			HtmlReportToolkit.AddSeparator(html);

			// With no rows, all three sections are written with zero totals and the grand total is
			// zero.
			if(tblReport.Rows.Count == 0)
			{
				// Empty report

				// Income
				HtmlReportToolkit.AddBoxHeader(html, "Income");
				HtmlReportToolkit.AddTotal(html, 0);
				HtmlReportToolkit.AddBoxFooter(html);

				// Expenses
				HtmlReportToolkit.AddSeparator(html);
				HtmlReportToolkit.AddBoxHeader(html, "Expenses");
				HtmlReportToolkit.AddTotal(html, 0);
				HtmlReportToolkit.AddBoxFooter(html);

				// Transfers
				HtmlReportToolkit.AddSeparator(html);
				HtmlReportToolkit.AddBoxHeader(html, "Transfers");
				HtmlReportToolkit.AddTotal(html, 0);
				HtmlReportToolkit.AddBoxFooter(html);

				// Final total
				HtmlReportToolkit.AddSeparator(html);
				HtmlReportToolkit.AddTotalBox(html, 0);
			}
			else
			{
				// These flags record which sections have been opened. Sections only move forward,
				// so rows are expected grouped as income, expenses, transfers; a row of an earlier
				// type that arrives later is listed and summed in the section already open.
				bool expensesSec = false;
				bool transfersSec = false;

				bool alternate = false;

				// positives is the subtotal of the open section; total carries the result of the
				// sections already closed.
				double positives = 0;
				double total = 0;

				double amount;

				// Check very particular settings

				// first category is income
				if((CategoryType)tblReport.Rows[0]["TypeId"] == CategoryType.Income)
				{
					// The first row decides which section opens first, and every section before it
					// is written as an empty box with a zero total. Any type other than Income or
					// Expense takes the transfers branch.
					HtmlReportToolkit
						.AddBoxHeader(html, "Income");

					HtmlReportToolkit
						.AddBoxBodyHeader(html);
				}
					// first category is expense
				else if((CategoryType)tblReport.Rows[0]["TypeId"] == CategoryType.Expense)
				{
					HtmlReportToolkit
						.AddBoxHeader(html, "Income");

					HtmlReportToolkit
						.AddTotal(html, 0);

					HtmlReportToolkit
						.AddBoxFooter(html);

					HtmlReportToolkit
						.AddSeparator(html);

					HtmlReportToolkit
						.AddBoxHeader(html, "Expenses");

					HtmlReportToolkit
						.AddBoxBodyHeader(html);

					// Opening directly on expenses leaves total at zero, which is the income
					// subtotal.
					expensesSec = true;
				}
					// first category is other
				else
				{
					HtmlReportToolkit
						.AddBoxHeader(html, "Income");

					HtmlReportToolkit
						.AddTotal(html, 0);

					HtmlReportToolkit
						.AddBoxFooter(html);

					HtmlReportToolkit
						.AddSeparator(html);

					HtmlReportToolkit
						.AddBoxHeader(html, "Expenses");

					HtmlReportToolkit
						.AddTotal(html, 0);

					HtmlReportToolkit
						.AddBoxFooter(html);

					HtmlReportToolkit
						.AddSeparator(html);

					HtmlReportToolkit
						.AddBoxHeader(html, "Transfers");

					HtmlReportToolkit
						.AddBoxBodyHeader(html);

					expensesSec = true;
					transfersSec = true;
				}

				for(int i = 0; i < tblReport.Rows.Count; i++)
				{
					// expense
					if(!expensesSec
						&& (CategoryType)tblReport.Rows[i]["TypeId"] 
						== CategoryType.Expense)
					{
						// On the first expense row, the income box is closed with its subtotal,
						// that subtotal is carried into total, and the expenses subtotal restarts
						// at zero.
						HtmlReportToolkit
							.AddBoxBodyFooter(html);

						HtmlReportToolkit
							.AddTotal(html, positives);

						HtmlReportToolkit
							.AddBoxFooter(html);

						HtmlReportToolkit
							.AddSeparator(html);

						HtmlReportToolkit
							.AddBoxHeader(html, "Expenses");

						HtmlReportToolkit
							.AddBoxBodyHeader(html);

						total = positives;
						positives = 0;
						expensesSec = true;
						alternate = false;
					}
					// transfer
					else if(!transfersSec 
						&& (CategoryType)tblReport.Rows[i]["TypeId"] 
						== CategoryType.Transfer)
					{
						HtmlReportToolkit
							.AddBoxBodyFooter(html);

						HtmlReportToolkit
							.AddTotal(html, positives);

						HtmlReportToolkit
							.AddBoxFooter(html);

						HtmlReportToolkit
							.AddSeparator(html);

						// If expenses were open, their subtotal is subtracted. Otherwise the box
						// just closed was income, so an empty expenses box is written and the
						// income subtotal becomes total.
						if(expensesSec)
						{
							total -= positives;
						}
						else
						{
							HtmlReportToolkit
								.AddBoxHeader(html, "Expenses");
							
							HtmlReportToolkit
								.AddTotal(html, 0);

							HtmlReportToolkit
								.AddBoxFooter(html);

							HtmlReportToolkit
								.AddSeparator(html);

							total = positives;
							expensesSec = true;
						}

						HtmlReportToolkit
							.AddBoxHeader(html, "Transfers");

						HtmlReportToolkit
							.AddBoxBodyHeader(html);

						// alternate is reset so each box starts its row alternation the same way.
						positives = 0;
						transfersSec = true;
						alternate = false;
					}

					// Add the amount
					amount = 
						Math.Round((double) tblReport.Rows[i]["Amount"], decimals);

					// Update subtotals
					positives += amount;
				
					// Add detail
					if(identCategories)
					{
						HtmlReportToolkit.AddRow(
							html, 
							BuildPath(
							(string) tblReport.Rows[i]["Path"]), 
							amount, 
							alternate);
					}
					else
					{
						HtmlReportToolkit.AddRow(
							html,
							(string) tblReport.Rows[i]["Name"],
							amount,
							alternate);
					}

					// Next alternation
					alternate = !alternate;
				}
				
				// The section still open is closed with its subtotal, then the missing boxes and
				// the last adjustment follow.
				HtmlReportToolkit
					.AddBoxBodyFooter(html);

				// Resume last section
				HtmlReportToolkit
					.AddTotal(html, positives);

				HtmlReportToolkit
					.AddBoxFooter(html);

				// Resume other section
				if(expensesSec && !transfersSec)
				{
					HtmlReportToolkit
						.AddSeparator(html);

					HtmlReportToolkit
						.AddBoxHeader(html, "Transfers");

					HtmlReportToolkit
						.AddTotal(html, 0);

					HtmlReportToolkit
						.AddBoxFooter(html);

					total -= positives;
				}
				else if(transfersSec)
				{
					// Transfers is the last section, so its subtotal is added. For income rows 100
					// and 50, an expense of 30 and a transfer of 20, total goes 150, then 120,
					// then 140.
					total += positives;
				}
				else
				{
					// Only income rows were present, so total is just their subtotal.
					HtmlReportToolkit
						.AddSeparator(html);

					HtmlReportToolkit
						.AddBoxHeader(html, "Expenses");

					HtmlReportToolkit
						.AddTotal(html, 0);

					HtmlReportToolkit
						.AddBoxFooter(html);

					HtmlReportToolkit
						.AddSeparator(html);

					HtmlReportToolkit
						.AddBoxHeader(html, "Transfers");

					HtmlReportToolkit
						.AddTotal(html, 0);

					HtmlReportToolkit
						.AddBoxFooter(html);

					total = positives;
				}

				HtmlReportToolkit
					.AddSeparator(html);

				HtmlReportToolkit
					.AddTotalBox(html, total);
			}

			// Report footer
			HtmlReportToolkit.AddReportFooter(html);

			return html.ToString();
		}

		private string BuildPath(string path)
		{
			// Each character of the separator string acts as a delimiter.
			string[] pathArray = 
				path.Split(Category.CATEGORY_SEPARATOR.ToCharArray());

			StringBuilder html = new StringBuilder();

			html.Append("<table cellpadding=\"0\" cellspacing=\"0\" border=\"0\">");
			html.Append("<tr>");

			// Each segment before the last adds three blank cells, so a three-segment path becomes
			// six blank cells followed by its last segment; a path with no separator gets no
			// indent.
			for(int i = 0; i < pathArray.Length - 1; i++)
			{
				html.Append("<td>&nbsp;</td>");
				html.Append("<td>&nbsp;</td>");
				html.Append("<td>&nbsp;</td>");
			}

			html.Append("<td>");
			html.Append(pathArray[pathArray.Length - 1]);
			html.Append("</td>");
			html.Append("</tr>");
			html.Append("</table>");

			return html.ToString();
		}
	}
}
