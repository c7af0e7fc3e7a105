using System.Configuration;

namespace DatabaseEngine
{
    public class DBConnection
    {
        /// <summary>
        /// Returns a new, not yet opened connection on the "ConnectionString" app setting. The
        /// callers open and close it themselves.
        /// </summary>
        public static System.Data.SqlClient.SqlConnection OpenConnection()
        {
            return new System.Data.SqlClient.SqlConnection(ConfigurationSettings.AppSettings.Get("ConnectionString"));
        }
    }
}
