/*
 * Base class for service objects. It keeps at most one open DbAccess per connection set name,
 * traces exceptions and rethrows them on request, and builds select statements for entity types
 * through DataEntityBase. GetDbAccess disposes any access already held for that set before
 * creating a new one, so a caller must not keep using an older object for the same set.
 * ReturnDbAccess is the matching call that disposes and forgets it.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.ExceptionServices;

using Obvotra.DataAccess;
using Obvotra.Services.DataServices;

namespace Obvotra.ServiceShare
{
    /// <summary>
    /// 服务对象基类：按连接集合名称取得和归还数据库访问，处理异常，构造实体查询语句
    /// </summary>
    public class ServiceObjectBase
    {
        /// <summary>
        /// Keyed by set name and held per instance, so two service objects never share an access.
        /// </summary>
        private Hashtable dbAccesses = new Hashtable();

        /// <summary>
        /// 取得连接集合的数据库访问(打开连接)
        /// </summary>
        protected DbAccess GetDbAccess(string setName)
        {
            ReturnDbAccess(setName);
            DbAccess dbAccess = new DbAccess(setName);
            dbAccesses[setName] = dbAccess;
            return dbAccess;
        }

        /// <summary>
        /// 归还连接集合的数据库访问(关闭连接)
        /// </summary>
        protected void ReturnDbAccess(string setName)
        {
            DbAccess dbAccess = dbAccesses[setName] as DbAccess;
            // Returning a set that was never fetched, or returning it twice, does nothing.
            if (dbAccess == null)
                return;
            dbAccesses.Remove(setName);
            dbAccess.Dispose();
        }

        /// <summary>
        /// 记录异常到宿主的跟踪日志，需要时再抛出
        /// </summary>
        protected void HandleException(Exception ex, bool rethrow)
        {
            Trace.TraceError(ex.ToString());
            if (rethrow)
                ExceptionDispatchInfo.Capture(ex).Throw();
        }

        /// <summary>
        /// 构造实体表的查询语句：select 列 from 表
        /// </summary>
        protected string MakeSelectSql(Type type)
        {
            return MakeSelectSql(type, null);
        }

        /// <summary>
        /// 构造实体表的查询语句：select 别名.列 from 表 别名
        /// </summary>
        protected string MakeSelectSql(Type type, string alias)
        {
            return DataEntityBase.GetSelectSql(type, alias);
        }
    }
}
