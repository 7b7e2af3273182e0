/*
 * Names Styles/NovaStyles.xaml as the XAML of FenteRio.NovaStyles. The hand-written NovaStyles class
 * (App.cs) has its own InitializeComponent, so the build embeds this XAML without XamlG
 * (TalvaFen.csproj), and this attribute does what XamlG's would: ResourceDictionary.SetAndLoadSource
 * (App.InitializeStyles) finds the type by the path "Styles/NovaStyles.xaml", and LoadFromXaml finds
 * the resource by the type.
 */
[assembly: Xamarin.Forms.Xaml.XamlResourceId("TalvaFen.Styles.NovaStyles.xaml", "Styles/NovaStyles.xaml", typeof(FenteRio.NovaStyles))]
