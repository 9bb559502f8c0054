// Stand-in for the outside ImageComboBox library: a ComboBox that draws each item's image
// (taken from its ImageList by the item's ImageIndex), indented by IndentLevel * Indent, then
// the item's text in the item's font (or the combo's when the item has none).
using System.Drawing;
using System.Windows.Forms;

namespace ImageComboBox
{
    public class ImageComboBox : ComboBox
    {
        #region Properties
        public ImageList ImageList { get; set; }

        /// <summary>
        /// Pixels of indent for each IndentLevel of an item.
        /// </summary>
        public int Indent { get; set; }
        #endregion

        #region Methods
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0 && e.Index < this.Items.Count)
            {
                object item = this.Items[e.Index];
                ImageComboBoxItem imageItem = item as ImageComboBoxItem;
                Font font = this.Font;
                int x = e.Bounds.Left;
                if (imageItem != null)
                {
                    if (imageItem.Font != null)
                    {
                        font = imageItem.Font;
                    }
                    // The combo box itself is drawn without indent.
                    if ((e.State & DrawItemState.ComboBoxEdit) == 0)
                    {
                        x += imageItem.IndentLevel * this.Indent;
                    }
                    if (this.ImageList != null && imageItem.ImageIndex >= 0 && imageItem.ImageIndex < this.ImageList.Images.Count)
                    {
                        this.ImageList.Draw(e.Graphics, x, e.Bounds.Top + (e.Bounds.Height - this.ImageList.ImageSize.Height) / 2, imageItem.ImageIndex);
                        x += this.ImageList.ImageSize.Width + 2;
                    }
                }
                Rectangle textBounds = new Rectangle(x, e.Bounds.Top, e.Bounds.Right - x, e.Bounds.Height);
                TextRenderer.DrawText(e.Graphics, item.ToString(), font, textBounds, e.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
        #endregion
    }
}
