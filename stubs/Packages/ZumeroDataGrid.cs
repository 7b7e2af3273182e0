// Stand-in for the Zumero DataGrid for Xamarin.Forms package (Zumero.DataGrid), a scrolling grid with
// frozen header row whose Android part draws the cells. It is not served here. DataGrid is a plain
// view that keeps its columns (each with a width, a header view and a cell template) and its rows
// (the row objects the cell templates bind to); it draws nothing.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Zumero
{
	/// <summary>
	/// One grid column. Width 0 hides it. The header view gets the grid's binding context, so its
	/// bindings reach the page's view model.
	/// </summary>
	public class Column : BindableObject
	{
		public static readonly BindableProperty WidthProperty =
			BindableProperty.Create(nameof(Width), typeof(double), typeof(Column), 100.0);

		public static readonly BindableProperty HeaderViewProperty =
			BindableProperty.Create(nameof(HeaderView), typeof(View), typeof(Column), null,
				propertyChanged: (b, o, n) => ((Column)b).PassContext());

		public static readonly BindableProperty TemplateProperty =
			BindableProperty.Create(nameof(Template), typeof(DataTemplate), typeof(Column), null);

		public double Width
		{
			get { return (double)GetValue(WidthProperty); }
			set { SetValue(WidthProperty, value); }
		}

		public View HeaderView
		{
			get { return (View)GetValue(HeaderViewProperty); }
			set { SetValue(HeaderViewProperty, value); }
		}

		/// <summary>The cell template; each cell is bound to its row object.</summary>
		public DataTemplate Template
		{
			get { return (DataTemplate)GetValue(TemplateProperty); }
			set { SetValue(TemplateProperty, value); }
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			PassContext();
		}

		void PassContext()
		{
			if (HeaderView != null)
				SetInheritedBindingContext(HeaderView, BindingContext);
		}
	}

	/// <summary>
	/// The grid view: Columns, filled once (usually in XAML), and Rows, which the caller replaces or
	/// adds to.
	/// </summary>
	public class DataGrid : View
	{
		public static readonly BindableProperty RowsProperty =
			BindableProperty.Create(nameof(Rows), typeof(IList<object>), typeof(DataGrid), null);

		public DataGrid()
		{
			var columns = new ObservableCollection<Column>();
			columns.CollectionChanged += OnColumnsChanged;
			Columns = columns;
		}

		public ObservableCollection<Column> Columns { get; }

		public IList<object> Rows
		{
			get { return (IList<object>)GetValue(RowsProperty); }
			set { SetValue(RowsProperty, value); }
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			foreach (Column column in Columns)
				SetInheritedBindingContext(column, BindingContext);
		}

		void OnColumnsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems == null)
				return;
			foreach (Column column in e.NewItems)
				SetInheritedBindingContext(column, BindingContext);
		}
	}
}
