using PortableResources.Resources;

namespace PortableResources
{
    public class TranslateExtensions
    {
        // Define an AppResources object that can be used from C# code
        private readonly AppResources resources = new AppResources();

        public AppResources i18n { get { return resources; } }
    }
}
