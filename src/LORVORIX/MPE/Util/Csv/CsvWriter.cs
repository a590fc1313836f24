using System.IO;

namespace LORVORIX.MPE.Util.Csv
{
	public class CsvWriter
	{
		private StreamWriter writer;

		public CsvWriter(string path)
		{
			// Any existing file is overwritten.
			writer = new StreamWriter(path, false);
		}

		// Writes the fields as one line, quoting a field that holds a comma, a quote or a line break (its quotes written twice).
		public void WriteLine(CsvFieldList fields)
		{
			for (int i = 0; i < fields.Count; i++)
			{
				string value = fields[i].Value;

				if (i > 0)
					writer.Write(",");

				// Value must not be null. Text such as say "hi" is written as "say ""hi""". An
				// empty list writes an empty line, which CsvReader skips.
				if (value.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) >= 0)
					writer.Write("\"" + value.Replace("\"", "\"\"") + "\"");
				else
					writer.Write(value);
			}

			writer.WriteLine();
		}

		public void Close()
		{
			writer.Close();
		}
	}
}
