/*
 * NumberFormat variant whose output comes from Formator.Format instead of ToString; parsing is
 * inherited unchanged.
 */
using LORVORIX.MPE.Util;

namespace LORVORIX.MPE.UI {

	public class AmountFormat : NumberFormat {
		public AmountFormat() : base() {
		}

		public override string Format(double value) {
			return Formator.Format(value);
		}
	}
}
