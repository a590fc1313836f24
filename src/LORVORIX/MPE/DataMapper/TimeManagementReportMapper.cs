/*
 * Builds the activity and income time reports. Each public entry point picks the report kind, and
 * one SQL query joins entries to their projects and tasks within the date range and optional
 * filters. The sorted rows are then folded into a single DataTable. Each project gets a total row
 * followed by one row per task, and income columns appear only in the income report. Grouping
 * works by spotting changes in project and task id between consecutive rows, so it depends on the
 * query's ORDER BY. The private Task class totals one task at a time and is cloned into a list
 * before being reused for the next task.
 */
using System;
using System.Collections;
using System.Data;
using LORVORIX.MPE.Database;
using LORVORIX.MPE.Model;
using LORVORIX.MPE.Domain;
using InTheHand.AdoceNet;
using System.Text;

namespace LORVORIX.MPE.DataMapper
{
	public class TimeManagementReportMapper
	{
		public static DataSet GenerateActivityReport(TimeManagementReportFilters filters)
		{
			return GenerateActivityAndIncomeReport(TimeManagementReport.Activity, filters);
		}

		public static DataSet GenerateIncomeReport(TimeManagementReportFilters filters)
		{
			return GenerateActivityAndIncomeReport(TimeManagementReport.Income, filters);
		}

		/// <summary>
		/// Filter values are spliced into the SQL text through SqlParameterEncoder. The recordset
		/// is opened read-only on the shared connection and closed in the finally block before
		/// control leaves.
		/// </summary>
		private static DataSet GenerateActivityAndIncomeReport(TimeManagementReport report, TimeManagementReportFilters filters)
		{
			StringBuilder selectBuilder = new StringBuilder();
			selectBuilder.Append("SELECT Projects.Name, Projects.Id, Tasks.Name, Tasks.Id, Entries.TypeId, Entries.Hours, Entries.IsRecording, Entries.RecordingTime ");
			selectBuilder.Append("FROM Tasks INNER JOIN (Entries INNER JOIN Projects ON Entries.ProjectId = Projects.Id) ON Tasks.Id = Entries.TaskId ");
			selectBuilder.Append("WHERE Entries.EntryDate >= ");
			selectBuilder.Append(SqlParameterEncoder.Encode(filters.From));
			selectBuilder.Append(" And Entries.EntryDate <= ");
			selectBuilder.Append(SqlParameterEncoder.Encode(filters.To));
			// A positive ProjectId selects one project. The negative codes below instead add
			// conditions on Projects.Closed and Projects.Internal, and 0, -1 or any other value
			// adds no project condition.
			if (filters.ProjectId > 0)
			{
				selectBuilder.Append(" And Entries.ProjectId = ");
				selectBuilder.Append(SqlParameterEncoder.Encode(filters.ProjectId));
			}
			else if (filters.ProjectId == -2)
			{
				selectBuilder.Append(" And Projects.Closed = 0");
			}
			else if (filters.ProjectId == -3)
			{
				selectBuilder.Append(" And Projects.Closed <> 0 ");
			}
			else if (filters.ProjectId == -4)
			{
				selectBuilder.Append(" And Projects.Internal <> 0 ");
			}
			else if (filters.ProjectId == -5)
			{
				selectBuilder.Append(" And Projects.Internal = 0 ");
			}
			else if (filters.ProjectId == -6)
			{
				selectBuilder.Append(" And Projects.Internal <> 0 ");
				selectBuilder.Append(" And Projects.Closed = 0 ");
			}
			else if (filters.ProjectId == -7)
			{
				selectBuilder.Append(" And Projects.Internal = 0 ");
				selectBuilder.Append(" And Projects.Closed = 0 ");
			}
			else if (filters.ProjectId == -8)
			{
				selectBuilder.Append(" And Projects.Internal = 0 ");
				selectBuilder.Append(" And Projects.Closed <> 0 ");
			}
			else if (filters.ProjectId == -9)
			{
				selectBuilder.Append(" And Projects.Internal <> 0 ");
				selectBuilder.Append(" And Projects.Closed <> 0 ");
			}
			// Only a positive TaskId narrows the query to one task.
			if (filters.TaskId > 0)
			{
				selectBuilder.Append(" And Tasks.Id = ");
				selectBuilder.Append(SqlParameterEncoder.Encode(filters.TaskId));
			}
			// The income report excludes projects with Internal set, on top of any ProjectId
			// condition, so ProjectId -4 with this report matches no rows.
			if (report == TimeManagementReport.Income)
			{
				selectBuilder.Append(" And Projects.Internal = 0");
			}
			// Sorting by project and then task keeps every task's entries next to each other,
			// which the change detection in FillActivityOrIncome needs. Ids break ties between
			// equal names.
			selectBuilder.Append(" ORDER BY Projects.Name, Projects.Id, Tasks.Name, Tasks.Id;");

			Recordset rs = new Recordset();
			rs.Open(selectBuilder.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);
			try
			{
				return (FillActivityOrIncome(rs, report));
			}
			finally
			{
				// Each cleanup call swallows its own exception, so a failing Close neither skips
				// Dispose nor replaces the returned result or the original exception.
				try{rs.Close();}catch{}
				try{rs.Dispose();}catch{}
			}
		}

