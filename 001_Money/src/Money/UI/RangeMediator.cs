using System;
using System.Windows.Forms;
namespace LORVORIX.MPE.UI.Money {
	public class RangeMediator {
		public void RegisterComboBoxRange(ComboBox comboBoxRange) { throw new NotImplementedException(); }
		public void RegisterlabelFrom(Label labelFrom) { throw new NotImplementedException(); }
		public void RegisterDateTimePickerFrom(DateTimePicker dateTimePickerFrom) { throw new NotImplementedException(); }
		public void RegisterLabelTo(Label labelTo) { throw new NotImplementedException(); }
		public void RegisterDateTimePickerTo(DateTimePicker dateTimePickerTo) { throw new NotImplementedException(); }
		public void Init() { throw new NotImplementedException(); }
		public void SelectDefault() { throw new NotImplementedException(); }
		public void Select(Range range) { throw new NotImplementedException(); }
		public void Compute(out DateTime from, out DateTime to, out string period) { throw new NotImplementedException(); }
		public void Set() { throw new NotImplementedException(); }
	}
}
