namespace FenteRio.Data.Models.WebApiModel
{
	using System.Collections.ObjectModel;
	using FenteRio.Data.Enumerations;

	/// <summary>
	/// The answer of a DataContext call that gives one object: an error code, its text and the data.
	/// </summary>
	public partial class DataResponse<T>
	{
		public ErrorCodes _errorCode { get; set; } = ErrorCodes.OK;
		public string _errorDescription { get; set; } = "";
		public T Data { get; set; }
	}

	/// <summary>
	/// The answer of a DataContext call that gives a list.
	/// </summary>
	public partial class DataResponseList<T>
	{
		public ErrorCodes _errorCode { get; set; } = ErrorCodes.OK;
		public string _errorDescription { get; set; } = "";
		public ObservableCollection<T> DataList { get; set; } = new ObservableCollection<T>();
	}

	/// <summary>
	/// One page of a paged list, with the count of all items.
	/// </summary>
	public partial class PagedResponse<T>
	{
		public ObservableCollection<T> PagedList { get; set; } = new ObservableCollection<T>();
		public int ItemTotal { get; set; }
	}
}