		/// <summary>
		/// Makes a single pass over the recordset. A change of project id flushes the previous
		/// project with its tasks, and a change of task id stores the previous task. Otherwise the
		/// row's hours are added to both the task and the project totals. Example at price 10: a
		/// Scheduled 2h row and a Reported 3h row for one task give 2h/20 scheduled and 3h/30
		/// reported.
		/// </summary>
		private static DataSet FillActivityOrIncome(Recordset rs, TimeManagementReport report)
		{
			DataSet ds = new DataSet();

			#region Report Tables

			DataTable dt = new DataTable();
			dt.Columns.Add(new DataColumn("IsProject", Type.GetType("System.Boolean")));
			dt.Columns.Add(new DataColumn("Name", Type.GetType("System.String")));
			// AddProject and AddTasks test the same report flag before writing these columns.
			if (report == TimeManagementReport.Income)
			{
				dt.Columns.Add(new DataColumn("ScheduledIncome", Type.GetType("System.Double")));
				dt.Columns.Add(new DataColumn("ReportedIncome", Type.GetType("System.Double")));
				dt.Columns.Add(new DataColumn("DefaultPrice", Type.GetType("System.Boolean")));
			}
			dt.Columns.Add(new DataColumn("ScheduledHours", Type.GetType("System.Double")));
			dt.Columns.Add(new DataColumn("ReportedHours", Type.GetType("System.Double")));

			#endregion

			ArrayList tasks = new ArrayList();
			// One Task object is reused for every task, so the list receives clones and later
			// resets do not alter tasks already collected.
			Task task = new Task();
			
			// -1 means no row has been read yet, so the first row starts a project without
			// flushing anything.
			int prevProjectId = -1;
			string projectName = null;
			int projectId;
			int prevTaskId = -1;
			int taskId;
			double projectScheduledHours = 0;
			double projectReportedHours = 0;
			double projectScheduledIncome = 0;
			double projectReportedIncome = 0;
			bool projectDefaultPrice = false;
			double hours;
			double price = 0;
			
			while (!rs.EOF)
			{
				projectId = (int)rs.Fields[1].Value;
				taskId = (int)rs.Fields[3].Value;

				if (projectId != prevProjectId)
				{
					if (prevProjectId != -1)
					{
						// Stores the previous project's last task before that project's row and
						// task rows are written.
						tasks.Add(task.Clone());
						AddProject(dt, projectName, projectScheduledHours, projectReportedHours, 
							projectScheduledIncome, projectReportedIncome, tasks, 
							projectDefaultPrice, report);
						
						tasks = new ArrayList();
						projectDefaultPrice = false;
					}

					projectName = (string)rs.Fields[0].Value;
					if (report == TimeManagementReport.Income)
					{
						// The price is looked up once per task and applied to each of its entries.
						// If the flag GetPrice leaves in task.DefaultPrice is set for any task,
						// the whole project is marked.
						price = ProjectMapper.GetPrice(projectId, taskId, ref task.DefaultPrice);
						if (task.DefaultPrice)
						{
							projectDefaultPrice = true;
						}
					}
					task.Name = (string)rs.Fields[2].Value;
					hours = (double)rs.Fields[5].Value;
					// RecordingTime is read as a double and used as DateTime ticks.
					long startTime = (long)(double)rs.Fields[7].Value;
					// An entry that is still recording and has no hours yet is counted from its
					// start time to now.
					if (((bool)rs.Fields[6].Value) && hours == 0 && startTime > 0)
					{
						hours = new Hours(new DateTime(startTime), DateTime.Now).Value;
					}
					// The first row of a project sets the task and project totals instead of
					// adding to them.
					if ((EntryType)rs.Fields[4].Value == EntryType.Scheduled)
					{
						task.ScheduledHours = hours;
						task.ReportedHours = 0;
						task.ScheduledIncome = (task.ScheduledHours * price);
						task.ReportedIncome = 0;
					}
					else if ((EntryType)rs.Fields[4].Value == EntryType.Reported)
					{
						task.ScheduledHours = 0;
						task.ReportedHours = hours;
						task.ScheduledIncome = 0;
						task.ReportedIncome = (task.ReportedHours * price);
					}
					projectScheduledHours = task.ScheduledHours;
					projectReportedHours = task.ReportedHours;
					projectScheduledIncome = task.ScheduledIncome;
					projectReportedIncome = task.ReportedIncome;
				}
				else
				{
					// Same project but a new task: the finished task is stored, and the reused
					// object is zeroed before this row's hours are added below.
					if (taskId != prevTaskId)
					{
						tasks.Add(task.Clone());
						if (report == TimeManagementReport.Income)
						{
							price = ProjectMapper.GetPrice(projectId, taskId, ref task.DefaultPrice);
							if (task.DefaultPrice)
							{
								projectDefaultPrice = true;
							}
						}
						task.Name = (string)rs.Fields[2].Value;
						task.ScheduledHours = 0;
						task.ReportedHours = 0;
						task.ScheduledIncome = 0;
						task.ReportedIncome = 0;
					}
					
					hours = (double)rs.Fields[5].Value;
					long startTime = (long)(double)rs.Fields[7].Value;
					if (((bool)rs.Fields[6].Value) && hours == 0 && startTime > 0)
					{
						hours = new Hours(new DateTime(startTime), DateTime.Now).Value;
					}
					// Entries of any other type are read but add nothing to the totals.
					if ((EntryType)rs.Fields[4].Value == EntryType.Scheduled)
					{
						task.ScheduledHours += hours;
						projectScheduledHours += hours;
						double income = (hours * price);
						task.ScheduledIncome += income;
						projectScheduledIncome += income;
					}
					else if ((EntryType)rs.Fields[4].Value == EntryType.Reported)
					{
						task.ReportedHours += hours;
						projectReportedHours += hours;
						double income = (hours * price);
						task.ReportedIncome += income;
						projectReportedIncome += income;
					}
				}
				
				prevProjectId = projectId;
				prevTaskId = taskId;

				rs.MoveNext();
			}
			
			// The last one
			if (prevProjectId != -1)
			{
				// No later row would flush the final project and its last task, so they are
				// written here. An empty recordset skips this and yields a table with no rows.
				tasks.Add(task.Clone());
				AddProject(dt, projectName, projectScheduledHours, projectReportedHours, 
					projectScheduledIncome, projectReportedIncome, tasks, projectDefaultPrice, report);
			}
			ds.Tables.Add(dt);
			return ds;
		}

