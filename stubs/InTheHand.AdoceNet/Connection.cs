// Stand-in for InTheHand.AdoceNet (the ADOCE wrapper for Pocket Access .cdb files on Windows CE),
// which cannot be had here. It keeps the calls that MPE makes and does the work in an SQLite file
// through Mono.Data.Sqlite, translating the few Pocket Access idioms that SQLite reads differently.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace InTheHand.AdoceNet
{
    public class Connection
    {
        private SqliteConnection connection;

        public void Open()
        {
        }

        // The path is a plain file name: "\My Documents\MPE.cdb" is a file of that name in the working folder.
        public void Open(string path)
        {
            connection = new SqliteConnection("Data Source=" + path);
            connection.Open();
        }

        public int ExecuteNonQuery(string sql)
        {
            Match database = Regex.Match(sql, @"^\s*CREATE\s+DATABASE\s+'(.*)'\s*$", RegexOptions.IgnoreCase);
            if (database.Success)
            {
                File.Create(database.Groups[1].Value.Replace("''", "'")).Close();
                return 0;
            }
            // Pocket Access keeps index names per table, SQLite in one name space for the whole file.
            sql = Regex.Replace(sql, @"^(\s*Create\s+Index\s+)(\w+)(\s+ON\s+)(\w+)", "$1$4_$2$3$4", RegexOptions.IgnoreCase);
            using (SqliteCommand command = CreateCommand(sql))
            {
                return command.ExecuteNonQuery();
            }
        }

        public void Close()
        {
            if (connection != null)
            {
                connection.Close();
                connection.Dispose();
                connection = null;
            }
        }

        public void Dispose()
        {
            Close();
        }

        internal SqliteCommand CreateCommand(string sql)
        {
            if (connection == null)
            {
                throw new InvalidOperationException("The connection is not open.");
            }
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = Translate(sql);
            return command;
        }

        internal static object ToDatabase(object value)
        {
            if (value is DateTime)
            {
                DateTime date = (DateTime) value;
                return date.ToString(date.Ticks % TimeSpan.TicksPerSecond == 0 ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd HH:mm:ss.fffffff", CultureInfo.InvariantCulture);
            }
            if (value is bool)
            {
                return (bool) value ? 1 : 0;
            }
            if (value is decimal)
            {
                return Convert.ToDouble(value);
            }
            if (value is Enum)
            {
                return Convert.ToInt32(value);
            }
            return value == null ? DBNull.Value : value;
        }

        // #date# literals become SQLite's text dates, and the [x] escapes of a LIKE pattern become \x.
        internal static string Translate(string sql)
        {
            StringBuilder result = new StringBuilder();
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                if (c == '\'')
                {
                    int end = i + 1;
                    while (end < sql.Length && !(sql[end] == '\'' && (end + 1 >= sql.Length || sql[end + 1] != '\'')))
                    {
                        end += sql[end] == '\'' ? 2 : 1;
                    }
                    string literal = sql.Substring(i, Math.Min(end + 1, sql.Length) - i);
                    if (Regex.IsMatch(result.ToString(), @"\bLike\s*$", RegexOptions.IgnoreCase))
                    {
                        literal = Regex.Replace(literal.Replace("\\", "\\\\"), @"\[(.)\]", @"\$1") + " ESCAPE '\\'";
                    }
                    result.Append(literal);
                    i = end + 1;
                }
                else if (c == '#' && sql.IndexOf('#', i + 1) > i)
                {
                    int end = sql.IndexOf('#', i + 1);
                    DateTime date = DateTime.Parse(sql.Substring(i + 1, end - i - 1), CultureInfo.CurrentCulture);
                    result.Append('\'').Append(ToDatabase(date)).Append('\'');
                    i = end + 1;
                }
                else
                {
                    result.Append(c);
                    ++i;
                }
            }
            return result.ToString();
        }
    }
}
