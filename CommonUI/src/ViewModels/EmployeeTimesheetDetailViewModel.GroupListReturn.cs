/*
 * Maps a group number from 1 to 20 to the same-numbered secondary group value of a linkage details
 * object. Every path yields a string and never null: missing details, a null field or a number
 * outside the range all give an empty string.
 */
using FenteRio.Data.Models;
using Xamarin.Forms;
using GroupModel = FenteRio.Data.Models.GroupModel;

namespace CommonUI.ViewModels
{
    public partial class EmployeeTimesheetDetailViewModel : BaseViewModel
    {
        //Group list return
        private string GroupListReturn(GroupModel.GroupLinkageDetails SecondaryDetails, int GroupNum)
        {
            // Starts as the empty string, so any input that matches no case below returns ""
            // rather than null. That covers a null details object and a group number such as 0, 21
            // or a negative value.
            string returnValue = "";
            // A null details object skips the lookup entirely, and the method returns "".
            if (SecondaryDetails != null)
            {
                // The group number picks the field with the same suffix. For example, GroupNum 7
                // reads iSecondaryGroupValue7, so a stored "North" comes back as "North". No field
                // is read for a number outside 1 to 20.
                switch (GroupNum)
                {
                    case 1:
                        // A null field becomes "", and every case below does the same, so callers
                        // can compare or trim the result without a null check.
                        returnValue = SecondaryDetails.iSecondaryGroupValue1 != null ? SecondaryDetails.iSecondaryGroupValue1 : "";
                        break;
                    case 2:
                        returnValue = SecondaryDetails.iSecondaryGroupValue2 != null ? SecondaryDetails.iSecondaryGroupValue2 : "";
                        break;
                    case 3:
                        returnValue = SecondaryDetails.iSecondaryGroupValue3 != null ? SecondaryDetails.iSecondaryGroupValue3 : "";
                        break;
                    case 4:
                        returnValue = SecondaryDetails.iSecondaryGroupValue4 != null ? SecondaryDetails.iSecondaryGroupValue4 : "";
                        break;
                    case 5:
                        returnValue = SecondaryDetails.iSecondaryGroupValue5 != null ? SecondaryDetails.iSecondaryGroupValue5 : "";
                        break;
                    case 6:
                        returnValue = SecondaryDetails.iSecondaryGroupValue6 != null ? SecondaryDetails.iSecondaryGroupValue6 : "";
                        break;
                    case 7:
                        returnValue = SecondaryDetails.iSecondaryGroupValue7 != null ? SecondaryDetails.iSecondaryGroupValue7 : "";
                        break;
                    case 8:
                        returnValue = SecondaryDetails.iSecondaryGroupValue8 != null ? SecondaryDetails.iSecondaryGroupValue8 : "";
                        break;
                    case 9:
                        returnValue = SecondaryDetails.iSecondaryGroupValue9 != null ? SecondaryDetails.iSecondaryGroupValue9 : "";
                        break;
                    case 10:
                        returnValue = SecondaryDetails.iSecondaryGroupValue10 != null ? SecondaryDetails.iSecondaryGroupValue10 : "";
                        break;
                    case 11:
                        returnValue = SecondaryDetails.iSecondaryGroupValue11 != null ? SecondaryDetails.iSecondaryGroupValue11 : "";
                        break;
                    case 12:
                        returnValue = SecondaryDetails.iSecondaryGroupValue12 != null ? SecondaryDetails.iSecondaryGroupValue12 : "";
                        break;
                    case 13:
                        returnValue = SecondaryDetails.iSecondaryGroupValue13 != null ? SecondaryDetails.iSecondaryGroupValue13 : "";
                        break;
                    case 14:
                        returnValue = SecondaryDetails.iSecondaryGroupValue14 != null ? SecondaryDetails.iSecondaryGroupValue14 : "";
                        break;
                    case 15:
                        returnValue = SecondaryDetails.iSecondaryGroupValue15 != null ? SecondaryDetails.iSecondaryGroupValue15 : "";
                        break;
                    case 16:
                        returnValue = SecondaryDetails.iSecondaryGroupValue16 != null ? SecondaryDetails.iSecondaryGroupValue16 : "";
                        break;
                    case 17:
                        returnValue = SecondaryDetails.iSecondaryGroupValue17 != null ? SecondaryDetails.iSecondaryGroupValue17 : "";
                        break;
                    case 18:
                        returnValue = SecondaryDetails.iSecondaryGroupValue18 != null ? SecondaryDetails.iSecondaryGroupValue18 : "";
                        break;
                    case 19:
                        returnValue = SecondaryDetails.iSecondaryGroupValue19 != null ? SecondaryDetails.iSecondaryGroupValue19 : "";
                        break;
                    case 20:
                        returnValue = SecondaryDetails.iSecondaryGroupValue20 != null ? SecondaryDetails.iSecondaryGroupValue20 : "";
                        break;
                }
            }
            // Holds the chosen field's text, or "" when the details were null, the number was out
            // of range or the field was null.
            return returnValue;
        }
    }
}
