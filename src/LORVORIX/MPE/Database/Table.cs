/*
 * Abstract base for one database table: it keeps the constructor's connection for subclasses and
 * declares the schema and data steps each table implements.
 */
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

		// A table is new when the database does not hold it yet.
		protected bool IsNew(string name) {
			try {
				using(Recordset rs = new Recordset()) {
					// Where 0 = 1 returns no rows, so only whether the open succeeds matters; any
					// exception, not just a missing table, counts as new.
					rs.Open("Select * From " + name + " Where 0 = 1", this.connection, LockType.ReadOnly);
				}
				return false;
			} catch {
				return true;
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
