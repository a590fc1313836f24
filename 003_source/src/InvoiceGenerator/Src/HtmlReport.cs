using LORVORIX.MIVIZA.Util;
using LORVORIX.MIVIZA.Domain;

namespace LORVORIX.MIVIZA.UI.TimeManagement {
	public interface HtmlReport {
		string Generate(TimeManagementReportFilters filters);
	}
}
