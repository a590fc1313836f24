using InTheHand.AdoceNet;

namespace LORVORIX.MPE.Database
{
	public abstract class Table {
		private Connection connection;

		public Table(Connection connection) {
			this.connection = connection;
		}

		protected Connection CurrentConnection {
			get {
				return this.connection;
			}
		}

		public abstract bool IsNew();
		public abstract void Create();
		public abstract void Update();
		public abstract void Delete();
		public abstract void InsertDefaultValues(); 
		public abstract void CopyData(Connection toConnection);
	}
}
