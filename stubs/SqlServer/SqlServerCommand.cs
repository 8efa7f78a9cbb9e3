// Stand-in for a SQL Server command: turns the T-SQL that PostgreSQL does not take into its
// PostgreSQL form (IsNull, select Top N, update ... from, count(*) as int) and sends parameters
// untyped (bool as 1/0), so that the server converts them to the column's type as SQL Server does.
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn
{
    public sealed class SqlServerCommand : DbCommand
    {
        private readonly NpgsqlCommand inner = new NpgsqlCommand();
        private SqlServerConnection connection;
        private string commandText;

        public override string CommandText
        {
            get { return commandText; }
            set { commandText = value; }
        }

        public override int CommandTimeout
        {
            get { return inner.CommandTimeout; }
            set { inner.CommandTimeout = value; }
        }

        public override CommandType CommandType
        {
            get { return inner.CommandType; }
            set { inner.CommandType = value; }
        }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource
        {
            get { return inner.UpdatedRowSource; }
            set { inner.UpdatedRowSource = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set
            {
                connection = (SqlServerConnection)value;
                inner.Connection = connection == null ? null : connection.Inner;
            }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return inner.Parameters; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return inner.Transaction; }
            set { inner.Transaction = (NpgsqlTransaction)value; }
        }

        public override void Cancel()
        {
            inner.Cancel();
        }

        /// <summary>
        /// Does nothing here. SqlCommand.Prepare instead creates a prepared version of the command
        /// on the server.
        /// </summary>
        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter()
        {
            return inner.CreateParameter();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            Translate();
            return inner.ExecuteReader(behavior);
        }

        public override int ExecuteNonQuery()
        {
            Translate();
            return inner.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            Translate();
            return inner.ExecuteScalar();
        }

        private void Translate()
        {
            inner.CommandText = ToPostgreSql(commandText);
            foreach (NpgsqlParameter parameter in inner.Parameters)
            {
                object value = parameter.Value;
                // SqlCommand sends each parameter with its own type. Here any DbType or
                // NpgsqlDbType the caller set is dropped, and the value goes as invariant text.
                parameter.NpgsqlDbType = NpgsqlDbType.Unknown;
                if (value == null || value is DBNull)
                    parameter.Value = DBNull.Value;
                else if (value is bool)
                    parameter.Value = (bool)value ? "1" : "0";
                else
                    parameter.Value = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// The T-SQL of the service in PostgreSQL's form.
        /// </summary>
        public static string ToPostgreSql(string sql)
        {
            RegexOptions options = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            sql = Regex.Replace(sql, @"\bIsNull\s*\(", "coalesce(", options);
            sql = Regex.Replace(sql, @"\bcount\s*\(\s*\*\s*\)", "cast(count(*) as int)", options);
            // update T set ... from T b where ...  ->  update T b set ... where ...
            sql = Regex.Replace(sql, @"^\s*update\s+(\w+)\s+set\s+(.*?)\s+from\s+\1\s+(\w+)\s+where\s+(.*)$",
                "update $1 $3 set $2 where $4", options);
            // select Top N ...  ->  select ... limit N, at the end of that select
            Match top;
            while ((top = Regex.Match(sql, @"\bselect\s+(distinct\s+)?(top\s+(\d+)\s+)", options)).Success)
            {
                sql = sql.Remove(top.Groups[2].Index, top.Groups[2].Length);
                int end = top.Index, depth = 0;
                for (; end < sql.Length && depth >= 0; end++)
                    depth += sql[end] == '(' ? 1 : sql[end] == ')' ? -1 : 0;
                if (depth < 0)
                    end--;
                sql = sql.Insert(end, " limit " + top.Groups[3].Value + " ");
            }
            return sql;
        }
    }
}
