/*
 * Contract for producing an HTML report string from time management report filters.
 */
using LORVORIX.MPE.Util;
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.UI.TimeManagement {
	public interface HtmlReport {
		string Generate(TimeManagementReportFilters filters);
	}
}
