
/*
 * Base for reports that produce their output as one HTML string.
 */
namespace LORVORIX.MPE.UI.Money
{
	public abstract class HtmlReport
	{
		public abstract string Generate();

		public HtmlReport()
		{
		}
	}
}
