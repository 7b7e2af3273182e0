namespace FenteRio.DataAccess
{
	using System;
	using System.Linq;
	using System.Threading.Tasks;
	using FenteRio.Data.Enumerations;
	using FenteRio.Data.Models.FMLAModel;
	using FenteRio.Data.Models.MessageModel;
	using FenteRio.Data.Models.WebApiModel;

	/// <summary>
	/// Messages ("messages", to an employee or a user) and leave (FMLA) cases.
	/// </summary>
	public partial class DataContext
	{
		/// <summary>
		/// The messages of the signed-in employee (UserType.Employee) or user (UserType.User), newest first.
		/// </summary>
		public async Task<DataResponseList<T>> GetMessages<T>(UserType userType)
		{
			int recipient = HRRecipient(userType);
			return await HRGetList(async () => (await WebApi.List<Message>("messages", new { iRecipientSeq = recipient, nUserType = (int)userType }))
				.OrderByDescending(m => m.dCreatedDate).ThenByDescending(m => m.iSeq)
				.Select(m => Newtonsoft.Json.Linq.JToken.FromObject(m).ToObject<T>()));
		}

		/// <summary>
		/// Marks a message read.
		/// </summary>
		public async Task<DataResponse<bool>> MarkAsRead(int messageSeq)
		{
			return await HRSend(async () => await WebApi.Patch("messages", new { iSeq = messageSeq }, new { lRead = true }) > 0);
		}

		/// <summary>
		/// Sends a message to an employee or a user (recipientSeq), from the signed-in person.
		/// </summary>
		public async Task<DataResponse<Message>> SendNotification(string title, string body, int recipientSeq, UserType userType)
		{
			var message = new Message
			{
				iRecipientSeq = recipientSeq,
				nUserType = (int)userType,
				cSenderName = Profile?.User?.cName ?? (Profile?.Employee?.cFirstName + " " + Profile?.Employee?.cLastName).Trim(),
				cTitle = title,
				cMessage = body,
				dCreatedDate = DateTime.Now
			};
			return await HRSend(() => WebApi.Save("messages", message, "iSeq"));
		}

		int HRRecipient(UserType userType)
		{
			return userType == UserType.User ? Profile?.User?.iSeq ?? 0 : HREmployeeSeq;
		}

		/// <summary>
		/// The leave cases: the signed-in employee's own, or everyone's for a user.
		/// </summary>
		public async Task<DataResponseList<T>> GetFMLACasesSummary<T>()
		{
			object filter = CurrentProfileType == ProfileType.Employee ? new { iEmployeeSeq = HREmployeeSeq } : null;
			return await HRGetList(async () => (await WebApi.List<FMLACasesSummary>("fmlacases", filter))
				.OrderBy(c => c.cFullName).ThenByDescending(c => c.dStartDate)
				.Select(c => Newtonsoft.Json.Linq.JToken.FromObject(c).ToObject<T>()));
		}

		/// <summary>
		/// The days taken under a case, by date.
		/// </summary>
		public async Task<DataResponseList<T>> GetFMLACasesDetail<T>(int requestId, int caseId)
		{
			return await HRGetList(async () => (await WebApi.List<FMLACasesDetail>("fmlacasedetails", new { iReqID = requestId, iCaseID = caseId }))
				.OrderBy(d => d.dDate)
				.Select(d => Newtonsoft.Json.Linq.JToken.FromObject(d).ToObject<T>()));
		}
	}
}
