/*
 * Contract for platform code that places a phone call to a given number.
 */
namespace CommonUI.Interface
{
	public interface IPhoneCall
	{
		void MakeCall(string PhoneNumber);
	}
}
