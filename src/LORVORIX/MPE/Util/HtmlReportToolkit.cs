/*
 * Appends HTML fragments to a shared StringBuilder; the caller pairs each opening piece with its
 * closing one, in nesting order: AddReportHeader with AddReportFooter, AddBoxHeader with
 * AddBoxFooter, AddBoxBodyHeader with AddBoxBodyFooter. Amounts in AddRow, AddTotal and
 * AddTotalBox go through Formator.Format.
 */
using System.Text;

namespace LORVORIX.MPE.Util
{
	// The pieces that the Money reports are built from: a report is a title, a range and boxes of rows with their totals.
	public class HtmlReportToolkit
	{
		public HtmlReportToolkit()
		{
		}

		/// <summary>
		/// The title is written twice, as the page title and in bold at the top; the font element
		/// it opens is closed by AddReportFooter.
		/// </summary>
		public static void AddReportHeader(StringBuilder html, string title)
		{
			html.Append("<html><head><title>");
			html.Append(title);
			html.Append("</title></head><body><font face=\"Tahoma\" size=\"2\"><b>");
			html.Append(title);
			html.Append("</b><br>");
		}

		public static void AddRangeTitle(StringBuilder html, string rangeTitle)
		{
			html.Append(rangeTitle);
			html.Append("<br>");
		}

		public static void AddSeparator(StringBuilder html)
		{
			html.Append("<br>");
		}

		/// <summary>
		/// Opens an outer bordered table with a coloured title row and a content cell; rows go
		/// inside through AddBoxBodyHeader.
		/// </summary>
		public static void AddBoxHeader(StringBuilder html, string title)
		{
			html.Append("<table width=\"100%\" border=\"1\" cellpadding=\"2\" cellspacing=\"0\"><tr><td bgColor=\"#0080ff\"><font color=\"#ffffff\"><b>");
			html.Append(title);
			html.Append("</b></font></td></tr><tr><td>");
		}

		public static void AddBoxBodyHeader(StringBuilder html)
		{
			html.Append("<table width=\"100%\" cellpadding=\"1\" cellspacing=\"0\">");
		}

		/// <summary>
		/// A true alternate shades the row, so callers toggle it per row for striped tables.
		/// </summary>
		public static void AddRow(StringBuilder html, string label, double amount, bool alternate)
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
			html.Append(Formator.Format(amount));
			html.Append("</td></tr>");
		}

		public static void AddBoxBodyFooter(StringBuilder html)
		{
			html.Append("</table>");
		}

		/// <summary>
		/// A borderless total row for use inside a box; AddTotalBox draws the same row with a
		/// border.
		/// </summary>
		public static void AddTotal(StringBuilder html, double total)
		{
			html.Append("<table width=\"100%\" cellpadding=\"1\" cellspacing=\"0\"><tr><td align=\"left\"><b>Total</b></td><td align=\"right\"><b>");
			html.Append(Formator.Format(total));
			html.Append("</b></td></tr></table>");
		}

		public static void AddBoxFooter(StringBuilder html)
		{
			html.Append("</td></tr></table>");
		}

		public static void AddTotalBox(StringBuilder html, double total)
		{
			html.Append("<table width=\"100%\" border=\"1\" cellpadding=\"2\" cellspacing=\"0\"><tr><td align=\"left\"><b>Total</b></td><td align=\"right\"><b>");
			html.Append(Formator.Format(total));
			html.Append("</b></td></tr></table>");
		}

		public static void AddReportFooter(StringBuilder html)
		{
			html.Append("</font></body></html>");
		}
	}
}
