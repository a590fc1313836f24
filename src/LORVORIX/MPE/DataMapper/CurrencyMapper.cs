/*
 * Reads and writes rows of the Currencies table through recordsets on the connection returned by
 * ConnectionSingleton.Get, and converts amounts between currencies. Queries count rows, pass a
 * recordset to an adapter that copies it into a DataSet, or build a Currency from one row.
 * Commands validate a Currency and then add, change or delete its row; Delete first checks
 * Accounts for references. Every method opens its own recordset and closes and disposes it in a
 * finally block, so no recordset outlives a call. Convert treats the local currency as the unit
 * that every other rate is measured against.
 */
using System;
using System.Data;
using System.Text;

using LORVORIX.MPE.Database;

using LORVORIX.MPE.Domain;
using InTheHand.AdoceNet;

namespace LORVORIX.MPE.DataMapper
{
    /// <summary>
    /// All members are static and the class keeps no state of its own.
    /// </summary>
    public class CurrencyMapper
    {
        #region Query

        /// <summary>
        /// Opens the whole table by name and returns the recordset's Count, so the result is the
        /// number of Currencies rows, or zero for an empty table.
        /// </summary>
        public static int Count()
        {
            int count;

            Recordset rs = new Recordset();
            rs.Open("Currencies", ConnectionSingleton.Get(), LockType.ReadOnly);

            try
            {
                count = (rs.Count);
            }
            finally
            {
                // Close and Dispose are tried separately and their exceptions are swallowed. A
                // failing Close still lets Dispose run, and neither call hides the result or an
                // exception from the try block.
                try
                {
                    rs.Close();
                }
                catch { }

                try
                {
                    rs.Dispose();
                }
                catch { }
            }

            return count;
        }

