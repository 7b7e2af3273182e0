namespace FenteRio.DataAccess
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Threading.Tasks;
	using FenteRio.Data.Models.AnnouncementModel;
	using FenteRio.Data.Models.Base.FeedPostModel;
	using FenteRio.Data.Models.DocLibraryFileModel;
	using FenteRio.Data.Models.FeedPostModel;
	using FenteRio.Data.Models.WebApiModel;

	public partial interface IDataContext
	{
		Task<DataResponse<PagedResponse<FeedPost>>> GetFeedList(int pageNumber, int pageSize);
		Task<DataResponse<FeedPost>> GetFeed(int feedId);
		Task<DataResponse<FeedPost>> SaveFeedPost(FeedPost post);
		Task<DataResponse<bool>> DeleteFeedPost(FeedPost post);
		Task<DataResponse<FeedPost>> PostLike(int feedId);
		Task<DataResponse<FeedPost>> DeleteLike(int feedId, int likeId);
		Task<DataResponse<Stream>> GetFile(int fileId);
		Task<DataResponse<DocLibraryFile>> UploadFile(Stream stream, string fileName);
		Task<DataResponse<bool>> DeleteFile(int fileId);
		Task<DataResponse<Announcement>> GetAnnouncement();
	}

	/// <summary>
	/// The home feed: posts ("feeds", key Id), their likes, their pictures ("files", key LinkId) and the announcement.
	/// </summary>
	public partial class DataContext
	{
		/// <summary>
		/// A page of the posts that haven't ended: pinned first, then the newest.
		/// </summary>
		public async Task<DataResponse<PagedResponse<FeedPost>>> GetFeedList(int pageNumber, int pageSize)
		{
			return await HRGet(async () =>
			{
				var posts = (await WebApi.List<FeedPost>("feeds"))
					.Where(p => p.EndDate == null || p.EndDate.Value.Date >= DateTime.Today)
					.OrderByDescending(p => p.Pinned).ThenByDescending(p => p.Modified);
				return HRPage(posts, pageNumber, pageSize);
			});
		}

		public async Task<DataResponse<FeedPost>> GetFeed(int feedId)
		{
			return await HRGet(() => WebApi.One<FeedPost>("feeds", new { Id = feedId }));
		}

		/// <summary>
		/// Stores a new or changed post. A pinned post takes the pin from the others.
		/// </summary>
		public async Task<DataResponse<FeedPost>> SaveFeedPost(FeedPost post)
		{
			return await HRSend(async () =>
			{
				if (post.Pinned)
				{
					await WebApi.Patch("feeds", new { Pinned = true }, new { Pinned = false });
				}
				if (post.Id == 0)
				{
					post.Created = DateTime.UtcNow;
					post.cAuthor = Profile?.User?.cName ?? (Profile?.Employee?.cFirstName + " " + Profile?.Employee?.cLastName).Trim();
				}
				post.Modified = DateTime.UtcNow;
				post.Version++;
				post.LikesCount = post.PostLikes.Count;
				return await WebApi.Save("feeds", post, "Id");
			});
		}

		/// <summary>
		/// Removes a post and its pictures.
		/// </summary>
		public async Task<DataResponse<bool>> DeleteFeedPost(FeedPost post)
		{
			return await HRSend(async () =>
			{
				foreach (PostAttachment attachment in post.PostAttachments ?? new List<PostAttachment>())
				{
					await WebApi.Delete("files", new { LinkId = attachment.FileId });
				}
				return await WebApi.Delete("feeds", new { Id = post.Id }) > 0;
			});
		}

		/// <summary>
		/// The signed-in employee likes a post.
		/// </summary>
		public async Task<DataResponse<FeedPost>> PostLike(int feedId)
		{
			string employeeId = Profile?.Employee?.EmpID?.Trim();
			return await HRChangeLikes(feedId, likes =>
			{
				if (!likes.Any(l => l.EmployeeId == employeeId))
				{
					likes.Add(new PostLike { Id = likes.Select(l => l.Id).DefaultIfEmpty(0).Max() + 1, EmployeeId = employeeId });
				}
			});
		}

		public async Task<DataResponse<FeedPost>> DeleteLike(int feedId, int likeId)
		{
			return await HRChangeLikes(feedId, likes => likes.RemoveAll(l => l.Id == likeId));
		}

		async Task<DataResponse<FeedPost>> HRChangeLikes(int feedId, Action<List<PostLike>> change)
		{
			return await HRSend(async () =>
			{
				FeedPost post = await WebApi.One<FeedPost>("feeds", new { Id = feedId });
				if (post == null)
				{
					throw new InvalidOperationException("The post " + feedId + " no longer exists");
				}
				change(post.PostLikes);
				post.LikesCount = post.PostLikes.Count;
				return await WebApi.Save("feeds", post, "Id");
			});
		}

		/// <summary>
		/// The bytes of a stored file.
		/// </summary>
		public async Task<DataResponse<Stream>> GetFile(int fileId)
		{
			return await HRGet(async () =>
			{
				DocLibraryFile file = await WebApi.One<DocLibraryFile>("files", new { LinkId = fileId });
				return file == null ? null : (Stream)new MemoryStream(Convert.FromBase64String(file.cData ?? ""));
			});
		}

		/// <summary>
		/// Stores a file; its new id comes back in LinkId.
		/// </summary>
		public async Task<DataResponse<DocLibraryFile>> UploadFile(Stream stream, string fileName)
		{
			return await HRSend(async () =>
			{
				using (var bytes = new MemoryStream())
				{
					await stream.CopyToAsync(bytes);
					return await WebApi.Save("files", new DocLibraryFile { LinkId = 0, cFileName = fileName, cData = Convert.ToBase64String(bytes.ToArray()) }, "LinkId");
				}
			});
		}

		public async Task<DataResponse<bool>> DeleteFile(int fileId)
		{
			return await HRSend(async () => await WebApi.Delete("files", new { LinkId = fileId }) > 0);
		}

		/// <summary>
		/// The latest published announcement; one with Published false when there is none.
		/// </summary>
		public async Task<DataResponse<Announcement>> GetAnnouncement()
		{
			return await HRGet(async () => (await WebApi.List<Announcement>("announcements", new { Published = true }))
				.OrderByDescending(a => a.iSeq).FirstOrDefault() ?? new Announcement());
		}
	}
}