		private static void AddProject(DataTable table, string projectName,
			double scheduledHours, double reportedHours, double scheduledIncome, 
			double reportedIncome, ArrayList tasks, bool defaultPrice, TimeManagementReport report)
		{
			// The project's total row goes in first and its task rows follow directly after it.
			DataRow drProject = table.NewRow();
			drProject["IsProject"] = true;
			drProject["Name"] = projectName;
			if (report == TimeManagementReport.Income)
			{
				drProject["ScheduledIncome"] = scheduledIncome;
				drProject["ReportedIncome"] = reportedIncome;
				drProject["DefaultPrice"] = defaultPrice;
			}
			drProject["ScheduledHours"] = scheduledHours;
			drProject["ReportedHours"] = reportedHours;
			table.Rows.Add(drProject);
			AddTasks(table, tasks, report);
		}
		
		private static void AddTasks(DataTable table, ArrayList tasks, TimeManagementReport report)
		{
			DataRow drTask;
			Task task;
			// Task rows keep the order in which the tasks were met, which is the query's task
			// order.
			for (int i = 0; i < tasks.Count; i++)
			{
				task = (Task)tasks[i];
				drTask = table.NewRow();
				drTask["IsProject"] = false;
				drTask["Name"] = task.Name;
				if (report == TimeManagementReport.Income)
				{
					drTask["ScheduledIncome"] = task.ScheduledIncome;
					drTask["ReportedIncome"] = task.ReportedIncome;
					drTask["DefaultPrice"] = task.DefaultPrice;
				}
				drTask["ScheduledHours"] = task.ScheduledHours;
				drTask["ReportedHours"] = task.ReportedHours;
				table.Rows.Add(drTask);
			}
		}

		/// <summary>
		/// Mutable totals for one task. DefaultPrice is filled only through ProjectMapper.GetPrice
		/// in the income report.
		/// </summary>
		private class Task
		{	
			public string Name;
			public double ScheduledHours;
			public double ReportedHours;
			public double ScheduledIncome;
			public double ReportedIncome;
			public bool DefaultPrice;
			
			/// <summary>
			/// Copies each field, so the stored snapshot does not change with the reused instance.
			/// </summary>
			public Task Clone()
			{
				Task newTask = new Task();
				newTask.Name = Name;
				newTask.ScheduledHours = ScheduledHours;
				newTask.ReportedHours = ReportedHours;
				newTask.ScheduledIncome = ScheduledIncome;
				newTask.ReportedIncome = ReportedIncome;
				newTask.DefaultPrice = DefaultPrice;
				return newTask;
			}
		}
	}
}
