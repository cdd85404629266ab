using System;

#pragma warning disable
namespace BestHTTP.Authentication
{
    /// <summary>
    /// Stores authentication data.
    /// </summary>
    public sealed class Credentials
    {
        /// <summary>
        /// Gets or sets the type of the authentication. Its default value is <see cref="Authentication.AuthenticationTypes.Unknown"/>.
        /// </summary>
        public AuthenticationTypes Type { get; private set; }

        /// <summary>
        /// UserName part of authentication data.
        /// </summary>
        public string UserName { get; private set; }

        /// <summary>
        /// Password part of authentication data.
        /// </summary>
        public string Password { get; private set; }

        /// <summary>
        /// Leaves Type as Unknown, the default named in the Type summary.
        /// </summary>
        public Credentials(string userName, string password) : this(AuthenticationTypes.Unknown, userName, password) { }

        /// <summary>
        /// Values are stored as given; neither string is checked for null or empty.
        /// </summary>
        public Credentials(AuthenticationTypes type, string userName, string password)
        {
            this.Type = type;
            this.UserName = userName;
            this.Password = password;
        }
    }
}
