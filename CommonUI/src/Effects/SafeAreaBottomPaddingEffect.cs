/*
 * Routes to the platform effect registered as App.SafeAreaBottomPaddingEffect.
 */
using Xamarin.Forms;

namespace CommonUI.Effects
{
    public class SafeAreaBottomPaddingEffect : RoutingEffect
    {
        public SafeAreaBottomPaddingEffect() : base("App.SafeAreaBottomPaddingEffect")
        {
        }
    }
}
