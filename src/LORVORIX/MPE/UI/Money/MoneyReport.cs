/*
 * Lists the three kinds of Money report.
 */
namespace LORVORIX.MPE.UI.Money
{
	public enum MoneyReport
	{
		NetWorth,
		ProfitAndLoss,
		Transactions
	}
}
