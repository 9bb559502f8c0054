using CustomSteps.Properties;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CustomSteps
{
  public class Led : UserControl
  {
    private IContainer components;
    /// <summary>
    /// Starts at 0, matching the RED_ON image set in InitializeComponent, so getColor is right
    /// before setColor is first called.
    /// </summary>
    private int _color;

    public Led() => this.InitializeComponent();

    public int getColor() => this._color;

    /// <summary>
    /// Codes 0, 1, 4, 5 and 6 are stored as given; any other value, including 2 and 3, shows the
    /// default image and stores 2.
    /// </summary>
    public void setColor(int colorType)
    {
      switch (colorType)
      {
        case 0:
          this.BackgroundImage = (Image) Resources.RED_ON;
          this._color = 0;
          break;
        case 1:
          this.BackgroundImage = (Image) Resources.YELLOW_O;
          this._color = 1;
          break;
        case 4:
          this.BackgroundImage = (Image) Resources.GREEN_ON;
          this._color = 4;
          break;
        case 5:
          this.BackgroundImage = (Image) Resources.GREEN_OF;
          this._color = 5;
          break;
        case 6:
          this.BackgroundImage = (Image) Resources.YELLO_DISABLED;
          this._color = 6;
          break;
        default:
          this.BackgroundImage = (Image) Resources.YELLO;
          this._color = 2;
          break;
      }
      this.Validate();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.SuspendLayout();
      this.AutoScaleDimensions = new SizeF(96f, 96f);
      this.AutoScaleMode = AutoScaleMode.Dpi;
      this.BackColor = Color.Transparent;
      this.BackgroundImage = (Image) Resources.RED_ON;
      this.BackgroundImageLayout = ImageLayout.Stretch;
      this.DoubleBuffered = true;
      this.Name = nameof (Led);
      this.Size = new Size(23, 23);
      this.ResumeLayout(false);
    }
  }
}
