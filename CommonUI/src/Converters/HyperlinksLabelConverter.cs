/*
 * Turns a string into a Xamarin.Forms FormattedString for a label, in one of two modes: the whole
 * text split into plain spans and tappable link spans, or a preview cut to 120 characters. Convert
 * picks the mode from its parameter. Both paths go through ProcessString, which splits the text at
 * URL matches, and CreateSpan, which colors each link span and attaches one shared command that
 * opens the address in the system browser. The preview path runs ProcessString twice, on the full
 * text and on the cut text, and pairs the two results by index.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CommonUI.Converters
{
    public class HyperlinksLabelConverter : IValueConverter
    {
        /// <summary>
        /// Number of characters kept by the preview; longer content is cut at this index before
        /// links are matched.
        /// </summary>
        private const int ContentLenghtLimit = 120;
        /// <summary>
        /// One piece of the split text: Link is null for plain text and holds the matched URL for a
        /// link piece.
        /// </summary>
        public class StringSection
        {
            public string Text { get; set; }
            public string Link { get; set; }
        }

        /// <summary>
        /// Shared by every link span, with the tap's CommandParameter supplying the URL; the task
        /// returned by Browser.OpenAsync is not awaited.
        /// </summary>
        readonly ICommand _navigationCommand = new Command<string>((url) => Browser.OpenAsync(url, Xamarin.Essentials.BrowserLaunchMode.SystemPreferred));

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // parameter must be non-null text that bool.Parse accepts, such as "True" or "false",
            // or this throws; true gives the full hyperlinked text and false gives the shortened
            // preview.
            var formatAsHyperlinks = bool.Parse(parameter.ToString());
            var formatted = new FormattedString();
            // value must be a string or null, since any other type makes the cast throw; a null
            // value yields an empty FormattedString in either mode.
            var rawText = (string)value;

            if (formatAsHyperlinks)
            {
                foreach (var section in ProcessString(rawText))
                {
                    formatted.Spans.Add(CreateSpan(section));
                }
            }
            else
            {
                FormatContentPreview(formatted, rawText);
            }
            return formatted;
        }

        public Span CreateSpan(StringSection section)
        {
            var span = new Span { Text = section.Text };

            if (!string.IsNullOrEmpty(section.Link))
            {
                span.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = _navigationCommand,
                    CommandParameter = section.Link,
                });

                // The color comes from the app-wide resource keyed "Link", and the cast throws if
                // that entry isn't a Color.
                span.TextColor = (Color)App.MergedDictionary["Link"];
            }
            return span;
        }

        public IList<StringSection> ProcessString(string rawText)
        {
            var sections = new List<StringSection>();

            if (rawText != null)
            {
                // Matches addresses that begin with http, https, ftp or ftps in any letter case,
                // followed by a host and an optional path; the pattern is built again on every
                // call.
                Regex urlRx = new Regex(@"(ht|hT|HT|Ht|f|F)(tp|tP|TP|Tp)(s|S?)\:\/\/[0-9a-zA-Z]([-.\w]*[0-9a-zA-Z])*(:(0-9)*)*(\/?)([a-zA-Z0-9\-\.\?\:\'\/\\\+&amp;%\$#_=]*)?");
                var urlMatches = urlRx.Matches(rawText);
                int lastMatch = 0;

                foreach (Match match in urlMatches)
                {
                    // The text between the end of the previous match and the start of this one; it
                    // is empty when two matches touch or when the text starts with a link.
                    var section = new StringSection
                    {
                        Text = rawText.Substring(lastMatch, match.Index - lastMatch)
                    };

                    lastMatch = match.Index + match.Length;

                    // When only whitespace separates this link from the previous one, that gap
                    // becomes a newline so the two links show on separate lines. Here
                    // sections.Last() is always the previous link, so the Link check only confirms
                    // that a match came before.
                    if (sections.Count > 0 && string.IsNullOrWhiteSpace(section.Text) && sections.Last().Link != null)
                    {
                        section = new StringSection { Text = "\n" };
                    }

                    sections.Add(section);

                    var hyperlinkSection = new StringSection
                    {
                        Link = match.Value,
                        Text = match.Value,
                    };

                    sections.Add(hyperlinkSection);
                }

                // The text left after the last match, or the whole string when nothing matched.
                sections.Add(new StringSection { Text = rawText.Substring(lastMatch, rawText.Length - lastMatch) });
            }


            return sections;
        }

        /// <summary>
        /// Adds the preview spans to formatted and returns that same object; null content adds
        /// nothing.
        /// </summary>
        public FormattedString FormatContentPreview(FormattedString formatted, string content)
        {
            var lastIndex = content;
            if (content?.Length > ContentLenghtLimit)
            {
                lastIndex = content.Substring(0, ContentLenghtLimit);
            }

            var originalContent = ProcessString(content);
            var lastContent = ProcessString(lastIndex);

            // Pieces are paired by position, which relies on the cut text splitting like the start
            // of the full text. For a 150-character text with a link at index 100, piece 1 of the
            // cut list holds the link's first 20 characters. It takes the full URL as its Link and
            // keeps its shortened Text, so a tap still opens the whole address.
            for (var i = 0; i < lastContent.Count; i++)
            {
                lastContent[i].Link = originalContent[i].Link;
                // A link whose scheme is cut, such as text ending in "htt", no longer matches in
                // the cut copy. Piece 0 of the cut copy then runs past piece 0 of the full text,
                // so it is trimmed back to that length and the fragment is dropped.
                if (lastContent[i].Text.Length > originalContent[i].Text.Length)
                {
                    lastContent[i].Text = originalContent[i].Text;
                }
                formatted.Spans.Add(CreateSpan(lastContent[i]));
            }
            return formatted;
        }

        /// <summary>
        /// Only one-way binding is supported; converting back always throws NotSupportedException.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
