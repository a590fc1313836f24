/*
 * Maps time entries between the Entries table and Entry objects through ADO recordsets obtained
 * from ConnectionSingleton. It also imports and exports entries as CSV and runs a timer for each
 * entry. Every method opens its own Recordset, works on it inside try, and closes and disposes it
 * in finally. Public Insert, Update and Delete decide between single-row work and recurring-series
 * work, then hand off to private helpers, and InsertEntryRecord is the one place that writes a new
 * row. A recurring series is the set of rows sharing one RecurrenceId; a non-recurring row stores
 * -1 there, and the timer lives in IsRecording, RecordingTime (DateTime ticks held in a double)
 * and Hours.
 */
using System;
using System.Data;
using System.Text;
using InTheHand.AdoceNet;
using LORVORIX.MPE.Database;
using LORVORIX.MPE.Domain;
using LORVORIX.MPE.Util;
using LORVORIX.MPE.Util.Csv;

namespace LORVORIX.MPE.DataMapper
{
    public class EntryMapper
    {
	
        #region Count Method

        /// <summary>
        /// Opens the whole Entries table read-only and returns the recordset's Count as the number
        /// of entries.
        /// </summary>
        public static int Count()
        {
            Recordset r = new Recordset();
            r.Open("Entries", ConnectionSingleton.Get(), LockType.ReadOnly);

            try
            {
                return r.Count;
            }
            finally
            {
                // Close and Dispose each sit in their own try with an empty catch, so a failure in
                // one does not skip the other or replace an exception already leaving the try
                // block; the same pattern repeats in every method below.
                try
                {
                    r.Close();
                }
                catch
                {
                }

                try
                {
                    r.Dispose();
                }
                catch
                {
                }
            }
        }

        #endregion

        #region ImportCsv Method

        /// <summary>
        /// Reads CSV rows in the column order date, project name, task name, type, hours, comment
        /// and inserts one entry per row into the table-direct recordset opened below. Project and
        /// task names are resolved to ids, and unknown names are offered for creation; declining
        /// throws ImportCanceledException and stops the import at that row.
        /// </summary>
        public static void ImportCsv(string path)
        {
            CsvReader reader = new CsvReader(path);

            try
            {
                Recordset r = new Recordset();
                r.Open("Entries", ConnectionSingleton.Get(), LockType.Optimistic, CommandType.TableDirect);
                try
                {
                    CsvFieldList fields;
                    Entry entry;
                    // Caches name-to-id lookups so each distinct project or task name goes to
                    // ProjectMapper or TaskMapper at most once per import; keys are the raw CSV
                    // text, compared case-sensitively by Hashtable.
                    System.Collections.Hashtable projectIds = new System.Collections.Hashtable();
                    System.Collections.Hashtable taskIds = new System.Collections.Hashtable();
			
                    while ((fields = reader.ReadLine()) != null)
                    {
                        entry = new Entry();

                        entry.Id = KeyGenerator.Generate("Entries");
                        // DateTime.Parse here and double.Parse for the hours use the current
                        // culture, so the CSV date and decimal formats must match the machine's
                        // settings.
                        entry.Date = DateTime.Parse(fields[0].Value);
				
                        if (projectIds.ContainsKey(fields[1].Value))
                        {
                            entry.ProjectId = (int) projectIds[fields[1].Value];
                        }
                        else
                        {
                            entry.ProjectId = ProjectMapper.FindProjectId(fields[1].Value);
					
                            // -1 is the not-found result; it is kept out of the cache so the row
                            // falls into the create-project branch further down.
                            if (entry.ProjectId != (-1))  
                            {
                                projectIds.Add(fields[1].Value, entry.ProjectId);
                            }
                        }
				
                        if (taskIds.ContainsKey(fields[2].Value))
                        {
                            entry.TaskId = (int) taskIds[fields[2].Value];
                        }
                        else
                        {
                            entry.TaskId = TaskMapper.FindTaskId(fields[2].Value);
					
                            if (entry.TaskId != -1)
                            {
                                taskIds.Add(fields[2].Value, entry.TaskId);
                            }
                        }

                        // Type text is matched case-insensitively, so Reported, REPORTED and
                        // reported all map to EntryType.Reported; any other text aborts the whole
                        // import with UnknownEntryTypeException.
                        if (fields[3].Value.ToLower() == "reported")
                        {
                            entry.Type = EntryType.Reported;
                        }
                        else if (fields[3].Value.ToLower() == "scheduled")
                        {
                            entry.Type = EntryType.Scheduled;
                        }
                        else
                        {
                            throw new UnknownEntryTypeException();
                        }

                        entry.Hours = new Hours(double.Parse(fields[4].Value));
                        entry.Comment = fields[5].Value;
					
                        // The creation prompts run only after the type and hours have parsed, so a
                        // malformed row throws before the user is asked anything about it.
                        if (entry.ProjectId == (-1))
                        {
                            if (CreateProjectMessageBox.Show(fields[1].Value) == System.Windows.Forms.DialogResult.No)
                            {
                                throw new ImportCanceledException();
                            }

                            // Lets the message loop handle pending window messages before the
                            // import continues on this thread.
                            System.Windows.Forms.Application.DoEvents();

                            Project project = new Project();
                            project.Name = fields[1].Value;
                            project.Description = "";
                            ProjectMapper.Insert(project);
                            entry.ProjectId = project.Id;
                            // Caching the new id lets later rows with the same project name reuse
                            // it without asking again.
                            projectIds.Add(project.Name, project.Id);
                        }

                        if (entry.TaskId == (-1))
                        {
                            if (CreateTaskMessageBox.Show(fields[2].Value) == System.Windows.Forms.DialogResult.No)
                            {
                                throw new ImportCanceledException();
                            }

                            System.Windows.Forms.Application.DoEvents();

                            Domain.Task task = new Domain.Task();
                            task.Name = fields[2].Value;
                            task.Description = "";
                            TaskMapper.Insert(task);
                            entry.TaskId = task.Id;
                            taskIds.Add(task.Name, task.Id);
                        }

                        // Every row is added through the same recordset opened above.
                        InsertEntryRecord(r, entry);
                    }
                }
                finally
                {
                    try
                    {
                        r.Close();
                    }
                    catch
                    {
                    }

                    try
                    {
                        r.Dispose();
                    }
                    catch
                    {
                    }
                }
            }
            finally
            {
                try
                {
                    reader.Close();
                }
                catch
                {
                }
            }
        }

