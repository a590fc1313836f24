/*
 * Holds the text of one CSV field.
 */
namespace LORVORIX.MPE.Util.Csv
{
	public class CsvField
	{
		private string value;

		public CsvField()
		{
		}

		public string Value
		{
			get { return value; }
			set { this.value = value; }
		}
	}
}
