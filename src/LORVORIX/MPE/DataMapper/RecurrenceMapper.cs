/*
 * Loads, inserts, updates and deletes Recurrences rows, each holding a start date, an end date and
 * one flag per weekday. Load, Update and Delete select a row by Id through SqlParameterEncoder.
 * Each method opens a recordset on the ConnectionSingleton connection and closes it in a finally
 * block. Insert takes a fresh key from KeyGenerator and stores it on the passed object before
 * writing. Load and Update throw RecurrenceNotFoundException for an unknown Id, while Delete
 * ignores one.
 */
using System;
using InTheHand.AdoceNet;
using System.Text;
using System.Data;
using LORVORIX.MPE.Database; 
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.DataMapper {
    public class RecurrenceMapper {
        /// <summary>
        /// Reads one recurrence by Id; the casts require StartDate and EndDate to come back as
        /// DateTime and the seven weekday columns as bool, otherwise an InvalidCastException is
        /// thrown.
        /// </summary>
        public static Recurrence Load(int id) {
            Recordset rs;
            StringBuilder sqlBuilder;
            Recurrence retVal;

            sqlBuilder = new StringBuilder();
            rs = new Recordset();

            sqlBuilder.Append("Select Recurrences.StartDate, Recurrences.EndDate, ");
            sqlBuilder.Append("Monday, Tuesday, Wednesday, Thursday, Friday, Saturday, Sunday ");
            sqlBuilder.Append("From Recurrences Where Id = ");
            sqlBuilder.Append(SqlParameterEncoder.Encode(id));

            rs.Open(sqlBuilder.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

            try {
                if ((rs.BOF) && (rs.EOF)) {
                    throw new RecurrenceNotFoundException();
                }

                retVal = new Recurrence();
                retVal.Id = id;
                retVal.StartDate = (DateTime) rs.Fields["StartDate"].Value;
                retVal.EndDate = (DateTime) rs.Fields["EndDate"].Value;
                retVal.Monday = (bool) rs.Fields["Monday"].Value;
                retVal.Tuesday = (bool) rs.Fields["Tuesday"].Value;
                retVal.Wednesday = (bool) rs.Fields["Wednesday"].Value;
                retVal.Thursday = (bool) rs.Fields["Thursday"].Value;
                retVal.Friday = (bool) rs.Fields["Friday"].Value;
                retVal.Saturday = (bool) rs.Fields["Saturday"].Value;
                retVal.Sunday = (bool) rs.Fields["Sunday"].Value;

            } finally {
                ConnectionSingleton.CloseRecordset(rs);
            }

            return retVal;
        }

        /// <summary>
        /// The key is assigned to recurrence.Id before the row is written, so the caller's object
        /// carries the new Id afterwards, and also when the later write throws.
        /// </summary>
        public static void Insert (Recurrence recurrence) {
            // Genrate a new primary key number
            recurrence.Id = KeyGenerator.Generate("Recurrences");

            Recordset rs;

            rs = new Recordset();
            // TableDirect opens the Recurrences table itself for appending; all ten columns, Id
            // included, are set before Update commits the row.
            rs.Open("Recurrences", ConnectionSingleton.Get(), LockType.Optimistic, CommandType.TableDirect);

            try {
                rs.AddNew();
                rs.Fields["Id"].Value = recurrence.Id;
                rs.Fields["StartDate"].Value = recurrence.StartDate;
                rs.Fields["EndDate"].Value = recurrence.EndDate;
                rs.Fields["Monday"].Value = recurrence.Monday;
                rs.Fields["Tuesday"].Value = recurrence.Tuesday;
                rs.Fields["Wednesday"].Value = recurrence.Wednesday;
                rs.Fields["Thursday"].Value = recurrence.Thursday;
                rs.Fields["Friday"].Value = recurrence.Friday;
                rs.Fields["Saturday"].Value = recurrence.Saturday;
                rs.Fields["Sunday"].Value = recurrence.Sunday;
                rs.Update();
            } finally {
                ConnectionSingleton.CloseRecordset(rs);
            }
        }

        /// <summary>
        /// Overwrites the dates and all seven flags of the row with recurrence.Id; the Id column is
        /// not selected, so it cannot change.
        /// </summary>
        public static void Update (Recurrence recurrence) {
            Recordset rs;
            StringBuilder sqlBuilder;

            sqlBuilder = new StringBuilder();
            sqlBuilder.Append("Select StartDate, EndDate, Monday, Tuesday, Wednesday, Thursday, Friday, Saturday, Sunday ");
            sqlBuilder.Append("From Recurrences Where Id = ");
            sqlBuilder.Append(SqlParameterEncoder.Encode(recurrence.Id));

            rs = new Recordset();
            rs.Open(sqlBuilder.ToString(), ConnectionSingleton.Get(), LockType.Optimistic);

            try {
                // Unlike Delete, a missing row is an error here.
                if ((rs.BOF) && (rs.EOF)) {
                    throw new RecurrenceNotFoundException();
                }

                rs.Fields["StartDate"].Value = recurrence.StartDate;
                rs.Fields["EndDate"].Value = recurrence.EndDate;
                rs.Fields["Monday"].Value = recurrence.Monday;
                rs.Fields["Tuesday"].Value = recurrence.Tuesday;
                rs.Fields["Wednesday"].Value = recurrence.Wednesday;
                rs.Fields["Thursday"].Value = recurrence.Thursday;
                rs.Fields["Friday"].Value = recurrence.Friday;
                rs.Fields["Saturday"].Value = recurrence.Saturday;
                rs.Fields["Sunday"].Value = recurrence.Sunday;
                rs.Update();
            } finally {
                ConnectionSingleton.CloseRecordset(rs);
            }
        }

        /// <summary>
        /// Deletes the row if present, and an unknown Id is a silent no-op; only Id is selected
        /// because the row is removed, not read.
        /// </summary>
        public static void Delete(int id) {
            Recordset rs;
            StringBuilder sqlBuilder;

            sqlBuilder = new StringBuilder();
            sqlBuilder.Append("Select Id From Recurrences Where Id = ");
            sqlBuilder.Append(SqlParameterEncoder.Encode(id));

            rs = new Recordset();
            rs.Open(sqlBuilder.ToString(), ConnectionSingleton.Get(), LockType.Optimistic);

            try {
                if (!((rs.BOF) && (rs.EOF))) {
                    rs.Delete();
                }
            } finally {
                ConnectionSingleton.CloseRecordset(rs);
            }
        }
    }

    /// <summary>
    /// Raised by Load and Update when no Recurrences row has the requested Id.
    /// </summary>
    public class RecurrenceNotFoundException: Exception {
        public RecurrenceNotFoundException() : base("Recurrence not found.") {}
    }
}
