/*
 * Reads and writes rows of the Transactions table through Recordset queries built as SQL text, and
 * adjusts account balances through AccountMapper.AddToBalances as non-scheduled rows are added,
 * changed, reconciled or removed in most write paths. Two links run through the table: a split
 * parent has CategoryId 0 and owns child rows that have IsSplit set and SplitId pointing at it,
 * and a transfer is two rows whose TransferSourceId values point at each other, the second marked
 * IsDestination with the opposite action. The public methods validate input and create or rewrite
 * these linked rows, handing the per-row writes and balance deltas to the private Insert, Update,
 * Delete and split helpers. ProcessScheduled turns due scheduled rows into posted ones, while
 * ImportQif and ExportQif move one account's rows to and from QIF files through QifReader and
 * QifWriter.
 */
using System;
using System.Text;
using System.Collections;
using System.Data;
using InTheHand.AdoceNet;
using LORVORIX.MPE.Database;
using LORVORIX.MPE.Domain;
using LORVORIX.MPE.Util;
using LORVORIX.MPE.Util.Qif;
using System.Windows.Forms;
using Action = LORVORIX.MPE.Domain.Action;

namespace LORVORIX.MPE.DataMapper
{
	/// <summary>
	/// Holds no state: each query opens a Recordset on the connection from ConnectionSingleton.Get
	/// and closes it in a finally block, except the Recordset-taking Insert and InsertSplit
	/// overloads, which write through a recordset their caller owns.
	/// </summary>
	public class TransactionMapper
	{
		#region Public Methods

		/// <summary>
		/// Counts every non-split row, so split parents, scheduled rows and both halves of each
		/// transfer each count once, while split children are left out.
		/// </summary>
		public static int Count()
		{
			string sql = "Select Id From Transactions Where IsSplit = 0";

			Recordset r = new Recordset();
			r.Open(sql, ConnectionSingleton.Get(), LockType.ReadOnly);

			try
			{
				return r.Count;
			}
			finally
			{
				// Close and Dispose are each guarded so that a failure while releasing the
				// recordset cannot replace the returned value or an exception already in flight;
				// the same pattern releases every recordset in this class.
				try { r.Close(); } catch {}
				try { r.Dispose(); } catch {}
			}
		}

		/// <summary>
		/// Counts transfer halves held in this profile's accounts whose partner row lies in an
		/// account of another profile. The query returns each partner's Id, and GetProfileId then
		/// runs one extra query per row to find that partner's profile.
		/// </summary>
		public static int CountCrossProfileTransfers(int profileId)
		{
			Recordset r;
			StringBuilder sql = new StringBuilder();
			sql.Append("Select Transactions.TransferSourceId ");
			sql.Append("From Accounts Inner Join Transactions On Accounts.Id = Transactions.AccountId ");
            sql.Append("Where Transactions.IsSplit = 0 And Transactions.TransferSourceId > 0 And Accounts.ProfileId = ");
			sql.Append(SqlParameterEncoder.Encode(profileId));
			int count = 0;

			r = new Recordset();
			r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

			try
			{
				while (!r.EOF)
				{
					int transferProfileId = GetProfileId((int) r.Fields[0].Value);
					// A partner row that no longer exists gives -1 and is not counted, just like a
					// partner in the same profile.
					if (transferProfileId != -1 && transferProfileId != profileId)
						count++;
					r.MoveNext();
				}
			}
			finally
			{
				try { r.Close(); } catch {}
				try { r.Dispose(); } catch {}
			}

			return count;
		}

		/// <summary>
		/// Counts non-split rows of one account that belong to a transfer, i.e. have a positive
		/// TransferSourceId; plain transactions hold -1 there.
		/// </summary>
		public static int CountAccountTransfers(int accountId)
		{
			Recordset r;
			StringBuilder sql = new StringBuilder();
			sql.Append("Select Id From Transactions Where IsSplit = 0 And TransferSourceId > 0 And AccountId = ");
			sql.Append(SqlParameterEncoder.Encode(accountId));

			r = new Recordset();
			r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

			try
			{
				return r.Count;
			}
			finally
			{
				try { r.Close(); } catch {}
				try { r.Dispose(); } catch {}
			}
		}

		/// <summary>
		/// Searches backwards for the latest posted, non-split row of the account dated before date
		/// whose amount matches amount, returning DateTime.MinValue when none does. When
		/// showAmountInLocalCurrency is set, amount is in displayed units and is first turned into
		/// stored units by multiplying by currency.Rate.
		/// </summary>
		public static DateTime FindPreviousDate(int accountId, DateTime date, double amount, bool showAmountInLocalCurrency, Currency currency)
		{
			Recordset r;
			double a;

			if (showAmountInLocalCurrency)
				a = amount * currency.Rate;
			else
				a = amount;

			StringBuilder sql = new StringBuilder();
			sql.Append("Select TransactionDate, Amount ");
			sql.Append("From Transactions ");
            sql.Append("Where IsSplit = 0 ");
			sql.Append("And TransactionDate < ");
			sql.Append(SqlParameterEncoder.Encode(date));
			sql.Append(" And AccountId = ");
			sql.Append(SqlParameterEncoder.Encode(accountId));
			// Ceiling and Floor bracket the stored amount so the database only returns rows within
			// one whole unit of it; the exact match is then decided in code. For a = 12.34 the
			// filter is Amount between 12 and 13; for a whole a such as 12 both bounds are 12.
			sql.Append(" And Amount <= ");
			sql.Append(SqlParameterEncoder.Encode(Math.Ceiling(a)));
			sql.Append(" And Amount >= ");
			sql.Append(SqlParameterEncoder.Encode(Math.Floor(a)));
			sql.Append(" And Scheduled = 0 ");
			sql.Append("Order By TransactionDate");

			r = new Recordset();
			r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

			try
			{
				if (r.BOF && r.EOF)
					return DateTime.MinValue;

				// Rows come back oldest first, so walking from the last row towards BOF meets the
				// latest candidate first and returns the closest earlier date.
				r.MoveLast();

				while (!r.BOF)
				{
					// Each stored amount is turned back into displayed units and compared through
					// Formator.Format, so two amounts match when they print the same, which
					// absorbs rounding left by multiplying and dividing by the rate.
					a = (double) r.Fields["Amount"].Value;
					if (showAmountInLocalCurrency)
						a /= currency.Rate;

					if (Formator.Format(a) == Formator.Format(amount))
						return (DateTime) r.Fields["TransactionDate"].Value;

					r.MovePrevious();
				}
				
				return DateTime.MinValue;
			}
			finally
			{
				try { r.Close(); } catch {}
				try { r.Dispose(); } catch {}
			}
		}
		
		/// <summary>
		/// Mirror of the amount-based FindPreviousDate: same bracketed query, but with dates after
		/// date, scanned forwards so the earliest matching date is returned, or DateTime.MinValue
		/// if none matches.
		/// </summary>
		public static DateTime FindNextDate(int accountId, DateTime date, double amount, bool showAmountInLocalCurrency, Currency currency)
		{
			Recordset r;
			double a;

			if (showAmountInLocalCurrency)
				a = amount * currency.Rate;
			else
				a = amount;

			StringBuilder sql = new StringBuilder();
			sql.Append("Select TransactionDate, Amount ");
			sql.Append("From Transactions ");
            sql.Append("Where IsSplit = 0 ");
			sql.Append("And TransactionDate > ");
			sql.Append(SqlParameterEncoder.Encode(date));
			sql.Append(" And AccountId = ");
			sql.Append(SqlParameterEncoder.Encode(accountId));
			sql.Append(" And Amount <= ");
			sql.Append(SqlParameterEncoder.Encode(Math.Ceiling(a)));
			sql.Append(" And Amount >= ");
			sql.Append(SqlParameterEncoder.Encode(Math.Floor(a)));
			sql.Append(" And Scheduled = 0 ");
			sql.Append("Order By TransactionDate");

			r = new Recordset();
			r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

			try
			{
				if (r.BOF && r.EOF)
					return DateTime.MinValue;

				while (!r.EOF)
				{
					a = (double) r.Fields["Amount"].Value;
					if (showAmountInLocalCurrency)
						a /= currency.Rate;

					if (Formator.Format(a) == Formator.Format(amount))
						return (DateTime) r.Fields["TransactionDate"].Value;

					r.MoveNext();
				}
				return DateTime.MinValue;
			}
			finally
			{
				try { r.Close(); } catch {}
				try { r.Dispose(); } catch {}
			}
		}
		
		/// <summary>
		/// Returns the latest posted, non-split date before date whose Description matches text
		/// through SQL Like, or DateTime.MinValue when there is none.
		/// </summary>
		public static DateTime FindPreviousDate(int accountId, DateTime date, string text)
		{
			Recordset r;
			StringBuilder sql = new StringBuilder();
			sql.Append("Select TransactionDate ");
			sql.Append("From Transactions ");
            sql.Append("Where IsSplit = 0 ");
			sql.Append("And TransactionDate < ");
			sql.Append(SqlParameterEncoder.Encode(date));
			sql.Append(" And AccountId = ");
			sql.Append(SqlParameterEncoder.Encode(accountId));
			sql.Append(" And Description Like ");
			sql.Append(SqlParameterEncoder.Encode(text, true));
			sql.Append(" And Scheduled = 0 ");
			sql.Append("Order By TransactionDate");

			r = new Recordset();
			r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

			try
			{
				if (r.BOF && r.EOF)
					return DateTime.MinValue;

				// Ordering is ascending by date, so the last row holds the nearest earlier date.
				r.MoveLast();

				return (DateTime) r.Fields["TransactionDate"].Value;
			}
			finally
			{
				try { r.Close(); } catch {}
				try { r.Dispose(); } catch {}
			}
		}
		
