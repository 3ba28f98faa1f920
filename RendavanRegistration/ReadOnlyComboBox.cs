/*
 * A combo box that discards every typed character.
 */
using System.Windows.Forms;

namespace RendavanRegistration
{
	public class ReadOnlyComboBox : ComboBox
	{
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			e.Handled = true;
			base.OnKeyPress (e);
		}
	}
}
