/*
 * Loads an image embedded in the executing assembly, scales it once to a fixed size, and gives
 * that same bitmap to each button it creates.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace DaqCentral.Utilities
{
    /// <summary>
    /// An image embedded in this assembly, shown at a given size.
    /// </summary>
    internal class MyIcon
    {
        private Image _image;

        internal MyIcon(string resourceName, int width, int height)
        {
            using (Image original = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName)))
            {
                _image = new Bitmap(original, width, height);
            }
        }

        internal Button CreateButton()
        {
            Button button = new Button();
            button.Image = _image;
            // Adds 4 pixels on each side: a 16 by 16 image gives a 24 by 24 button.
            button.Size = new Size(_image.Width + 8, _image.Height + 8);
            return button;
        }
    }
}
