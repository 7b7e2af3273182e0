/*
 * Plain Image subclass with no added behaviour, kept as its own type.
 */
using Xamarin.Forms;

namespace CommonUI.Controls
{
    public class NOVAImage : Image
    {
        public NOVAImage()
        {
        }
    }
}
