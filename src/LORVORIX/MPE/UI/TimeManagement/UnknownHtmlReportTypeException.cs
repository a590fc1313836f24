/*
 * Exception carrying a fixed message about an unknown HTML report type.
 */
using System;

namespace LORVORIX.MPE.UI.TimeManagement {
	public class UnknownHtmlReportTypeException:Exception {
		public UnknownHtmlReportTypeException():base("Unknown html report type.") {
		}
	}
}
