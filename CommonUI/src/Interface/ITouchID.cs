/*
 * Contract for platform code that reports whether touch hardware exists and asynchronously
 * authenticates the user.
 */
namespace CommonUI.Interface
{
    using System.Threading.Tasks;

    public interface ITouchID
    {
        bool HasTouchDevice();
        Task<bool> AuthenticateUser();
    }
}
