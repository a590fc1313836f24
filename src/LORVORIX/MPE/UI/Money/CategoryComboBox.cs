/*
 * An empty class with only a default constructor and no behaviour.
 */
namespace LORVORIX.MPE.UI.Money
{
	using System.Windows.Forms;
	using LORVORIX.MPE.Domain;

	public class CategoryComboBox
	{
		public CategoryComboBox()
		{
		}
	}
}
