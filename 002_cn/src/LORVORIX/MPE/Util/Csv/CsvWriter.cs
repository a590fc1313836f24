using System;
namespace LORVORIX.MPE.Util.Csv {
	public class CsvWriter {
		public CsvWriter(string path) { throw new NotImplementedException(); }
		public void WriteLine(CsvFieldList fields) { throw new NotImplementedException(); }
		public void Close() { throw new NotImplementedException(); }
	}
}
