namespace LORVORIX.MPE.UI.Money
{
	public enum Range
	{
		Custom
	}
}
