using System;
namespace LORVORIX.MPE.Util.Qif {
	public class QifTransaction {
		public DateTime Date { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public string Description { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public string CategoryName { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public double Amount { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public bool Reconciled { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public string Reference { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
	}
}
