/*
 * Holds Table objects in order, with a typed Add and indexer over CollectionBase's untyped inner
 * list.
 */
using System.Collections;

namespace LORVORIX.MPE.Database
{
    public class TableList : CollectionBase
    {
        public TableList()
        {
        }

        public void Add(Table value)
        {
            InnerList.Add(value);
        }

        public Table this[int index]
        {
            get { return (Table) InnerList[index]; }
            set { InnerList[index] = value; }
        }
    }
}
