using System;

namespace LORVORIX.MIVIZA.UI.TimeManagement {
	public class UnknownHtmlReportTypeException:Exception {
		public UnknownHtmlReportTypeException():base("Unknown html report type.") {
		}
	}
}
