/*
 * Builds the Money report tables from the Transactions, Accounts, Currencies and Categories tables
 * on the shared connection. Both public reports query through the private Open, which adds
 * ActionId, Amount and Rate after the caller's columns. GetAmount reads those three fields,
 * starting at a given ordinal, to turn a row into a signed converted amount. The profit and loss
 * report first sums these amounts per category and then reads every category, dropping those with
 * no transaction in them or below them. Every recordset is closed and disposed in a finally block.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Windows.Forms;
using InTheHand.AdoceNet;
using LORVORIX.MPE.Database;
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.DataMapper
{
	// The figures of the Money reports, in local currency, from the transactions that are not scheduled
	// (a split counts by its parts).
	public class MoneyReportMapper
	{
		// One row per category (TypeId, Name, Path, Amount) ordered by type and path, with the parents of the
		// categories that have transactions; an income, an expense and a transfer in count positive.
		public static DataSet GenerateProfitAndLossReport(int profileId, int accountId, DateTime from, DateTime to)
		{
			// Maps a boxed Int32 category Id to the sum of its converted amounts; the same boxed
			// keys are looked up again from the DataRow Id values further down.
			Hashtable amounts = new Hashtable();
			// The fields are CategoryId at 0, then ActionId at 1, Amount at 2 and Rate at 3, which
			// is why GetAmount is given ordinal 1.
			Recordset rs = Open("Transactions.CategoryId", profileId, accountId, from, to);
			try
			{
				while (!rs.EOF)
				{
					int categoryId = (int)rs.Fields[0].Value;
					double amount = GetAmount(rs, 1);
					// Accumulates per category: for category 7, rows of 10 and then a debit of 4
					// give 10 + (-4) = 6.
					if (amounts.ContainsKey(categoryId))
					{
						amount += (double)amounts[categoryId];
					}
					amounts[categoryId] = amount;
					rs.MoveNext();
				}
			}
			finally
			{
				// Each step swallows its own error, so Dispose still runs after a failed Close and
				// neither hides an exception thrown by the loop.
				try{rs.Close();}catch{}
				try{rs.Dispose();}catch{}
			}

			DataTable dt = new DataTable();
			dt.Columns.Add(new DataColumn("Id", Type.GetType("System.Int32")));
			dt.Columns.Add(new DataColumn("ParentId", Type.GetType("System.Int32")));
			dt.Columns.Add(new DataColumn("TypeId", Type.GetType("System.Int32")));
			dt.Columns.Add(new DataColumn("Name", Type.GetType("System.String")));
			dt.Columns.Add(new DataColumn("Path", Type.GetType("System.String")));
			dt.Columns.Add(new DataColumn("Amount", Type.GetType("System.Double")));
			Hashtable parentIds = new Hashtable();

			rs = new Recordset();
			// The five fields are in the same order as the first five columns of dt, so they can
			// be copied by index; Open already leaves out transactions with CategoryId 0.
			rs.Open("Select Id, ParentId, TypeId, Name, Path From Categories Where Id > 0 Order By TypeId, Path", ConnectionSingleton.Get(), LockType.ReadOnly);
			try
			{
				while (!rs.EOF)
				{
					DataRow dr = dt.NewRow();
					for (int i = 0; i < 5; i++)
					{
						dr[i] = rs.Fields[i].Value;
					}
					double amount = 0;
					// A category with no transactions gets 0 here, but it is kept only if it turns
					// out to be the parent of one that has transactions.
					if (amounts.ContainsKey(dr["Id"]))
					{
						amount = (double)amounts[dr["Id"]];
					}
					// GetAmount gives debits as negative numbers, so an expense paid by a debit of
					// 50 arrives as -50 and is shown as 50.
					if ((CategoryType)dr["TypeId"] == CategoryType.Expense)
					{
						amount = -amount;
					}
					dr["Amount"] = amount;
					dt.Rows.Add(dr);
					// Records each category's parent so that the walk below can climb from any
					// category to the top.
					parentIds[dr["Id"]] = dr["ParentId"];
					rs.MoveNext();
				}
			}
			finally
			{
				try{rs.Close();}catch{}
				try{rs.Dispose();}catch{}
			}

			Hashtable shown = new Hashtable();
			foreach (object id in amounts.Keys)
			{
				// Marks the category and each ancestor in turn; the climb stops at the first id
				// that is not a listed category, such as a ParentId of 0 (ids of 0 or below are
				// not read). For example, 5 with parent 2, and 2 with parent 0, marks 5 and 2.
				for (object c = id; parentIds.ContainsKey(c); c = parentIds[c])
				{
					shown[c] = true;
				}
			}
			// The rows are walked from the end, so RemoveAt does not shift any row that has not
			// been checked yet.
			for (int i = dt.Rows.Count - 1; i >= 0; i--)
			{
				if (!shown.ContainsKey(dt.Rows[i]["Id"]))
				{
					dt.Rows.RemoveAt(i);
				}
			}

			DataSet ds = new DataSet();
			ds.Tables.Add(dt);
			return ds;
		}

		// One row per transaction (AccountName, AccountId, TransactionDate, TransactionDescription, TransactionAmount
		// signed, IsSplit); null when there are more than limit and the user does not want such a long report.
		public static DataSet GenerateTransactionsReport(int profileId, int accountId, DateTime from, DateTime to, int categoryId, LORVORIX.MPE.Domain.Action action, TransactionState state, int limit)
		{
			// Each extra condition starts with " And " because Open appends this text after its
			// own Where clause.
			StringBuilder where = new StringBuilder();
			// A categoryId of -1 means any category.
			if (categoryId != -1)
			{
				where.Append(" And Transactions.CategoryId = ");
				where.Append(SqlParameterEncoder.Encode(categoryId));
			}
			// An action of 0 means any action, since the Action values are 1 and 2.
			if (action != 0)
			{
				where.Append(" And Transactions.ActionId = ");
				where.Append(SqlParameterEncoder.Encode((int)action));
			}
			// Any other state adds no condition, so both reconciled and unreconciled transactions
			// are listed.
			if (state == TransactionState.Reconciled)
			{
				where.Append(" And Transactions.Reconciled <> 0");
			}
			else if (state == TransactionState.NotReconciled)
			{
				where.Append(" And Transactions.Reconciled = 0");
			}

			// The five named fields take ordinals 0 to 4, which puts ActionId at 5, Amount at 6
			// and Rate at 7 for GetAmount(rs, 5).
			Recordset rs = Open("Accounts.Name, Transactions.AccountId, Transactions.TransactionDate, Transactions.Description, Transactions.IsSplit",
				profileId, accountId, from, to, where.ToString());
			try
			{
				// The question is asked only when the row count is above the limit; returning null
				// still runs the finally block that closes the recordset.
				if (rs.Count > limit && GenerateLongReportMessageBox.Show(rs.Count) == DialogResult.No)
				{
					return null;
				}

				DataTable dt = new DataTable();
				dt.Columns.Add(new DataColumn("AccountName", Type.GetType("System.String")));
				dt.Columns.Add(new DataColumn("AccountId", Type.GetType("System.Int32")));
				dt.Columns.Add(new DataColumn("TransactionDate", Type.GetType("System.DateTime")));
				dt.Columns.Add(new DataColumn("TransactionDescription", Type.GetType("System.String")));
				dt.Columns.Add(new DataColumn("IsSplit", Type.GetType("System.Boolean")));
				dt.Columns.Add(new DataColumn("TransactionAmount", Type.GetType("System.Double")));
				while (!rs.EOF)
				{
					DataRow dr = dt.NewRow();
					// Copies the five fields into the first five columns, which are declared in
					// the same order as the selected fields.
					for (int i = 0; i < 5; i++)
					{
						dr[i] = rs.Fields[i].Value;
					}
					dr[5] = GetAmount(rs, 5);
					dt.Rows.Add(dr);
					rs.MoveNext();
				}

				DataSet ds = new DataSet();
				ds.Tables.Add(dt);
				return ds;
			}
			finally
			{
				try{rs.Close();}catch{}
				try{rs.Dispose();}catch{}
			}
		}

		private static Recordset Open(string columns, int profileId, int accountId, DateTime from, DateTime to)
		{
			// Passes an empty extra condition, so only the date, profile and account filters
			// apply.
			return Open(columns, profileId, accountId, from, to, "");
		}

		// The transactions of the range with the given columns, then ActionId, Amount and the account's currency Rate
		private static Recordset Open(string columns, int profileId, int accountId, DateTime from, DateTime to, string where)
		{
			StringBuilder sql = new StringBuilder();
			sql.Append("Select ");
			sql.Append(columns);
			sql.Append(", Transactions.ActionId, Transactions.Amount, Currencies.Rate ");
			sql.Append("From Currencies Inner Join (Accounts Inner Join Transactions On Accounts.Id = Transactions.AccountId) On Currencies.Id = Accounts.CurrencyId ");
			// Both date bounds are inclusive, and rows with CategoryId 0 or a nonzero Scheduled
			// flag are never returned.
			sql.Append("Where Transactions.CategoryId <> 0 And Transactions.Scheduled = 0 And Transactions.TransactionDate >= ");
			sql.Append(SqlParameterEncoder.Encode(from));
			sql.Append(" And Transactions.TransactionDate <= ");
			sql.Append(SqlParameterEncoder.Encode(to));
			// A profileId or accountId of -1 means no filter on that column.
			if (profileId != -1)
			{
				sql.Append(" And Accounts.ProfileId = ");
				sql.Append(SqlParameterEncoder.Encode(profileId));
			}
			if (accountId != -1)
			{
				sql.Append(" And Transactions.AccountId = ");
				sql.Append(SqlParameterEncoder.Encode(accountId));
			}
			// where must be empty or start with " And ", because it is appended straight after the
			// last condition.
			sql.Append(where);

			Recordset rs = new Recordset();
			// The caller owns the open recordset and has to close and dispose it.
			rs.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);
			return rs;
		}

		// The amount of the current row in local currency, negative for a debit; its ActionId is at the given ordinal
		private static double GetAmount(Recordset rs, int ordinal)
		{
			// Divides the stored Amount by the account currency's Rate, so an amount of 200 with a
			// rate of 4 gives 50; the two fields after the ActionId ordinal must be Amount and
			// Rate, and both must hold doubles for these casts to work.
			double amount = (double)rs.Fields[ordinal + 1].Value / (double)rs.Fields[ordinal + 2].Value;
			// Only Debit is negated; Credit and any other value keep the sign of the division.
			if ((LORVORIX.MPE.Domain.Action)rs.Fields[ordinal].Value == LORVORIX.MPE.Domain.Action.Debit)
			{
				return -amount;
			}
			return amount;
		}
	}
}
