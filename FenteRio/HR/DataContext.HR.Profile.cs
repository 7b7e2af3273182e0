namespace FenteRio.DataAccess
{
	using System;
	using System.Linq;
	using System.Threading.Tasks;
	using Newtonsoft.Json.Linq;
	using FenteRio.Data.Enumerations;
	using FenteRio.Data.Models.Base.DependentModel;
	using FenteRio.Data.Models.Base.EmergencyContactModel;
	using FenteRio.Data.Models.CompensationInformationModel;
	using FenteRio.Data.Models.EmergencyContactModel;
	using FenteRio.Data.Models.EmployeeModel;
	using FenteRio.Data.Models.EmploymentInformationModel;
	using FenteRio.Data.Models.FieldConfigurationModel;
	using FenteRio.Data.Models.JobInformationModel;
	using FenteRio.Data.Models.MyCompanyModel;
	using FenteRio.Data.Models.PersonalInformationModel;
	using FenteRio.Data.Models.WebApiModel;
	using DependentData = FenteRio.Data.Models.DependentModel.DependentData;
	using DependentPost = FenteRio.Data.Models.DependentModel.DependentPost;
	using DependentResponse = FenteRio.Data.Models.DependentModel.DependentResponse;
	using DependentResponseList = FenteRio.Data.Models.DependentModel.DependentResponseList;

	public partial interface IDataContext
	{
		MyCompanyConfig MyCompanyConfig { get; set; }
		Task<DataResponse<MyCompanyConfig>> GetMyCompanyConfig();
		Task<DataResponse<EmployeeHRProfile>> GetEmployeeHRProfileByID(string employeeId);
		Task<DataResponse<PersonalInformationResponse>> GetPersonalInformationByEmpUID(int employeeSeq);
		Task<DataResponse<EmployeeEmploymentInformation>> GetEmploymentInformation(int employeeSeq);
		Task<DataResponseList<CompensationInformation>> GetCompensationInformation(int employeeSeq);
		Task<DataResponseList<EmergencyContact>> GetEmergencyContactListByEmpUID(int employeeSeq);
		Task<DataResponse<JobInformation>> GetJobInformation(int employeeSeq);
		Task<DataResponseList<FieldConfiguration>> GetMyTeamFieldConfiguration(string section);
	}

	/// <summary>
	/// Personal information, family, emergency contacts, the company directory and the HR profiles of colleagues.
	/// Records are kept per employee (iEmployeeSeq); each form's set-up is in "formconfigs" by section.
	/// </summary>
	public partial class DataContext
	{
		/// <summary>
		/// What the company directory and the HR profile show; filled by GetMyCompanyConfig.
		/// </summary>
		public MyCompanyConfig MyCompanyConfig { get; set; } = new MyCompanyConfig();

		public async Task<DataResponse<MyCompanyConfig>> GetMyCompanyConfig()
		{
			return await HRGet(() => WebApi.One<MyCompanyConfig>("mycompanyconfigs"));
		}

		/// <summary>
		/// The signed-in employee's own personal information.
		/// </summary>
		public async Task<DataResponse<PersonalInformationResponse>> GetPersonalInformation()
		{
			return await HRPersonalInformation(HREmployeeSeq, "PersonalInformation");
		}

		/// <summary>
		/// A colleague's personal information as My Team shows it (form MyTeamPersonalInformation).
		/// </summary>
		public async Task<DataResponse<PersonalInformationResponse>> GetPersonalInformationByEmpUID(int employeeSeq)
		{
			return await HRPersonalInformation(employeeSeq, "MyTeamPersonalInformation");
		}

		async Task<DataResponse<PersonalInformationResponse>> HRPersonalInformation(int employeeSeq, string section)
		{
			return await HRGet(async () =>
			{
				PersonalInformationData data = await WebApi.One<PersonalInformationData>("personalinformation", new { iEmployeeSeq = employeeSeq });
				if (data == null)
				{
					return null;
				}
				if (string.IsNullOrEmpty(data.EmpAddress))
				{
					string place = ((data.City ?? "") + " " + (data.StateProvince ?? "") + " " + (data.ZipPostalCode ?? "")).Trim();
					data.EmpAddress = string.Join("<br />", new[] { data.StreetLine1, data.StreetLine2, place, data.Country }.Where(s => !string.IsNullOrWhiteSpace(s)));
				}
				var config = await HRConfigOf<PersonalInformationField>(section);
				EmployeeHRProfile profile = await WebApi.One<EmployeeHRProfile>("employeehrprofiles", new { iSeq = employeeSeq });
				string[] captions = { profile?.cPhoneDesc1, profile?.cPhoneDesc2, profile?.cPhoneDesc3 };
				foreach (var field in config.FieldList.Where(f => f.Name != null && f.Name.StartsWith("PhoneNbr")))
				{
					int n = field.Name.Last() - '1';
					if (n >= 0 && n < 3 && !string.IsNullOrEmpty(captions[n]))
					{
						field.Text = captions[n];
					}
				}
				return new PersonalInformationResponse { Data = data, Config = config };
			});
		}

		/// <summary>
		/// Stores the edited personal information of the signed-in employee; Data tells whether it was kept.
		/// The phones, e-mail and the employee's own captions of the custom phones also go to their HR profile.
		/// The server refuses a change with an e-mail or phone that is not valid (InvalidDataError, with its message).
		/// </summary>
		public async Task<DataResponse<bool>> SavePersonalInformation(PersonalInformationPost post)
		{
			PersonalInformationData data = post.NewData;
			data.iEmployeeSeq = HREmployeeSeq;
			data.EmployeeId = post.OriginalData?.EmployeeId ?? Profile?.Employee?.EmpID;
			data.EmpAddress = null;
			var profile = new JObject
			{
				["cFullName"] = ((data.FirstName ?? "") + " " + (data.LastName ?? "")).Trim(),
				["cWorkPhone"] = data.WorkPhone,
				["cWorkEmail"] = data.Email1,
				["cPhoneNbr1"] = data.CustomField1,
				["cPhoneNbr2"] = data.CustomField2,
				["cPhoneNbr3"] = data.CustomField3
			};
			foreach (var change in post.CustomFieldTextChangedList ?? Enumerable.Empty<FenteRio.Data.Models.Base.PersonalInformationModel.CustomFieldTextChanged>())
			{
				profile["cPhoneDesc" + change.FieldName.Last()] = change.NewFieldText;
			}
			return await HRCall<bool>("personalInformationSave", new { data, profile });
		}

		/// <summary>
		/// The family members of the signed-in employee, inactivated ones included, with the columns
		/// of the list (form DependentList); one of them with the fields of the edit form (Dependent).
		/// </summary>
		public async Task<DataResponse<DependentResponseList>> GetDependentList()
		{
			return await HRGet(async () => new DependentResponseList
			{
				Data = (await WebApi.List<DependentData>("dependents", new { iEmployeeSeq = HREmployeeSeq })).OrderByDescending(d => d.IsActive).ToList(),
				Config = await HRConfigOf<DependentField>("DependentList")
			});
		}

		public async Task<DataResponse<DependentResponse>> GetDependentDetail(string idToken)
		{
			return await HRGet(async () =>
			{
				DependentData data = string.IsNullOrEmpty(idToken) ? new DependentData { iEmployeeSeq = HREmployeeSeq } : await WebApi.One<DependentData>("dependents", new { IdToken = idToken, iEmployeeSeq = HREmployeeSeq });
				return data == null ? null : new DependentResponse { Data = data, Config = await HRConfigOf<DependentField>("Dependent") };
			});
		}

		/// <summary>
		/// Adds a dependent (OriginalData null) or changes one; Data tells whether it was kept.
		/// </summary>
		public async Task<DataResponse<bool>> SaveDependentDetail(DependentPost post)
		{
			return await HRSend(async () =>
			{
				DependentData data = post.NewData;
				data.IdToken = post.OriginalData?.IdToken;
				data.iEmployeeSeq = HREmployeeSeq;
				data.IsActive = post.OriginalData?.IsActive ?? true;
				return await WebApi.Save("dependents", data, "IdToken") != null;
			});
		}

		/// <summary>
		/// Inactivates a dependent: it stays in the list, marked inactive.
		/// </summary>
		public async Task<DataResponse<bool>> DeleteDependent(string idToken)
		{
			return await HRSend(async () => await WebApi.Patch("dependents", new { IdToken = idToken, iEmployeeSeq = HREmployeeSeq }, new { IsActive = false }) > 0);
		}

		/// <summary>
		/// The signed-in employee's emergency contacts with the form set-up.
		/// </summary>
		public async Task<DataResponse<EmergencyContactListDto>> GetEmergencyContactList()
		{
			return await HRGet(async () => new EmergencyContactListDto
			{
				Data = await WebApi.List<EmergencyContact>("emergencycontacts", new { iEmployeeSeq = HREmployeeSeq }),
				Config = await HRConfigOf<EmergencyContactField>("EmergencyContact")
			});
		}

		public async Task<DataResponseList<EmergencyContact>> GetEmergencyContactListByEmpUID(int employeeSeq)
		{
			return await HRGetList(async () => (await WebApi.List<EmergencyContact>("emergencycontacts", new { iEmployeeSeq = employeeSeq })).AsEnumerable());
		}

		public async Task<DataResponse<EmergencyContact>> SaveMyEmergencyContact(EmergencyContact contact)
		{
			return await HRSend(async () =>
			{
				contact.iEmployeeSeq = HREmployeeSeq;
				contact.displayList = null;
				return await WebApi.Save("emergencycontacts", contact, "IdToken");
			});
		}

		public async Task<DataResponse<bool>> DeleteMyEmergencyContact(EmergencyContact contact)
		{
			return await HRSend(async () => await WebApi.Delete("emergencycontacts", new { IdToken = contact.IdToken, iEmployeeSeq = HREmployeeSeq }) > 0);
		}

		/// <summary>
		/// A page of the company directory, by name, narrowed to names containing search.
		/// In My Team only the signed-in user's direct reports are listed.
		/// </summary>
		public async Task<DataResponse<PagedResponse<EmployeeHRProfile>>> GetEmployeeDirectory(int pageNumber, int pageSize, string search)
		{
			return await HRGet(async () =>
			{
				var people = (await WebApi.List<EmployeeHRProfile>("employeehrprofiles")).AsEnumerable();
				if (CurrentProfileType == ProfileType.MyTeam)
				{
					int supervisor = Profile?.User?.iSeq ?? 0;
					people = people.Where(p => p.iSupervisorSeq == supervisor);
				}
				if (!string.IsNullOrWhiteSpace(search))
				{
					people = people.Where(p => (p.cFullName ?? "").IndexOf(search.Trim(), StringComparison.OrdinalIgnoreCase) >= 0);
				}
				return HRPage(people.OrderBy(p => p.cFullName), pageNumber, pageSize);
			});
		}

		public async Task<DataResponse<EmployeeHRProfile>> GetEmployeeHRProfileByID(string employeeId)
		{
			return await HRGet(() => WebApi.One<EmployeeHRProfile>("employeehrprofiles", new { cID = employeeId?.Trim() }));
		}

		public async Task<DataResponse<EmployeeEmploymentInformation>> GetEmploymentInformation(int employeeSeq)
		{
			return await HRGet(() => WebApi.One<EmployeeEmploymentInformation>("employmentinformation", new { iEmployeeSeq = employeeSeq }));
		}

		/// <summary>
		/// The pay rates of an employee, newest first.
		/// </summary>
		public async Task<DataResponseList<CompensationInformation>> GetCompensationInformation(int employeeSeq)
		{
			return await HRGetList(async () => (await WebApi.List<CompensationInformation>("compensationinformation", new { iEmployeeSeq = employeeSeq })).OrderByDescending(c => c.StartDate).AsEnumerable());
		}

		public async Task<DataResponse<JobInformation>> GetJobInformation(int employeeSeq)
		{
			return await HRGet(() => WebApi.One<JobInformation>("jobinformation", new { iEmployeeSeq = employeeSeq }));
		}

		/// <summary>
		/// The fields of a My Team profile section (EmploymentInformation, Compensation, EmergencyContact, JobInformation).
		/// </summary>
		public async Task<DataResponseList<FieldConfiguration>> GetMyTeamFieldConfiguration(string section)
		{
			return await HRGetList(async () => (await WebApi.List<FieldConfiguration>("fieldconfigurations", new { cSection = section })).AsEnumerable());
		}
	}
}
