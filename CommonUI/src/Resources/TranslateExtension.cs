/*
 * Markup extension for XAML that turns a resource key in Text into a translated string for the
 * current culture. If StringFormat is set, it also formats the result. The culture is read once,
 * when the extension is built. The lookup runs each time ProvideValue is called.
 */
using System.Reflection;
using System.Resources;
using Xamarin.Forms.Xaml;
using System;
using System.Globalization;
using System.Text;
using CommonUI.Interface;
using Xamarin.Forms;
using PortableResources;

namespace CommonUI.Resources
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        /// <summary>
        /// Fixed when the extension is constructed, so a culture change later does not affect this
        /// instance.
        /// </summary>
        readonly CultureInfo ci;
        const string ResourceId = "PortableResources.Resources.AppResources";

        public TranslateExtension()
        {
            // Requires an ILocalize implementation to be registered with DependencyService before
            // any XAML using this extension loads.
            ci = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
        }

        public string Text { get; set; }

        public string StringFormat { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
            {
                return "";
            }

            // The resource file is looked up in the assembly that contains
            // PortableResources.TranslateExtensions.
            var assembly = typeof(PortableResources.TranslateExtensions).GetTypeInfo().Assembly;

            var resmgr = new ResourceManager(ResourceId, assembly);

            var translation = resmgr.GetString(Text, ci);

            if(translation == null)
            {
                translation = Text; // falls back to the key, which is then shown to the user
            }

            if (StringFormat != null)
            {
                // StringFormat gets the translation as argument {0}. For example, "{0}:" with
                // translation "Total" gives "Total:".
                translation = string.Format(StringFormat, translation);
            }

            return translation;
        }
    }
}