		/// <summary>
		/// Like the text-based FindPreviousDate but looking after date; with ascending order the
		/// first row already holds the nearest later date, so no cursor move is needed.
		/// </summary>
		public static DateTime FindNextDate(int accountId, DateTime date, string text)
		{
			Recordset r;
			StringBuilder sql = new StringBuilder();
			sql.Append("Select TransactionDate ");
			sql.Append("From Transactions ");
            sql.Append("Where IsSplit = 0 ");
			sql.Append("And TransactionDate > ");
			sql.Append(SqlParameterEncoder.Encode(date));
			sql.Append(" And AccountId = ");
			sql.Append(SqlParameterEncoder.Encode(accountId));
			sql.Append(" And Description Like ");
			sql.Append(SqlParameterEncoder.Encode(text, true));
			sql.Append(" And Scheduled = 0 ");
			sql.Append("Order By TransactionDate");

			r = new Recordset();
			r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

			try
			{
				if (r.BOF && r.EOF)
					return DateTime.MinValue;

				return (DateTime) r.Fields["TransactionDate"].Value;
			}
			finally
			{
				try { r.Close(); } catch {}
				try { r.Dispose(); } catch {}
			}
		}						

		/// <summary>
		/// Returns the nearest date before date on which the account has a posted, non-split row,
		/// or DateTime.MinValue if there is none.
		/// </summary>
		public static DateTime GetPreviousDateWithTransactions(int accountId, DateTime date)
		{
			Recordset r;
			StringBuilder sql = new StringBuilder();
			sql.Append("Select TransactionDate ");
			sql.Append("From Transactions ");
            sql.Append("Where IsSplit = 0 ");
			sql.Append("And TransactionDate < ");
			sql.Append(SqlParameterEncoder.Encode(date));
			sql.Append(" And AccountId = ");
			sql.Append(SqlParameterEncoder.Encode(accountId));
			sql.Append(" And Scheduled = 0 ");
			sql.Append("Order By TransactionDate");

			r = new Recordset();
			r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

			try
			{
				if (r.BOF && r.EOF)
					return DateTime.MinValue;

				r.MoveLast();

				return (DateTime) r.Fields["TransactionDate"].Value;
			}
			finally
			{
				try { r.Close(); } catch {}
				try { r.Dispose(); } catch {}
			}
		}
		
		/// <summary>
		/// Counterpart of GetPreviousDateWithTransactions: the nearest later date with a posted,
		/// non-split row, read from the first row of the ascending result.
		/// </summary>
		public static DateTime GetNextDateWithTransactions(int accountId, DateTime date)
		{
			Recordset r;
			StringBuilder sql = new StringBuilder();
			sql.Append("Select TransactionDate ");
			sql.Append("From Transactions ");
            sql.Append("Where IsSplit = 0 ");
			sql.Append("And TransactionDate > ");
			sql.Append(SqlParameterEncoder.Encode(date));
			sql.Append(" And AccountId = ");
			sql.Append(SqlParameterEncoder.Encode(accountId));
			sql.Append(" And Scheduled = 0 ");
			sql.Append("Order By TransactionDate");

			r = new Recordset();
			r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

			try
			{
				if (r.BOF && r.EOF)
					return DateTime.MinValue;

				return (DateTime) r.Fields["TransactionDate"].Value;
			}
			finally
			{
				try { r.Close(); } catch {}
				try { r.Dispose(); } catch {}
			}
		}

		/// <summary>
		/// Fills a DataSet with the posted, non-split rows of one account on one exact date, joined
		/// to Categories for the name and type, in Id order. Because the join is an inner one, a
		/// row whose CategoryId has no Categories row is not listed.
		/// </summary>
		public static DataSet LoadTransactionViewList(int accountId, DateTime date)
		{
			Recordset r;
			StringBuilder sql = new StringBuilder();
			sql.Append("Select Transactions.Id, Transactions.TransactionDate, Categories.Name, Transactions.Description, Transactions.Reconciled, Transactions.ActionId, Transactions.Amount, Categories.TypeId ");
			sql.Append("From Categories Inner Join Transactions On Categories.Id = Transactions.CategoryId ");
			sql.Append("Where IsSplit = 0 ");
			sql.Append("And TransactionDate = ");
			sql.Append(SqlParameterEncoder.Encode(date));
			sql.Append(" And AccountId = ");
			sql.Append(SqlParameterEncoder.Encode(accountId));
			sql.Append(" And Scheduled = 0 ");
			sql.Append("Order By Transactions.Id");

			r = new Recordset();
			r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

			try
			{
				return new TransactionViewListRecordsetAdapter().Fill(r);
			}
			finally
			{
				try { r.Close(); } catch {}
				try { r.Dispose(); } catch {}
			}
		}

		/// <summary>
		/// Same columns and adapter as LoadTransactionViewList, but for every scheduled non-split
		/// row of the account regardless of date, ordered by date and then Id.
		/// </summary>
		public static DataSet LoadScheduledViewList(int accountId)
		{
			Recordset r;
			StringBuilder sql = new StringBuilder();
			sql.Append("Select Transactions.Id, Transactions.TransactionDate, Categories.Name, Transactions.Description, Transactions.Reconciled, Transactions.ActionId, Transactions.Amount, Categories.TypeId ");
			sql.Append("From Categories Inner Join Transactions On Categories.Id = Transactions.CategoryId ");
			sql.Append("Where IsSplit = 0 ");
			sql.Append("And AccountId = ");
			sql.Append(SqlParameterEncoder.Encode(accountId));
			sql.Append(" And Scheduled <> 0 ");
			sql.Append("Order By Transactions.TransactionDate, Transactions.Id");

			r = new Recordset();
			r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

			try
			{
				return new TransactionViewListRecordsetAdapter().Fill(r);
			}
			finally
			{
				try { r.Close(); } catch {}
				try { r.Dispose(); } catch {}
			}
		}

		/// <summary>
		/// Reads all child rows of a split parent, ordered by Id; an id with no children, or one
		/// that is not a split parent, gives an empty list.
		/// </summary>
		public static TransactionList LoadSplit(int transactionId)
		{
			Recordset r;
			StringBuilder sql;
			TransactionList list = new TransactionList();
			Transaction item;

			sql = new StringBuilder();
			sql.Append("Select Id, AccountId, TransactionDate, Description, ActionId, CategoryId, Amount, ");
			sql.Append("Reconciled, Reference, Scheduled, Repeat, Every, RepeatTypeId, StopAfter, ");
			sql.Append("TransferSourceId, IsDestination, IsSplit, SplitId ");
			sql.Append("From Transactions Where IsSplit <> 0 And SplitId = ");
			sql.Append(SqlParameterEncoder.Encode(transactionId));
			sql.Append(" Order By Id");

			r = new Recordset();
			r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

			try
			{
				while (!r.EOF)
				{
					item = new Transaction();
					item.Id = (int) r.Fields["Id"].Value;
					item.AccountId = (int) r.Fields["AccountId"].Value;
					item.Date = (DateTime) r.Fields["TransactionDate"].Value;
					item.Description = (string) r.Fields["Description"].Value;
					item.Action = (Action) r.Fields["ActionId"].Value;
					item.CategoryId = (int) r.Fields["CategoryId"].Value;
					item.Amount = (double) r.Fields["Amount"].Value;
					item.Reconciled = (bool) r.Fields["Reconciled"].Value;
					item.Reference = (string) r.Fields["Reference"].Value;
					item.Scheduled = (bool) r.Fields["Scheduled"].Value;
					item.Repeat = (bool) r.Fields["Repeat"].Value;
					item.Every = (int) r.Fields["Every"].Value;
					item.RepeatType = (RepeatType) r.Fields["RepeatTypeId"].Value;
					item.StopAfter = (DateTime) r.Fields["StopAfter"].Value;
					item.TransferSourceId = (int) r.Fields["TransferSourceId"].Value;
					item.IsDestination = (bool) r.Fields["IsDestination"].Value;
					item.IsSplit = (bool) r.Fields["IsSplit"].Value;
					item.SplitId = (int) r.Fields["SplitId"].Value;
					list.Add(item);
					r.MoveNext();
				}
			}
			finally
			{
				try { r.Close(); } catch {}
				try { r.Dispose(); } catch {}
			}

			return list;
		}

