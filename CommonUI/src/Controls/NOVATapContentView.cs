/*
 * A content view type that adds nothing to NOVAContentView except a parameterless constructor.
 */
using FenteRio.Data;
using Xamarin.Forms;
namespace CommonUI.Controls
{
    public class NOVATapContentView : NOVAContentView
    {
        public NOVATapContentView() : base() { }
    }
}