        #endregion

        #region ExportCsv Method

        /// <summary>
        /// Writes six CSV columns per entry: date, project name, task name, type name, hours and
        /// comment. Only entries whose EntryDate lies in the inclusive range from..to are written,
        /// ordered by date, project, task and type.
        /// </summary>
        public static void ExportCsv(DateTime from, DateTime to, int projectId, int taskId, bool includeRecordingEntries, string path)
        {
            CsvWriter writer = new CsvWriter(path);

            try
            {
                StringBuilder sb = new StringBuilder();
			
                sb.Append("Select Entries.EntryDate, Projects.Name, Tasks.Name, EntryTypes.Name, Entries.Hours, Entries.Comment, Entries.IsRecording, Entries.RecordingTime ");
                sb.Append("From Tasks Inner Join (EntryTypes Inner Join (Projects Inner Join Entries On Projects.Id = Entries.ProjectId) On EntryTypes.Id = Entries.TypeId) On Tasks.Id = Entries.TaskId ");
                sb.Append("Where Entries.EntryDate >= ");
                sb.Append(SqlParameterEncoder.Encode(from));
                sb.Append(" And Entries.EntryDate <= ");
                sb.Append(SqlParameterEncoder.Encode(to));

                // A projectId above 0 filters on that project. Values -2 to -9 instead filter on
                // the Closed and Internal flags as spelled out in each branch; for example, -6
                // keeps projects with Internal non-zero and Closed zero. Any other value, such as
                // -1 or 0, adds no project condition.
                if (projectId > 0)
                {
                    sb.Append(" And Entries.ProjectId = ");
                    sb.Append(SqlParameterEncoder.Encode(projectId));
                }
                else if (projectId == -2)
                {
                    sb.Append(" And Projects.Closed = 0" );
                }
                else if (projectId == -3)
                {
                    sb.Append(" And Projects.Closed <> 0 ");
                }
                else if (projectId == -4)
                {
                    sb.Append(" And Projects.Internal <> 0 ");
                }
                else if (projectId == -5)
                {
                    sb.Append(" And Projects.Internal = 0 ");
                }
                else if (projectId == -6)
                {
                    sb.Append(" And Projects.Internal <> 0 ");
                    sb.Append(" And Projects.Closed = 0 ");
                }
                else if (projectId == -7)
                {
                    sb.Append(" And Projects.Internal = 0 ");
                    sb.Append(" And Projects.Closed = 0 ");
                }
                else if (projectId == -8)
                {
                    sb.Append(" And Projects.Internal = 0 ");
                    sb.Append(" And Projects.Closed <> 0 ");
                }
                else if (projectId == -9)
                {		
                    sb.Append(" And Projects.Internal <> 0 ");
                    sb.Append(" And Projects.Closed <> 0 ");
                }

                // -1 means every task; any other value, including 0, is used as a task id.
                if (taskId != -1)
                {
                    sb.Append(" And Entries.TaskId = ");
                    sb.Append(SqlParameterEncoder.Encode(taskId));
                }

                // When includeRecordingEntries is false, rows with IsRecording non-zero are
                // dropped.
                if (!includeRecordingEntries)
                {
                    sb.Append(" And Entries.IsRecording = 0");
                }
			
                sb.Append(" Order By Entries.EntryDate, Projects.Name, Tasks.Name, EntryTypes.Name;");
			
                Recordset r = new Recordset();
			
                r.Open(sb.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);
			
                try
                {
                    // One six-field list is reused for every row; each pass overwrites all six
                    // values before WriteLine.
                    CsvFieldList fields = new CsvFieldList();
				
                    for (int i = 0; i < 6; i++)
                    {
                        fields.Add(new CsvField());	
                    }
				
                    while (!r.EOF)
                    {
                        for (int i = 0; i < 6; i++)
                        {
                            // Hours come from column 4. A row whose timer is running (IsRecording
                            // true, Hours 0 and RecordingTime above 0) is exported with the hours
                            // elapsed from that start up to now instead of 0. Columns 6 and 7 are
                            // read only for this test.
                            if (i == 4) // Hours
                            {
                                double hours = (double) r.Fields[4].Value;
                                // RecordingTime is stored as a double of DateTime ticks, hence the
                                // cast through double before long.
                                long recordingTime = (long) (double) r.Fields[7].Value;

                                if (((bool) r.Fields[6].Value) && hours == 0 && recordingTime > 0)
                                {
                                    hours = new Hours(new DateTime(recordingTime), DateTime.Now).Value;
                                }
						
                                fields[i].Value = hours.ToString();
                            }
                            else
                            {
                                // The other columns use ToString on the raw value, so the date
                                // follows the current culture's format.
                                fields[i].Value  = r.Fields[i].Value.ToString()  ;
                            }
                        }
				
                        writer.WriteLine(fields);
						
                        r.MoveNext();
                    }
                }
                finally
                {
                    try
                    {
                        r.Close();
                    }
                    catch
                    {
                    }

                    try
                    {
                        r.Dispose();
                    }
                    catch
                    {
                    }
                }
            }
            finally
            {
                try
                {
                    writer.Close();
                }
                catch
                {
                }
            }
        }

