using System.Drawing;
using System.Windows.Forms;

namespace RendavanRegistration
{
	/// <summary>
	/// The banner across the top of the registration form (60 px high), showing the title.
	/// </summary>
	public class Hudson2Banner : Panel
	{
		public Hudson2Banner(Size formSize, string title, MachineInfo.BrandType brand)
		{
			Location = new Point(0, 0);
			Size = new Size(formSize.Width, 60);
			BackColor = (brand == MachineInfo.BrandType.Evritra) ? Color.Navy : Color.Black;
			Label titleLabel = new Label();
			titleLabel.Text = title;
			titleLabel.ForeColor = Color.White;
			titleLabel.Font = new Font("Veranda", 14, FontStyle.Bold);
			titleLabel.TextAlign = ContentAlignment.MiddleLeft;
			titleLabel.Location = new Point(20, 0);
			titleLabel.Size = new Size(formSize.Width - 40, 60);
			Controls.Add(titleLabel);
		}
	}
}
