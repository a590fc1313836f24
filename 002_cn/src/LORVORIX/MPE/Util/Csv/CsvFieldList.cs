using System;
namespace LORVORIX.MPE.Util.Csv {
	public class CsvFieldList {
		public void Add(CsvField field) { throw new NotImplementedException(); }
		public CsvField this[int index] { get { throw new NotImplementedException(); } }
	}
}
