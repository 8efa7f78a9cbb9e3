/*
 * Wraps one open ADO.NET connection named in the configuration file, with positional parameters
 * and at most one transaction at a time. Commands created after BeginTransaction join that
 * transaction, and Commit or Rollback clears it. Dispose rolls back any transaction still open
 * before closing, so leaving a using block through an exception undoes uncommitted work.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace Obvotra.DataAccess
{
    /// <summary>
    /// 连接集合的数据库访问：一个连接，语句参数按 @p0、@p1… 的顺序给出
    /// </summary>
    public class DbAccess : IDisposable
    {
        private DbConnection connection;
        private DbTransaction transaction;

        /// <summary>
        /// 打开连接集合的连接(配置文件 connectionStrings 中的名称)
        /// </summary>
        public DbAccess(string setName)
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[setName];
            if (settings == null)
                throw new ConfigurationErrorsException("连接集合未定义: " + setName);
            // The provider comes from the entry's providerName, and the connection is opened at
            // once, so every instance must be disposed.
            connection = DbProviderFactories.GetFactory(settings.ProviderName).CreateConnection();
            connection.ConnectionString = settings.ConnectionString;
            connection.Open();
        }

        /// <summary>
        /// 执行查询并填充数据表，返回行数
        /// </summary>
        public int ExecQuery(string sql, DataTable dt, params object[] values)
        {
            using (DbCommand cmd = CreateCommand(sql, values))
            using (DbDataReader reader = cmd.ExecuteReader())
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    string name = reader.GetName(i);
                    string column = name;
                    // A repeated result column is renamed by appending a counter: a second ListNo
                    // becomes ListNo1 and a third ListNo2, so neither matches a field named
                    // ListNo.
                    for (int n = 1; dt.Columns.Contains(column); n++)
                        column = name + n;
                    dt.Columns.Add(column, reader.GetFieldType(i));
                }
                object[] row = new object[reader.FieldCount];
                int count = 0;
                while (reader.Read())
                {
                    // The buffer array is reused across rows; Rows.Add copies its values into a
                    // new row.
                    reader.GetValues(row);
                    dt.Rows.Add(row);
                    count++;
                }
                return count;
            }
        }

        /// <summary>
        /// 执行更新语句，返回影响的行数
        /// </summary>
        public int ExecNonQuery(string sql, params object[] values)
        {
            using (DbCommand cmd = CreateCommand(sql, values))
                return cmd.ExecuteNonQuery();
        }

        public void BeginTransaction()
        {
            transaction = connection.BeginTransaction();
        }

        public void Commit()
        {
            transaction.Commit();
            transaction = null;
        }

        public void Rollback()
        {
            transaction.Rollback();
            transaction = null;
        }

        private DbCommand CreateCommand(string sql, object[] values)
        {
            DbCommand cmd = connection.CreateCommand();
            cmd.CommandText = sql;
            // The transaction is set on each command so statements run inside the open
            // transaction, or in none when it is null.
            cmd.Transaction = transaction;
            for (int i = 0; i < values.Length; i++)
            {
                DbParameter parameter = cmd.CreateParameter();
                parameter.ParameterName = "@p" + i;
                // Parameters are named by position, so @p0 carries values[0]. A null value is sent
                // as DBNull.
                parameter.Value = values[i] == null ? DBNull.Value : values[i];
                cmd.Parameters.Add(parameter);
            }
            return cmd;
        }

        public void Dispose()
        {
            // A transaction still open at this point was never committed, so it is rolled back
            // before the connection closes.
            if (transaction != null)
                Rollback();
            connection.Close();
        }
    }
}
