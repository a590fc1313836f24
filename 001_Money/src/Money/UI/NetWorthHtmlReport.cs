using System;
namespace LORVORIX.MPE.UI.Money {
	public class NetWorthHtmlReport : HtmlReport {
		public NetWorthHtmlReport(int profileId, int accountId, DateTime from, DateTime to, string rangeTitle) { throw new NotImplementedException(); }
		public override string Generate() { throw new NotImplementedException(); }
	}
}
