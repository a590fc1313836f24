/*
 * Reads and writes the name/value rows of the Params table through the shared connection. Each
 * method opens its own recordset and passes it to ConnectionSingleton.CloseRecordset in a finally
 * block. AddToValue combines Load and Save to add a number to a stored integer value.
 */
using System;
using System.Text;
using InTheHand.AdoceNet;
using LORVORIX.MPE.Database;
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.DataMapper {
    public class ParameterMapper {

        /// <summary>
        /// Returns null when no row has the name; otherwise it builds the Param from the first
        /// matching row.
        /// </summary>
        public static Param Load(string name) {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append("Select ParamName, ParamValue From Params Where ParamName = ");
            sqlBuilder.Append(SqlParameterEncoder.Encode(name));

            Recordset rs = new Recordset();
            rs.Open(sqlBuilder.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

            try {
                // An empty result is at BOF and at EOF at once.
                if ((rs.BOF) && (rs.EOF)) {
                    return null;
                }

                return new Param((string) rs.Fields["ParamName"].Value, (string) rs.Fields["ParamValue"].Value);
            } finally {
                ConnectionSingleton.CloseRecordset(rs);
            }
        }

        /// <summary>
        /// Saves the parameter: its value is updated, or it is inserted when it does not exist yet.
        /// </summary>
        public static void Save(Param param) {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append("Select ParamName, ParamValue From Params Where ParamName = ");
            sqlBuilder.Append(SqlParameterEncoder.Encode(param.Name));

            Recordset rs = new Recordset();
            // Opened with an optimistic lock so that the row found can be changed, or a new one
            // added.
            rs.Open(sqlBuilder.ToString(), ConnectionSingleton.Get(), LockType.Optimistic);

            try {
                if ((rs.BOF) && (rs.EOF)) {
                    // A new row needs its name; an existing row already has it, so only its value
                    // changes.
                    rs.AddNew();
                    rs.Fields["ParamName"].Value = param.Name;
                }

                rs.Fields["ParamValue"].Value = param.Value;
                // Writes either the changed value or the new row.
                rs.Update();
            } finally {
                ConnectionSingleton.CloseRecordset(rs);
            }
        }

        /// <summary>
        /// Loads the parameters whose name begins with the prefix.
        /// </summary>
        public static ParamList LoadList(string prefix) {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append("Select ParamName, ParamValue From Params Where ParamName Like ");
            sqlBuilder.Append(SqlParameterEncoder.Encode(prefix + "_", true));

            ParamList list = new ParamList();

            Recordset rs = new Recordset();
            rs.Open(sqlBuilder.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

            try {
                while (!rs.EOF) {
                    string name = (string) rs.Fields["ParamName"].Value;
                    // Whatever the Like pattern returns, only names that start with the prefix
                    // followed by "_" are kept: prefix "A" keeps "A_X" but drops "AB".
                    if (name.StartsWith(prefix + "_")) {
                        list.Add(new Param(name, (string) rs.Fields["ParamValue"].Value));
                    }
                    rs.MoveNext();
                }
            } finally {
                ConnectionSingleton.CloseRecordset(rs);
            }

            return list;
        }

        /// <summary>
        /// Adds the delta to the integer value of the parameter; a missing parameter counts as 0.
        /// </summary>
        public static void AddToValue(string name, int delta) {
            Param param = Load(name);

            // A missing parameter is saved as the delta itself.
            if (param == null) {
                Save(new Param(name, delta.ToString()));
            } else {
                // Int32.Parse throws a FormatException when the stored value is not an integer; a
                // stored "3" with a delta of 2 saves "5".
                Save(new Param(name, (Int32.Parse(param.Value) + delta).ToString()));
            }
        }
    }
}
