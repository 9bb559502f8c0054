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

    /// <summary>
    /// The colour codes of setColor, with the names the views use (GREEN2 is GREEN, GRAY2 the
    /// grey disabled image).
    /// </summary>
    public enum LedColor
    {
      RED = 0,
      GREEN = 4,
      GREEN2 = 4,
      GRAY2 = 6,
    }

    /// <summary>
    /// The same colour codes under the name the live pane uses: DARKRED is the red LED off.
    /// </summary>
    public enum colors
    {
      DARKRED = 3,
    }

    public Led() => this.InitializeComponent();

    public int getColor() => this._color;

    public void setColor(LedColor colorType) => this.setColor((int) colorType);

    /// <summary>
    /// Codes 0, 1, 3, 4, 5 and 6 are stored as given; any other value, including 2, shows the
    /// default image and stores 2. No dark red image ships, so 3 shows the red one.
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
        case 3:
          this.BackgroundImage = (Image) Resources.RED_ON;
          this._color = 3;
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
      this.Invalidate();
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
