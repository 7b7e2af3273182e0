/*
 * Routes to the platform effect registered as App.SafeAreaTopPaddingEffect.
 */
using Xamarin.Forms;

namespace CommonUI.Effects
{
    public class SafeAreaTopPaddingEffect : RoutingEffect
    {
        public SafeAreaTopPaddingEffect() : base("App.SafeAreaTopPaddingEffect")
        {
        }
    }
}
