// Stand-in for the SQL Server ADO.NET provider (System.Data.SqlClient), which this machine cannot
// reach: a DbProviderFactory over PostgreSQL (Npgsql) that does what SQL Server does and PostgreSQL
// does not, for the T-SQL that the service sends. Registered in App.config under its own name.
using System.Data.Common;

namespace SqlServerStandIn
{
    public sealed class SqlServerFactory : DbProviderFactory
    {
        public static readonly SqlServerFactory Instance = new SqlServerFactory();

        public override DbConnection CreateConnection()
        {
            return new SqlServerConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new SqlServerCommand();
        }
    }
}
