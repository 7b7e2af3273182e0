namespace FenteRio.Data.Models.Base.FeedPostModel
{
	/// <summary>
	/// A file attached to a post (its picture), by the id the file store gave it.
	/// </summary>
	public partial class PostAttachment
	{
		public int FileId { get; set; }
	}

	/// <summary>
	/// One like of a post: who liked it (employee id) and the like's own id.
	/// </summary>
	public partial class PostLike
	{
		public int Id { get; set; }
		public string EmployeeId { get; set; }
	}
}

namespace FenteRio.Data.Models.FeedPostModel
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using Newtonsoft.Json;
	using FenteRio.Data.Models.Base.FeedPostModel;

	/// <summary>
	/// A post of the home feed. The feed cards bind to it, so a change of likes is announced.
	/// </summary>
	public partial class FeedPost : INotifyPropertyChanged
	{
		int _likesCount;
		bool _isLiked;
		List<PostLike> _postLikes = new List<PostLike>();

		public event PropertyChangedEventHandler PropertyChanged;

		public int Id { get; set; }
		public string Title { get; set; }
		public string Content { get; set; }
		public string cAuthor { get; set; }
		public DateTime Created { get; set; }
		public DateTime Modified { get; set; }
		/// <summary>
		/// Last day the post shows; null keeps it.
		/// </summary>
		public DateTime? EndDate { get; set; }
		public bool IsLikeAllowed { get; set; }
		public bool Pinned { get; set; }
		public int Version { get; set; }
		public List<PostAttachment> PostAttachments { get; set; } = new List<PostAttachment>();

		public List<PostLike> PostLikes
		{
			get { return _postLikes; }
			set { _postLikes = value ?? new List<PostLike>(); OnPropertyChanged("PostLikes"); }
		}

		public int LikesCount
		{
			get { return _likesCount; }
			set { _likesCount = value; OnPropertyChanged("LikesCount"); }
		}

		/// <summary>
		/// Whether the signed-in employee likes the post (worked out on the phone, not stored).
		/// </summary>
		[JsonIgnore]
		public bool IsLiked
		{
			get { return _isLiked; }
			set { _isLiked = value; OnPropertyChanged("IsLiked"); }
		}

		public void OnPropertyChanged(string name)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}
	}
}

namespace FenteRio.Data.Models.AnnouncementModel
{
	/// <summary>
	/// The company announcement shown on the home screen while Published.
	/// </summary>
	public partial class Announcement
	{
		public int iSeq { get; set; }
		public string Title { get; set; }
		public string Message { get; set; }
		public bool Published { get; set; }
	}
}

namespace FenteRio.Data.Models.DocLibraryFileModel
{
	/// <summary>
	/// A file of the document library (a feed picture): LinkId is its id, cData its bytes as Base64.
	/// </summary>
	public partial class DocLibraryFile
	{
		public int? LinkId { get; set; }
		public string cFileName { get; set; }
		public string cData { get; set; }
	}
}

namespace FenteRio.Data.Models.FeedbackModel
{
	using System;

	/// <summary>
	/// Feedback given to or received from a colleague.
	/// </summary>
	public partial class Feedback
	{
		public string Author { get; set; }
		public string For { get; set; }
		public DateTime Date { get; set; }
		public string Content { get; set; }

		public string AuthorAndDate
		{
			get { return Author + " - " + Date.ToString("MM/dd/yyyy"); }
		}

		public string ForAndDate
		{
			get { return For + " - " + Date.ToString("MM/dd/yyyy"); }
		}
	}
}

namespace FenteRio.Data.Models
{
	/// <summary>
	/// A course of the "Find a course" list.
	/// </summary>
	public partial class CourseModel
	{
		public string Title { get; set; }
		public string Description { get; set; }
	}
}
