/*
 * Builds an HTML net worth report from the account balances held in the data layer. Generate first
 * sums, for each account id, every transaction dated after the end date. It then walks the
 * profiles and their accounts, converting each balance by its currency rate and subtracting that
 * later sum. Rows, profile subtotals and a grand total are written through HtmlReportToolkit into
 * one string.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using LORVORIX.MPE.Domain;
using LORVORIX.MPE.DataMapper;
using LORVORIX.MPE.Util;

namespace LORVORIX.MPE.UI.Money
{
	// The worth balance of the accounts at the end of the range, in local currency, in a box per profile
	public class NetWorthHtmlReport : HtmlReport
	{
		/// <summary>
		/// A value of -1 for either id keeps every profile or every account; any other value keeps
		/// only the matching one.
		/// </summary>
		private int profileId;
		private int accountId;
		private DateTime to;
		private string rangeTitle;

		public NetWorthHtmlReport(int profileId, int accountId, DateTime from, DateTime to, string rangeTitle)
		{
			this.profileId = profileId;
			this.accountId = accountId;
			this.to = to;
			this.rangeTitle = rangeTitle;
		}

		public override string Generate()
		{
			int decimals = CultureInfoSingleton.Current.NumberFormat.CurrencyDecimalDigits;

			// The transactions after the range, taken back from the balances
			Hashtable later = new Hashtable();
			// The window starts the day after to and runs to DateTime.MaxValue, so to must fall
			// before the last representable day or AddDays throws.
			DataTable tblLater = MoneyReportMapper.GenerateTransactionsReport(profileId, accountId, to.AddDays(1), DateTime.MaxValue,
				-1, 0, TransactionState.All, Int32.MaxValue).Tables[0];
			for (int i = 0; i < tblLater.Rows.Count; i++)
			{
				double amount = (double) tblLater.Rows[i]["TransactionAmount"];
				// Amounts for the same account add up: two later transactions of 20 and 30 leave
				// 50 under that account id.
				if (later.ContainsKey(tblLater.Rows[i]["AccountId"]))
				{
					amount += (double) later[tblLater.Rows[i]["AccountId"]];
				}
				later[tblLater.Rows[i]["AccountId"]] = amount;
			}

			StringBuilder html = new StringBuilder();
			HtmlReportToolkit.AddReportHeader(html, "Net worth");
			HtmlReportToolkit.AddRangeTitle(html, rangeTitle);
			HtmlReportToolkit.AddSeparator(html);

			double total = 0;
			DataTable tblProfiles = ProfileMapper.LoadSelectorList().Tables[0];
			for (int i = 0; i < tblProfiles.Rows.Count; i++)
			{
				if (profileId != -1 && profileId != (int) tblProfiles.Rows[i]["Id"])
				{
					continue;
				}

				StringBuilder rows = new StringBuilder();
				// Row shading alternates with each row and starts over for each profile.
				bool alternate = false;
				double subTotal = 0;
				DataTable tblAccounts = AccountMapper.LoadViewList((int) tblProfiles.Rows[i]["Id"]).Tables[0];
				for (int j = 0; j < tblAccounts.Rows.Count; j++)
				{
					if (accountId != -1 && accountId != (int) tblAccounts.Rows[j]["Id"])
					{
						continue;
					}
					// For a WorthBalance of 1000 at a CurrencyRate of 2, with later transactions
					// summing 50, the row shows 1000 / 2 - 50 = 450, rounded to the culture's
					// currency decimals.
					double amount = (double) tblAccounts.Rows[j]["WorthBalance"] / (double) tblAccounts.Rows[j]["CurrencyRate"];
					if (later.ContainsKey(tblAccounts.Rows[j]["Id"]))
					{
						amount -= (double) later[tblAccounts.Rows[j]["Id"]];
					}
					amount = Math.Round(amount, decimals);
					HtmlReportToolkit.AddRow(rows, (string) tblAccounts.Rows[j]["Name"], amount, alternate);
					subTotal += amount;
					alternate = !alternate;
				}

				// A profile with no accounts, or with all its accounts filtered out, gets no box
				// and adds nothing to the total.
				if (rows.Length > 0)
				{
					HtmlReportToolkit.AddBoxHeader(html, (string) tblProfiles.Rows[i]["Name"]);
					HtmlReportToolkit.AddBoxBodyHeader(html);
					html.Append(rows.ToString());
					HtmlReportToolkit.AddBoxBodyFooter(html);
					HtmlReportToolkit.AddTotal(html, subTotal);
					HtmlReportToolkit.AddBoxFooter(html);
					HtmlReportToolkit.AddSeparator(html);
					total += subTotal;
				}
			}

			HtmlReportToolkit.AddTotalBox(html, total);
			HtmlReportToolkit.AddReportFooter(html);

			return html.ToString();
		}
	}
}
