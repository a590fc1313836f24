using System;
using System.Globalization;
namespace LORVORIX.MPE.Util.Qif {
	public class QifWriter {
		public QifWriter(string path, QifAccount account, CultureInfo culture) { throw new NotImplementedException(); }
		public void WriteTransaction(QifTransaction transaction) { throw new NotImplementedException(); }
		public void Close() { throw new NotImplementedException(); }
	}
}
