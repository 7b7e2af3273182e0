/*
 * Extends ScrollView so bound commands learn when the user scrolls up, scrolls down or reaches the
 * end of the content. The constructor hooks Scrolled, and the handler compares each offset with
 * previousScrollPosition and with the content height. It then executes the matching command with a
 * null parameter, but only when the command is set and CanExecute allows it.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace CommonUI.Controls
{
    public class NOVAScrollView : ScrollView
    {
		/// <summary>
		/// This is to bind ScrollEndReachedCommand.
		/// </summary>
        public static readonly BindableProperty ScrollEndReachedCommandProperty =
            BindableProperty.Create("ScrollEndReachedCommand",
                                       typeof(ICommand),
                                       typeof(NOVAScrollView),
                                       null, 
			                           BindingMode.OneWay);
		/// <summary>
		/// This is to bind ScrollUpCommand.
		/// </summary>
		public static readonly BindableProperty ScrollUpCommandProperty =
            BindableProperty.Create("ScrollUpCommand",
                                    typeof(ICommand),
                                    typeof(NOVAScrollView),
                                    null,
			                        BindingMode.OneWay);
		/// <summary>
		/// This is to bind ScrollDownComannd.
		/// </summary>
		public static readonly BindableProperty ScrollDownCommandProperty =
            BindableProperty.Create("ScrollDownCommand",
                                    typeof(ICommand),
                                    typeof(NOVAScrollView),
                                    null,
                                    BindingMode.OneWay);
        /// <summary>
        /// Offset that direction changes are measured from; starts at 0 and moves only when an up
        /// or down report is made.
        /// </summary>
        double previousScrollPosition;

		/// <summary>
		/// Constructor for NOVAScrollView
		/// </summary>
		public NOVAScrollView()
        {
            this.Scrolled += NOVAScrollView_Scrolled;

        }
        private void NOVAScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            var view = sender as ScrollView;
            if (view == null) return;

            // End test with one unit of slack: content 1000 high in a view 600 high fires at
            // ScrollY 399 or more, and fires again on every later Scrolled event there.
            if ((view.ContentSize.Height - view.Height - 1) <= e.ScrollY)
            {
                if (ScrollEndReachedCommand != null && ScrollEndReachedCommand.CanExecute(null))
                    ScrollEndReachedCommand.Execute(null);
            }

            if (previousScrollPosition > e.ScrollY)
            {
                // Upward movement counts only after more than 100 units: from 500, an offset of
                // 420 is ignored, while 390 fires the command and becomes the new reference.
                if (previousScrollPosition - e.ScrollY > 100)
                {
                    if (ScrollUpCommand != null && ScrollUpCommand.CanExecute(null))
                        ScrollUpCommand.Execute(null);
                    previousScrollPosition = e.ScrollY;
                }
            }
            else
            {
                // Any offset equal to or past the reference counts as down, so even a tiny move
                // fires the command and resets the reference.
                if (ScrollDownCommand != null && ScrollDownCommand.CanExecute(null))
                    ScrollDownCommand.Execute(null);
                previousScrollPosition = e.ScrollY;
            }
        }
        public ICommand ScrollEndReachedCommand
        {
            get { return (ICommand)GetValue(ScrollEndReachedCommandProperty); }
            set { SetValue(ScrollEndReachedCommandProperty, value); }
        }
        public ICommand ScrollUpCommand
        {
            get { return (ICommand)GetValue(ScrollUpCommandProperty); }
            set { SetValue(ScrollUpCommandProperty, value); }
        }
        public ICommand ScrollDownCommand
        {
            get { return (ICommand)GetValue(ScrollDownCommandProperty); }
            set { SetValue(ScrollDownCommandProperty, value); }
        }
    }

}
