/*
 * Reads and writes DataEntityBase subclasses using SQL generated from their fields. Each query
 * opens its own DbAccess, fills one entity per row through FillData, and reports both no rows and
 * errors as null. Update runs caller SQL and per-entity insert, update or delete statements in one
 * transaction on one connection, so the work either commits as a whole or Dispose rolls it back.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Reflection;
using System.Text;

using Obvotra.DataAccess;

namespace Obvotra.Services.DataServices
{
    /// <summary>
    /// 实体的查询和保存
    /// </summary>
    public class DataEntityManageMain
    {
        private static DataEntityManageMain instance = new DataEntityManageMain();

        public static DataEntityManageMain GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// 按列值相等的条件查询实体；无数据或出错时返回null
        /// </summary>
        public DataEntityBase[] GetWhere(Type type, string[] conNames, object[] conValues, string setName)
        {
            StringBuilder sql = new StringBuilder(DataEntityBase.GetSelectSql(type, null));
            for (int i = 0; i < conNames.Length; i++)
                sql.Append(i == 0 ? " where " : " and ").Append(conNames[i]).Append(" = @p").Append(i);
            return Query(type, sql.ToString(), conValues, setName);
        }

        /// <summary>
        /// 查询表的全部实体；无数据或出错时返回null
        /// </summary>
        public DataEntityBase[] GetAll(Type type, string setName)
        {
            return Query(type, DataEntityBase.GetSelectSql(type, null), new object[0], setName);
        }

        /// <summary>
        /// 在一个事务中执行 preSql，按编辑状态插入、修改、删除实体，再执行 postSql；出错时回滚并返回false
        /// </summary>
        public bool Update(DataEntityBase[] entitys, string[] preSql, string[] postSql, string setName)
        {
            try
            {
                using (DbAccess dbAccess = new DbAccess(setName))
                {
                    dbAccess.BeginTransaction();
                    // preSql and postSql run as plain statements without parameters, and a null
                    // array is skipped.
                    Execute(dbAccess, preSql);
                    if (entitys != null)
                        foreach (DataEntityBase entity in entitys)
                            Save(dbAccess, entity);
                    Execute(dbAccess, postSql);
                    dbAccess.Commit();
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including a missing connection set, is traced and reported only as
                // false.
                Trace.TraceError(ex.ToString());
                return false;
            }
        }

        private static void Execute(DbAccess dbAccess, string[] sqls)
        {
            if (sqls != null)
                foreach (string sql in sqls)
                    dbAccess.ExecNonQuery(sql);
        }

        private static void Save(DbAccess dbAccess, DataEntityBase entity)
        {
            FieldInfo[] columns = DataEntityBase.GetColumns(entity.GetType());
            string table = DataEntityBase.GetTableName(entity.GetType());
            object[] values = new object[columns.Length];
            // Column 0 is the key: it leads the insert column list and forms the where clause, and
            // it is left out of the set list.
            StringBuilder names = new StringBuilder(columns[0].Name);
            StringBuilder places = new StringBuilder("@p0");
            StringBuilder sets = new StringBuilder();
            for (int i = 0; i < columns.Length; i++)
            {
                values[i] = columns[i].GetValue(entity);
                if (i == 0)
                    continue;
                names.Append(",").Append(columns[i].Name);
                places.Append(",@p").Append(i);
                sets.Append(i == 1 ? "" : ",").Append(columns[i].Name).Append(" = @p").Append(i);
            }
            // For T_AttrPrjStuffEntity this yields insert into T_AttrPrjStuff (StuffNo,SectNo)
            // values (@p0,@p1), update T_AttrPrjStuff set SectNo = @p1 where StuffNo = @p0, and
            // delete from T_AttrPrjStuff where StuffNo = @p0. Null fields are written as NULL, and
            // Unchanged entities produce no statement.
            string key = " where " + columns[0].Name + " = @p0";
            if (entity.EditMode == EditMode.Created)
                dbAccess.ExecNonQuery("insert into " + table + " (" + names + ") values (" + places + ")", values);
            else if (entity.EditMode == EditMode.Updated)
                dbAccess.ExecNonQuery("update " + table + " set " + sets + key, values);
            else if (entity.EditMode == EditMode.Deleted)
                dbAccess.ExecNonQuery("delete from " + table + key, values[0]);
        }

        private static DataEntityBase[] Query(Type type, string sql, object[] values, string setName)
        {
            DataTable dt = new DataTable();
            try
            {
                using (DbAccess dbAccess = new DbAccess(setName))
                    if (dbAccess.ExecQuery(sql, dt, values) == 0)
                        return null;
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToString());
                return null;
            }
            DataEntityBase[] result = new DataEntityBase[dt.Rows.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = (DataEntityBase)Activator.CreateInstance(type);
                // Filling happens outside the try, so a value that cannot convert to its field
                // type throws to the caller instead of returning null.
                result[i].FillData(dt.Rows[i]);
            }
            dt.Dispose();
            return result;
        }
    }
}
