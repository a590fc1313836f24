using System;
namespace LORVORIX.MPE.Util.Qif {
	public class QifAccount {
		public string Name { set { throw new NotImplementedException(); } }
		public double OpeningBalance { set { throw new NotImplementedException(); } }
		public string Type { set { throw new NotImplementedException(); } }
	}
}
