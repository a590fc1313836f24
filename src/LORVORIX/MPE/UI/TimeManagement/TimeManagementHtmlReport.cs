/*
 * Turns the rows from TimeManagementReportMapper into one HTML page: a header and range title, one
 * box per project with its task rows and a project total, a grand-total table and an optional
 * footnote. The mapper's table must list each project row before its task rows, since a task row
 * goes into the box of the last project row seen.
 */
using System;
using System.Data;
using System.Text;
using LORVORIX.MPE.DataMapper;
using LORVORIX.MPE.Domain;
using LORVORIX.MPE.Model;
using LORVORIX.MPE.Util;

namespace LORVORIX.MPE.UI.TimeManagement
{
	// The activity report (scheduled and reported hours) and the income report (scheduled and reported income of
	// the external projects) of the entries of a range, by project and task.
	public class TimeManagementHtmlReport : HtmlReport
	{
		/// <summary>
		/// Chooses the mapper call, the column names read from each row and how numbers are
		/// formatted.
		/// </summary>
		private TimeManagementReport report;

		public TimeManagementHtmlReport(TimeManagementReport report)
		{
			this.report = report;
		}

		/// <summary>
		/// Throws UnknownHtmlReportTypeException for any report value other than Activity or
		/// Income.
		/// </summary>
		public string Generate(TimeManagementReportFilters filters)
		{
			DataTable tblReport;
			string title;
			// Column names read from each row; the Income branch swaps them for the income
			// columns.
			string scheduled = "ScheduledHours";
			string reported = "ReportedHours";
			if (report == TimeManagementReport.Activity)
			{
				tblReport = TimeManagementReportMapper.GenerateActivityReport(filters).Tables[0];
				title = "Activity";
			}
			else if (report == TimeManagementReport.Income)
			{
				tblReport = TimeManagementReportMapper.GenerateIncomeReport(filters).Tables[0];
				title = "Income";
				scheduled = "ScheduledIncome";
				reported = "ReportedIncome";
			}
			else
			{
				throw new UnknownHtmlReportTypeException();
			}

			StringBuilder html = new StringBuilder();
			HtmlReportToolkit.AddReportHeader(html, title);
			HtmlReportToolkit.AddRangeTitle(html, "From " + filters.From.ToString("d", CultureInfoSingleton.Current)
				+ " to " + filters.To.ToString("d", CultureInfoSingleton.Current));

			// Grand totals add only the project rows' own totals, never task rows, so tasks are
			// not counted twice: projects with 10 and 5.5 scheduled hours give 15.5.
			double totalScheduled = 0;
			double totalReported = 0;
			bool defaultPrice = false;
			bool alternate = false;
			DataRow project = null;
			DataRow row;
			for (int i = 0; i < tblReport.Rows.Count; i++)
			{
				row = tblReport.Rows[i];
				if ((bool)row["IsProject"])
				{
					// A new project closes the previous project's box with that project's totals;
					// the last box is closed after the loop.
					if (project != null)
					{
						AddProjectFooter(html, project, scheduled, reported);
					}
					project = row;
					HtmlReportToolkit.AddSeparator(html);
					HtmlReportToolkit.AddBoxHeader(html, (string)row["Name"]);
					HtmlReportToolkit.AddBoxBodyHeader(html);
					AddRow(html, "", "Scheduled", "Reported", false);
					totalScheduled += (double)row[scheduled];
					totalReported += (double)row[reported];
					// Shading restarts with each project, so its first task row is unshaded.
					alternate = false;
				}
				else
				{
					string name = (string)row["Name"];
					// DefaultPrice is read only for Income; such a task gets " *", and the
					// footnote below is added once.
					if (report == TimeManagementReport.Income && (bool)row["DefaultPrice"])
					{
						name += " *";
						defaultPrice = true;
					}
					AddRow(html, name, Format((double)row[scheduled]), Format((double)row[reported]), alternate);
					alternate = !alternate;
				}
			}
			// With no rows no box is opened, and the total table shows zeros.
			if (project != null)
			{
				AddProjectFooter(html, project, scheduled, reported);
			}
			html.Append("<br><table width=\"100%\" border=\"1\" cellpadding=\"2\" cellspacing=\"0\">");
			AddRow(html, "<b>Total</b>", "<b>" + Format(totalScheduled) + "</b>", "<b>" + Format(totalReported) + "</b>", false);
			html.Append("</table>");
			if (defaultPrice)
			{
				html.Append("* default price of the task<br>");
			}
			HtmlReportToolkit.AddReportFooter(html);
			return html.ToString();
		}

		/// <summary>
		/// Writes a bold total row, then closes the inner row table and the box opened by
		/// AddBoxBodyHeader and AddBoxHeader.
		/// </summary>
		private void AddProjectFooter(StringBuilder html, DataRow project, string scheduled, string reported)
		{
			AddRow(html, "<b>Total</b>", "<b>" + Format((double)project[scheduled]) + "</b>", "<b>" + Format((double)project[reported]) + "</b>", false);
			HtmlReportToolkit.AddBoxBodyFooter(html);
			HtmlReportToolkit.AddBoxFooter(html);
		}

		/// <summary>
		/// Label and values are appended as they are, so callers can pass markup such as &lt;b&gt;.
		/// </summary>
		private void AddRow(StringBuilder html, string label, string scheduled, string reported, bool alternate)
		{
			if (alternate)
			{
				html.Append("<tr bgColor=\"#e1ffff\">");
			}
			else
			{
				html.Append("<tr>");
			}
			html.Append("<td align=\"left\" valign=\"top\">");
			html.Append(label);
			html.Append("</td><td align=\"right\" valign=\"top\">");
			html.Append(scheduled);
			html.Append("</td><td align=\"right\" valign=\"top\">");
			html.Append(reported);
			html.Append("</td></tr>");
		}

		/// <summary>
		/// Income values use the culture's currency digits through Formator; activity values go
		/// through Hours.ToString.
		/// </summary>
		private string Format(double value)
		{
			if (report == TimeManagementReport.Income)
			{
				return Formator.Format(value);
			}
			return new Hours(value).ToString();
		}
	}
}
