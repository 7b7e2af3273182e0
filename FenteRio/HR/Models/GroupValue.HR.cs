namespace FenteRio.Data.Models.GroupModel
{
	public partial class GroupValue
	{
		/// <summary>
		/// Takes the values of a group value kept as its base type (an expense or timesheet line's group).
		/// </summary>
		public void ConvertedFromBase(FenteRio.Data.Models.Base.GroupModel.GroupValue value)
		{
			iGroupNumber = value.iGroupNumber;
			iGroupUserType = value.iGroupUserType;
			iGroupValueSeq = value.iGroupValueSeq;
			cGroupValue = value.cGroupValue;
			cGroupDisplayText = value.cGroupDisplayText;
			cGroupValueDescription = value.cGroupValueDescription;
			nGPSLatitude = value.nGPSLatitude;
			nGPSLongitude = value.nGPSLongitude;
			nGPSRadius = value.nGPSRadius;
			iUpdate = value.iUpdate;
		}
	}
}
