/*
 * Static guards that do nothing unless VersionSingleton.DemoVersion is set. When it is, each one
 * opens a whole table read-only on the shared connection from ConnectionSingleton and counts its
 * rows. Once the count reaches a cap it throws that table's limit exception. Projects and accounts
 * are capped at 5 rows, and entries and transactions at 50. Every recordset is closed and disposed
 * in a finally block, whether or not the check throws.
 */
using LORVORIX.MPE.Database;
using LORVORIX.MPE.Util;
using InTheHand.AdoceNet;

namespace LORVORIX.MPE.DataMapper {
	
	public class VersionMapper {

		public static void CheckProjectListLimit() {
			if (VersionSingleton.DemoVersion) {
				Recordset rs = new Recordset();
				// check if database limit is not reached
				rs.Open("Projects", ConnectionSingleton.Get(), LockType.ReadOnly, System.Data.CommandType.TableDirect);
				try {
					// The test is >=, so a call made while 4 projects exist passes and one made
					// with 5 already present throws.
					if (rs.Count >= 5) throw new ProjectListLimitReachedException();
				} finally {
					// Each cleanup call swallows its own errors, so Dispose still runs if Close
					// fails and a pending limit exception is not replaced.
					try { rs.Close(); } catch {}
					try { rs.Dispose(); } catch {}
				}
			}
		}

		public static void CheckEntryListLimit() {
			if (VersionSingleton.DemoVersion) {
				Recordset rs = new Recordset();
				// check if database limit is not reached
				rs.Open("Entries", ConnectionSingleton.Get(), LockType.ReadOnly, System.Data.CommandType.TableDirect);
				try {
					if (rs.Count >= 50) throw new EntryListLimitReachedException();
				} finally {
					try { rs.Close(); } catch {}
					try { rs.Dispose(); } catch {}
				}
			}
		}

		public static void CheckAccountListLimit() {
			if (VersionSingleton.DemoVersion) {
				Recordset rs = new Recordset();
				// check if database limit is not reached
				rs.Open("Accounts", ConnectionSingleton.Get(), LockType.ReadOnly, System.Data.CommandType.TableDirect);
				try {
					if (rs.Count >= 5) throw new AccountListLimitReachedException();
				} finally {
					try { rs.Close(); } catch {}
					try { rs.Dispose(); } catch {}
				}
			}
		}

		public static void CheckTransactionListLimit() {
			if (VersionSingleton.DemoVersion) {
				Recordset rs = new Recordset();
				// check if database limit is not reached
				rs.Open("Transactions", ConnectionSingleton.Get(), LockType.ReadOnly, System.Data.CommandType.TableDirect);
				try {
					if (rs.Count >= 50) throw new TransactionListLimitReachedException();
				} finally {
					try { rs.Close(); } catch {}
					try { rs.Dispose(); } catch {}
				}
			}
		}
		
	}
}
