namespace FenteRio.Data.Models
{
	using System.Collections.Generic;

	/// <summary>
	/// One field of a self-service form as the client set it up: its key and its caption.
	/// </summary>
	public partial class HRFormField
	{
		public string Name { get; set; }
		public string Text { get; set; }
	}

	/// <summary>
	/// The set-up of a self-service form (section cSection): may the employee edit it, and which fields show.
	/// </summary>
	public partial class HRFormConfig<TField> where TField : HRFormField
	{
		public string cSection { get; set; }
		public bool AllowEdit { get; set; }
		public List<TField> FieldList { get; set; } = new List<TField>();
	}

	/// <summary>
	/// A caption and value row of the HR profile; iType 1 is a phone number, 2 an e-mail address.
	/// </summary>
	public partial class HRProfileListItem
	{
		public string cCaption { get; set; }
		public string cValue { get; set; }
		public string cField { get; set; }
		public int iType { get; set; }
		public bool bShowLink { get; set; }
	}
}

namespace FenteRio.Data.Models.Base.PersonalInformationModel
{
	/// <summary>
	/// A renamed caption of one of the custom phone fields (PhoneNbr1..3).
	/// </summary>
	public partial class CustomFieldTextChanged
	{
		public string FieldName { get; set; }
		public string OriginalFieldText { get; set; }
		public string NewFieldText { get; set; }
	}
}

namespace FenteRio.Data.Models.PersonalInformationModel
{
	using System;
	using System.Collections.Generic;

	public partial class PersonalInformationField : HRFormField
	{
	}

	/// <summary>
	/// An employee's own name, birth, address, phones and e-mails.
	/// </summary>
	public partial class PersonalInformationData
	{
		public int iEmployeeSeq { get; set; }
		public string EmployeeId { get; set; }
		public string FirstName { get; set; }
		public string MiddleName { get; set; }
		public string LastName { get; set; }
		public string NickName { get; set; }
		public string PreviousName { get; set; }
		public DateTime? BirthDate { get; set; }
		public string Sex { get; set; }
		public string Smoker { get; set; }
		public string MaritalStatus { get; set; }
		public string Country { get; set; }
		public string StreetLine1 { get; set; }
		public string StreetLine2 { get; set; }
		public string City { get; set; }
		public string StateProvince { get; set; }
		public string ZipPostalCode { get; set; }
		/// <summary>
		/// The whole address, lines parted by "&lt;br /&gt;".
		/// </summary>
		public string EmpAddress { get; set; }
		public string HomePhone { get; set; }
		public string WorkPhone { get; set; }
		public string Email1 { get; set; }
		public string Email2 { get; set; }
		public string CustomField1 { get; set; }
		public string CustomField2 { get; set; }
		public string CustomField3 { get; set; }
	}

	public partial class PersonalInformationResponse
	{
		public PersonalInformationData Data { get; set; }
		public HRFormConfig<PersonalInformationField> Config { get; set; }
	}

	/// <summary>
	/// A change of personal information: the data as read, as edited, and the renamed phone captions.
	/// </summary>
	public partial class PersonalInformationPost
	{
		public PersonalInformationData OriginalData { get; set; }
		public PersonalInformationData NewData { get; set; }
		public List<FenteRio.Data.Models.Base.PersonalInformationModel.CustomFieldTextChanged> CustomFieldTextChangedList { get; set; }
	}

	public partial class CustomFieldTextChanged : FenteRio.Data.Models.Base.PersonalInformationModel.CustomFieldTextChanged
	{
	}
}

namespace FenteRio.Data.Models.DependentModel
{
	using System;

	/// <summary>
	/// A family member of the employee. IdToken is its key; an inactivated one stays with IsActive false.
	/// </summary>
	public partial class DependentData
	{
		public string IdToken { get; set; }
		public int iEmployeeSeq { get; set; }
		public int Index { get; set; }
		public bool IsActive { get; set; } = true;
		public string FirstName { get; set; } = "";
		public string MiddleName { get; set; } = "";
		public string LastName { get; set; } = "";
		public string Relationship { get; set; } = "";
		public DateTime? BirthDate { get; set; }
		public string Sex { get; set; } = "";
		public string Smoker { get; set; } = "";
		public string Student { get; set; } = "";
		public string Disabled { get; set; } = "";
		public string SameResidence { get; set; } = "";
		public string Country { get; set; } = "";
		public string StreetLine1 { get; set; } = "";
		public string StreetLine2 { get; set; } = "";
		public string City { get; set; } = "";
		public string StateProvince { get; set; } = "";
		public string ZipPostalCode { get; set; } = "";
		public string Phone { get; set; } = "";
		public string SSN { get; set; } = "";
	}

	/// <summary>
	/// A change of a dependent: the data as read (null when adding) and as edited.
	/// </summary>
	public partial class DependentPost
	{
		public DependentData OriginalData { get; set; }
		public DependentData NewData { get; set; }
	}

	public partial class DependentResponse : FenteRio.Data.Models.Base.DependentModel.DependentResponse
	{
	}

	public partial class DependentResponseList : FenteRio.Data.Models.Base.DependentModel.DependentResponseList
	{
	}
}

namespace FenteRio.Data.Models.Base.DependentModel
{
	using System.Collections.Generic;
	using FenteRio.Data.Models.DependentModel;

	public partial class DependentField : HRFormField
	{
	}

	public partial class DependentResponse
	{
		public DependentData Data { get; set; }
		public HRFormConfig<DependentField> Config { get; set; }
	}

	public partial class DependentResponseList
	{
		public List<DependentData> Data { get; set; } = new List<DependentData>();
		public HRFormConfig<DependentField> Config { get; set; }
	}
}

namespace FenteRio.Data.Models.EmergencyContactModel
{
	using System.Collections.Generic;

	/// <summary>
	/// An emergency contact of an employee. IdToken is its key; Id its place in the list shown.
	/// </summary>
	public partial class EmergencyContact
	{
		public string IdToken { get; set; }
		public int Id { get; set; }
		public int iEmployeeSeq { get; set; }
		public string Name { get; set; }
		public string Relationship { get; set; }
		public string HomePhone { get; set; }
		public string WorkPhone { get; set; }
		public string OtherPhone { get; set; }
		/// <summary>
		/// The rows the HR profile shows for the contact.
		/// </summary>
		public List<HRProfileListItem> displayList { get; set; }
	}
}

namespace FenteRio.Data.Models.Base.EmergencyContactModel
{
	using System.Collections.Generic;
	using FenteRio.Data.Models.EmergencyContactModel;

	public partial class EmergencyContactField : HRFormField
	{
	}

	public partial class EmergencyContactListDto
	{
		public List<EmergencyContact> Data { get; set; } = new List<EmergencyContact>();
		public HRFormConfig<EmergencyContactField> Config { get; set; }
	}
}
