using System;
namespace LORVORIX.MPE.Util.Csv {
	public class CsvField {
		public string Value { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
	}
}