        /// <summary>
        /// Returns all currencies sorted by name. The select list order Id, Name, Rate, IsLocal
        /// must match the field positions that CurrencyViewListRecordsetAdapter reads by index.
        /// </summary>
        public static DataSet LoadViewList()
        {
            Recordset rs;
            StringBuilder strSql;

            strSql = new StringBuilder();
            strSql.Append("Select Id, Name, Rate, IsLocal ");
            strSql.Append("From Currencies ");
            strSql.Append("Order By Name");

            rs = new Recordset();
            rs.Open(strSql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

            try
            {
                // The return value is computed before the finally block runs, so the adapter has
                // read every row before the recordset is closed.
                return new CurrencyViewListRecordsetAdapter().Fill(rs);
            }
            finally
            {
                try
                {
                    rs.Close();
                }
                catch { }

                try
                {
                    rs.Dispose();
                }
                catch { }
            }
        }

        /// <summary>
        /// Works like LoadViewList but adds Code and puts IsLocal before Rate, matching the
        /// positions that CurrencySelectorRecordsetAdapter expects.
        /// </summary>
        public static DataSet LoadSelectorList()
        {
            Recordset rs;
            StringBuilder strSql;

            strSql = new StringBuilder();
            strSql.Append("Select Id, Code, Name, IsLocal, Rate ");
            strSql.Append("From Currencies ");
            strSql.Append("Order By Name");

            rs = new Recordset();
            rs.Open(strSql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

            try
            {
                return new CurrencySelectorRecordsetAdapter().Fill(rs);
            }
            finally
            {
                try
                {
                    rs.Close();
                }
                catch { }

                try
                {
                    rs.Dispose();
                }
                catch { }
            }
        }

        /// <summary>
        /// Finds a currency flagged as local and returns null when none exists. When several rows
        /// match, it takes the first row the recordset yields.
        /// </summary>
        public static Currency LoadLocalCurrency()
        {
            Recordset rs;
            Currency currency;
            StringBuilder strSql;

            rs = new Recordset();

            strSql = new StringBuilder();
            strSql.Append("Select Id, Code, Name ");
            strSql.Append("From Currencies ");
            strSql.Append("Where IsLocal <> 0");

            rs.Open(strSql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

            try
            {
                // BOF and EOF both being true means the query returned no rows.
                if (rs.BOF == true && rs.EOF == true)
                    currency = null;
                else
                {
                    currency = new Currency();
                    currency.Id = (int)rs.Fields["Id"].Value;
                    currency.Code = (string)rs.Fields["Code"].Value;
                    currency.Name = (string)rs.Fields["Name"].Value;
                    // Rate is not selected, so a local currency gets rate 1, the same value Insert
                    // stores for it.
                    currency.Rate = 1.0;
                    currency.IsLocal = true;
                }
            }
            finally
            {
                try
                {
                    rs.Close();
                }
                catch { }

                try
                {
                    rs.Dispose();
                }
                catch { }
            }

            return currency;
        }

        /// <summary>
        /// Reads one currency by id and throws CurrencyNotFoundException when no row matches.
        /// </summary>
        public static Currency Load(int id)
        {
            Recordset rs;
            Currency currency;
            StringBuilder strSql;

            rs = new Recordset();

            strSql = new StringBuilder();
            strSql.Append("Select Code, Name, Rate, IsLocal ");
            strSql.Append("From Currencies ");
            strSql.Append("Where Id = ");
            // The id goes through SqlParameterEncoder.Encode before it is appended to the query
            // text.
            strSql.Append(SqlParameterEncoder.Encode(id));

            rs.Open(strSql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

            try
            {
                if (rs.BOF == true && rs.EOF == true)
                    throw new CurrencyNotFoundException();

                currency = new Currency();
                // Id is not selected, so the argument is copied into the result.
                currency.Id = id;
                currency.Code = (string)rs.Fields["Code"].Value;
                currency.Name = (string)rs.Fields["Name"].Value;
                currency.Rate = (double)rs.Fields["Rate"].Value;
                currency.IsLocal = (bool)rs.Fields["IsLocal"].Value;
            }
            finally
            {
                try
                {
                    rs.Close();
                }
                catch { }

                try
                {
                    rs.Dispose();
                }
                catch { }
            }

            return currency;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Validation runs before any key is generated or the table is opened, so rejected input
        /// never reaches KeyGenerator or the table.
        /// </summary>
        public static void Insert(Currency currency)
        {
            // validate
            if (currency.Code == null || currency.Code.Trim().Length == 0)
                throw new InvalidCodeException();

            if (currency.Name == null || currency.Name.Trim().Length == 0)
                throw new InvalidNameException();

            // A non-positive rate is accepted only for a local currency, because its stored rate
            // is replaced with 1 below. Example: Rate 0 with IsLocal false throws, while Rate 0
            // with IsLocal true is stored as 1.
            if (currency.Rate <= 0 && currency.IsLocal == false)
                throw new InvalidRateException();

            // generate the new id
            currency.Id = KeyGenerator.Generate("Currencies");

            // insert the currency
            Recordset rs = new Recordset();
            // Opens the table directly with optimistic locking so AddNew and Update can append a
            // row. The generated id has already been written back into the caller's Currency.
            rs.Open("Currencies", ConnectionSingleton.Get(), LockType.Optimistic, CommandType.TableDirect);

            try
            {
                rs.AddNew();

                rs.Fields["Id"].Value = currency.Id;
                rs.Fields["Code"].Value = currency.Code;
                rs.Fields["Name"].Value = currency.Name;

                // For a local currency the given Rate is ignored and 1 is stored.
                if (currency.IsLocal == true)
                {
                    rs.Fields["Rate"].Value = 1;
                    rs.Fields["IsLocal"].Value = true;
                }
                else
                {
                    rs.Fields["Rate"].Value = currency.Rate;
                    rs.Fields["IsLocal"].Value = false;
                }

                rs.Update();
            }
            finally
            {
                try
                {
                    rs.Close();
                }
                catch { }

                try
                {
                    rs.Dispose();
                }
                catch { }
            }
        }

        /// <summary>
        /// Changes Code, Name and Rate of an existing row. IsLocal is never written, so the stored
        /// flag keeps its value.
        /// </summary>
        public static void Update(Currency currency)
        {
            // validate
            if (currency.Code == null || currency.Code.Trim().Length == 0)
                throw new InvalidCodeException();

            if (currency.Name == null || currency.Name.Trim().Length == 0)
                throw new InvalidNameException();

            Recordset rs;
            StringBuilder strSql;

            rs = new Recordset();

            strSql = new StringBuilder();
            strSql.Append("Select Code, Name, Rate, IsLocal ");
            strSql.Append("From Currencies ");
            strSql.Append("Where Id = ");
            strSql.Append(SqlParameterEncoder.Encode(currency.Id));

            rs.Open(strSql.ToString(), ConnectionSingleton.Get(), LockType.Optimistic);

            try
            {
                if (rs.BOF == true && rs.EOF == true)
                    throw new CurrencyNotFoundException();
                else
                {
                    // The rate check uses the stored IsLocal flag rather than the flag on the
                    // passed object.
                    if (currency.Rate <= 0 && (bool)rs.Fields["IsLocal"].Value == false)
                        throw new InvalidRateException();

                    rs.Fields["Code"].Value = currency.Code;
                    rs.Fields["Name"].Value = currency.Name;
                    rs.Fields["Rate"].Value = currency.Rate;
                    rs.Update();
                }
            }
            finally
            {
                try
                {
                    rs.Close();
                }
                catch { }

                try
                {
                    rs.Dispose();
                }
                catch { }
            }
        }

        /// <summary>
        /// Throws CurrencyInUseException when any account references the id. An id with no matching
        /// row is ignored without error.
        /// </summary>
        public static void Delete(int id)
        {
            if (IsInUse(id) == true)
                throw new CurrencyInUseException();

            Recordset rs;
            StringBuilder strSql;

            strSql = new StringBuilder();
            strSql.Append("Select Id ");
            strSql.Append("From Currencies ");
            strSql.Append("Where Id = ");
            strSql.Append(SqlParameterEncoder.Encode(id));

            rs = new Recordset();
            rs.Open(strSql.ToString(), ConnectionSingleton.Get(), LockType.Optimistic);

            try
            {
                // Deletes only when the query found a row.
                if (rs.BOF == false || rs.EOF == false)
                    rs.Delete();
            }
            finally
            {
                try
                {
                    rs.Close();
                }
                catch { }

                try
                {
                    rs.Dispose();
                }
                catch { }
            }
        }

        /// <summary>
        /// Loads both currencies, so an unknown id throws CurrencyNotFoundException. Each rate
        /// counts units of that currency per unit of the local currency: the amount is divided by
        /// the source rate, then multiplied by the target rate. Example: 100 at rate 2 into a
        /// rate-4 currency gives 100 / 2 * 4 = 200. 100 local into a rate-0.5 currency gives 50.
        /// </summary>
        public static double Convert(int fromCurrencyId, int toCurrencyId, double amount)
        {
            Currency fromCurrency = CurrencyMapper.Load(fromCurrencyId);
            Currency toCurrency = CurrencyMapper.Load(toCurrencyId);

            if (fromCurrency.IsLocal == true)
            {
                if (toCurrency.IsLocal == true)
                    return amount;
                else
                    return amount * toCurrency.Rate;
            }
            else
            {
                // Only a non-local source is divided by its rate, so only that case guards against
                // zero.
                if (fromCurrency.Rate == 0)
                    throw new InvalidRateException();

                if (toCurrency.IsLocal == true)
                    return amount / fromCurrency.Rate;
                else
                    return (amount / fromCurrency.Rate) * toCurrency.Rate;
            }
        }

        #endregion

        #region Auxiliar

        /// <summary>
        /// Returns true when at least one row in Accounts has this CurrencyId. No other table is
        /// checked.
        /// </summary>
        private static bool IsInUse(int id)
        {
            StringBuilder strSql;
            Recordset rs;

            strSql = new StringBuilder();
            strSql.Append("Select Id ");
            strSql.Append("From Accounts ");
            strSql.Append("Where CurrencyId = ");
            strSql.Append(SqlParameterEncoder.Encode(id));

            rs = new Recordset();
            rs.Open(strSql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

            try
            {
                if (rs.BOF == true && rs.EOF == true)
                    return false;
                else
                    return true;
            }
            finally
            {
                try
                {
                    rs.Close();
                }
                catch { }

                try
                {
                    rs.Dispose();
                }
                catch { }
            }
        }

        #endregion
    }
}
