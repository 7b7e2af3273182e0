/*
 * Shows a text block with a tappable link whose visual state switches between two named states on
 * each tap. Setting ContentText stores the full text and hides the link when the text is 120
 * characters or shorter. Each tap re-renders the label from that stored text through
 * HyperlinksLabelConverter and then flips the link's state.
 */
using System;
using System.Globalization;
using CommonUI.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SeeMoreContentView : ContentView
    {
        /// <summary>
        /// The tuple items are the visual state names applied to the link, so they must match
        /// states defined on it in the markup.
        /// </summary>
        private readonly (string Returning, string Advancing) _states = ("SeeLess", "SeeMore");
        private string _currentState;

        private const int ContentLenghtLimit = 120;

        public static readonly BindableProperty ContentTextProperty
            = BindableProperty.Create("ContentText", typeof(string), typeof(SeeMoreContentView),
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    var view = (SeeMoreContentView) bindable;
                    var text = (string) newValue;

                    view.FullContent = text;
                    // The limit is inclusive: 120 characters hides the link, 121 leaves it shown.
                    // For null text the lifted comparison is false, so the link is left as it was.
                    if (text?.Length <= ContentLenghtLimit)
                    {
                        view.SeeMoreSeeLessLink.IsVisible = false;
                    }
                });

        public string ContentText
        {
            get
            {
                var text = (string) GetValue(ContentTextProperty);

                FullContent = text;
                // Reading the property repeats the same side effects as the change callback.
                if (text?.Length <= ContentLenghtLimit)
                {
                    SeeMoreSeeLessLink.IsVisible = false;
                }

                return text;
            }

            set => SetValue(ContentTextProperty, value);
        }

        public string ContentPreview { get; set; }
        public string FullContent { get; set; }

        public SeeMoreContentView()
        {
            InitializeComponent();
            // Starting in the "SeeLess" state means the first tap passes true to the converter.
            _currentState = _states.Returning;
            ToggleState();
        }

        private void ToggleState()
        {
            VisualStateManager.GoToState(SeeMoreSeeLessLink, _currentState);
        }

        private void SeeMoreSeeLess_Tapped(object sender, EventArgs e)
        {
            // Returning early skips both the re-render and the state flip.
            if (ContentLabel.Text == string.Empty)
            {
                return;
            }

            var converter = new HyperlinksLabelConverter();

            if (_currentState == _states.Returning)
            {
                ContentLabel.FormattedText = (FormattedString) converter.Convert(FullContent,
                    typeof(FormattedString), true, new CultureInfo("en-US"));
            }
            else if (_currentState == _states.Advancing)
            {
                ContentLabel.FormattedText = (FormattedString) converter.Convert(FullContent,
                    typeof(FormattedString), false, new CultureInfo("en-US"));
            }

            // The flip runs after the re-render, so each tap renders using the state from before
            // the tap.
            _currentState = _currentState == _states.Returning
                ? _states.Advancing
                : _states.Returning;
            ToggleState();
        }
    }
}
