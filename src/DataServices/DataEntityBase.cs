/*
 * Base for table-mapped entities: public instance fields are the columns, the class name gives the
 * table, and the edit mode tells DataEntityManageMain which statement Save should run. New and
 * loaded entities start as Unchanged, which Save skips, so callers must set EditMode before
 * calling Update.
 */
using System;
using System.Data;
using System.Reflection;
using System.Text;

namespace Obvotra.Services.DataServices
{
    /// <summary>
    /// 实体的编辑状态
    /// </summary>
    public enum EditMode
    {
        Unchanged,
        Created,
        Updated,
        Deleted
    }

    /// <summary>
    /// 数据实体基类：公共字段即表的列，第一个字段为主键；T_XxxEntity 对应表 T_Xxx
    /// </summary>
    [Serializable]
    public abstract class DataEntityBase
    {
        private EditMode editMode = EditMode.Unchanged;

        public EditMode EditMode
        {
            get
            {
                return editMode;
            }
            set
            {
                editMode = value;
            }
        }

        /// <summary>
        /// 用数据行的同名列(不区分大小写)填充字段
        /// </summary>
        public void FillData(DataRow row)
        {
            // Columns with no matching field or property are ignored, and NULL columns leave
            // fields untouched.
            foreach (DataColumn column in row.Table.Columns)
                ClassDataFiller.SetMember(this, column.ColumnName, row[column]);
        }

        /// <summary>
        /// 实体类型对应的表名
        /// </summary>
        public static string GetTableName(Type type)
        {
            string name = type.Name;
            if (name.EndsWith("Entity"))
                name = name.Substring(0, name.Length - "Entity".Length);
            // T_SysPrjListEntity gives T_SysPrjList; AttrBillItemEntity gives AttrBillItem and
            // then T_AttrBillItem.
            return name.StartsWith("T_") ? name : "T_" + name;
        }

        /// <summary>
        /// 实体类型的列(公共字段)，第一个为主键
        /// </summary>
        public static FieldInfo[] GetColumns(Type type)
        {
            // Only public instance fields count, so the EditMode property and its private backing
            // field are never columns. Inherited public fields are included.
            return type.GetFields(BindingFlags.Public | BindingFlags.Instance);
        }

        /// <summary>
        /// 实体表的查询语句：select 列 from 表，有别名时列前加别名
        /// </summary>
        public static string GetSelectSql(Type type, string alias)
        {
            string prefix = alias == null ? "" : alias + ".";
            StringBuilder sql = new StringBuilder("select ");
            foreach (FieldInfo field in GetColumns(type))
                sql.Append(prefix).Append(field.Name).Append(",");
            // This drops the trailing comma. For T_AccountSetEntity with alias a, the result is
            // select a.ProjectName from T_AccountSet a.
            sql.Remove(sql.Length - 1, 1);
            sql.Append(" from ").Append(GetTableName(type));
            if (alias != null)
                sql.Append(" ").Append(alias);
            return sql.ToString();
        }
    }
}
