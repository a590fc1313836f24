/*
 * Holds one category: its id, parent id, name, path, type and an account id for transfers. Each
 * value is a get/set property that does no checking. Two constants are also defined: the separator
 * ":" and the label "All categories".
 */
namespace LORVORIX.MPE.Domain {

	public class Category {
		public const string CATEGORY_SEPARATOR = ":";
		public const string ALL_CATEGORIES = "All categories";

		private int id;
		private int parentId;
		private string name;
		private string path;
		private CategoryType type;
		private int transferAccountId;

		public Category() : base() {
		}

		public int Id {
			get {
				return this.id;
			}
			set {
				this.id = value;
			}
		}

		public int ParentId {
			get {
				return this.parentId;
			}
			set {
				this.parentId = value;
			}
		}

		public string Name {
			get {
				return this.name;
			}
			set {
				this.name = value;
			}
		}

		public string Path {
			get {
				return this.path;
			}
			set {
				this.path = value;
			}
		}

		public CategoryType Type {
			get {
				return this.type;
			}
			set {
				this.type = value;
			}
		}

		public int TransferAccountId {
			get {
				return this.transferAccountId;
			}
			set {
				this.transferAccountId = value;
			}
		}
	}

}
