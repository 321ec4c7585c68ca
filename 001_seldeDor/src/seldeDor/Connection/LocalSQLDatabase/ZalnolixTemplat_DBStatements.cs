using System;

using System.Collections.Specialized;

namespace seldeDor.Connection.LocalSQLDatabase
{
    /// <summary>
    /// Framework standard sql statements
    /// </summary>
    public static class ZalnolixTemplat_DBStatements
    {
        /// <summary>
        /// Create select all statement
        /// </summary>
        /// <param name="tableName">Name of the table</param>
        /// <returns>SQL Select statement</returns>
        public static string Select(string tableName)
        {
            return "select * from " + tableName; ;
        }

        /// <summary>
        /// Create select with condition statement
        /// </summary>
        /// <param name="tableName">Name of the table</param>
        /// <param name="tableRow">Name of the row</param>
        /// <param name="value">The value to search for; it is left as the statement's parameter (?) and passed with the query</param>
        /// <returns>SQL Select statement</returns>
        public static string Select(string tableName, string tableRow, Object value)
        {
            // With a value, one "?" placeholder is emitted and the caller must bind exactly one
            // argument. With null, no placeholder is added and the column text alone becomes the
            // condition.
            if(value != null)
            {
                return "select * from " + tableName + " where " + tableRow + "=?";
            }
            else
            {
                return "select * from " + tableName + " where " + tableRow;
            }
            
        }

        /// <summary>
        /// Create select with multiple conditions statement
        /// </summary>
        /// <param name="tableName">Name of the table</param>
        /// <param name="entries">STring NamedValue pair to serialize into where statements; the values are left as parameters (?) and passed with the query in the order of the keys</param>
        /// <returns>SQL Select statement, without where when there are no entries</returns>
        public static string Select(string tableName, NameValueCollection entries)
        {
            // Keys are joined in collection order, e.g. keys a and b give "select * from T where
            // a=? and b=?", so arguments must be bound in that same order. Duplicate keys in a
            // NameValueCollection form one key and so one placeholder. Null or empty entries give
            // no where clause.
            string selectstate = "select * from " + tableName;
            int i = 1;
            if (entries != null)
            {
                foreach (string key in entries.Keys)
                {
                    if (i > 1)
                    {
                        selectstate = selectstate + " and ";
                    }
                    else
                    {
                        selectstate = selectstate + " where ";
                    }
                    selectstate = selectstate + key + "=?";
                    i++;
                }
            }
            return selectstate;
        }
    }
}
