// Stand-in for InTheHand.AdoceNet.Recordset: a scrollable snapshot of a table or of a Select, taken at Open.
// Each row of one table carries SQLite's rowid, unseen by the callers, so that AddNew, Update and Delete
// write that row even when the Select does not name a key.
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace InTheHand.AdoceNet
{
    /// <summary>
    /// Reads a whole table, or a Select from one table, into memory at Open, with SQLite's rowid
    /// read as a hidden last column. Fields and Field then read and write the current row's values
    /// through Recordset. Update and Delete write back by that rowid, so a Select the pattern does
    /// not match, such as a join, stays read-only.
    /// </summary>
    public enum LockType
    {
        ReadOnly,
        Optimistic,
        OptimisticWrite
    }

    public class Recordset : IDisposable
    {
        private Connection connection;
        private string table;
        private bool writable;
        private string[] names;
        private string[] types;
        private ArrayList rows = new ArrayList();
        private int position;
        private Fields fields;

        private class Row
        {
            public object[] Values;
            public bool[] Changed;
            public long RowId = -1;
        }

        public Recordset()
        {
            fields = new Fields(this);
        }

        /// <summary>
        /// The commandType argument is ignored in this stub, and the source is read as a table name
        /// when it is one word and as SQL otherwise, unlike ADO, where the command type says how
        /// the source is to be read.
        /// </summary>
        public void Open(string source, Connection connection, LockType lockType, CommandType commandType)
        {
            Open(source, connection, lockType);
        }

        public void Open(string source, Connection connection, LockType lockType)
        {
            this.connection = connection;
            writable = lockType != LockType.ReadOnly;
            string sql = source.Trim();
            if (Regex.IsMatch(sql, @"^\w+$"))
            {
                table = sql;
                sql = "Select *, rowid From " + table;
            }
            else
            {
                Match single = Regex.Match(sql, @"^(Select\s.*?)(\sFrom\s+(\w+)(?:\s+(?:Where|Order|Group)\s.*|\s*;?\s*))$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (single.Success)
                {
                    table = single.Groups[3].Value;
                    sql = single.Groups[1].Value + ", " + table + ".rowid" + single.Groups[2].Value;
                }
            }
            using (SqliteCommand command = connection.CreateCommand(sql))
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                int count = reader.FieldCount - (table != null ? 1 : 0);
                names = new string[count];
                types = new string[count];
                for (int i = 0; i < count; ++i)
                {
                    names[i] = reader.GetName(i);
                    types[i] = reader.GetDataTypeName(i).ToLower();
                }
                while (reader.Read())
                {
                    Row row = NewRow();
                    for (int i = 0; i < count; ++i)
                    {
                        row.Values[i] = reader.GetValue(i);
                    }
                    if (table != null)
                    {
                        row.RowId = Convert.ToInt64(reader.GetValue(count));
                    }
                    rows.Add(row);
                }
            }
            position = 0;
        }

        public void Close()
        {
            rows.Clear();
            connection = null;
        }

        public void Dispose()
        {
            Close();
        }

        public bool BOF
        {
            get { return position < 0 || rows.Count == 0; }
        }

        public bool EOF
        {
            get { return position >= rows.Count; }
        }

        public int Count
        {
            get { return rows.Count; }
        }

        public Fields Fields
        {
            get { return fields; }
        }

        public void MoveNext()
        {
            if (position < rows.Count)
            {
                ++position;
            }
        }

        public void MovePrevious()
        {
            if (position >= 0)
            {
                --position;
            }
        }

        public void MoveLast()
        {
            position = rows.Count - 1;
        }

        public void AddNew()
        {
            CheckWritable();
            rows.Add(NewRow());
            position = rows.Count - 1;
        }

        public void Update()
        {
            CheckWritable();
            Row row = Current;
            StringBuilder sql = new StringBuilder();
            ArrayList values = new ArrayList();
            for (int i = 0; i < names.Length; ++i)
            {
                if (row.Changed[i])
                {
                    sql.Append(values.Count == 0 ? "" : ", ").Append('"').Append(names[i]).Append('"');
                    if (row.RowId >= 0)
                    {
                        sql.Append(" = ?");
                    }
                    values.Add(Connection.ToDatabase(row.Values[i]));
                    row.Changed[i] = false;
                }
            }
            if (row.RowId < 0)
            {
                sql.Insert(0, "Insert Into " + table + " (").Append(") Values (");
                for (int i = 0; i < values.Count; ++i)
                {
                    sql.Append(i == 0 ? "?" : ", ?");
                }
                sql.Append(")");
                if (values.Count == 0)
                {
                    sql = new StringBuilder("Insert Into " + table + " Default Values");
                }
            }
            else if (values.Count == 0)
            {
                return;
            }
            else
            {
                sql.Insert(0, "Update " + table + " Set ").Append(" Where rowid = " + row.RowId);
            }
            using (SqliteCommand command = connection.CreateCommand(""))
            {
                command.CommandText = sql.ToString();
                foreach (object value in values)
                {
                    command.Parameters.Add(new SqliteParameter(null, value));
                }
                command.ExecuteNonQuery();
                if (row.RowId < 0)
                {
                    command.CommandText = "Select last_insert_rowid()";
                    command.Parameters.Clear();
                    row.RowId = Convert.ToInt64(command.ExecuteScalar());
                }
            }
        }

        /// <summary>
        /// In this stub the row stays in the snapshot with its values still readable, whereas ADO
        /// marks the current record as deleted so that its fields can no longer be read.
        /// </summary>
        public void Delete()
        {
            CheckWritable();
            Row row = Current;
            if (row.RowId >= 0)
            {
                using (SqliteCommand command = connection.CreateCommand("Delete From " + table + " Where rowid = " + row.RowId))
                {
                    command.ExecuteNonQuery();
                }
            }
        }

        internal int IndexOf(string name)
        {
            for (int i = 0; i < names.Length; ++i)
            {
                if (String.Compare(names[i], name, true) == 0)
                {
                    return i;
                }
            }
            throw new ArgumentException("Item cannot be found in the collection: " + name);
        }

        internal object GetValue(int index)
        {
            object value = Current.Values[index];
            if (value == DBNull.Value && (types[index].IndexOf("char") >= 0 || types[index] == "text"))
            {
                return null;
            }
            if (value is long)
            {
                return Convert.ToInt32(value);
            }
            return value;
        }

        internal void SetValue(int index, object value)
        {
            Row row = Current;
            string type = types[index];
            if (value == null || value == DBNull.Value)
            {
                value = DBNull.Value;
            }
            else if (type.IndexOf("int") >= 0)
            {
                value = Convert.ToInt32(value);
            }
            else if (type == "float" || type == "real" || type == "double")
            {
                value = Convert.ToDouble(value);
            }
            else if (type == "bit")
            {
                value = Convert.ToBoolean(value);
            }
            else if (type == "money" || type == "decimal")
            {
                value = Convert.ToDecimal(value);
            }
            row.Values[index] = value;
            row.Changed[index] = true;
        }

        private Row Current
        {
            get
            {
                if (position < 0 || position >= rows.Count)
                {
                    throw new InvalidOperationException("Either BOF or EOF is true, or the current record has been deleted.");
                }
                return (Row) rows[position];
            }
        }

        private Row NewRow()
        {
            Row row = new Row();
            row.Values = new object[names.Length];
            row.Changed = new bool[names.Length];
            for (int i = 0; i < names.Length; ++i)
            {
                row.Values[i] = DBNull.Value;
            }
            return row;
        }

        private void CheckWritable()
        {
            if (!writable || table == null)
            {
                throw new InvalidOperationException("The recordset cannot be updated.");
            }
        }
    }

    public class Fields
    {
        private Recordset recordset;

        internal Fields(Recordset recordset)
        {
            this.recordset = recordset;
        }

        public Field this[string name]
        {
            get { return new Field(recordset, recordset.IndexOf(name)); }
        }

        public Field this[int index]
        {
            get { return new Field(recordset, index); }
        }
    }

    public class Field
    {
        private Recordset recordset;
        private int index;

        internal Field(Recordset recordset, int index)
        {
            this.recordset = recordset;
            this.index = index;
        }

        public object Value
        {
            get { return recordset.GetValue(index); }
            set { recordset.SetValue(index, value); }
        }
    }
}