        #endregion

        #region Recording Methods

        /// <summary>
        /// Starts the timer of one entry. If it is not already recording, this sets IsRecording,
        /// stores now as ticks in RecordingTime and clears Hours; an entry already recording is
        /// left as is. Throws EntryNotFoundException when no row has the id.
        /// </summary>
        public static void StartRecording(int id)
        {
            Recordset r;
            StringBuilder sb = new StringBuilder();			

            r = new Recordset();
			
            sb.Append("Select Hours, IsRecording, RecordingTime From Entries Where Id = ");
            sb.Append(SqlParameterEncoder.Encode(id));
			
            r.Open(sb.ToString(), ConnectionSingleton.Get(), LockType.Optimistic);
			
            try
            {
                if (r.BOF && r.EOF)
                {
                    throw new EntryNotFoundException();			
                }	
			
                if (!((bool)r.Fields["IsRecording"].Value))
                {
                    r.Fields["IsRecording"].Value = true;
                    r.Fields["RecordingTime"].Value = (double) DateTime.Now.Ticks;
                    r.Fields["Hours"].Value = 0;
                    r.Update();
                }
            }
            finally
            {
                try
                {
                    r.Close();
                }
                catch
                {
                }

                try
                {
                    r.Dispose();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Ends the timer. A running timer (Hours 0 with RecordingTime above 0) has its elapsed
        /// hours written to Hours, and RecordingTime is reset to 0; a paused one (Hours non-zero)
        /// keeps its Hours. Either way IsRecording becomes false, while an entry that is not
        /// recording is not touched.
        /// </summary>
        public static void StopRecording(int id)
        {
            Recordset r;
            StringBuilder sb = new StringBuilder();			

            r = new Recordset();
			
            sb.Append("Select Hours, IsRecording, RecordingTime From Entries Where Id = ");
            sb.Append(SqlParameterEncoder.Encode(id));
			
            r.Open(sb.ToString(), ConnectionSingleton.Get(), LockType.Optimistic);
			
            try
            {
                if (r.BOF && r.EOF)
                {
                    throw new EntryNotFoundException();			
                }	
			
                if (((bool)r.Fields["IsRecording"].Value))
                {
                    long recordingTime = (long) (double) r.Fields["RecordingTime"].Value;

                    if (((double) r.Fields["Hours"].Value) == 0 && recordingTime > 0)
                    {
                        r.Fields["Hours"].Value = new Hours(new DateTime(recordingTime), DateTime.Now).Value;
                        r.Fields["RecordingTime"].Value = 0;
                    }
			
                    r.Fields["IsRecording"].Value = false;
                    r.Update();
                }
            }
            finally
            {
                try
                {
                    r.Close();
                }
                catch
                {
                }

                try
                {
                    r.Dispose();
                }
                catch
                {
                }
            }
        }
        
        /// <summary>
        /// Toggles a recording entry between running and paused while IsRecording stays true. A
        /// running entry (Hours 0, RecordingTime above 0) becomes paused: the elapsed hours go into
        /// Hours and RecordingTime becomes 0. A paused entry resumes: RecordingTime gets the ticks
        /// Hours.SubstractTicks derives from now and the stored hours, and Hours is cleared, so the
        /// next pause or stop takes the running branch again.
        /// </summary>
        public static void PauseRecording(int id)
        {
            Recordset r;
            StringBuilder sb = new StringBuilder();			

            r = new Recordset();
			
            sb.Append("Select Hours, IsRecording, RecordingTime From Entries Where Id = ");
            sb.Append(SqlParameterEncoder.Encode(id));
			
            r.Open(sb.ToString(), ConnectionSingleton.Get(), LockType.Optimistic);
			
            try
            {
                if (r.BOF && r.EOF)
                {
                    throw new EntryNotFoundException();			
                }	
			
                if (((bool)r.Fields["IsRecording"].Value))
                {
                    long recordingTime = (long) (double) r.Fields["RecordingTime"].Value;

                    if (((double) r.Fields["Hours"].Value) == 0 && recordingTime > 0)
                    {
                        r.Fields["Hours"].Value = new Hours(new DateTime(recordingTime), DateTime.Now).Value;
                        r.Fields["RecordingTime"].Value = 0;
                    }
                    else 
                    {
                        r.Fields["RecordingTime"].Value = (double) (Hours.SubstractTicks(DateTime.Now, ((double)r.Fields["Hours"].Value)));
                        r.Fields["Hours"].Value = 0; 
                    }
                    r.Update();
                }
            }
            finally
            {
                try
                {
                    r.Close();
                }
                catch
                {
                }

                try
                {
                    r.Dispose();
                }
                catch
                {
                }
            }
        }
        #endregion

        #region SetType Method

        /// <summary>
        /// Changes the type of one entry. With updateRecurringEntries false, a recurring entry is
        /// first marked non-recurring, so Update detaches only this row and deletes the recurrence
        /// if no row is left in it. With it true, Update takes the UpdateRecurringEntries path, and
        /// the new type, with this entry's project, task, hours and comment, is copied to every row
        /// of the series.
        /// </summary>
        public static void SetType(int id, EntryType type, bool updateRecurringEntries)
        {
            Entry entry = Load(id);

            entry.Type = type;

            if (entry.IsRecurring && !updateRecurringEntries)
            {
                entry.IsRecurring = false;
            }

            Update(entry, false);
        }

        #endregion

        #region Load Method

        /// <summary>
        /// Builds an Entry from the row with the given id, throwing EntryNotFoundException when
        /// there is none. The Recurrence is loaded through RecurrenceMapper only when IsRecurring
        /// is set, and RecordingTime is read only when IsRecording is set.
        /// </summary>
        public static Entry Load(int id)
        {
            Recordset r;
            StringBuilder sb = new StringBuilder();			

            r = new Recordset();
			
            sb.Append("Select EntryDate, TypeId, ProjectId, TaskId, Hours, Comment, IsRecurring, RecurrenceId, IsRecording, RecordingTime From Entries Where Id = ");
            sb.Append(SqlParameterEncoder.Encode(id));
			
            r.Open(sb.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);
			
            try
            {

                Entry entry;
             
                if (r.BOF && r.EOF)
                {
                    throw new EntryNotFoundException();			
                }	
				
                entry = new Entry();
			
                entry.Id = id;
                entry.Date = (DateTime) r.Fields["EntryDate"].Value;
                // TypeId is cast straight to EntryType, so stored ids must match the enum's
                // values; InsertEntryRecord and UpdateEntry write them back with the reverse cast.
                entry.Type = (EntryType) r.Fields["TypeId"].Value;
                entry.ProjectId = (int) r.Fields["ProjectId"].Value;
                entry.TaskId = (int) r.Fields["TaskId"].Value;
                entry.Hours.Value = (double) r.Fields["Hours"].Value;
                entry.Comment = (string) r.Fields["Comment"].Value;
                entry.IsRecurring = (bool) r.Fields["IsRecurring"].Value;

                if (entry.IsRecurring)
                {
                    entry.Recurrence = RecurrenceMapper.Load((int) r.Fields["RecurrenceId"].Value);
                }

                entry.IsRecording = (bool) r.Fields["IsRecording"].Value;

                if (entry.IsRecording)
                {
                    entry.RecordingTime = (long) (double) r.Fields["RecordingTime"].Value;
                }

                return entry;
            }
            finally
            {
                try
                {
                    r.Close();
                }
                catch
                {
                }

                try
                {
                    r.Dispose();
                }
                catch
                {
                }
            }
        }
	
        #endregion

        #region LoadDailyViewList

        /// <summary>
        /// Returns the entries whose EntryDate equals the given value, joined with project, type
        /// and task names and shaped by DailyViewListRecordsetAdapter. The comparison is exact, so
        /// the argument must carry the same time part as the stored dates; rows made by
        /// InsertRecurringEntries carry none.
        /// </summary>
        public static DataSet LoadDailyViewList(DateTime date)
        {
            Recordset r;
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT Projects.Name, Entries.Id, Entries.TypeId, EntryTypes.Name, Entries.Hours, Tasks.Name, Entries.IsRecurring, Entries.IsRecording, Entries.RecordingTime ");
            sb.Append("FROM Tasks INNER JOIN (EntryTypes INNER JOIN (Projects INNER JOIN Entries ON Projects.Id = Entries.ProjectId) ON EntryTypes.Id = Entries.TypeId) ON Tasks.Id = Entries.TaskId ");
            sb.Append("WHERE (((Entries.EntryDate) = ");
            sb.Append(SqlParameterEncoder.Encode(date));
            sb.Append(")) ");
            sb.Append("ORDER BY Projects.Name, Entries.EntryDate, Entries.TypeId, Tasks.Name;");

            r = new Recordset();
            r.Open(sb.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);
            
            try
            {
                return new DailyViewListRecordsetAdapter().Fill(r);
            }
            finally
            {
                try
                {
                    r.Close();
                }
                catch
                {
                }

                try
                {
                    r.Dispose();
                }
                catch
                {
                }
            }
        }
	
        #endregion

        #region LoadWeeklyViewList

        /// <summary>
        /// Returns seven days of entries, from firstDayOfTheWeek through firstDayOfTheWeek plus 6,
        /// both ends inclusive; a week starting on a Monday covers that Monday through the next
        /// Sunday. Only projects and entry types are joined, so no task name is returned.
        /// </summary>
        public static DataSet LoadWeeklyViewList(DateTime firstDayOfTheWeek)
        {
            Recordset r;
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT Entries.Id, Entries.EntryDate, Projects.Id, Projects.Name, Entries.TypeId, EntryTypes.Name, Entries.Hours, Entries.IsRecurring, Entries.IsRecording, Entries.RecordingTime ");
            sb.Append("FROM EntryTypes INNER JOIN (Projects INNER JOIN Entries ON Projects.Id = Entries.ProjectId) ON EntryTypes.Id = Entries.TypeId ");
            sb.Append("WHERE (((Entries.EntryDate) >= ");
            sb.Append(SqlParameterEncoder.Encode(firstDayOfTheWeek));
            sb.Append(" And (Entries.EntryDate) <= ");
            sb.Append(SqlParameterEncoder.Encode(firstDayOfTheWeek.AddDays(6)));
            sb.Append(")) ");
            sb.Append("ORDER BY Entries.EntryDate, Projects.Name, Entries.TypeId;");

            r = new Recordset();
            r.Open(sb.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);
            
            try
            {
                return new WeeklyViewListRecordsetAdapter().Fill(r);
            }
            finally
            {
                try
                {
                    r.Close();
                }
                catch
                {
                }

                try
                {
                    r.Dispose();
                }
                catch
                {
                }
            }
        }
	
        #endregion

        #region Insert Method

        /// <summary>
        /// Stores a new entry or, when IsRecurring is set, a recurrence plus one row per matching
        /// day. VersionMapper.CheckEntryListLimit runs before anything is written.
        /// </summary>
        public static void Insert(Entry entry)
        {
            VersionMapper.CheckEntryListLimit();

            if (entry.IsRecurring)
            {
                // A recurrence with no selected weekday inside its date range would produce no
                // rows, so it is rejected before the recurrence is stored.
                if (!(CheckRecurrence(entry)))
                {
                    throw new InvalidRecurrenceException();
                }
				
                // The recurrence is stored before its rows, each of which writes
                // entry.Recurrence.Id.
                RecurrenceMapper.Insert(entry.Recurrence);
                InsertRecurringEntries(entry);
            }
            else
            {
                InsertEntry(entry);
            }
        }
	
        #endregion

        #region Update Method

        /// <summary>
        /// Chooses the path from the stored IsRecurring flag and the one on the entry. If both are
        /// recurring and updateRecurrence is set, the recurrence is validated and saved, then the
        /// whole series is deleted and regenerated with new ids. If both are recurring without
        /// updateRecurrence, only type, project, task, hours and comment are copied to every row of
        /// the series. If the stored row was recurring and the entry is not, this row alone is
        /// rewritten with RecurrenceId -1, and the recurrence goes once no row refers to it. If the
        /// stored row was single and the entry is recurring, the recurrence is inserted, the single
        /// row deleted and the series generated; if neither is recurring, the row is simply
        /// updated.
        /// </summary>
        public static void Update(Entry entry, bool updateRecurrence)
        {
            if (IsRecurringEntry(entry.Id))
            {
                if (entry.IsRecurring)
                {
                    if (updateRecurrence)
                    {
                        if (!(CheckRecurrence(entry)))
                        {
                            throw new InvalidRecurrenceException();
                        }
						
                        RecurrenceMapper.Update(entry.Recurrence);
                        DeleteRecurringEntries(entry.Recurrence.Id);
                        InsertRecurringEntries(entry);
                    }
                    else
                    {
                        UpdateRecurringEntries(entry);
                    }
                }
                else
                {
                    UpdateEntry(entry);
					
                    // entry.Recurrence must still be set here even though IsRecurring is false,
                    // because its Id finds the series left behind.
                    if (GetNumberOfRecurence(entry.Recurrence.Id) == 0)
                    {
                        RecurrenceMapper.Delete(entry.Recurrence.Id);
                    }
                }
            }
            else
            {
                if (entry.IsRecurring)
                {
                    if (!(CheckRecurrence(entry)))
                    {
                        throw new InvalidRecurrenceException();
                    }
				
                    RecurrenceMapper.Insert(entry.Recurrence);
                    // The old single row is removed before the series is generated; the series
                    // rows get their ids from the KeyGenerator inside InsertRecurringEntries.
                    DeleteEntry(entry.Id);
                    InsertRecurringEntries(entry);
                }
                else
                {
                    UpdateEntry(entry);
                }
            }
			
        }
        #endregion

        #region Delete Method

        /// <summary>
        /// Deletes one entry, loading it first so a missing id throws EntryNotFoundException. For a
        /// recurring entry, deleteRecurrence removes every row of the series and then the
        /// recurrence. Otherwise only this row goes, and the recurrence is dropped once no row
        /// refers to it.
        /// </summary>
        public static void Delete(int id, bool deleteRecurrence)
        {
            Entry entry = Load(id);

            if (entry.IsRecurring)
            {
                if (deleteRecurrence)
                {
                    // The rows are deleted before the recurrence record they point to.
                    DeleteRecurringEntries(entry.Recurrence.Id);
                    RecurrenceMapper.Delete(entry.Recurrence.Id);
                }
                else
                {
                    DeleteEntry(entry.Id);
					
                    if (GetNumberOfRecurence(entry.Recurrence.Id) == 0)
                    {
                        RecurrenceMapper.Delete(entry.Recurrence.Id);
                    }
                }
            }
            else
            {
                DeleteEntry(entry.Id);
            }
        }

        #endregion

        #region DeleteEntry Method
	
        /// <summary>
        /// Deletes the row with this id if it exists; a missing id is ignored rather than raising.
        /// </summary>
        private static void DeleteEntry(int id)
        {
            Recordset r;
            StringBuilder sb = new StringBuilder();			

            sb.Append("Select Id From Entries Where Id = ");
            sb.Append(SqlParameterEncoder.Encode(id));
			
            r = new Recordset();
			
            r.Open(sb.ToString(), ConnectionSingleton.Get(), LockType.Optimistic);
			
            try
            {
                if (!(r.BOF && r.EOF))
                {
                    r.Delete();
                }
            }
            finally
            {
                try
                {
                    r.Close();
                }
                catch
                {
                }

                try
                {
                    r.Dispose();
                }
                catch
                {
                }
            }
        }
	
        #endregion

        #region DeleteRecurringEntries Method
	
        private static void DeleteRecurringEntries(int recurrenceId)
        {
            Recordset r;
            StringBuilder sb = new StringBuilder();
			
            sb.Append("Select Id From Entries Where RecurrenceId = ");
            sb.Append(SqlParameterEncoder.Encode(recurrenceId));
			
            r = new Recordset();
			
            r.Open(sb.ToString(), ConnectionSingleton.Get(), LockType.Optimistic);
			
            try
            {
                // Deletes each row of the series in turn, moving on after each delete until EOF;
                // with no rows the loop does nothing.
                while (!r.EOF)
                {
                    r.Delete();
                    r.MoveNext();
                }
            }
            finally
            {
                try
                {
                    r.Close();
                }
                catch
                {
                }

                try
                {
                    r.Dispose();
                }
                catch
                {
                }
            }
        }
	
        #endregion

        #region GetNumberOfRecurence Method

        /// <summary>
        /// Counts the rows still pointing at a recurrence; callers delete the recurrence when this
        /// reaches 0.
        /// </summary>
        private static int GetNumberOfRecurence(int recurrenceId)
        {
            Recordset r;
            StringBuilder sb = new StringBuilder();

            r = new Recordset();

            sb.Append("Select Id From Entries Where RecurrenceId = ");
            sb.Append(SqlParameterEncoder.Encode(recurrenceId));
			
            r.Open(sb.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);
			
            try
            {
                return r.Count;
            }
            finally
            {
                try
                {
                    r.Close();
                }
                catch
                {
                }

                try
                {
                    r.Dispose();
                }
                catch
                {
                }
            }
        }
	
        #endregion

        #region IsRecurringEntry Method

        /// <summary>
        /// Reads the stored IsRecurring flag; Update uses it to learn what the row was before the
        /// caller's changes.
        /// </summary>
        public static bool IsRecurringEntry(int id)
        {
            Recordset r;
            StringBuilder sb = new StringBuilder();

            r = new Recordset();

            sb.Append("Select IsRecurring From Entries Where Id = ");
            sb.Append(SqlParameterEncoder.Encode(id));
			
            r.Open(sb.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);
			
            try
            {
                return ((bool) r.Fields["IsRecurring"].Value);
            }
            finally
            {
                try
                {
                    r.Close();
                }
                catch
                {
                }

                try
                {
                    r.Dispose();
                }
                catch
                {
                }
            }
        }
	
        #endregion

        #region InsertEntry Method

        /// <summary>
        /// Gives the entry a fresh id from KeyGenerator.Generate, overwriting any id it had, and
        /// adds it as one row.
        /// </summary>
        private static void InsertEntry(Entry entry)
        {
            entry.Id = KeyGenerator.Generate("Entries");
			
            Recordset r = new Recordset();
            r.Open("Entries", ConnectionSingleton.Get(), LockType.Optimistic, CommandType.TableDirect);
			
            try
            {
                InsertEntryRecord(r, entry);
            }
            finally
            {
                try
                {
                    r.Close();
                }
                catch
                {
                }

                try
                {
                    r.Dispose();
                }
                catch
                {
                }
            }
        }
	
        #endregion

        #region InsertRecurringEntries Method
		
        /// <summary>
        /// Adds one row for each day from StartDate to EndDate, both inclusive with times stripped,
        /// whose weekday is selected in the recurrence. The same Entry object is reused, so
        /// afterwards its Id and Date are those of the last row written. For example, a range of
        /// two full Monday-to-Sunday weeks with Monday and Wednesday selected gives four rows.
        /// </summary>
        private static void InsertRecurringEntries(Entry entry)
        {
            DateTime endDate = Calendar.GetDateWithoutTime(entry.Recurrence.EndDate);
            DateTime date = Calendar.GetDateWithoutTime(entry.Recurrence.StartDate);
			
            Recordset r = new Recordset();
            r.Open("Entries", ConnectionSingleton.Get(), LockType.Optimistic, CommandType.TableDirect);
			
            try
            {
                // One generator instance hands out ids for the whole series and is terminated in
                // finally, whether or not an insert fails.
                KeyGenerator generator = new KeyGenerator("Entries");

                try
                {
                    while (date <= endDate)
                    {
                        if ((entry.Recurrence.Monday && date.DayOfWeek == DayOfWeek.Monday)	||
                            (entry.Recurrence.Tuesday && date.DayOfWeek == DayOfWeek.Tuesday) ||
                            (entry.Recurrence.Wednesday && date.DayOfWeek == DayOfWeek.Wednesday) ||
                            (entry.Recurrence.Thursday && date.DayOfWeek == DayOfWeek.Thursday) ||
                            (entry.Recurrence.Friday && date.DayOfWeek == DayOfWeek.Friday) ||
                            (entry.Recurrence.Saturday && date.DayOfWeek == DayOfWeek.Saturday) ||
                            (entry.Recurrence.Sunday && date.DayOfWeek == DayOfWeek.Sunday))
                        {
                            entry.Id = generator.Generate();
                            entry.Date = date;
						
                            InsertEntryRecord(r, entry);
                        }
						
                        date = date.AddDays(1);
                    }
                }
                finally
                {
                    try
                    {
                        generator.Terminate();
                    }
                    catch
                    {
                    }
                }
            }
            finally
            {				
                try
                {
                    r.Close();
                }
                catch
                {
                }

                try
                {
                    r.Dispose();
                }
                catch
                {
                }
            }
        }
	
        #endregion

        #region InsertEntryRecord Method
	
        /// <summary>
        /// Appends one row to a recordset that the caller has opened on Entries and still owns.
        /// RecurrenceId is -1 for non-recurring entries and RecordingTime is 0 for entries not
        /// recording, the same encoding UpdateEntry writes.
        /// </summary>
        private static void InsertEntryRecord(Recordset r, Entry entry)
        {
            r.AddNew();
			
            r.Fields["Id"].Value = entry.Id;
            r.Fields["EntryDate"].Value = entry.Date;
            r.Fields["TypeId"].Value = (int) entry.Type;
            r.Fields["ProjectId"].Value = entry.ProjectId;
            r.Fields["TaskId"].Value = entry.TaskId;
            r.Fields["Hours"].Value = entry.Hours.Value;
            r.Fields["Comment"].Value = entry.Comment;
            r.Fields["IsRecurring"].Value = entry.IsRecurring;
			
            if (entry.IsRecurring)
            {
                r.Fields["RecurrenceId"].Value = entry.Recurrence.Id;
            }
            else
            {
                r.Fields["RecurrenceId"].Value = -1;
            }

            r.Fields["IsRecording"].Value = entry.IsRecording;

            if (entry.IsRecording)
            {
                r.Fields["RecordingTime"].Value = (double) entry.RecordingTime;
            }
            else
            {
                r.Fields["RecordingTime"].Value = 0;
            }

            r.Update();
        }
	
        #endregion

        #region UpdateEntry Method

        /// <summary>
        /// Rewrites every column except Id of an existing row, throwing EntryNotFoundException when
        /// the id is missing.
        /// </summary>
        private static void UpdateEntry(Entry entry)
        {
            Recordset r;
            StringBuilder sb = new StringBuilder();

            r = new Recordset();

            sb.Append("Select EntryDate, TypeId, ProjectId, TaskId, Hours, Comment, IsRecurring, RecurrenceId, IsRecording, RecordingTime From Entries Where Id = ");
            sb.Append(SqlParameterEncoder.Encode(entry.Id));
			
            r.Open(sb.ToString(), ConnectionSingleton.Get(), LockType.Optimistic);
			
            try
            {
                if (r.BOF && r.EOF)
                {
                    throw new EntryNotFoundException();			
                }	
			
                r.Fields["EntryDate"].Value = entry.Date;
                r.Fields["TypeId"].Value = (int) entry.Type;
                r.Fields["ProjectId"].Value = entry.ProjectId;
                r.Fields["TaskId"].Value = entry.TaskId;
                r.Fields["Hours"].Value = entry.Hours.Value;
                r.Fields["Comment"].Value = entry.Comment;
                r.Fields["IsRecurring"].Value = entry.IsRecurring;
			
                if (entry.IsRecurring)
                {
                    r.Fields["RecurrenceId"].Value = entry.Recurrence.Id;
                }
                else
                {
                    r.Fields["RecurrenceId"].Value = -1;
                }

                r.Fields["IsRecording"].Value = entry.IsRecording;

                if (entry.IsRecording)
                {
                    r.Fields["RecordingTime"].Value = (double) entry.RecordingTime;
                }
                else
                {
                    r.Fields["RecordingTime"].Value = 0;
                }
			
                r.Update();
            }
            finally
            {
                try
                {
                    r.Close();
                }
                catch
                {
                }

                try
                {
                    r.Dispose();
                }
                catch
                {
                }
            }
        }
	
        #endregion

        #region UpdateRecurringEntries Method
		
        /// <summary>
        /// Copies type, project, task, hours and comment to every row of the series; EntryDate, Id
        /// and the recording columns of each row stay as they were.
        /// </summary>
        private static void UpdateRecurringEntries(Entry entry)
        {
            Recordset r;
            StringBuilder sb = new StringBuilder();

            r = new Recordset();

            sb.Append("Select TypeId, ProjectId, TaskId, Hours, Comment From Entries Where RecurrenceId = ");
            sb.Append(SqlParameterEncoder.Encode(entry.Recurrence.Id));
			
            r.Open(sb.ToString(), ConnectionSingleton.Get(), LockType.Optimistic);
			
            try
            {
                while (!r.EOF)
                {				
                    r.Fields["TypeId"].Value = (int) entry.Type;
                    r.Fields["ProjectId"].Value = entry.ProjectId;
                    r.Fields["TaskId"].Value = entry.TaskId;
                    r.Fields["Hours"].Value = entry.Hours.Value;
                    r.Fields["Comment"].Value = entry.Comment;
                    r.Update();
                    r.MoveNext();
                }
            }
            finally
            {
                try
                {
                    r.Close();
                }
                catch
                {
                }

                try
                {
                    r.Dispose();
                }
                catch
                {
                }
            }
        }

        #endregion

        #region CheckRecurrence Method

        /// <summary>
        /// Returns true when at least one day between the time-stripped StartDate and EndDate,
        /// inclusive, falls on a selected weekday, stopping at the first hit. An end before the
        /// start returns false, and so does a single Tuesday with only Monday selected.
        /// </summary>
        private static bool CheckRecurrence(Entry entry)
        {
            DateTime date;
            DateTime endDate;
            bool hasOne = false;
			
            date = Calendar.GetDateWithoutTime(entry.Recurrence.StartDate);
            endDate = Calendar.GetDateWithoutTime(entry.Recurrence.EndDate);
			
            while (date <= endDate && !hasOne)
            {
                if ((entry.Recurrence.Monday && date.DayOfWeek == DayOfWeek.Monday)	||
                    (entry.Recurrence.Tuesday && date.DayOfWeek == DayOfWeek.Tuesday) ||
                    (entry.Recurrence.Wednesday && date.DayOfWeek == DayOfWeek.Wednesday) ||
                    (entry.Recurrence.Thursday && date.DayOfWeek == DayOfWeek.Thursday) ||
                    (entry.Recurrence.Friday && date.DayOfWeek == DayOfWeek.Friday) ||
                    (entry.Recurrence.Saturday && date.DayOfWeek == DayOfWeek.Saturday) ||
                    (entry.Recurrence.Sunday && date.DayOfWeek == DayOfWeek.Sunday))
                {
                    hasOne = true;
                }
				
                date = date.AddDays(1);
            }
			
            return hasOne;		
        }
	
        #endregion
    }
}
