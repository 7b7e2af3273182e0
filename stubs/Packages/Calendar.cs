// Stand-in for the calendar control (XamForms.Controls.Calendar: a month grid of date buttons with
// special dates) that CalendarView and ViewTimeOffRequestView drive, and CalendarPickerView's XAML
// binds. Those views reach it through `using CommonUI.Controls;` alone (CommonUI also keeps the control's
// NOVACalandarChanges enum there), so it is declared in that namespace. It lives in this assembly:
// XAML must name it with xmlns "clr-namespace:CommonUI.Controls;assembly=Syncfusion.SfChart.XForms".
// It is a plain view that keeps what is set on it and draws nothing; TapDate does what a tap on a
// date button does.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace CommonUI.Controls
{
	/// <summary>
	/// The date a DateClicked event is about.
	/// </summary>
	public class DateTimeEventArgs : EventArgs
	{
		public DateTime DateTime { get; set; }
	}

	/// <summary>
	/// How one date of the month grid is shown.
	/// </summary>
	public class SpecialDate
	{
		public SpecialDate(DateTime date)
		{
			Date = date;
		}

		public DateTime Date { get; set; }
		public Color BackgroundColor { get; set; }
		public Color TextColor { get; set; }
		public Color BorderColor { get; set; }
		public int BorderWidth { get; set; }
		public double FontSize { get; set; }
		public bool Selectable { get; set; }
	}

	public class Calendar : View
	{
		public static readonly BindableProperty StartDateProperty =
			BindableProperty.Create(nameof(StartDate), typeof(DateTime), typeof(Calendar), DateTime.Today);

		public static readonly BindableProperty SelectedDateProperty =
			BindableProperty.Create(nameof(SelectedDate), typeof(DateTime?), typeof(Calendar), null, BindingMode.TwoWay);

		public static readonly BindableProperty MinDateProperty =
			BindableProperty.Create(nameof(MinDate), typeof(DateTime?), typeof(Calendar), null);

		public static readonly BindableProperty MaxDateProperty =
			BindableProperty.Create(nameof(MaxDate), typeof(DateTime?), typeof(Calendar), null);

		public static readonly BindableProperty SpecialDatesProperty =
			BindableProperty.Create(nameof(SpecialDates), typeof(ICollection<SpecialDate>), typeof(Calendar), null);

		public Calendar()
		{
			TitleLeftArrow = new Button { Text = "❰", BackgroundColor = Color.Transparent };
			TitleRightArrow = new Button { Text = "❱", BackgroundColor = Color.Transparent };
			MonthNavigationLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HeightRequest = 32,
				Children = { TitleLeftArrow, TitleRightArrow }
			};
		}

		/// <summary>Raised when a date is tapped, after SelectedDate is set.</summary>
		public event EventHandler<DateTimeEventArgs> DateClicked;

		/// <summary>The first day of the month shown.</summary>
		public DateTime StartDate
		{
			get { return (DateTime)GetValue(StartDateProperty); }
			set { SetValue(StartDateProperty, value); }
		}

		public DateTime? SelectedDate
		{
			get { return (DateTime?)GetValue(SelectedDateProperty); }
			set { SetValue(SelectedDateProperty, value); }
		}

		/// <summary>Dates before MinDate or after MaxDate cannot be tapped; null sets no bound.</summary>
		public DateTime? MinDate
		{
			get { return (DateTime?)GetValue(MinDateProperty); }
			set { SetValue(MinDateProperty, value); }
		}

		public DateTime? MaxDate
		{
			get { return (DateTime?)GetValue(MaxDateProperty); }
			set { SetValue(MaxDateProperty, value); }
		}

		/// <summary>Dates shown in their own colours; one that is not Selectable cannot be tapped.</summary>
		public ICollection<SpecialDate> SpecialDates
		{
			get { return (ICollection<SpecialDate>)GetValue(SpecialDatesProperty); }
			set { SetValue(SpecialDatesProperty, value); }
		}

		/// <summary>The month title row holding the two arrows.</summary>
		public StackLayout MonthNavigationLayout { get; }
		public Button TitleLeftArrow { get; }
		public Button TitleRightArrow { get; }

		public Color SelectedBorderColor { get; set; } = Color.FromHex("#c82727");
		public int SelectedBorderWidth { get; set; } = 3;
		public double DatesFontSize { get; set; } = 20;
		public double SelectedFontSize { get; set; } = 20;
		public double DisabledFontSize { get; set; } = 20;
		public double WeekdaysFontSize { get; set; } = 18;

		/// <summary>
		/// A tap on the button of the given date: a date outside MinDate..MaxDate, or a special date
		/// that is not Selectable, does nothing. Otherwise the date becomes SelectedDate and
		/// DateClicked is raised. Returns whether the tap was taken.
		/// </summary>
		public bool TapDate(DateTime date)
		{
			date = date.Date;
			if ((MinDate.HasValue && date < MinDate.Value.Date) || (MaxDate.HasValue && date > MaxDate.Value.Date))
				return false;
			if (SpecialDates != null)
			{
				foreach (SpecialDate special in SpecialDates)
				{
					if (special.Date.Date == date && !special.Selectable)
						return false;
				}
			}
			SelectedDate = date;
			DateClicked?.Invoke(this, new DateTimeEventArgs { DateTime = date });
			return true;
		}
	}
}
