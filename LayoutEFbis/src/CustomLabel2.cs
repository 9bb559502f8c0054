using System.Drawing;
using System.Windows.Forms;

namespace LayoutEFbis
{
	/// <summary>
	/// Title bar of a panel: its text (Etichetta) in white on dark blue.
	/// </summary>
	public class CustomLabel2 : Label
	{
		public CustomLabel2()
		{
			this.BackColor = Color.FromArgb(0, 51, 102);
			this.ForeColor = Color.White;
			this.Font = new Font("Tahoma", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.TextAlign = ContentAlignment.MiddleLeft;
		}

		public string Etichetta
		{
			get { return this.Text; }
			set { this.Text = value; }
		}
	}
}