		/// <summary>
		/// Reads one row by Id, whether parent, child or transfer half; throws
		/// TransactionNotFoundException when the id is absent.
		/// </summary>
		public static Transaction Load(int id)
		{
			StringBuilder sql = new StringBuilder();
			sql.Append("Select AccountId, TransactionDate, Description, ActionId, CategoryId, Amount, ");
			sql.Append("Reconciled, Reference, Scheduled, Repeat, Every, RepeatTypeId, StopAfter, ");
			sql.Append("TransferSourceId, IsDestination, IsSplit, SplitId ");
			sql.Append("From Transactions Where Id = ");
			sql.Append(SqlParameterEncoder.Encode(id));

			Recordset r = new Recordset();
			r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

			try
			{
				if (r.BOF && r.EOF)
					throw new TransactionNotFoundException();

				Transaction t = new Transaction();
				t.Id = id;
				t.AccountId = (int) r.Fields["AccountId"].Value;
				t.Date = (DateTime) r.Fields["TransactionDate"].Value;
				t.Description = (string) r.Fields["Description"].Value;
				t.Action = (Action) r.Fields["ActionId"].Value;
				t.CategoryId = (int) r.Fields["CategoryId"].Value;
				t.Amount = (double) r.Fields["Amount"].Value;
				t.Reconciled = (bool) r.Fields["Reconciled"].Value;
				t.Reference = (string) r.Fields["Reference"].Value;
				t.Scheduled = (bool) r.Fields["Scheduled"].Value;
				t.Repeat = (bool) r.Fields["Repeat"].Value;
				t.Every = (int) r.Fields["Every"].Value;
				t.RepeatType = (RepeatType) r.Fields["RepeatTypeId"].Value;
				t.StopAfter = (DateTime) r.Fields["StopAfter"].Value;
				t.TransferSourceId = (int) r.Fields["TransferSourceId"].Value;
				t.IsDestination = (bool) r.Fields["IsDestination"].Value;
				t.IsSplit = (bool) r.Fields["IsSplit"].Value;
				t.SplitId = (int) r.Fields["SplitId"].Value;

				return t;
			}
			finally
			{
				try { r.Close(); } catch {}
				try { r.Dispose(); } catch {}
			}
		}

		/// <summary>
		/// Stores a new transaction, and for a transfer also its partner row in the destination
		/// account. A repeating non-scheduled transaction first gets its next occurrence inserted
		/// by CheckAndUpdateNotScheduledRepeat and is then stored itself with its repeat settings
		/// cleared.
		/// </summary>
		public static void Insert(Transaction transaction, CategoryType categoryType, int destinationAccountId, int destinationCategoryId, TransactionList split, double transferCurrencyRate)
		{
			if (transaction.Description == null || transaction.Description.Trim().Length == 0)
				throw new InvalidDescriptionException();

			CheckAndUpdateNotScheduledRepeat(transaction, categoryType, destinationAccountId, destinationCategoryId, split, transferCurrencyRate);
			VersionMapper.CheckTransactionListLimit();

			transaction.Id = KeyGenerator.Generate("Transactions");
			transaction.IsDestination = false;

			if (categoryType == CategoryType.Transfer)
			{
				// The partner gets its TransferSourceId set to the source's new Id, and the source
				// then gets the partner's Id, so both rows point at each other before either is
				// written.
				Transaction destinationTransaction = GetDestinationTransaction(transaction, destinationAccountId, destinationCategoryId, transaction.Id);
				destinationTransaction.Id = KeyGenerator.Generate("Transactions");
				transaction.TransferSourceId = destinationTransaction.Id;
				// The partner's amount is multiplied by transferCurrencyRate on insert, while the
				// source is stored with rate 1; unless scheduled, the partner also changes the
				// destination account's balances.
				Insert(destinationTransaction, split, transferCurrencyRate);
			}
			else
				transaction.TransferSourceId = -1;

			Insert(transaction, split, 1);
		}

		/// <summary>
		/// Rewrites an existing transaction, covering the four cases of whether it was a transfer
		/// and whether it now is one. A transfer that stays a transfer updates its existing partner
		/// in place, one that stops being a transfer loses its partner, and one that becomes a
		/// transfer gets a new partner inserted.
		/// </summary>
		public static void Update(Transaction transaction, CategoryType previousCategoryType, CategoryType newCategoryType, int destinationAccountId, int destinationCategoryId, TransactionList split, double transferCurrencyRate)
		{
			if (transaction.Description == null || transaction.Description.Trim().Length == 0)
				throw new InvalidDescriptionException();

			CheckAndUpdateNotScheduledRepeat(transaction, newCategoryType, destinationAccountId, destinationCategoryId, split, transferCurrencyRate);

			Transaction destinationTransaction;

			if (previousCategoryType == CategoryType.Transfer)
			{
				if (newCategoryType == CategoryType.Transfer)
				{
					destinationTransaction = GetDestinationTransaction(transaction, destinationAccountId, destinationCategoryId, transaction.Id);
					// The existing partner keeps its Id, found through the source's
					// TransferSourceId; passing false, false keeps the partner's stored Reconciled
					// and IsDestination values rather than the ones taken from the source.
					destinationTransaction.Id = transaction.TransferSourceId;
					Update(destinationTransaction, false, false, split, transferCurrencyRate);
					// The source takes its new Reconciled value but keeps its stored
					// IsDestination, since the last flag is false.
					Update(transaction, true, false, split, 1);
				}
				else
				{
					// Deleting the partner also reverses its effect on its account's balances and
					// removes any split children it had.
					Delete(transaction.TransferSourceId);
					transaction.TransferSourceId = -1;
					transaction.IsDestination = false;
					// IsDestination is written back as false here because the row is no longer
					// half of a transfer.
					Update(transaction, true, true, split, 1);
				}
			}
			else
			{
				if (newCategoryType == CategoryType.Transfer)
				{
					destinationTransaction = GetDestinationTransaction(transaction, destinationAccountId, destinationCategoryId, transaction.Id);
					destinationTransaction.Id = KeyGenerator.Generate("Transactions");
					transaction.TransferSourceId = destinationTransaction.Id;
					Insert(destinationTransaction, split, transferCurrencyRate);
				}
				Update(transaction, true, false, split, 1);
			}
		}

		/// <summary>
		/// Sets the Reconciled flag of one row and, when the flag actually changes on a posted row,
		/// moves the account's reconciled balance by the signed amount. The second balance argument
		/// stays 0 because, as elsewhere in this class, that total already counts a posted row
		/// whether it is reconciled or not.
		/// </summary>
		public static void Reconcile(int id, bool reconciled)
		{
			Recordset r;
			StringBuilder sql = new StringBuilder();
			sql.Append("Select AccountId, TransactionDate, Description, ActionId, CategoryId, Amount,");
			sql.Append(" Reconciled, Reference, Scheduled, Repeat, Every, RepeatTypeId, StopAfter,");
			sql.Append(" TransferSourceId, IsDestination, IsSplit, SplitId");
            sql.Append(" From Transactions Where Id = ");
			sql.Append(SqlParameterEncoder.Encode(id));

			r = new Recordset();
			r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.OptimisticWrite, CommandType.Text);

			try
			{
				if (r.BOF && r.EOF)
					throw new TransactionNotFoundException();

				Transaction t = new Transaction();
				t.Id = id;
				t.AccountId = (int) r.Fields["AccountId"].Value;
				t.Date = (DateTime) r.Fields["TransactionDate"].Value;
				t.Description = (string) r.Fields["Description"].Value;
				t.Action = (Action) r.Fields["ActionId"].Value;
				t.CategoryId = (int) r.Fields["CategoryId"].Value;
				t.Amount = (double) r.Fields["Amount"].Value;
				// The object carries the new flag so that the split children rewritten below
				// inherit it.
				t.Reconciled = reconciled;
				t.Reference = (string) r.Fields["Reference"].Value;
				t.Scheduled = (bool) r.Fields["Scheduled"].Value;
				t.Repeat = (bool) r.Fields["Repeat"].Value;
				t.Every = (int) r.Fields["Every"].Value;
				t.RepeatType = (RepeatType) r.Fields["RepeatTypeId"].Value;
				t.StopAfter = (DateTime) r.Fields["StopAfter"].Value;
				t.TransferSourceId = (int) r.Fields["TransferSourceId"].Value;
				t.IsDestination = (bool) r.Fields["IsDestination"].Value;
				t.IsSplit = (bool) r.Fields["IsSplit"].Value;
				t.SplitId = (int) r.Fields["SplitId"].Value;

				// The stored value is captured before being overwritten; comparing it with the new
				// one keeps a repeated call with the same flag from moving the balance twice.
				bool wasReconciled = (bool) r.Fields["Reconciled"].Value;

				r.Fields["Reconciled"].Value = reconciled;
				r.Update();

				// Split children copy the parent's Reconciled flag, so they are rewritten from the
				// list loaded here; InsertSplit gives each child a fresh Id, and rate 1 keeps the
				// stored amounts unchanged.
				if (t.CategoryId == 0)
				{
					TransactionList split = LoadSplit(id);
					DeleteSplit(id);
					InsertSplit(t, split, 1);
				}

				if (! (bool) r.Fields["Scheduled"].Value)
				{
					double amount;

					// Debits are stored as positive amounts and subtract from the balance.
					// Example: reconciling a 40 debit adds -40 to the reconciled balance; clearing
					// the flag again adds 40.
					if (t.Action == Action.Debit)
						amount = t.Amount * -1;
					else
						amount = t.Amount;

					if (t.Reconciled && ! wasReconciled)
						AccountMapper.AddToBalances(t.AccountId, amount, 0);
					else if (! t.Reconciled)
					{
						if (wasReconciled)
							AccountMapper.AddToBalances(t.AccountId, amount * -1, 0);
					}
				}
			}
			finally
			{
				try { r.Close(); } catch {}
				try { r.Dispose(); } catch {}
			}
		}

