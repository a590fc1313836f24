/*
 * Typed CollectionBase list of Param items that can be searched by name.
 */
using System.Collections;

namespace LORVORIX.MPE.Domain {
	public class ParamList : CollectionBase {
			
		public ParamList() : base() {
		}

		/// <summary>
		/// Returns the index at which the item was stored.
		/// </summary>
		public int Add(Param param) {
			return this.InnerList.Add(param);
		}

		public Param this[int index] {
			get { 
				return (Param) this.InnerList[index]; 
			}
			set { 
				this.InnerList[index] = value; 
			}
		}

		/// <summary>
		/// Returns the first Param whose Name equals the argument by case-sensitive ordinal
		/// comparison, or null if none matches.
		/// </summary>
		public Param Find(string name) {
			for (int i = 0; i < this.InnerList.Count; i++) {
				Param p = (Param) this.InnerList[i];
				if (p.Name == name) return p;
			}
			return null;
		}
		
	}
}
