/*
 * Checks a user name and password against an LDAP server by attempting a simple bind with protocol
 * version 3, optionally over SSL. A successful bind yields true, an empty password yields false,
 * and any bind or connection failure is raised as an exception.
 */
using System;
using System.Web;
using System.DirectoryServices.Protocols;
using System.Net;

namespace FormsAuth
{
    public class LdapAuthentication
    {

        /**
   * Constructor
   */
        public LdapAuthentication()
        {

        }

        /**
        * authenticate the user using LDAP authentication
        *
        * @param string $server
        * @param string $domain
        * @param string $username
        * @param string $password
        * @param bool $useSSL
        *
        * @return boolean
        */
        public bool IsAuthenticated(string server, string domain, string username, string password, bool useSSL)
        {

            try
            {
                LdapDirectoryIdentifier dirid = new LdapDirectoryIdentifier(server);

                LdapConnection ldapConn = new LdapConnection(dirid);

                if (useSSL)
                {
                    ldapConn.SessionOptions.SecureSocketLayer = true;
                }
                ldapConn.AuthType = AuthType.Basic;

                ldapConn.SessionOptions.ProtocolVersion = 3;
                // A null or empty password returns false before any credential is set, so Bind is
                // never attempted without a password.
                if (string.IsNullOrEmpty(password))
                {
                    return false;
                }
                ldapConn.Credential = new NetworkCredential(username, password, domain);

                // Bind throws when the server rejects the credentials or cannot be reached, so
                // reaching the next line means the credentials were accepted.
                ldapConn.Bind();


                return true;
            }
            catch (Exception ex)
            {

                // Rejected credentials also arrive here, so callers get an exception rather than
                // false for a wrong password. Only the inner message text is kept, not the
                // original exception.
                throw new Exception("Error authenticating user. " + ex.Message);
            }

        }

    }
}
