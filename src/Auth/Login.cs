/*
 * Serializable email and password pair that ApiAuth posts as JSON to log in.
 */
namespace BriraDor.Unity.Elements.Runtime.Auth
{
	[System.Serializable]
	public class Login
	{
		public string Email;
		public string Password;

		public Login()
		{
		}

		public Login(string email, string password)
		{
			Email = email;
			Password = password;
		}
	}
}
