/*
 * Contract for saving, deleting and checking a stored username and password pair.
 */
namespace CylaNix.Interfaces
{
    public interface ICredentialsService
    {
        string Username { get; }

        string Password { get; }

        void SaveCredentials(string username, string password);
        void DeleteCredentials();
        bool DoCredentialsExist();
    }
}
