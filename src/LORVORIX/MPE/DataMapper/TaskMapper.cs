/*
 * Reads and writes Tasks rows, each holding a name, a description and a default price, plus the
 * ProjectsTasks links that must be removed when a task is deleted. Its methods open recordsets
 * from a table name or from SQL strings, on ConnectionSingleton's connection, and release them
 * through ConnectionSingleton.CloseRecordset in finally blocks. ProjectMapper.GetPrice uses Load
 * to get a task's default price. Insert and Update reject blank names. Delete refuses tasks
 * referenced by entries, then removes their project links and finally the task row.
 */
using System;
using InTheHand.AdoceNet;
using System.Text;
using System.Data;
using LORVORIX.MPE.Database; 
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.DataMapper {
    public class TaskMapper {
        /// <summary>
        /// Opens the Tasks table read-only and returns its row count, closing the recordset after
        /// the value is read.
        /// </summary>
        public static int Count() {
            Recordset rs = new Recordset();
            rs.Open("Tasks", ConnectionSingleton.Get(), LockType.ReadOnly);

            try {
                return rs.Count;
            } finally {
                ConnectionSingleton.CloseRecordset(rs);
            }
        }

        /// <summary>
        /// Exact-name lookup that returns -1 when nothing matches; with duplicate names, the first
        /// row's Id is returned.
        /// </summary>
        public static int FindTaskId(string taskName) {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append("Select Id From Tasks Where Name = ");
            sqlBuilder.Append(SqlParameterEncoder.Encode(taskName));

            Recordset rs = new Recordset();
            rs.Open(sqlBuilder.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

            try {
                if ((rs.BOF) && (rs.EOF)) {
                    return -1;
                }

                return (int) rs.Fields[0].Value;
            } finally {
                ConnectionSingleton.CloseRecordset(rs);
            }
        }

		/// <summary>
		/// Runs the same query as LoadSelectorList; only the adapter that shapes the DataSet
		/// differs.
		/// </summary>
		public static DataSet LoadViewList () {
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append("SELECT Tasks.Id, Tasks.Name, Tasks.Price FROM Tasks ORDER BY Tasks.Name;");

			Recordset rs = new Recordset();
			rs.Open(sqlBuilder.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

			try {
				return new TaskViewListRecordsetAdapter().Fill(rs);
			} finally {
				ConnectionSingleton.CloseRecordset(rs);
			}
		}

        /// <summary>
        /// TaskSelectorRecordsetAdapter reads Id, Name, Price by position, so this column order
        /// must stay as written.
        /// </summary>
        public static DataSet LoadSelectorList () {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append("SELECT Tasks.Id, Tasks.Name, Tasks.Price FROM Tasks ORDER BY Tasks.Name;");

            Recordset rs = new Recordset();
            rs.Open(sqlBuilder.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

            try {
                return new TaskSelectorRecordsetAdapter().Fill(rs);
            } finally {
                ConnectionSingleton.CloseRecordset(rs);
            }
        }

        /// <summary>
        /// Throws TaskNotFoundException for an unknown Id; the casts require Name and Description
        /// to come back as string and Price as double.
        /// </summary>
        public static Task Load(int id) {
            Recordset rs;
            StringBuilder sqlBuilder;
            Task retVal;

            sqlBuilder = new StringBuilder();
            rs = new Recordset();

            sqlBuilder.Append("Select Tasks.Name, Tasks.Description, Tasks.Price From Tasks Where Id = ");
            sqlBuilder.Append(SqlParameterEncoder.Encode(id));

            rs.Open(sqlBuilder.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

            try {
                if ((rs.BOF) && (rs.EOF)) {
                    throw new TaskNotFoundException();
                }

                retVal = new Task();
                retVal.Id = id;
                retVal.Name = (string) rs.Fields["Name"].Value;
                retVal.Description = (string) rs.Fields["Description"].Value;
                retVal.Price = (double) rs.Fields["Price"].Value;
            } finally {
                ConnectionSingleton.CloseRecordset(rs);
            }

            return retVal;
        }

        /// <summary>
        /// Blank or whitespace-only names raise InvalidNameException before a key is generated, so
        /// a rejected task gets no Id; a valid task has task.Id set from KeyGenerator before its
        /// row is appended.
        /// </summary>
        public static void Insert(Task task) {
            // Assure the task name isn't empty
            if ((task.Name == null) || (task.Name.Trim().Length == 0)) {
                throw new InvalidNameException();
            }

            // Genrate a new primary key number.
            task.Id = KeyGenerator.Generate("Tasks");

            Recordset rs = new Recordset();
            rs.Open("Tasks", ConnectionSingleton.Get(), LockType.Optimistic, CommandType.TableDirect);

            try {
                rs.AddNew();
                rs.Fields["Id"].Value = task.Id;
                rs.Fields["Name"].Value = task.Name;
                rs.Fields["Description"].Value = task.Description;
                rs.Fields["Price"].Value = task.Price;

                rs.Update();
            } finally {
                ConnectionSingleton.CloseRecordset(rs);
            }
        }

        /// <summary>
        /// Validates the name first, then overwrites Name, Description and Price on the row with
        /// task.Id, throwing TaskNotFoundException if that row is absent; the Id column is not
        /// selected and cannot change.
        /// </summary>
        public static void Update(Task task) {
            // Assure the task name isn't empty
            if ((task.Name == null) || (task.Name.Trim().Length == 0)) {
                throw new InvalidNameException();
            }

            Recordset rs;
            StringBuilder sqlBuilder;

            sqlBuilder = new StringBuilder();
            sqlBuilder.Append("Select Name, Description, Price From Tasks Where Id = ");
            sqlBuilder.Append(SqlParameterEncoder.Encode(task.Id));

            rs = new Recordset();
            rs.Open(sqlBuilder.ToString(), ConnectionSingleton.Get(), LockType.Optimistic);

            try {
                if ((rs.BOF) && (rs.EOF)) {
                    throw new TaskNotFoundException();
                }

                rs.Fields["Name"].Value = task.Name;
                rs.Fields["Description"].Value = task.Description;
                rs.Fields["Price"].Value = task.Price;

                rs.Update();
            } finally {
                ConnectionSingleton.CloseRecordset(rs);
            }
        }

        /// <summary>
        /// The Entries check runs before anything is removed, so a task in use is left fully
        /// intact. Its ProjectsTasks links are removed next, so no project keeps a price for a
        /// deleted task, and finally the task row is deleted if it exists.
        /// </summary>
        public static void Delete(int id) {
            Recordset rs;
            StringBuilder sqlBuilder;

            // Assure the task isn't in use.
            if (IsInUse(id)) {
                throw new TaskInUseException();
            }

            // First, delete the task from all projects in which is used
            DeleteProjectsTasksList(id);

            // Now, delete the task.
            sqlBuilder = new StringBuilder();
            sqlBuilder.Append("Select Id From Tasks Where Id = ");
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

        /// <summary>
        /// True when at least one Entries row has this TaskId; only the emptiness of the result is
        /// checked.
        /// </summary>
        private static bool IsInUse(int id) {
            Recordset rs;
            StringBuilder sqlBuilder;

            sqlBuilder = new StringBuilder();
            sqlBuilder.Append("Select Id From Entries Where TaskId = ");
            sqlBuilder.Append(SqlParameterEncoder.Encode(id));

            rs = new Recordset();
            rs.Open(sqlBuilder.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

            try {
                if ((rs.BOF) && (rs.EOF)) {
                    return false;
                }

                return true;
            } finally {
                ConnectionSingleton.CloseRecordset(rs);
            }
        }

        /// <summary>
        /// Removes every ProjectsTasks row that links any project to this task, deleting the
        /// current row and moving on until EOF; with no links the loop never runs.
        /// </summary>
        private static void DeleteProjectsTasksList(int taskId) {
            Recordset rs;
            StringBuilder sqlBuilder;

            sqlBuilder = new StringBuilder();
            sqlBuilder.Append("Select TaskId From ProjectsTasks Where TaskId = ");
            sqlBuilder.Append(SqlParameterEncoder.Encode(taskId));
            
            rs = new Recordset();
            rs.Open(sqlBuilder.ToString(), ConnectionSingleton.Get(), LockType.Optimistic);

            try {
                while (!rs.EOF) {
                    rs.Delete();
                    rs.MoveNext();
                }
            } finally {
                ConnectionSingleton.CloseRecordset(rs);
            }
        }
    }

    /// <summary>
    /// Raised by Load and Update when no Tasks row has the requested Id.
    /// </summary>
    public class TaskNotFoundException: Exception {
        public TaskNotFoundException() : base("Task not found.") {}
    }
}
