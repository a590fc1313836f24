/*
 * Typed CollectionBase list of Transaction objects, offering Add and an indexer that casts stored
 * items back to Transaction.
 */
using LORVORIX.MPE.Util;
using System.Collections;

namespace LORVORIX.MPE.Domain {
	public class TransactionList : CollectionBase {
		
		public TransactionList() : base() {
		}

		public void Add(Transaction transaction) {
			this.InnerList.Add(transaction);
		}

		public Transaction this[int index] {
			get { 
				return (Transaction) this.InnerList[index]; 
			}
			set { 
				this.InnerList[index] = value; 
			}
		}
		
	}
}
