using System;
using System.Globalization;
namespace LORVORIX.MPE.Util.Qif {
	public class QifReader {
		public QifReader(string path, CultureInfo culture) { throw new NotImplementedException(); }
		public string AccountType { get { throw new NotImplementedException(); } }
		public QifTransaction ReadTransaction() { throw new NotImplementedException(); }
		public void Close() { throw new NotImplementedException(); }
	}
}
