/*
 * Saves Profile objects to the Profiles table and lists them, all through the shared connection.
 * Each method opens one recordset and closes it through CloseRecordset in a finally block. Insert
 * gets a new key from KeyGenerator before it writes the row. Delete first removes the profile's
 * accounts through AccountMapper and stops if that call returns false.
 */
using System;
using System.Data;
using System.Text;
using InTheHand.AdoceNet;
using LORVORIX.MPE.Database;
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.DataMapper {
    public class ProfileMapper {
        /// <summary>
        /// Reads only the Name; the Id in the result is taken from the argument.
        /// </summary>
        public static Profile Load(int profileId) {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append("Select Name From Profiles Where Id = ");
            sqlBuilder.Append(SqlParameterEncoder.Encode(profileId));

            Recordset rs = new Recordset();
            rs.Open(sqlBuilder.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

            try {
                Profile profile = new Profile();
                profile.Id = profileId;
                profile.Name = (string) rs.Fields["Name"].Value;
                return profile;
            } finally {
                ConnectionSingleton.CloseRecordset(rs);
            }
        }

        /// <summary>
        /// Inserts the profile and sets its new Id.
        /// </summary>
        public static void Insert(Profile profile) {
            // The key is assigned to the object before the row is written, so the profile keeps
            // this Id even if the insert fails.
            profile.Id = KeyGenerator.Generate("Profiles");

            Recordset rs = new Recordset();
            // Opens the whole table directly, only to append a row to it.
            rs.Open("Profiles", ConnectionSingleton.Get(), LockType.Optimistic, CommandType.TableDirect);

            try {
                rs.AddNew();
                rs.Fields["Id"].Value = profile.Id;
                rs.Fields["Name"].Value = profile.Name;
                rs.Update();
            } finally {
                ConnectionSingleton.CloseRecordset(rs);
            }
        }

        /// <summary>
        /// Finds the row by Id and writes only its Name.
        /// </summary>
        public static void Update(Profile profile) {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append("Select Name From Profiles Where Id = ");
            sqlBuilder.Append(SqlParameterEncoder.Encode(profile.Id));

            Recordset rs = new Recordset();
            rs.Open(sqlBuilder.ToString(), ConnectionSingleton.Get(), LockType.Optimistic);

            try {
                rs.Fields["Name"].Value = profile.Name;
                rs.Update();
            } finally {
                ConnectionSingleton.CloseRecordset(rs);
            }
        }

        /// <summary>
        /// Deletes the profile with its accounts; false when the user keeps the transfers to other profiles.
        /// </summary>
        public static bool Delete(int profileId) {
            // When AccountMapper.DeleteAll returns false, the profile row is left in place and
            // false is returned.
            if (!AccountMapper.DeleteAll(profileId)) {
                return false;
            }

            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append("Select Id From Profiles Where Id = ");
            sqlBuilder.Append(SqlParameterEncoder.Encode(profileId));

            Recordset rs = new Recordset();
            rs.Open(sqlBuilder.ToString(), ConnectionSingleton.Get(), LockType.Optimistic);

            try {
                // Deletes only a row that exists; a profile that is not found still leads to true.
                if (!rs.EOF) {
                    rs.Delete();
                }
            } finally {
                ConnectionSingleton.CloseRecordset(rs);
            }

            return true;
        }

        /// <summary>
        /// The selector uses the same Id and Name list as the view.
        /// </summary>
        public static DataSet LoadSelectorList() {
            return LoadViewList();
        }

        /// <summary>
        /// Returns one table with the Id and Name of every profile, ordered by name.
        /// </summary>
        public static DataSet LoadViewList() {
            Recordset rs = new Recordset();
            rs.Open("Select Id, Name From Profiles Order By Name", ConnectionSingleton.Get(), LockType.ReadOnly);

            try {
                DataTable dt = new DataTable();
                dt.Columns.Add(new DataColumn("Id", Type.GetType("System.Int32")));
                dt.Columns.Add(new DataColumn("Name", Type.GetType("System.String")));

                // Copies by field position: Id is at 0 and Name is at 1, as in the Select.
                while (!rs.EOF) {
                    DataRow dr = dt.NewRow();
                    dr["Id"] = rs.Fields[0].Value;
                    dr["Name"] = rs.Fields[1].Value;
                    dt.Rows.Add(dr);
                    rs.MoveNext();
                }

                DataSet ds = new DataSet();
                ds.Tables.Add(dt);
                return ds;
            } finally {
                ConnectionSingleton.CloseRecordset(rs);
            }
        }
    }
}
