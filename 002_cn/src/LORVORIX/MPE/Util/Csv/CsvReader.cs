using System;
namespace LORVORIX.MPE.Util.Csv {
	public class CsvReader {
		public CsvReader(string path) { throw new NotImplementedException(); }
		public CsvFieldList ReadLine() { throw new NotImplementedException(); }
		public void Close() { throw new NotImplementedException(); }
	}
}
