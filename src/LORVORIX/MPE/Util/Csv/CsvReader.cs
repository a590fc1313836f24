using System.IO;
using System.Text;

namespace LORVORIX.MPE.Util.Csv
{
	public class CsvReader
	{
		private StreamReader reader;

		public CsvReader(string path)
		{
			reader = new StreamReader(path);
		}

		// Reads the fields of the next line; a quoted field may hold commas, line breaks and quotes written twice. Null at the end of the file.
		public CsvFieldList ReadLine()
		{
			CsvFieldList fields;
			StringBuilder value;
			bool quoted;
			int c;

			// Blank lines before a record are skipped, so they never yield a record.
			while (reader.Peek() == '\r' || reader.Peek() == '\n')
				reader.Read();

			if (reader.Peek() == -1)
				return null;

			fields = new CsvFieldList();
			value = new StringBuilder();
			quoted = false;

			while ((c = reader.Read()) != -1)
			{
				// Inside quotes, commas and line breaks are kept and a doubled quote gives one
				// quote, so "b,""c""" reads as b,"c".
				if (quoted)
				{
					if (c != '"')
						value.Append((char) c);
					else if (reader.Peek() == '"')
						value.Append((char) reader.Read());
					else
						quoted = false;
				}
				else if (c == '"')
					quoted = true;
				else if (c == ',')
				{
					fields.Add(NewField(value.ToString()));
					value.Length = 0;
				}
				else if (c == '\n')
					break;
				else if (c != '\r')
					value.Append((char) c);
			}

			// The last field is added even when the file ends without a line break, so a record
			// always has one more field than it has unquoted commas.
			fields.Add(NewField(value.ToString()));

			return fields;
		}

		public void Close()
		{
			reader.Close();
		}

		private static CsvField NewField(string value)
		{
			CsvField field = new CsvField();
			field.Value = value;
			return field;
		}
	}
}
