/*
 * Reads and writes project rows in the Projects table, together with the per-task prices stored
 * for each project in ProjectsTasks. Its methods open recordsets on the connection from
 * ConnectionSingleton.Get() and release them through ConnectionSingleton.CloseRecordset in finally
 * blocks. The recordsets come either from a table name or from SQL strings whose values pass
 * through SqlParameterEncoder. Load reads the project row, closes it, and then pulls the task
 * list. Insert and Update write the task list before the project row, and Update and Delete first
 * clear the project's ProjectsTasks rows. GetPrice falls back to TaskMapper.Load when a project
 * has no price of its own for a task, and the list queries are turned into DataSets by the
 * recordset adapters.
 */
using System;
using InTheHand.AdoceNet;
using System.Text;
using System.Data;
using LORVORIX.MPE.Database; 
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.DataMapper {
    public class ProjectMapper {
        /// <summary>
        /// Opens the whole Projects table read-only and returns the recordset's row count; the
        /// finally block closes the recordset only after the return value has been read.
        /// </summary>
        public static int Count () {
            Recordset rs = new Recordset();
            rs.Open("Projects", ConnectionSingleton.Get(), LockType.ReadOnly);

            try {
                return rs.Count;
            } finally {
                ConnectionSingleton.CloseRecordset(rs);
            }
        }

        /// <summary>
        /// Looks a project up by exact name and returns -1 when no row matches; if several projects
        /// share the name, the Id of the first row the recordset yields is returned.
        /// </summary>
        public static int FindProjectId (string projectName) {
            StringBuilder sqlBuilder = new StringBuilder();
            Recordset rs;
            
            sqlBuilder.Append("Select Id From Projects Where Name = ");
            sqlBuilder.Append(SqlParameterEncoder.Encode(projectName));

            rs = new Recordset();
            rs.Open(sqlBuilder.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

            try {
                // BOF and EOF both true means the query returned no rows; the same emptiness test
                // is used throughout this class.
                if ((rs.BOF) && (rs.EOF)) {
                    return -1;
                }

                return (int) rs.Fields[0].Value;
            } finally {
                ConnectionSingleton.CloseRecordset(rs);
            }
        }

        /// <summary>
        /// If the project/task relation doesn't exist, the default price of
        /// the task is returned.
        /// </summary>
        public static double GetPrice (int projectId, int taskId, ref bool defaultPrice) {
            // The ref flag is how callers learn where the price came from: false means a
            // ProjectsTasks row exists for the pair, true means the task's own default price was
            // returned instead.
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append("Select Price From ProjectsTasks Where ProjectId = ");
            sqlBuilder.Append(SqlParameterEncoder.Encode(projectId));
            sqlBuilder.Append(" And TaskId = ");
            sqlBuilder.Append(SqlParameterEncoder.Encode(taskId));

            Recordset rs = new Recordset();
            rs.Open(sqlBuilder.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

            try {
                if ((rs.BOF) && (rs.EOF)) {
                    defaultPrice = true;
                    // TaskMapper.Load opens a second recordset while this one is still open, and
                    // it throws TaskNotFoundException if the task itself is missing, so an unknown
                    // taskId fails here instead of yielding a price.
                    return TaskMapper.Load(taskId).Price;
                } else {
                    defaultPrice = false;
                    return (double) rs.Fields["Price"].Value;
                }
            } finally {
                ConnectionSingleton.CloseRecordset(rs);
            }
        }


        public static DataSet LoadViewList (ProjectFilters filters) {
            // alreadyFiltered is true while no Where clause has been written yet; the Category
            // branch sets it false so the State condition is joined with And instead of starting a
            // second Where.
            bool alreadyFiltered = true;
            StringBuilder sqlBuilder;

            sqlBuilder = new StringBuilder();
            sqlBuilder.Append("SELECT Projects.Id, Projects.Name, Projects.Internal, Projects.Closed, Projects.PlannedHours ");
            sqlBuilder.Append("FROM Projects ");

            // Any category other than All adds a condition on Internal: Internal tests for
            // non-zero, and every other value tests for zero.
            if (filters.Category != ProjectFiltersCategory.All) {
                sqlBuilder.Append("Where Projects.Internal ");

                alreadyFiltered = false;

                if (filters.Category == ProjectFiltersCategory.Internal) {
                    sqlBuilder.Append("<> 0 ");
                } else {
                    sqlBuilder.Append("= 0 ");
                }
            }

            // Example: Category All with State Closed gives "FROM Projects Where Projects.Closed
            // <> 0 ORDER BY Projects.Name;", while Category Internal with a state that is neither
            // All nor Closed gives "Where Projects.Internal <> 0 And Projects.Closed = 0".
            if (filters.State != ProjectFiltersState.All) {
                if (alreadyFiltered) {
                    sqlBuilder.Append("Where Projects.Closed ");
                } else {
                    sqlBuilder.Append("And Projects.Closed ");
                }

                if (filters.State == ProjectFiltersState.Closed) {
                    sqlBuilder.Append("<> 0 ");
                } else {
                    sqlBuilder.Append("= 0 ");
                }
            }

            sqlBuilder.Append("ORDER BY Projects.Name;");

            Recordset rs = new Recordset();
            rs.Open(sqlBuilder.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

            try {
                // The adapter reads fields by position, so the SELECT above must keep the order
                // Id, Name, Internal, Closed, PlannedHours.
                return new ProjectViewListRecordsetAdapter().Fill(rs);
            } finally {
                ConnectionSingleton.CloseRecordset(rs);
            }
        }

        public static DataSet LoadSelectorList () {
            StringBuilder buffer = new StringBuilder();
            // Closed projects are included here; ProjectSelectorRecordsetAdapter reads Id, Name,
            // Closed by position, so this column order must match it.
            buffer.Append("Select Id, Name, Closed From Projects Order By Name");
            Recordset records = new Recordset();
            records.Open(buffer.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);
            try {
                return new ProjectSelectorRecordsetAdapter().Fill(records);
            } finally {
                ConnectionSingleton.CloseRecordset(records);
            }
        }

        /// <summary>
        /// Throws ProjectNotFoundException for an unknown id; otherwise it fills every scalar field
        /// from the single row, closes the recordset, and only then loads the task list with a
        /// separate query.
        /// </summary>
        public static Project Load(int id) {
            Recordset rs;
            StringBuilder sqlBuilder;
            Project retVal;

            sqlBuilder = new StringBuilder();
            rs = new Recordset();

            sqlBuilder.Append("Select Name, PlannedHours, Internal, Amount, Closed, Description From Projects Where Id = ");
            sqlBuilder.Append(SqlParameterEncoder.Encode(id));

            rs.Open(sqlBuilder.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

            try {
                if ((rs.BOF) && (rs.EOF)) {
                    throw new ProjectNotFoundException();
                }

                retVal = new Project();
                retVal.Id = id;
                retVal.Name = (string) rs.Fields["Name"].Value;
                // PlannedHours is an object on the project, and its Value property receives the
                // stored value cast to double.
                retVal.PlannedHours.Value = (double) rs.Fields["PlannedHours"].Value;
                retVal.Internal = (bool) rs.Fields["Internal"].Value;

                // LEGACY/BUG: Old Mobile MPE versions store 'Amount' as integer and not as double type, so 
                // an explicit cast is needes. If only Smartphone and PPC versions would implement a upgrade
                // script this could be reverted to a direct cast.
                retVal.Amount =  (double) ((decimal) rs.Fields["Amount"].Value);

                retVal.Closed = (bool) rs.Fields["Closed"].Value;
                retVal.Description = (string) rs.Fields["Description"].Value;
            } finally {
                ConnectionSingleton.CloseRecordset(rs);
            }

            // Now, the task list of the project.
            retVal.TaskList = LoadTaskList(retVal.Id);

            return retVal;
        }

        /// <summary>
        /// Insert the project parameter into the database. Note that this
        /// method sets also the new ID to the parameter object.
        /// </summary>
        /// <param name="project"></param>
        public static void Insert (Project project) {
            // Check the data version limits 
            VersionMapper.CheckProjectListLimit();

            // Assure the project name isn't empty
            if ((project.Name == null) || (project.Name.Trim().Length == 0)) {
                // A name made only of whitespace counts as empty, because it is trimmed before the
                // length test.
                throw new InvalidNameException();
            }

            // Generate a new primary key number.
            project.Id = KeyGenerator.Generate("Projects");

            // The projects/tasks list.
            InsertTaskList(project.Id, project.TaskList);

            // Now, the project
            Recordset rs = new Recordset();
            // TableDirect opens the Projects table itself with an optimistic lock so AddNew can
            // append a row; the Id written is the KeyGenerator key already stored on the passed
            // project.
            rs.Open("Projects", ConnectionSingleton.Get(), LockType.Optimistic, CommandType.TableDirect);

            try {
                rs.AddNew();
                rs.Fields["Id"].Value = project.Id;
                rs.Fields["Name"].Value = project.Name;
                rs.Fields["PlannedHours"].Value = project.PlannedHours.Value;
                rs.Fields["Internal"].Value = project.Internal;

                // Internal projects store an Amount of 0 whatever the object holds; the object's
                // own Amount is left unchanged.
                if (project.Internal) {
                    rs.Fields["Amount"].Value = 0;
                } else {
                    rs.Fields["Amount"].Value = project.Amount;
                }

                rs.Fields["Closed"].Value = project.Closed;
                rs.Fields["Description"].Value = project.Description;

                rs.Update();
            } finally {
                ConnectionSingleton.CloseRecordset(rs);
            }
        }

        /// <summary>
        /// Rewrites a project: every ProjectsTasks row for its Id is removed and the current task
        /// list is inserted, then the project row is found by Id and its other columns overwritten;
        /// the Id column is not selected, so it cannot change.
        /// </summary>
        public static void Update (Project project) {
            Recordset rs;
            StringBuilder sqlBuilder;

            // Assure the project name isn't empty
            if ((project.Name == null) || (project.Name.Trim().Length == 0)) {
                throw new InvalidNameException();
            }

            // Delete first the tasks list
            DeleteTaskList(project.Id);

            // Insert the new tasks list
            InsertTaskList(project.Id, project.TaskList);

            // Now, the project
            sqlBuilder = new StringBuilder();
            sqlBuilder.Append("Select Name, PlannedHours, Internal, Amount, Closed, Description From Projects Where Id = ");
            sqlBuilder.Append(SqlParameterEncoder.Encode(project.Id));

            rs = new Recordset();
            // An optimistic lock lets the field assignments below be written back by Update on the
            // single selected row.
            rs.Open(sqlBuilder.ToString(), ConnectionSingleton.Get(), LockType.Optimistic);

            try {
                if ((rs.BOF) && (rs.EOF)) {
                    throw new ProjectNotFoundException();
                }

                rs.Fields["Name"].Value = project.Name;
                rs.Fields["PlannedHours"].Value = project.PlannedHours.Value;
                rs.Fields["Internal"].Value = project.Internal;

                // Same rule as Insert: internal projects are saved with Amount 0.
                if (project.Internal) {
                    rs.Fields["Amount"].Value = 0;
                } else {
                    rs.Fields["Amount"].Value = project.Amount;
                }

                rs.Fields["Closed"].Value = project.Closed;
                rs.Fields["Description"].Value = project.Description;
                rs.Update();
            } finally {
                ConnectionSingleton.CloseRecordset(rs);
            }
        }

        /// <summary>
        /// Refuses with ProjectInUseException while any Entries row references the project, then
        /// removes its ProjectsTasks rows and finally the project row; an id with no Projects row
        /// finishes silently once the task rows are cleared.
        /// </summary>
        public static void Delete (int id) {
            Recordset rs;
            StringBuilder sqlBuilder;

            // Assure the project isn't in use.
            if (IsInUse(id)) {
                throw new ProjectInUseException();
            }

            // Delete first the tasks list
            DeleteTaskList(id);

            // Now, delete the project itself.
            sqlBuilder = new StringBuilder();
            sqlBuilder.Append("Select Id From Projects Where Id = ");
            sqlBuilder.Append(SqlParameterEncoder.Encode(id));

            rs = new Recordset();
            rs.Open(sqlBuilder.ToString(), ConnectionSingleton.Get(), LockType.Optimistic);

            try {
                // A missing row is not an error here, unlike Load and Update.
                if (!((rs.BOF) && (rs.EOF))) {
                    rs.Delete();
                }
            } finally {
                ConnectionSingleton.CloseRecordset(rs);
            }
        }

        /// <summary>
        /// True as soon as at least one Entries row carries this ProjectId; only the emptiness of
        /// the result is checked, and no row is read.
        /// </summary>
        private static bool IsInUse(int id) {
            Recordset rs;
            StringBuilder sqlBuilder;

            sqlBuilder = new StringBuilder();
            sqlBuilder.Append("Select Id From Entries Where ProjectId = ");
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
        /// Builds a ProjectTaskList from every ProjectsTasks row of the project in recordset order;
        /// a project with no rows yields an empty list, because EOF is already true when the
        /// recordset opens.
        /// </summary>
        private static ProjectTaskList LoadTaskList (int projectId) {
            Recordset rs;
            StringBuilder sqlBuilder;
            ProjectTaskList retVal;
            ProjectTask projectTask;

            retVal = new ProjectTaskList();
            sqlBuilder = new StringBuilder();
            rs = new Recordset();

            sqlBuilder.Append("Select TaskId, Price From ProjectsTasks Where ProjectId = ");
            sqlBuilder.Append(SqlParameterEncoder.Encode(projectId));


            rs.Open(sqlBuilder.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

            try {
                while (!rs.EOF) {
                    projectTask = new ProjectTask();
                    projectTask.TaskId = (int) rs.Fields["TaskId"].Value;
                    projectTask.Price = (double) rs.Fields["Price"].Value;

                    retVal.Add(projectTask);
                    rs.MoveNext();
                }
            } finally {
                ConnectionSingleton.CloseRecordset(rs);
            }

            return retVal;
        }

        /// <summary>
        /// Insert all tasks of the task list parameter
        /// into the database.
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="tasks"></param>
        private static void InsertTaskList (int projectId, ProjectTaskList tasks) {
            // One table-direct recordset is shared by every InsertTask call, so the table is
            // opened once per list; an empty list opens and closes it without writing, and a null
            // list throws at tasks.Count.
            Recordset rs = new Recordset();
            rs.Open("ProjectsTasks", ConnectionSingleton.Get(), LockType.Optimistic, CommandType.TableDirect);

            try {
                for (int i = 0; i < tasks.Count; i++) {
                    InsertTask(rs, projectId, tasks[i]);
                }
            } finally {
                ConnectionSingleton.CloseRecordset(rs);
            }
        }

        /// <summary>
        /// Insert the task parameter into the recordset parameter
        /// (prepare it for insert)
        /// </summary>
        /// <param name="r"></param>
        /// <param name="projectId"></param>
        /// <param name="task"></param>
        private static void InsertTask (Recordset r, int projectId, ProjectTask task) {
            // Each task becomes one committed ProjectsTasks row: AddNew starts it, the three
            // fields fill it, and Update writes it before the next task is added; this code does
            // not check for repeated TaskIds.
            r.AddNew();
            r.Fields["ProjectId"].Value = projectId;
            r.Fields["TaskId"].Value = task.TaskId;
            r.Fields["Price"].Value = task.Price;
            r.Update();
        }

        /// <summary>
        /// Delete from the database all tasks of the project whose
        /// id is the same than the parameter.
        /// </summary>
        /// <param name="projectId"></param>
        private static void DeleteTaskList (int projectId) {
            Recordset rs;
            StringBuilder sqlBuilder;

            sqlBuilder = new StringBuilder();
            // Only ProjectId is selected because the rows are deleted, not read; the loop deletes
            // the current row and advances until EOF, so zero matching rows means nothing happens.
            sqlBuilder.Append("Select ProjectId From ProjectsTasks Where ProjectId = ");
            sqlBuilder.Append(SqlParameterEncoder.Encode(projectId));
            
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
    /// Thrown by Load and Update when no Projects row has the requested Id.
    /// </summary>
    public class ProjectNotFoundException: Exception {
        public ProjectNotFoundException() : base("Project not found.") {}
    }
}
