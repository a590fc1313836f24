/*
 * A list of ints on CollectionBase; the indexer unboxes each stored value.
 */
using System.Collections;

namespace LORVORIX.MPE.Util
{
	public class IntList : CollectionBase
	{
		public IntList()
		{
		}

		public int Add(int value)
		{
			return InnerList.Add(value);
		}

		public int this[int index]
		{
			get { return (int) InnerList[index]; }
		}
	}
}
