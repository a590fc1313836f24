/*
 * Typed CollectionBase list of Account objects with index access and lookup by id.
 */
using System.Collections;

namespace LORVORIX.MPE.Domain {

	public class AccountList : CollectionBase {

		public AccountList() : base() {
		}

		public void Add(Account account) {
			this.InnerList.Add(account);
		}

		public Account this[int index] {
			get { 
				return (Account) this.InnerList[index]; 
			}
			set { 
				this.InnerList[index] = value; 
			}
		}

		/// <summary>
		/// Linear scan that returns the first account whose Id matches, or null when none does;
		/// with duplicate ids the later ones are never found.
		/// </summary>
		public Account Find(int accountId) {
			for (int i = 0; i < this.InnerList.Count; i++) {
				Account account = (Account) this.InnerList[i];
				if (account.Id == accountId) return account;
			}
			return null;
		}
		
	}
}
