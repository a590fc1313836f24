/*
 * Maps rows of the Accounts table to and from Account objects over the shared connection from
 * ConnectionSingleton. It builds SQL text with SqlParameterEncoder and reads or writes through a
 * Recordset that is closed and disposed in a finally block on every path. Creating an account also
 * creates a matching transfer category, updating renames it, and deleting removes the account's
 * transactions and transfer category before the row itself. The stored ReconciledBalance and
 * WorthBalance are running totals: AddToBalances adjusts them, Update shifts them by the change in
 * opening balance, and RecomputeBalances rebuilds them from scratch.
 */
using System;
using System.Data;
using InTheHand.AdoceNet;
using System.Text;
using LORVORIX.MPE.Database;
using LORVORIX.MPE.Domain;
using System.Windows.Forms;
using Action = LORVORIX.MPE.Domain.Action;

namespace LORVORIX.MPE.DataMapper
{
	public class AccountMapper
	{
		public AccountMapper ()
		{
		}
		
		/// <summary>
		/// Returns the row count of the whole Accounts table across all profiles, as reported by
		/// the recordset's Count.
		/// </summary>
		public static int Count()
		{
			Recordset rs = new Recordset();
			rs.Open("Accounts", ConnectionSingleton.Get(), LockType.ReadOnly);
			try
			{
				return rs.Count;
			}
			finally
			{
				// Close and Dispose are each wrapped on their own, so a failure in one still runs
				// the other and never replaces the result or the exception from the try block.
				try { rs.Close(); } catch {}
				try { rs.Dispose(); } catch {}
			}
		}
		
		/// <summary>
		/// Returns one table of the profile's accounts joined to their currency and ordered by
		/// name; an account whose CurrencyId matches no currency row is dropped by the inner join.
		/// </summary>
		public static DataSet LoadViewList(int profileId)
		{
			StringBuilder sql = new StringBuilder();
			sql.Append("Select Accounts.Id, Accounts.Name, Accounts.IconId, Accounts.ReconciledBalance, ");
			sql.Append("Accounts.WorthBalance, Currencies.Code, Currencies.Rate, Currencies.IsLocal ");
			sql.Append("From Currencies Inner Join Accounts On Currencies.Id = Accounts.CurrencyId ");

			sql.Append("Where ProfileId = ");
			sql.Append(SqlParameterEncoder.Encode(profileId));
			
			sql.Append(" Order By Accounts.Name;");
			
			Recordset rs = new Recordset();
			rs.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);
			try
			{
				// The adapter reads columns by position, so the order of this select list must
				// stay in step with AccountViewListRecordsetAdapter.
				return new AccountViewListRecordsetAdapter().Fill(rs);
			}
			finally
			{
				try { rs.Close(); } catch {}
				try { rs.Dispose(); } catch {}
			}
		}
		
		public static DataSet LoadSelectorList()
		{
			// Passing -1 skips the profile filter, so this lists the accounts of every profile.
			return LoadSelectorList(-1);
		}
		
