namespace LORVORIX.MPE.UI.Money
{
	// The ranges of the reports, in the order of the range combo: Custom asks both dates, Until asks one.
	public enum Range
	{
		/// <summary>
		/// The values double as combo indices, so their order must match the items added in
		/// RangeMediator.Init.
		/// </summary>
		Custom,
		Until,
		Today,
		ThisWeek,
		ThisMonth,
		ThisYear,
		LastMonth,
		LastYear
	}
}
