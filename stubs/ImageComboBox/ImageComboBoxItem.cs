// Stand-in for the outside ImageComboBox library: an item of an ImageComboBox. Its text is what
// the combo shows and what ToString() returns; Image is the designer's text form of ImageIndex.
using System.Drawing;

namespace ImageComboBox
{
    public class ImageComboBoxItem
    {
        #region Properties
        /// <summary>
        /// Null draws the item in the combo's font.
        /// </summary>
        public Font Font { get; set; }

        /// <summary>
        /// The index into the combo's ImageList; -1 draws no image.
        /// </summary>
        public int ImageIndex { get; set; } = -1;

        /// <summary>
        /// ImageIndex as text: "(none)" for no image, else the index.
        /// </summary>
        public string Image
        {
            get
            {
                return this.ImageIndex < 0 ? "(none)" : this.ImageIndex.ToString();
            }
            set
            {
                int index;
                this.ImageIndex = int.TryParse(value, out index) ? index : -1;
            }
        }

        public int IndentLevel { get; set; }

        /// <summary>
        /// Any object the caller keeps with the item.
        /// </summary>
        public object Item { get; set; }

        public string Text { get; set; } = "";
        #endregion

        #region Methods
        public override string ToString()
        {
            return this.Text;
        }
        #endregion
    }
}