		public static DataSet LoadSelectorList(int profileId)
		{
			StringBuilder sql = new StringBuilder();
			sql.Append("Select Id, Name From Accounts");
			// Only -1 means all profiles; any other value, including 0, adds the filter.
			if (profileId != -1)
			{
				sql.Append(" Where ProfileId = ");
				sql.Append(SqlParameterEncoder.Encode(profileId));
			}
			sql.Append(" Order By Name");
			
			Recordset rs = new Recordset();
			rs.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);
			try
			{
				// The adapter takes Id and Name from field positions 0 and 1, matching this select
				// list.
				return new AccountSelectorRecordsetAdapter().Fill(rs);
			}
			finally
			{
				try { rs.Close(); } catch {}
				try { rs.Dispose(); } catch {}
			}
		}
		
		/// <summary>
		/// Looks up an account by exact name within a profile and returns null when no row matches,
		/// whereas Load throws. If several rows share the name, only the row the recordset starts
		/// on is read.
		/// </summary>
		public static Account Find(int profileId, string name)
		{
			Recordset rs;
			StringBuilder sql;
			Account account;
			
			rs = new Recordset();
			
			sql = new StringBuilder();
			sql.Append("Select Id, ProfileId, Name, IconId, OpeningBalance, ReconciledBalance, WorthBalance, CurrencyId, NameOfDebit, NameOfCredit, AccountNumber, ContactFirstName, ContactLastName, ContactPhoneNumber, ContactEmailAddress From Accounts ");
			sql.Append("Where ProfileId = ");
			sql.Append(SqlParameterEncoder.Encode(profileId));
			sql.Append(" And Name = ");
			sql.Append(SqlParameterEncoder.Encode(name));

			rs.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);
			 
			try
			{
				// BOF and EOF both true means the query returned no rows.
				if (rs.BOF && rs.EOF)
				{
					return null;
				}
				
				account = new Account();
				
				FillAccount(rs, account);
				
				return account;
			}
			finally
			{
				try { rs.Close(); } catch {}
				try { rs.Dispose(); } catch {}
			}
		}
		
		/// <summary>
		/// Throws AccountNotFoundException when no row has the given id; otherwise returns a fully
		/// filled account, including a new Contact.
		/// </summary>
		public static Account Load(int id)
		{
			Recordset rs;
			StringBuilder sql;
			Account account;

			rs = new Recordset();
			
			sql = new StringBuilder();
			sql.Append("Select Id, ProfileId, Name, IconId, OpeningBalance, ReconciledBalance, WorthBalance, CurrencyId, NameOfDebit, NameOfCredit, AccountNumber, ContactFirstName, ContactLastName, ContactPhoneNumber, ContactEmailAddress From Accounts ");
			sql.Append("Where Id = ");
			sql.Append(SqlParameterEncoder.Encode(id));
			
			rs.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);
			 
			try
			{
				if (rs.BOF && rs.EOF)
				{
					throw new AccountNotFoundException();
				}
				
				account = new Account();
				
				FillAccount(rs, account);
			}
			finally
			{
				try { rs.Close(); } catch {}
				try { rs.Dispose(); } catch {}
			}
			
			return account;
		}
		
		/// <summary>
		/// Checks the account list limit, rejects a null or blank name, assigns a new key, writes
		/// the row, and then adds a transfer category named after the account. The category is
		/// inserted only after the account row is saved, so if that insert fails the account row
		/// remains.
		/// </summary>
		public static void Insert(Account account)
		{
			VersionMapper.CheckAccountListLimit();
		
			if (account.Name == null || account.Name.Trim().Length == 0)
			{
				throw new InvalidNameException();
			}
			
			// Overwrites any Id the caller set; the new key also becomes the category's
			// TransferAccountId.
			account.Id = KeyGenerator.Generate("Accounts");
						
			//--
			//-- Insert account.
			//--
			
			Recordset rs = new Recordset();
			// TableDirect opens the whole table for adding a row rather than running a query.
			rs.Open("Accounts", ConnectionSingleton.Get(), LockType.Optimistic, CommandType.TableDirect);
			 
			try
			{
				rs.AddNew();
				rs.Fields["Id"].Value = account.Id;
				rs.Fields["ProfileId"].Value = account.ProfileId;
				rs.Fields["Name"].Value = account.Name;
				rs.Fields["IconId"].Value = account.IconId;
				rs.Fields["OpeningBalance"].Value = account.OpeningBalance;
				// A new account has no transactions yet, so both running balances start at the
				// opening balance.
				rs.Fields["ReconciledBalance"].Value = account.OpeningBalance;
				rs.Fields["WorthBalance"].Value = account.OpeningBalance;
				rs.Fields["CurrencyId"].Value = account.CurrencyId;
				rs.Fields["NameOfDebit"].Value = account.NameOfDebit;
				rs.Fields["NameOfCredit"].Value = account.NameOfCredit;
				rs.Fields["AccountNumber"].Value = account.AccountNumber;
				// ContactPerson must be set, because its fields are read without a null check.
				rs.Fields["ContactFirstName"].Value = account.ContactPerson.FirstName;
				rs.Fields["ContactLastName"].Value = account.ContactPerson.LastName;
				rs.Fields["ContactPhoneNumber"].Value = account.ContactPerson.PhoneNumber;
				rs.Fields["ContactEmailAddress"].Value = account.ContactPerson.EmailAddress;
				rs.Update();
			}
			finally
			{
				try { rs.Close(); } catch {}
				try { rs.Dispose(); } catch {}
			}
			
			
			//--
			//-- Insert account transfer category.
			//--
			
			Category category = new Category();
			// With no parent, the category's path is just its name, which is also the account
			// name.
			category.ParentId = -1;
			category.Name = account.Name;
			category.Type = CategoryType.Transfer;
			category.TransferAccountId = account.Id;
			category.Path = category.Name;
			
			CategoryMapper.Insert(category);
		}
		
		/// <summary>
		/// Updates the account by Id. Throws InvalidNameException for a blank name and
		/// AccountNotFoundException for an unknown id, then renames the transfer category to match.
		/// </summary>
		public static void Update(Account account)
		{
			if (account.Name == null || account.Name.Trim().Length == 0)
			{
				throw new InvalidNameException();
			}
			
			//--
			//-- Update account.
			//--
			
			Recordset rs;
			StringBuilder sql;
			double opBalance;
			
			rs = new Recordset();
			
			sql = new StringBuilder();
			sql.Append("Select Name, IconId, OpeningBalance, ReconciledBalance, WorthBalance, CurrencyId, NameOfDebit, NameOfCredit, AccountNumber, ContactFirstName, ContactLastName, ContactPhoneNumber, ContactEmailAddress From Accounts ");
			sql.Append("Where Id = ");
			sql.Append(SqlParameterEncoder.Encode(account.Id));

			rs.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.Optimistic);
			 
			try
			{
				if (rs.BOF && rs.EOF)
				{
					throw new AccountNotFoundException();
				}
				
				// The old opening balance is read before it is overwritten, so that the running
				// balances can be shifted by the difference.
				opBalance = (double) rs.Fields["OpeningBalance"].Value;
				
				rs.Fields["Name"].Value = account.Name;
				rs.Fields["IconId"].Value = account.IconId;
				rs.Fields["OpeningBalance"].Value = account.OpeningBalance;
				// Replaces only the opening part of each balance and keeps the effect of
				// transactions: with old opening 100, reconciled 250 and new opening 80, the
				// result is 250 + 80 − 100 = 230.
				rs.Fields["ReconciledBalance"].Value = (double) rs.Fields["ReconciledBalance"].Value + account.OpeningBalance - opBalance;
				rs.Fields["WorthBalance"].Value = (double) rs.Fields["WorthBalance"].Value + account.OpeningBalance - opBalance;
				rs.Fields["CurrencyId"].Value = account.CurrencyId;
				rs.Fields["NameOfDebit"].Value = account.NameOfDebit;
				rs.Fields["NameOfCredit"].Value = account.NameOfCredit;
				rs.Fields["AccountNumber"].Value = account.AccountNumber;
				rs.Fields["ContactFirstName"].Value = account.ContactPerson.FirstName;
				rs.Fields["ContactLastName"].Value = account.ContactPerson.LastName;
				rs.Fields["ContactPhoneNumber"].Value = account.ContactPerson.PhoneNumber;
				rs.Fields["ContactEmailAddress"].Value = account.ContactPerson.EmailAddress;
				rs.Update();
			}
			finally
			{
				try { rs.Close(); } catch {}
				try { rs.Dispose(); } catch {}
			}
			
			
			//--
			//-- Update account transfer category.
			//--
			
			Category category = CategoryMapper.LoadTransferCategory(account.Id);
			// Name and Path are both set to the account name, just as Insert builds the category.
			category.Name = account.Name;
			category.Path = account.Name;
			
			CategoryMapper.Update(category, false);
		}
		
		/// <summary>
		/// Deletes an account along with its transactions and transfer category. Unless force is
		/// true, the user is asked when transfers involve the account, and a No answer returns
		/// false with nothing deleted. Otherwise it returns true, even if the account row was
		/// already gone.
		/// </summary>
		public static bool Delete(int id, bool force)
		{
			// The conditions short-circuit: with force true, nothing is counted and no dialog
			// appears, and the dialog is shown only when the count is above zero.
			if (!force &&
				TransactionMapper.CountAccountTransfers(id) > 0 &&
				DeleteAccountTransfersMessageBox.Show() == DialogResult.No)
			{
				return false;
			}
			
			//--
			//-- Delete transactions.
			//--
			
			TransactionMapper.DeleteAll(id);
			
			
			//--
			//-- Delete transfer category.
			//--
			
			CategoryMapper.DeleteTransferCategory(id);

			
			//--
			//-- Delete account.
			//--
			
			Recordset rs;
			StringBuilder sql;
			
			rs = new Recordset();

			sql = new StringBuilder();
			sql.Append("Select Id From Accounts ");
			sql.Append("Where Id = ");
			sql.Append(SqlParameterEncoder.Encode(id));
			
			rs.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.Optimistic);
			 
			try
			{
				// The row is deleted only if it exists; a missing id is not an error here.
				if (!rs.BOF || !rs.EOF)
				{
					rs.Delete();
				}
			}
			finally
			{
				try { rs.Close(); } catch {}
				try { rs.Dispose(); } catch {}
			}
            
            return true;
		}
		
		/// <summary>
		/// Adds the amounts to the stored balances, and negative amounts subtract; balances of 100
		/// and 150 with amounts 0 and -20 become 100 and 130. Throws AccountNotFoundException for
		/// an unknown id.
		/// </summary>
		public static void AddToBalances(int accountId, double reconciledAmount, double worthAmount)
		{
			Recordset rs;
			StringBuilder sql;
			
			rs = new Recordset();
			
			sql = new StringBuilder();
			sql.Append("Select ReconciledBalance, WorthBalance From Accounts ");
			sql.Append("Where Id = ");
			sql.Append(SqlParameterEncoder.Encode(accountId));

			rs.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.Optimistic);
			 
			try
			{
				if (rs.BOF && rs.EOF)
				{
					throw new AccountNotFoundException();
				}
				
				rs.Fields["ReconciledBalance"].Value = (double) rs.Fields["ReconciledBalance"].Value + reconciledAmount;
				rs.Fields["WorthBalance"].Value = (double) rs.Fields["WorthBalance"].Value + worthAmount;
				rs.Update();
			}
			finally
			{
				try { rs.Close(); } catch {}
				try { rs.Dispose(); } catch {}
			}
		}
		
		/// <summary>
		/// Deletes every account of a profile with its transactions and transfer category. When
		/// transfers cross to another profile the user is asked first, and a No answer returns
		/// false before anything is deleted.
		/// </summary>
		public static bool DeleteAll(int profileId)
		{
			if (TransactionMapper.CountCrossProfileTransfers(profileId) > 0 &&
				DeleteProfileTransfersMessageBox.Show() == DialogResult.No)
			{
				return false;
			}
			
			Recordset rs;
			StringBuilder sql;
			
			rs = new Recordset();
			
			sql = new StringBuilder();
			sql.Append("Select Id From Accounts ");
			sql.Append("Where ProfileId = ");
			sql.Append(SqlParameterEncoder.Encode(profileId));
			
			rs.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.Optimistic);
			
			try
			{
				// An empty result ends the loop at once, since EOF is already true.
				while (!rs.EOF)
				{
					int accountId = (int) rs.Fields["Id"].Value;
					
					TransactionMapper.DeleteAll(accountId);
					CategoryMapper.DeleteTransferCategory(accountId);
					// Transactions and the transfer category go first, then the current row;
					// MoveNext after Delete moves on to the next account.
					rs.Delete();

					rs.MoveNext();
				}
			}
			finally
			{
				try { rs.Close(); } catch {}
				try { rs.Dispose(); } catch {}
			}
            
            return true;
		}
		
		/// <summary>
		/// Rebuilds both stored balances of every account in every profile from its opening balance
		/// plus its transactions, which discards any drift left by AddToBalances.
		/// </summary>
		public static void RecomputeBalances()
		{
			StringBuilder sql;
			Connection conn = ConnectionSingleton.Get();

			Recordset rs = new Recordset();
			rs.Open("Accounts", conn, LockType.Optimistic, CommandType.TableDirect);
			try
			{
				while (!rs.EOF)
				{
					//--
					//-- Compute balances.
					//--
					
					double reconciledBalance = (double) rs.Fields["OpeningBalance"].Value;
					double worthBalance = (double) rs.Fields["OpeningBalance"].Value;
					sql = new StringBuilder();
					sql.Append("Select ActionId, Amount, Reconciled ");
					// Only transactions with IsSplit = 0 and Scheduled = 0 are summed.
					sql.Append("From Transactions Where IsSplit = 0 And AccountId = ");
					sql.Append(SqlParameterEncoder.Encode((int) rs.Fields["Id"].Value));
					sql.Append(" And Scheduled = 0");
					
					Recordset transactions = new Recordset();
					transactions.Open(sql.ToString(), conn, LockType.ReadOnly);
					try
					{
						while (!transactions.EOF)
						{
							// Debits subtract and every other action adds. Each counted
							// transaction moves the worth balance, but only reconciled ones move
							// the reconciled balance: opening 100, a reconciled credit of 50 and
							// an unreconciled debit of 30 give worth 120 and reconciled 150.
							double value = (double) transactions.Fields["Amount"].Value;
							if ((Action) transactions.Fields["ActionId"].Value == Action.Debit)
							{
								value *= -1;
							}
							worthBalance += value;
							if ((bool) transactions.Fields["Reconciled"].Value)
							{
								reconciledBalance += value;
							}
							
							transactions.MoveNext();
						}
					}
					finally
					{
						try { transactions.Close(); } catch {}
						try { transactions.Dispose(); } catch {}
					}
		
					rs.Fields["WorthBalance"].Value = worthBalance;
					rs.Fields["ReconciledBalance"].Value = reconciledBalance;
					rs.Update();
					
					rs.MoveNext();
				}
			}
			finally
			{
				try { rs.Close(); } catch {}
				try { rs.Dispose(); } catch {}
			}
		}

		
		/// <summary>
		/// Copies the current recordset row into the account and attaches a new Contact; the
		/// recordset must contain all fifteen columns that Find and Load select.
		/// </summary>
		private static void FillAccount(Recordset r, Account account)
		{
				account.Id = (int) r.Fields["Id"].Value;
				account.ProfileId = (int) r.Fields["ProfileId"].Value;
				account.Name = (string) r.Fields["Name"].Value;
				account.IconId = (int) r.Fields["IconId"].Value;
				account.OpeningBalance = (double) r.Fields["OpeningBalance"].Value;
				account.ReconciledBalance = (double) r.Fields["ReconciledBalance"].Value;
				account.WorthBalance = (double) r.Fields["WorthBalance"].Value;
				account.CurrencyId = (int) r.Fields["CurrencyId"].Value;
				account.NameOfDebit = (string) r.Fields["NameOfDebit"].Value;
				account.NameOfCredit = (string) r.Fields["NameOfCredit"].Value;
				account.AccountNumber = (string) r.Fields["AccountNumber"].Value;
				account.ContactPerson = new Contact();
				account.ContactPerson.FirstName = (string) r.Fields["ContactFirstName"].Value;
				account.ContactPerson.LastName = (string) r.Fields["ContactLastName"].Value;
				account.ContactPerson.PhoneNumber = (string) r.Fields["ContactPhoneNumber"].Value;
				account.ContactPerson.EmailAddress = (string) r.Fields["ContactEmailAddress"].Value;
		}
	}
}
