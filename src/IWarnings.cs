/*
 * Declares a contract for checking and toggling warnings by string identifier.
 */
namespace Connect
{
    public interface IWarnings
    {
        bool IsEnabled(string strWarningId);
        void SetEnabled(string strWarningId, bool bEnable);
    }
}
