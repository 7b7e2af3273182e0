/*
 * An image type that adds nothing to Image except a parameterless constructor.
 */
using FenteRio.Data;
using Xamarin.Forms;

namespace CommonUI.Controls
{
    public class NOVATapImage : Image
    {
        public NOVATapImage() : base() { }
    }
}
