/*
 * A typed list of CsvField for one CSV line; Add returns the new field's index.
 */
using System.Collections;

namespace LORVORIX.MPE.Util.Csv
{
	public class CsvFieldList : CollectionBase
	{
		public CsvFieldList()
		{
		}

		public int Add(CsvField field)
		{
			return InnerList.Add(field);
		}

		public CsvField this[int index]
		{
			get { return (CsvField) InnerList[index]; }
		}
	}
}
