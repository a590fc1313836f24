/*
 * Holds fixed UI text; Resource.Text.Local always returns the word Local.
 */
namespace LORVORIX.MPE.UI
{
	public class Resource
	{
		public class Text
		{
			public static string Local
			{
				get { return "Local"; }
			}
		}
	}
}
