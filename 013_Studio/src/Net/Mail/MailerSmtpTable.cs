using System.Net.Mail;

namespace Studio.Net.Mail {
	/// <summary>
	/// Shorter constructors chain to the four-argument one, defaulting to no SSL and empty user
	/// name and password, so missing credentials are empty strings rather than null.
	/// </summary>
	public class MailerSmtpTable {
		
		/// <summary>
		/// Initialize class
		/// </summary>
		/// <param name="host">Host</param>
		public MailerSmtpTable(string host)
			: this(host, false)
		{
		}

		/// <summary>
		/// Initialize class with ssl connection
		/// </summary>
		/// <param name="host">Host</param>
		/// <param name="ssl">Ssl</param>
		public MailerSmtpTable(string host, bool ssl)
			: this(host, ssl, string.Empty)
		{			
		}

		/// <summary>
		/// Initialize class with credentials
		/// </summary>
		/// <param name="host">Host</param>
		/// <param name="ssl">Ssl</param>
		/// <param name="userName">User name</param>
		public MailerSmtpTable(string host, bool ssl, string userName)
			: this(host, ssl, userName, string.Empty)
		{
		}
		
		/// <summary>
		/// Initialize class with credentials
		/// </summary>
		/// <param name="host">Host</param>
		/// <param name="ssl">Ssl</param>
		/// <param name="userName">User Name</param>
		/// <param name="password">Password</param>
		public MailerSmtpTable(string host, bool ssl, string userName, string password) {

			// Host is stored unchecked: a null or empty value is kept as given, and its private
			// setter means it cannot change after construction.
			Host = host;
			Ssl = ssl;
			UserName = userName;
			Password = password;
		}
		
		/// <summary>
		/// Host
		/// </summary>
		public string Host { get; private set; }
		
		/// <summary>
		/// Ssl
		/// </summary>
		public bool Ssl { get; set; }
		
		/// <summary>
		/// User Name
		/// </summary>
		public string UserName { get; set; }
		
		/// <summary>
		/// Password
		/// </summary>
		public string Password { get; set; }
		
	}
}