		/// <summary>
		/// Deletes one row with its balance effect and split children; for a transfer the partner
		/// named by the row's TransferSourceId is deleted the same way.
		/// </summary>
		public static void Delete(int id, CategoryType categoryType)
		{
			int transferSourceId;

			Delete(id, out transferSourceId);

			if (categoryType == CategoryType.Transfer)
				Delete(transferSourceId);
		}

		/// <summary>
		/// Removes every row of the account, split children included. For each non-split row with a
		/// partner, the partner is deleted through Delete, which reverses the partner's balance
		/// effect in its own account; the rows of this account themselves are removed directly,
		/// without any balance change.
		/// </summary>
		public static void DeleteAll(int accountId)
		{
			Recordset r;
			StringBuilder sql = new StringBuilder();
			sql.Append("Select TransferSourceId, IsSplit From Transactions Where AccountId = ");
			sql.Append(SqlParameterEncoder.Encode(accountId));

			r = new Recordset();
			r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.OptimisticWrite);

			try
			{
				while (! r.EOF)
				{
					if (! (bool) r.Fields["IsSplit"].Value)
					{
						int transferSourceId = (int) r.Fields["TransferSourceId"].Value;

						if (transferSourceId > 0)
							Delete(transferSourceId);
					}

					r.Delete();
                    
					r.MoveNext();
				}
			}
			finally
			{
				try { r.Close(); } catch {}
				try { r.Dispose(); } catch {}
			}
		}

		/// <summary>
		/// Posts every scheduled non-split row whose date has arrived. A one-off scheduled row is
		/// flipped to posted in place and added to the balances; a repeating one stays scheduled as
		/// a template, and a posted copy is inserted for each due date up to today while the
		/// template's date moves forward, until the next due date would pass StopAfter and the
		/// template is deleted. categories caches Category lookups by Id, and transferInfo pairs
		/// the two scheduled halves of a repeating transfer so that their posted copies point at
		/// each other.
		/// </summary>
		public static void ProcessScheduled()
		{
			Recordset r;
			StringBuilder sql;
			DateTime today, dueDate, stopAfterDate;
			Transaction t;
			RepeatType repeatType;
			int sourceTransactionId, every, destinationTransactionId;
			Category category;
			Hashtable categories;
			TransferInfo info;
			Hashtable transferInfo;
			TransferInfoKey key;
			TransactionList split = null;

			today = DateTime.Today;
			categories = new Hashtable();
			transferInfo = new Hashtable();
			sql = new StringBuilder();
			sql.Append("Select Id, AccountId, TransactionDate, Description, ActionId, CategoryId, Amount, Reconciled, ");
			sql.Append("Reference, Scheduled, Repeat, Every, RepeatTypeId, StopAfter, TransferSourceId, IsDestination, IsSplit, SplitId ");
			sql.Append("From Transactions Where IsSplit = 0 And Scheduled <> 0");

			r = new Recordset();
			r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.OptimisticWrite);

			try
			{
				while (! r.EOF)
				{
					t = new Transaction();
					t.Id = (int) r.Fields["Id"].Value;
					t.AccountId = (int) r.Fields["AccountId"].Value;
					t.Date = (DateTime) r.Fields["TransactionDate"].Value;
					t.Description = (string) r.Fields["Description"].Value;
					t.Action = (Action) r.Fields["ActionId"].Value;
					t.CategoryId = (int) r.Fields["CategoryId"].Value;
					t.Amount = (double) r.Fields["Amount"].Value;
					t.Reconciled = (bool) r.Fields["Reconciled"].Value;
					t.Reference = (string) r.Fields["Reference"].Value;
					t.Scheduled = (bool) r.Fields["Scheduled"].Value;
					t.Repeat = (bool) r.Fields["Repeat"].Value;
					t.Every = (int) r.Fields["Every"].Value;
					t.RepeatType = (RepeatType) r.Fields["RepeatTypeId"].Value;
					t.StopAfter = (DateTime) r.Fields["StopAfter"].Value;
					t.TransferSourceId = (int) r.Fields["TransferSourceId"].Value;
					t.IsDestination = (bool) r.Fields["IsDestination"].Value;
					t.IsSplit = (bool) r.Fields["IsSplit"].Value;
					t.SplitId = (int) r.Fields["SplitId"].Value;

					// split is only read when CategoryId is 0, so a list left over from an earlier
					// row is never used for a row without splits.
					if (t.CategoryId == 0)
						split = LoadSplit(t.Id);

					if (t.Repeat)
					{
						// The template's id, recurrence, stop date and partner id are kept aside
						// before t is turned into a plain posted transaction that is reused as the
						// copy for every due date.
						sourceTransactionId = t.Id;
						every = t.Every;
						repeatType = t.RepeatType;
						stopAfterDate = t.StopAfter;
						destinationTransactionId = t.TransferSourceId;

						t.Scheduled = false;
						t.Repeat = false;
						t.Every = 0;
						t.RepeatType = RepeatType.Unknown;
						t.StopAfter = Transaction.NULL_DATE;

						if (categories.ContainsKey(t.CategoryId))
							category = (Category) categories[t.CategoryId];
						else
						{
							category = CategoryMapper.Load(t.CategoryId);
							categories.Add(category.Id, category);
						}

						// Example: Days, Every 10, template dated 25 days ago, StopAfter far
						// ahead: copies are posted for 25, 15 and 5 days ago, the template moves
						// to 5 days ahead and the loop ends. Each due date is computed from the
						// previous one, not from the first date.
						while (t.Date <= today)
						{
							dueDate = GetNextDueDate(repeatType, every, t.Date);
							
							if (category.Type == CategoryType.Transfer)
							{
								// Each half of a repeating transfer is its own scheduled row, and
								// the two are reached in table order. The first half reached for a
								// date generates both ids and files them under the partner's id
								// and that date; when the partner row reaches the same date it
								// finds that entry, takes the mirrored ids and marks itself the
								// destination.
								key = new TransferInfoKey(sourceTransactionId, t.Date);

								if (transferInfo.ContainsKey(key))
								{
									info = (TransferInfo) transferInfo[key];
									t.Id = info.TransferDestinationId;
									t.TransferSourceId = info.TransferSourceId;
									t.IsDestination = true;
									// The entry is dropped once used, so the table only holds
									// copies whose partner has not been posted yet.
									transferInfo.Remove(key);
								}
								else
								{
									t.Id = KeyGenerator.Generate("Transactions");
									t.TransferSourceId = KeyGenerator.Generate("Transactions");
										
									key = new TransferInfoKey(destinationTransactionId, t.Date);
									info = new TransferInfo(key);
									info.TransferSourceId = t.Id;
									info.TransferDestinationId = t.TransferSourceId;

									t.IsDestination = false;

									transferInfo.Add(info.Key, info);
								}
							}
							else
								t.Id = KeyGenerator.Generate("Transactions");

							// t is not scheduled, so this Insert also adds the copy's signed
							// amount to the account balances.
							Insert(t, split, 1);
					
							// The template survives only while the next due date is within
							// StopAfter; otherwise it and its split children are deleted and the
							// loop for this row stops, even if that due date is still before
							// today.
							if (dueDate <= stopAfterDate)
							{
								r.Fields["TransactionDate"].Value = dueDate;
								r.Update();
								t.Date = dueDate;

								if (t.CategoryId == 0)
									UpdateSplit(Load(sourceTransactionId));
                            
							}
							else
							{
								if (t.CategoryId == 0)
									DeleteSplit(sourceTransactionId);
								r.Delete();
								break;
							}
						}
					}
					else if (t.Date <= today)
					{
						// A non-repeating row is kept and flipped to posted in place rather than
						// copied, and its children are flipped through UpdateSplit.
						r.Fields["Scheduled"].Value = false;
						r.Update();
						
						if (t.CategoryId == 0)
						{
							t.Scheduled = false;
							UpdateSplit(t);
						}

						if (t.Action == Action.Debit)
							t.Amount = t.Amount * -1;

						// Posting applies the signed amount to the second balance always and to
						// the first only when the row is already reconciled, as the private Insert
						// does.
						if (t.Reconciled)
							AccountMapper.AddToBalances(t.AccountId, t.Amount, t.Amount);
						else
							AccountMapper.AddToBalances(t.AccountId, 0, t.Amount);
					}

					r.MoveNext();
				}
			}
			finally
			{
				try { r.Close(); } catch {}
				try { r.Dispose(); } catch {}
			}
		}

		/// <summary>
		/// Imports a QIF file into an account of the given profile and returns that account. The
		/// account is identified by the file's opening balance line, whose category is the account
		/// name in brackets; transactions read before that line are buffered and written once it
		/// arrives, those read after it are written at once. Rows of the imported account are added
		/// through the shared recordset rs without balance updates, with their totals kept in
		/// balance and pendingBalance and applied in one AddToBalances call at the end.
		/// </summary>
		public static Account ImportQif(int currentProfileId, string path)
		{
			KeyGenerator idGenerator;
			Recordset rs;
			QifReader reader;
			QifTransaction qt;
			Account account;
			Category category;
			Transaction transaction, transferTransaction;
			ArrayList noTransferTransactionList, transferTransactionList;
			AccountList accounts;
			Currency currentCurrency;
			double balance, pendingBalance;
			int transferCategoryId;
			System.Globalization.CultureInfo culture;

			// Imported accounts take the local currency, so an unset local currency stops the
			// import before anything is written.
			currentCurrency = CurrencyMapper.LoadLocalCurrency();

			if (currentCurrency == null)
				throw new LocalCurrencyNotSetException();

			// A missing or blank parameter falls back to the current culture; otherwise its value
			// is taken as a culture name and passed to QifReader.
			Param p = ParameterMapper.Load("MONEY_IMPORT_CULTURE_CODE");

			if (p == null || p.Value.Trim().Length == 0)
				culture = System.Globalization.CultureInfo.CurrentCulture;
			else
				culture = new System.Globalization.CultureInfo(p.Value);

			// Template for a newly created account. A positive account.Id is what the rest of the
			// method takes as the sign that the target account is known, which only happens once
			// the opening balance line has been read.
			account = new Account();
			account.ProfileId = currentProfileId;
			account.CurrencyId = currentCurrency.Id;
			account.IconId = 1;
			account.NameOfDebit = "";
			account.NameOfCredit = "";
			account.AccountNumber = "";
			account.ContactPerson.FirstName = "";
			account.ContactPerson.LastName = "";
			account.ContactPerson.PhoneNumber = "";
			account.ContactPerson.EmailAddress = "";
			// noTransferTransactionList buffers plain transactions read before the account is
			// known; transferTransactionList buffers transfer pairs, source at an even index and
			// its partner right after it. accounts records each account created during this
			// import, so they can be deleted if it fails.
			noTransferTransactionList = new ArrayList();
			transferTransactionList = new ArrayList();
			accounts = new AccountList();
			balance = 0;
			pendingBalance = 0;
			transferCategoryId = -1;
			// One KeyGenerator instance hands out ids for the imported rows and their partners,
			// and is terminated in the outer finally whether or not the import succeeds.
			idGenerator = new KeyGenerator("Transactions");

			try
			{
				rs = new Recordset();
				rs.Open("Transactions", ConnectionSingleton.Get(), LockType.OptimisticWrite, CommandType.TableDirect);

				try
				{
					try
					{
						reader = new QifReader(path, culture);

						try
						{
							#region Type
							// Only the Bank, CCard and Cash account types are accepted; any other
							// type fails before a transaction is read.
							if (! (reader.AccountType.Equals("Bank") ||
								reader.AccountType.Equals("CCard") ||
								reader.AccountType.Equals("Cash")))
								throw new UnsupportedAccountTypeException();
							#endregion

							qt = reader.ReadTransaction();

							while (qt != null)
							{
								#region Description, CategoryName
								// Every QIF transaction must carry a non-blank description and
								// category; one that does not aborts the import through the catch
								// below.
								if (qt.Description == null || qt.CategoryName == null ||
									qt.Description.Trim().Length == 0 || qt.CategoryName.Trim().Length == 0)
									throw new InvalidQifFormatException();
								#endregion

								// The opening balance line is recognised by a bracketed category
								// together with the description "opening balance" in any letter
								// case.
								if (qt.CategoryName.StartsWith("[") && qt.CategoryName.EndsWith("]") && qt.Description.ToLower().Equals("opening balance"))
								{
									account.Name = qt.CategoryName.Substring(1, qt.CategoryName.Length - 2);
									account.OpeningBalance = qt.Amount;

									Account dbAccount = AccountMapper.Find(currentProfileId, account.Name);

									if (dbAccount == null)
									{
										AccountMapper.Insert(account);
										accounts.Add(account);
									}
									else
									{										
										// An account of that name already exists in the profile:
										// if the user agrees, the import goes into it and its
										// opening balance is replaced; otherwise the import is
										// cancelled. An existing account is not added to accounts,
										// so a later failure does not delete it.
										if (ImportIntoThisAccountMessageBox.Show() == DialogResult.Yes)
										{
											// DoEvents processes pending window messages after the
											// message box closes, before the import goes on.
											Application.DoEvents();
											dbAccount.OpeningBalance = account.OpeningBalance;
											account = dbAccount;
											AccountMapper.Update(dbAccount);
										}
										else
										{
											Application.DoEvents();
											throw new ImportCanceledException();
										}
									}

									// Buffered plain transactions now get ids and the account, are
									// written, and have their signed amounts added to the running
									// totals; balance takes only reconciled rows and
									// pendingBalance all of them.
									for (int i = 0; i < noTransferTransactionList.Count; i++)
									{
										transaction = (Transaction) noTransferTransactionList[i];
										transaction.Id = idGenerator.Generate();
										transaction.AccountId = account.Id;
										Insert(rs, transaction, null, 1);
										if (transaction.Action == Action.Debit)
										{
											if (transaction.Reconciled)
												balance += transaction.Amount * -1;
											pendingBalance += transaction.Amount * -1;
										}
										else
										{
											if (transaction.Reconciled)
												balance += transaction.Amount;
											pendingBalance += transaction.Amount;
										}
									}

									noTransferTransactionList.Clear();

									for (int i = 0; i < transferTransactionList.Count; i += 2)
									{
										transaction = (Transaction) transferTransactionList[i];
										transferTransaction = (Transaction) transferTransactionList[i + 1];
										transaction.Id = idGenerator.Generate();
										transaction.AccountId = account.Id;
										transferTransaction.Id = idGenerator.Generate();
										// The transfer category of the imported account could not
										// be known while these pairs were buffered, so the
										// partner's category is filled in here, loaded once and
										// reused.
										if (transferCategoryId == -1)
											transferCategoryId = CategoryMapper.LoadTransferCategory(account.Id).Id;
										transferTransaction.CategoryId = transferCategoryId;
										// Each pair is linked both ways by id before the source is
										// written.
										transferTransaction.TransferSourceId = transaction.Id;
										transaction.TransferSourceId = transferTransaction.Id;
										Insert(rs, transaction, null, 1);
										if (transaction.Action == Action.Debit)
										{
											if (transaction.Reconciled)
												balance += transaction.Amount * -1;
											pendingBalance += transaction.Amount * -1;
										}
										else
										{
											if (transaction.Reconciled)
												balance += transaction.Amount;
											pendingBalance += transaction.Amount;
										}

										// The partner's amount is converted with the rate
										// CurrencyMapper.Convert returns for one unit from the
										// imported account's currency to the partner account's
										// currency; accounts created during the import are found
										// in memory, others are loaded. Going through the private
										// Insert applies the partner's balance effect to that
										// account straight away.
										Account destinationAccount = accounts.Find(transferTransaction.AccountId);

										if (destinationAccount == null)
											Insert(transferTransaction, null, CurrencyMapper.Convert(account.CurrencyId, AccountMapper.Load(transferTransaction.AccountId).CurrencyId, 1));
										else											
											Insert(transferTransaction, null, CurrencyMapper.Convert(account.CurrencyId, destinationAccount.CurrencyId, 1));
									}

									transferTransactionList.Clear();
								}
								else
								{									
									transaction = new Transaction();
									transferTransaction = null;
									transaction.Date = qt.Date;
									transaction.Description = qt.Description;
									transaction.Reconciled = qt.Reconciled;

									// QIF amounts are signed, while rows store a positive amount
									// and an action: -25 becomes a 25 debit and 25 a 25 credit.
									if (qt.Amount < 0)
									{
										transaction.Action = Action.Debit;
										transaction.Amount = qt.Amount * -1;
									}
									else
									{
										transaction.Action = Action.Credit;
										transaction.Amount = qt.Amount;
									}

									if (qt.Reference == null)
										transaction.Reference = "";
									else
										transaction.Reference = qt.Reference;

									// A bracketed category names the other account of a transfer.
									// Its transfer category is looked up by that name in the
									// profile; if none exists, an account of that name is created
									// with the same defaults and the local currency, and its
									// transfer category is used.
									if (qt.CategoryName.StartsWith("[") && qt.CategoryName.EndsWith("]"))
									{
										string transferAccountName = qt.CategoryName.Substring(1, qt.CategoryName.Length - 2);
										
										category = CategoryMapper.FindTransferCategory(currentProfileId, transferAccountName);
										
										if (category == null)
										{
											Account transferAccount = new Account();
											transferAccount.Name = transferAccountName;
											transferAccount.ProfileId = currentProfileId;
											transferAccount.CurrencyId = currentCurrency.Id;
											transferAccount.IconId = 1;
											transferAccount.NameOfDebit = "";
											transferAccount.NameOfCredit = "";
											transferAccount.AccountNumber = "";
											transferAccount.ContactPerson.FirstName = "";
											transferAccount.ContactPerson.LastName = "";
											transferAccount.ContactPerson.PhoneNumber = "";
											transferAccount.ContactPerson.EmailAddress = "";
											AccountMapper.Insert(transferAccount);
											accounts.Add(transferAccount);
											category = CategoryMapper.LoadTransferCategory(transferAccount.Id);
										}

										transaction.CategoryId = category.Id;

										// The partner goes into the other account with the
										// imported account's transfer category; while the account
										// is still unknown, transferCategoryId is -1 here and is
										// set later when the buffered pair is written.
										if (account.Id > 0 && transferCategoryId == -1)
											transferCategoryId = CategoryMapper.LoadTransferCategory(account.Id).Id;
										transferTransaction = GetDestinationTransaction(transaction, category.TransferAccountId, transferCategoryId, -1);
									}
									else
									{
										// A category not yet known by name is created as a
										// top-level category, with the user choosing between
										// expense and income.
										category = CategoryMapper.Find(qt.CategoryName);

										if (category == null)
										{
											category = new Category();
											category.ParentId = -1;
											category.Name = qt.CategoryName;
											if (IsExpenseCategoryMessageBox.Show(qt.CategoryName) == DialogResult.Yes)
												category.Type = CategoryType.Expense;
											else
												category.Type = CategoryType.Income;
											Application.DoEvents();
											category.Path = qt.CategoryName;
											CategoryMapper.Insert(category);
										}

										transaction.CategoryId = category.Id;
										transaction.TransferSourceId = -1;
									}

									// Once the account is known, the row is written at once; its
									// partner, if any, is inserted first with the cross-linked
									// ids.
									if (account.Id > 0)
									{
										transaction.Id = idGenerator.Generate();
										transaction.AccountId = account.Id;

										if (transferTransaction != null)
										{
											transferTransaction.Id = idGenerator.Generate();
											transaction.TransferSourceId = transferTransaction.Id;
											transferTransaction.TransferSourceId = transaction.Id;
                                            
											Account destinationAccount = accounts.Find(transferTransaction.AccountId);

											if (destinationAccount == null)
												Insert(transferTransaction, null, CurrencyMapper.Convert(account.CurrencyId, AccountMapper.Load(transferTransaction.AccountId).CurrencyId, 1));
											else
												Insert(transferTransaction, null, CurrencyMapper.Convert(account.CurrencyId, destinationAccount.CurrencyId, 1));
										}
										Insert(rs, transaction, null, 1);

										// qt.Amount is already signed, so it adds to the totals
										// directly, giving the same result as the sign logic used
										// for buffered rows.
										if (transaction.Reconciled)
											balance += qt.Amount;
										pendingBalance += qt.Amount;
									}
									else
									{
										// Before the account is known, rows are held in memory
										// with no id or account set.
										if (transferTransaction == null)
											noTransferTransactionList.Add(transaction);
										else
										{
											transferTransactionList.Add(transaction);
											transferTransactionList.Add(transferTransaction);
										}
									}
								}

								qt = reader.ReadTransaction();
							}
						}
						finally
						{
							try { reader.Close(); } catch {}
						}
					}
					catch (Exception e)
					{
						// On any failure, the totals of rows already written to the account are
						// still applied, and every account created during the import is deleted
						// before the exception is passed on.
						if (account.Id > 0)
						{
							try { AccountMapper.AddToBalances(account.Id, balance, pendingBalance); } catch {}
						}

						for (int i = 0; i < accounts.Count; i++)
							try { AccountMapper.Delete(accounts[i].Id, true); } catch {}

						throw e;
					}
				}
				finally
				{
					try { rs.Close(); } catch {}
					try { rs.Dispose(); } catch {}
				}
			}
			finally
			{
				try { idGenerator.Terminate(); } catch {}
			}

			// Reaching the end without an opening balance line leaves the account unknown, which
			// is treated as a malformed file; the buffered rows are then never written.
			if (account.Id > 0)
				AccountMapper.AddToBalances(account.Id, balance, pendingBalance);
			else
				throw new InvalidQifFormatException();

			return account;
		}

		/// <summary>
		/// Writes the posted rows of one account dated from from to to, both inclusive, to a QIF
		/// file. Amounts are divided by the currency rate unless the parameter turns that off, and
		/// transfer categories are written in brackets, the form ImportQif reads as a transfer.
		/// </summary>
		public static void ExportQif(int accountId, DateTime from, DateTime to, string path)
		{
			Recordset r;
			StringBuilder sql;
			Account a = AccountMapper.Load(accountId);
			QifWriter writer;
			QifAccount account;
			QifTransaction transaction;
			double rate;
			
			Param p = ParameterMapper.Load("MONEY_EXPORT_AMOUNTS_IN_LOCAL_CURRENCY");

			// A missing parameter means amounts are converted; otherwise the value must parse as a
			// Boolean, and Boolean.Parse throws on any other text.
			if (p == null || Boolean.Parse(p.Value))
				rate = CurrencyMapper.Load(a.CurrencyId).Rate;
			else
				rate = 1;

			p = ParameterMapper.Load("MONEY_EXPORT_CULTURE_CODE");

			System.Globalization.CultureInfo culture;

			if (p == null || p.Value.Trim().Length == 0)
				culture = System.Globalization.CultureInfo.CurrentCulture;
			else
				culture = new System.Globalization.CultureInfo(p.Value);

			account = new QifAccount();
			account.Name = a.Name;
			account.OpeningBalance = a.OpeningBalance / rate;
			// The account type is written as Bank whatever kind the account is.
			account.Type = "Bank";

			writer = new QifWriter(path, account, culture);

			try
			{
				sql = new StringBuilder();
				sql.Append("Select Transactions.TransactionDate, Categories.Name, Transactions.Description, Transactions.Reconciled, Transactions.ActionId, Transactions.Amount, Transactions.Reference, Categories.TypeId ");
				sql.Append("From Categories Inner Join Transactions On Categories.Id = Transactions.CategoryId ");
				// The filter leaves out split parents, scheduled rows and destination halves of
				// transfers; split children have a real category and are written as separate
				// transactions.
				sql.Append("Where Transactions.CategoryId <> 0 ");
				sql.Append("And Transactions.AccountId = ");
				sql.Append(SqlParameterEncoder.Encode(accountId));
				sql.Append(" And Transactions.TransactionDate >= ");
				sql.Append(SqlParameterEncoder.Encode(from));
				sql.Append(" And Transactions.TransactionDate <= ");
				sql.Append(SqlParameterEncoder.Encode(to));
				sql.Append(" And Scheduled = 0 ");
				sql.Append("And IsDestination = 0");

				r = new Recordset();
				r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

				try
				{
					while (! r.EOF)
					{
						transaction = new QifTransaction();
						// Columns are read by position in the order of the Select list: 0 date, 1
						// category name, 2 description, 3 reconciled, 4 action, 5 amount, 6
						// reference, 7 category type.
						transaction.Date = (DateTime) r.Fields[0].Value;
						transaction.Description = (string) r.Fields[2].Value;
						transaction.Reconciled = (bool) r.Fields[3].Value;

						if ((CategoryType) r.Fields[7].Value == CategoryType.Transfer)
							transaction.CategoryName = "[" + (string) r.Fields[1].Value + "]";
						else
							transaction.CategoryName = (string) r.Fields[1].Value;

						// Example: a stored 30 debit with rate 2 is written as -15.
						if ((Action) r.Fields[4].Value == Action.Debit)
							transaction.Amount = ((double) r.Fields[5].Value) * -1;
						else
							transaction.Amount = (double) r.Fields[5].Value;

						transaction.Amount = transaction.Amount / rate;

						transaction.Reference = (string) r.Fields[6].Value;

						writer.WriteTransaction(transaction);

						r.MoveNext();
					}
				}
				finally
				{
					try { r.Close(); } catch {}
					try { r.Dispose(); } catch {}
				}
			}
			finally
			{
				try { writer.Close(); } catch {}
			}
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Adds every units of the repeat type to from, with Weeks counted as 7 * every days; any
		/// other type throws UnknownRepeatTypeException. AddMonths and AddYears clamp to the last
		/// valid day, and since callers feed each result back in, a series started on the 31st
		/// stays on the shorter day after passing through a shorter month.
		/// </summary>
		private static DateTime GetNextDueDate(RepeatType type, int every, DateTime from)
		{
			DateTime result;

			if (type == RepeatType.Days)
				result = from.AddDays(every);
			else if (type == RepeatType.Weeks)
				result = from.AddDays(7 * every);
			else if (type == RepeatType.Months)
				result = from.AddMonths(every);
			else if (type == RepeatType.Years)
				result = from.AddYears(every);
			else
				throw new UnknownRepeatTypeException();

			return result;
		}

		/// <summary>
		/// Acts only on a posted row with Repeat set: the next occurrence is inserted, scheduled if
		/// it falls after today and posted otherwise, and the given transaction is left with no
		/// repeat settings. Because the next occurrence goes through the public Insert with Repeat
		/// still set, a posted one recurses again. Example: Days, Every 10, dated 25 days ago: rows
		/// dated 15 and 5 days ago are posted and the one 5 days ahead is stored scheduled, still
		/// repeating.
		/// </summary>
		private static void CheckAndUpdateNotScheduledRepeat(Transaction transaction, CategoryType categoryType, int destinationAccountId, int destinationCategoryId, LORVORIX.MPE.Domain.TransactionList split, double transferCurrencyRate)
		{
			if (! transaction.Scheduled && transaction.Repeat)
			{
				Transaction nextTransaction = transaction.Clone();
				nextTransaction.Date = GetNextDueDate(nextTransaction.RepeatType, nextTransaction.Every, nextTransaction.Date);

				if (nextTransaction.Date > DateTime.Today)
					nextTransaction.Scheduled = true;
				else
					nextTransaction.Scheduled = false;

				// The clone must not keep the original's partner id; the public Insert sets
				// TransferSourceId again, to the new partner's id or to -1.
				nextTransaction.TransferSourceId = -1;

				// An occurrence past StopAfter is not created, so the series ends with the
				// original.
				if (nextTransaction.Date <= nextTransaction.StopAfter)
					Insert(nextTransaction, categoryType, destinationAccountId, destinationCategoryId, split, transferCurrencyRate);

				transaction.Repeat = false;
				transaction.Every = 0;
				transaction.RepeatType = RepeatType.Unknown;
				transaction.StopAfter = Transaction.NULL_DATE;
			}
		}

		/// <summary>
		/// Writes one top-level row with its split children and, unless scheduled, applies its
		/// effect to the account balances. The balance uses transaction.Amount after
		/// Insert(Recordset, ...) has multiplied it by transferCurrencyRate.
		/// </summary>
		private static void Insert(Transaction transaction, TransactionList split, double transferCurrencyRate)
		{
			Recordset r = new Recordset();
			r.Open("Transactions", ConnectionSingleton.Get(), LockType.OptimisticWrite, CommandType.TableDirect);

			try
			{
				Insert(r, transaction, split, transferCurrencyRate);
			}
			finally
			{
				try { r.Close(); } catch {}
				try { r.Dispose(); } catch {}
			}

			if (! transaction.Scheduled)
			{
				double amount;
    
				if (transaction.Action == Action.Debit)
					amount = transaction.Amount * -1;
				else
					amount = transaction.Amount;

				if (transaction.Reconciled)
					AccountMapper.AddToBalances(transaction.AccountId, amount, amount);
				else
					AccountMapper.AddToBalances(transaction.AccountId, 0, amount);
			}
		}

		/// <summary>
		/// Expects an open, writable recordset over the Transactions table and an id already set on
		/// the transaction. It multiplies transaction.Amount by transferCurrencyRate in place, so
		/// the object afterwards holds the stored amount and a second insert of the same object
		/// would scale it again.
		/// </summary>
		private static void Insert(Recordset r, Transaction transaction, TransactionList split, double transferCurrencyRate)
		{
			r.AddNew();
			transaction.Amount = transaction.Amount * transferCurrencyRate;
			r.Fields["Id"].Value = transaction.Id;
			r.Fields["AccountId"].Value = transaction.AccountId;
			r.Fields["TransactionDate"].Value = transaction.Date;
			r.Fields["Description"].Value = transaction.Description;
			r.Fields["ActionId"].Value = (int) transaction.Action;
			r.Fields["CategoryId"].Value = transaction.CategoryId;
			r.Fields["Amount"].Value = transaction.Amount;
			r.Fields["Reconciled"].Value = transaction.Reconciled;
			r.Fields["Reference"].Value = transaction.Reference;
			r.Fields["Scheduled"].Value = transaction.Scheduled;
			r.Fields["Repeat"].Value = transaction.Repeat;
			r.Fields["Every"].Value = transaction.Every;
			r.Fields["RepeatTypeId"].Value = (int) transaction.RepeatType;
			r.Fields["StopAfter"].Value = transaction.StopAfter;
			r.Fields["TransferSourceId"].Value = transaction.TransferSourceId;
			r.Fields["IsDestination"].Value = transaction.IsDestination;
			// Rows written here are never split children; those are written by InsertSplit with
			// IsSplit set and SplitId pointing at this row.
			r.Fields["IsSplit"].Value = false;
			r.Fields["SplitId"].Value = -1;
			r.Update();

			if (transaction.CategoryId == 0)
				InsertSplit(r, transaction, split, transferCurrencyRate);
		}

		/// <summary>
		/// Rewrites an existing top-level row from transaction and moves the balances by the
		/// difference between its old and new effect. updateReconciledField false keeps the stored
		/// Reconciled value and updateIsDestination false keeps the stored IsDestination; in both
		/// cases the object is given the stored value so the rest of the method and the caller see
		/// what was written.
		/// </summary>
		private static void Update(Transaction transaction, bool updateReconciledField, bool updateIsDestination, TransactionList split, double transferCurrencyRate)
		{
			Recordset r;
			StringBuilder sql = new StringBuilder();
			sql.Append("Select AccountId, TransactionDate, Description, ActionId, CategoryId, Amount, Reconciled, ");
			sql.Append("Reference, Scheduled, Repeat, Every, RepeatTypeId, StopAfter, TransferSourceId, IsDestination ");
            sql.Append("From Transactions Where Id = ");
			sql.Append(SqlParameterEncoder.Encode(transaction.Id));

			r = new Recordset();
			r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.OptimisticWrite);

			int sourceAccountId;
			Action sourceAction;
			double sourceAmount;
			bool sourceReconciled, sourceScheduled;
			int previousCategoryId;

			try
			{
				if (r.BOF && r.EOF)
					throw new TransactionNotFoundException();

				sourceAccountId = (int) r.Fields["AccountId"].Value;
				sourceAction = (Action) r.Fields["ActionId"].Value;
				sourceAmount = (double) r.Fields["Amount"].Value;
				sourceReconciled = (bool) r.Fields["Reconciled"].Value;
				sourceScheduled = (bool) r.Fields["Scheduled"].Value;
				previousCategoryId = (int) r.Fields["CategoryId"].Value;
                // The new amount is scaled by the rate before anything is written; the old values
                // read just above feed the balance deltas below.
                transaction.Amount = transaction.Amount * transferCurrencyRate;
				if (! updateReconciledField)
					transaction.Reconciled = sourceReconciled;
				r.Fields["AccountId"].Value = transaction.AccountId;
				r.Fields["TransactionDate"].Value = transaction.Date;
				r.Fields["Description"].Value = transaction.Description;
				r.Fields["ActionId"].Value = (int) transaction.Action;
				r.Fields["CategoryId"].Value = transaction.CategoryId;
				r.Fields["Amount"].Value = transaction.Amount;
				r.Fields["Reconciled"].Value = transaction.Reconciled;
				r.Fields["Reference"].Value = transaction.Reference;
				r.Fields["Scheduled"].Value = transaction.Scheduled;
				r.Fields["Repeat"].Value = transaction.Repeat;
				r.Fields["Every"].Value = transaction.Every;
				r.Fields["RepeatTypeId"].Value = (int) transaction.RepeatType;
				r.Fields["StopAfter"].Value = transaction.StopAfter;
				r.Fields["TransferSourceId"].Value = transaction.TransferSourceId;

				if (updateIsDestination)
					r.Fields["IsDestination"].Value = transaction.IsDestination;
				else
					transaction.IsDestination = (bool) r.Fields["IsDestination"].Value;

				r.Update();
			}
			finally
			{
				try { r.Close(); } catch {}
				try { r.Dispose(); } catch {}
			}

			// Split children are replaced rather than edited: old ones are deleted if the row was
			// a split parent, and new ones written from split if it still is.
			if (previousCategoryId == 0)
				DeleteSplit(transaction.Id);

			if (transaction.CategoryId == 0)
				InsertSplit(transaction, split, transferCurrencyRate);

			// Both amounts are signed from here on, debits negative, so the cases below work with
			// plain differences.
			if (sourceAction == Action.Debit)
				sourceAmount = sourceAmount * -1;

			double amount;
    
			if (transaction.Action == Action.Debit)
				amount = transaction.Amount * -1;
			else
				amount = transaction.Amount;

			// Same account: only the change is applied. Example: a posted, reconciled 50 debit
			// edited into an unreconciled 30 credit gives sourceAmount -50 and amount 30, so the
			// reconciled balance gets +50 and the second balance 30 - (-50) = 80. A row that stays
			// scheduled changes nothing.
			if (sourceAccountId == transaction.AccountId)
			{
				if (transaction.Scheduled)
				{
					if (! sourceScheduled)
					{
						if (sourceReconciled)
							AccountMapper.AddToBalances(transaction.AccountId, sourceAmount * -1, sourceAmount * -1);
						else
							AccountMapper.AddToBalances(transaction.AccountId, 0, sourceAmount * -1);
					}
				}
				else
				{
					if (sourceScheduled)
					{
						if (transaction.Reconciled)
							AccountMapper.AddToBalances(transaction.AccountId, amount, amount);
						else
							AccountMapper.AddToBalances(transaction.AccountId, 0, amount);
					}
					else if (sourceReconciled)
					{
						if (transaction.Reconciled)
							AccountMapper.AddToBalances(transaction.AccountId, amount - sourceAmount, amount - sourceAmount);
						else
							AccountMapper.AddToBalances(transaction.AccountId, sourceAmount * -1, amount - sourceAmount);
					}
					else
					{
						if (transaction.Reconciled)
							AccountMapper.AddToBalances(transaction.AccountId, amount, amount - sourceAmount);
						else
							AccountMapper.AddToBalances(transaction.AccountId, 0, amount - sourceAmount);
					}
				}
			}
			else
			{
				// Moved to another account: the old effect is removed from the old account and the
				// new effect added to the new one, each only when that side is not scheduled.
				if (! sourceScheduled)
				{
					if (sourceReconciled)
						AccountMapper.AddToBalances(sourceAccountId, sourceAmount * -1, sourceAmount * -1);
					else
						AccountMapper.AddToBalances(sourceAccountId, 0, sourceAmount * -1);
				}

				if (! transaction.Scheduled)
				{
					if (transaction.Reconciled)
						AccountMapper.AddToBalances(transaction.AccountId, amount, amount);
					else
						AccountMapper.AddToBalances(transaction.AccountId, 0, amount);
				}
			}
		}

		/// <summary>
		/// Deletes a row when the caller does not need its partner id.
		/// </summary>
		private static void Delete(int id)
		{
			int dummy;
			Delete(id, out dummy);
		}

		/// <summary>
		/// Deletes one row, its split children and its effect on the account balances, and returns
		/// its TransferSourceId through the out parameter; an id that is not found deletes nothing
		/// and returns -1. The partner itself is left for the caller.
		/// </summary>
		private static void Delete(int id, out int transferSourceId)
		{
			transferSourceId = -1;
			Recordset r;
			StringBuilder sql = new StringBuilder();
			sql.Append("Select Id, AccountId, CategoryId, ActionId, Amount, Reconciled, Scheduled, TransferSourceId From Transactions Where Id = ");
			sql.Append(SqlParameterEncoder.Encode(id));

			r = new Recordset();
			r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.OptimisticWrite);

			try
			{
				if (! (r.BOF && r.EOF))
				{
					if ((int) r.Fields["CategoryId"].Value == 0)
						DeleteSplit(id);

					transferSourceId = (int) r.Fields["TransferSourceId"].Value;

					if (! (bool)r.Fields["Scheduled"].Value)
					{
						double amount = (double) r.Fields["Amount"].Value;
						
						// Removal undoes the posting sign: a credit is subtracted and a debit,
						// stored as a positive amount, is added back. Example: deleting a
						// reconciled, posted 20 credit adds -20 to both balances.
						if ((Action) r.Fields["ActionId"].Value == Action.Credit)
							amount = amount * -1;

						if ((bool) r.Fields["Reconciled"].Value)
							AccountMapper.AddToBalances((int) r.Fields["AccountId"].Value, amount, amount);
						else                        
                            AccountMapper.AddToBalances((int)r.Fields["AccountId"].Value, 0, amount);
					}

					r.Delete();
				}
			}
			finally
			{
				try { r.Close(); } catch {}
				try { r.Dispose(); } catch {}
			}
		}

		/// <summary>
		/// Builds the other half of a transfer from transaction.Clone(), moved to the destination
		/// account and category, with the opposite action and IsDestination set. transferSourceId
		/// is the id the new row should point at, or -1 when it is not known yet.
		/// </summary>
		private static Transaction GetDestinationTransaction(Transaction transaction, int destinationAccountId, int destinationCategoryId, int transferSourceId)
		{
			Transaction destinationTransaction = transaction.Clone();
			destinationTransaction.AccountId = destinationAccountId;
			destinationTransaction.CategoryId = destinationCategoryId;

			if (destinationTransaction.Action == Action.Debit)
				destinationTransaction.Action = Action.Credit;
			else
				destinationTransaction.Action = Action.Debit;

			destinationTransaction.TransferSourceId = transferSourceId;
			destinationTransaction.IsDestination = true;

			return destinationTransaction;
		}
        
		/// <summary>
		/// Returns the ProfileId of the account holding the transaction, or -1 when the transaction
		/// does not exist or its account has no Accounts row.
		/// </summary>
		private static int GetProfileId(int transactionId)
		{
			Recordset r;
			StringBuilder sql = new StringBuilder();
			sql.Append("Select Accounts.ProfileId ");
			sql.Append("From Accounts Inner Join Transactions On Accounts.Id = Transactions.AccountId ");
			sql.Append("Where Transactions.Id = ");
			sql.Append(SqlParameterEncoder.Encode(transactionId));

			r = new Recordset();
			r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

			try
			{
				if (r.BOF && r.EOF)
					return -1;
                
				return (int) r.Fields[0].Value;
			}
			finally
			{
				try { r.Close(); } catch {}
				try { r.Dispose(); } catch {}
			}
		}

		/// <summary>
		/// Opens its own table recordset for callers that are not already writing through one.
		/// </summary>
		private static void InsertSplit(Transaction transaction, TransactionList split, double transferCurrencyRate)
		{
			Recordset r = new Recordset();
			r.Open("Transactions", ConnectionSingleton.Get(), LockType.OptimisticWrite, CommandType.TableDirect);

			try
			{
				InsertSplit(r, transaction, split, transferCurrencyRate);
			}
			finally
			{
				try { r.Close(); } catch {}
				try { r.Dispose(); } catch {}
			}
		}

		/// <summary>
		/// Writes one child row per entry of split, each with a fresh id, its own category and its
		/// amount times transferCurrencyRate; every other field comes from the parent, with IsSplit
		/// set and SplitId = transaction.Id. split must not be null, because its Count is read;
		/// children do not touch the balances here.
		/// </summary>
		private static void InsertSplit(Recordset r, Transaction transaction, TransactionList split, double transferCurrencyRate)
		{
			Transaction t;

			for (int i = 0; i < split.Count; i++)
			{
				t = split[i];
				r.AddNew();
				r.Fields["Id"].Value = KeyGenerator.Generate("Transactions");
				r.Fields["AccountId"].Value = transaction.AccountId;
				r.Fields["TransactionDate"].Value = transaction.Date;
				r.Fields["Description"].Value = transaction.Description;
				r.Fields["ActionId"].Value = (int) transaction.Action;
				r.Fields["CategoryId"].Value = t.CategoryId;
				r.Fields["Amount"].Value = t.Amount * transferCurrencyRate;
				r.Fields["Reconciled"].Value = transaction.Reconciled;
				r.Fields["Reference"].Value = transaction.Reference;
				r.Fields["Scheduled"].Value = transaction.Scheduled;
				r.Fields["Repeat"].Value = transaction.Repeat;
				r.Fields["Every"].Value = transaction.Every;
				r.Fields["RepeatTypeId"].Value = (int) transaction.RepeatType;
				r.Fields["StopAfter"].Value = transaction.StopAfter;
				r.Fields["TransferSourceId"].Value = transaction.TransferSourceId;
				r.Fields["IsDestination"].Value = transaction.IsDestination;
				r.Fields["IsSplit"].Value = true;
				r.Fields["SplitId"].Value = transaction.Id;
				r.Update();
			}
		}

		/// <summary>
		/// Copies the parent's header fields onto all its children, leaving each child's CategoryId
		/// and Amount as stored; ProcessScheduled uses it when the parent's date or scheduled state
		/// changes without its split changing.
		/// </summary>
		private static void UpdateSplit(Transaction transaction)
		{
			Recordset r;
			StringBuilder sql = new StringBuilder();
			sql.Append("Select AccountId, TransactionDate, Description, ActionId, Reconciled, ");
			sql.Append("Reference, Scheduled, Repeat, Every, RepeatTypeId, StopAfter, TransferSourceId, IsDestination ");
			sql.Append("From Transactions Where IsSplit <> 0 And SplitId = ");
			sql.Append(SqlParameterEncoder.Encode(transaction.Id));

			r = new Recordset();
			r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.OptimisticWrite, CommandType.Text);

			try
			{
				while (! r.EOF)
				{
					r.Fields["AccountId"].Value = transaction.AccountId;
					r.Fields["TransactionDate"].Value = transaction.Date;
					r.Fields["Description"].Value = transaction.Description;
					r.Fields["ActionId"].Value = (int) transaction.Action;
					r.Fields["Reconciled"].Value = transaction.Reconciled;
					r.Fields["Reference"].Value = transaction.Reference;
					r.Fields["Scheduled"].Value = transaction.Scheduled;
					r.Fields["Repeat"].Value = transaction.Repeat;
					r.Fields["Every"].Value = transaction.Every;
					r.Fields["RepeatTypeId"].Value = (int) transaction.RepeatType;
					r.Fields["StopAfter"].Value = transaction.StopAfter;
					r.Fields["TransferSourceId"].Value = transaction.TransferSourceId;
					r.Fields["IsDestination"].Value = transaction.IsDestination;
					r.Update();
					r.MoveNext();
				}
			}
			finally
			{
				try { r.Close(); } catch {}
				try { r.Dispose(); } catch {}
			}
		}

		/// <summary>
		/// Deletes all children of a split parent without touching balances; a parent with no
		/// children is left as is.
		/// </summary>
		private static void DeleteSplit(int transactionId)
		{
			Recordset r;
			StringBuilder sql = new StringBuilder();
			sql.Append("Select Id From Transactions Where IsSplit <> 0 And SplitId = ");
			sql.Append(SqlParameterEncoder.Encode(transactionId));

			r = new Recordset();
			r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.OptimisticWrite, CommandType.Text);

			try
			{
				while (! r.EOF)
				{
					r.Delete();
					r.MoveNext();
				}
			}
			finally
			{
				try { r.Close(); } catch {}
				try { r.Dispose(); } catch {}
			}
		}
		#endregion

		#region Nested Classes
		/// <summary>
		/// Hashtable key for the transfer pairing in ProcessScheduled: two keys are equal when both
		/// transaction id and date match. The hash uses only the id, which stays consistent with
		/// Equals since equal keys share an id.
		/// </summary>
		private class TransferInfoKey
		{
			public int TransactionId;
			public DateTime Date;

			public TransferInfoKey(int transactionId, DateTime date)
			{
				TransactionId = transactionId;
				Date = date;
			}

			public override bool Equals(object obj)
			{
				TransferInfoKey k = (TransferInfoKey) obj;

				if (k.TransactionId == TransactionId && k.Date == Date)
					return true;
				else
					return false;
			}

			public override int GetHashCode()
			{
				return TransactionId;
			}
		}

		/// <summary>
		/// Ids chosen for the two posted copies of one repeating transfer on one date, kept until
		/// the partner scheduled row reaches that date; -1 means not yet set.
		/// </summary>
		private class TransferInfo
		{
			public TransferInfoKey Key;
			public int TransferSourceId = -1;
			public int TransferDestinationId = -1;

			public TransferInfo(TransferInfoKey key)
			{
				Key = key;
			}
		}
		#endregion
	}
}
