/*
 * Runs SQL Server reads and writes for this class and its subclasses, building statements as text
 * from table names, column lists and WHERE/ORDER BY fragments supplied by the caller. All of them
 * share one SqlConnection field: getConn opens a new connection whenever the field is null or
 * closed, getCmd binds commands to it, and the data methods close it after use, so the next call
 * starts a fresh one. Readers close it through CommandBehavior.CloseConnection instead. Paging
 * goes through the GetRecordFromPage stored procedure and hands its totals back through a ref
 * string array. Exceptions caught in the try blocks go to ExceptOut, which rethrows them to the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace Tellevia.Common
{
    public class BaseServlet
    {
        /// <summary>
        /// Connection string that getConn passes to every SqlConnection it creates.
        /// </summary>
        private string strConn = "Data Source=localhost;database=Qms;uid=sa;pwd=YOUR_PASSWORD;";
        /// <summary>
        /// Connection shared by every query method. It is closed after each operation, and getConn
        /// replaces it with a new open connection on the next request.
        /// </summary>
        protected SqlConnection conn = null;

        public BaseServlet()
        {
        }

        //返回SQL连接
        protected SqlConnection getConn()
        {
            // A connection in any state other than Closed, or a null field, is handled here. Only
            // a null or Closed connection is replaced, so an already open connection is returned
            // as is and reused.
            try
            {
                if (conn == null || conn.State == ConnectionState.Closed)
                {
                    conn = new SqlConnection(strConn);
                    conn.Open();
                }
                return conn;
            }
            catch (Exception ex)
            {
                ExceptOut(ex);
                return null;
            }
        }

        //返回SQL命令对象
        protected SqlCommand getCmd(string strSql)
        {
            // The command is bound to whatever getConn returns, so the connection is already open
            // when the command is executed.
            SqlCommand myCmd = null;
            try
            {
                myCmd = new SqlCommand(strSql, getConn());
                return myCmd;
            }
            catch (Exception ex)
            {
                ExceptOut(ex);
                return null;
            }
        }

        //返回数据集
        protected SqlDataReader getReader(string table, int intRecord, string strWhereClause, string strOrder)
        {
            SqlDataReader myReader = null;
            StringBuilder mySql = null;
            try
            {
                // Example: table "tbUser", intRecord 5, where "Age>3" and order "" give "SELECT
                // TOP 5 * FROM tbUser WHERE Age>3". An intRecord of 0 or less drops TOP, and an
                // empty fragment drops its clause.
                mySql = new StringBuilder();
                mySql.Append("SELECT");
                if (intRecord > 0)
                {
                    mySql.Append(" TOP ");
                    mySql.Append(intRecord);
                }
                mySql.Append(" * ");
                mySql.Append("FROM ");
                mySql.Append(table);
                if (strWhereClause != "")
                {
                    mySql.Append(" WHERE ");
                    mySql.Append(strWhereClause);
                }
                if (strOrder != "")
                {
                    mySql.Append(" ORDER BY ");
                    mySql.Append(strOrder);
                }
                SqlCommand cmdTemp = this.getCmd( mySql.ToString());
                // With CloseConnection, disposing the reader closes conn. getConn then sees Closed
                // and opens a new connection, so callers must dispose the reader.
                myReader = cmdTemp.ExecuteReader(CommandBehavior.CloseConnection);
                return myReader;
            }
            catch (Exception ex)
            {
                ExceptOut(ex);
                return null;
            }
        }

        //返回适配器对象
        protected SqlDataAdapter getAdapter(string table, int intRecord, string strWhereClause, string strOrder)
        {
            SqlDataAdapter myAdapter = null;
            StringBuilder mySql = null;
            try
            {
                mySql = new StringBuilder();
                // Builds the same SELECT text as getReader.
                mySql.Append("SELECT");
                if (intRecord > 0)
                {
                    mySql.Append(" TOP ");
                    mySql.Append(intRecord);
                }
                mySql.Append(" * ");
                mySql.Append("FROM ");
                mySql.Append(table);
                if (strWhereClause != "")
                {
                    mySql.Append(" WHERE ");
                    mySql.Append(strWhereClause);
                }
                if (strOrder != "")
                {
                    mySql.Append(" ORDER BY ");
                    mySql.Append(strOrder);
                }
                myAdapter = new SqlDataAdapter(mySql.ToString(), getConn());
                // The adapter keeps its own reference to the connection object. Fill opens and
                // closes that connection itself because it is closed here. Clearing the field
                // makes the next getConn build a separate connection.
                conn.Close();
                conn = null;
                return myAdapter;
            }
            catch (Exception ex)
            {
                ExceptOut(ex);
                return null;
            }
        }

        //返回DataSet数据集对象
        public DataSet getDataSet(string table, int intRecord, string strWhereClause, string strOrder)
        {
            try
            {
                // The data is fetched only here, when Fill runs; getAdapter just prepares the
                // query.
                SqlDataAdapter myAdapter = getAdapter(table, intRecord, strWhereClause, strOrder);
                DataSet myDataSet = new DataSet();
                myAdapter.Fill(myDataSet);
                return myDataSet;
            }
            catch (Exception ex)
            {
                ExceptOut(ex);
                return null;
            }
        }

        //根据指定条件返回数据视图对象
        public object getDataSource(string table, int intRecord, string strWhereClause, string strOrder)
        {
            try
            {
                // Only the first table's DefaultView is returned, typed as object so it can be
                // assigned directly as a data source.
                DataSet myDataSet = getDataSet(table, intRecord, strWhereClause, strOrder);
                return myDataSet.Tables[0].DefaultView;
            }
            catch (Exception ex)
            {
                ExceptOut(ex);
                return null;
            }
        }

        //根据指定条件返回分页后的数据集对象
        public DataSet getDataSource(string table, string strColumns, string strWhereClause, string strOrder, int intSortType, int intPageSize, ref string[] pages)
        {
            // The primary key name is derived from the table name: "tbUser" becomes "User_ID", and
            // any name not starting with "tb" uses "Code_ID". A name shorter than two characters
            // makes Substring throw before the try block.
            string strIdName = table;
            if (strIdName.Substring(0, 2) == "tb")
                strIdName = strIdName.Substring(2, strIdName.Length - 2) + "_ID";
            else
                strIdName = "Code_ID";
            // pages[0] must hold the page index as an integer string, and pages needs at least
            // three elements, because indexes 1 and 2 are written below.
            if (strColumns.Trim() == "")
                strColumns = "*";
            //索引页码
            int intPageIndex = int.Parse(pages[0]);
            try
            {
                //建立数据适配器对象并添加相关参数,返回数据集
                SqlDataAdapter myAdap = new SqlDataAdapter();
                myAdap.SelectCommand = new SqlCommand();
                myAdap.SelectCommand.Connection = getConn();
                // The stored procedure receives the table, columns, key, filter, order and paging
                // values as parameters instead of as assembled SQL text.
                myAdap.SelectCommand.CommandText = "GetRecordFromPage";
                myAdap.SelectCommand.CommandType = CommandType.StoredProcedure;
                List<SqlParameter> paras = new List<SqlParameter>();
                paras.Add(new SqlParameter("@TableName", table));
                paras.Add(new SqlParameter("@FieldList", strColumns));
                paras.Add(new SqlParameter("@PrimaryKey", strIdName));
                paras.Add(new SqlParameter("@Where", strWhereClause));
                paras.Add(new SqlParameter("@Order", strOrder));
                paras.Add(new SqlParameter("@SortType", intSortType));
                paras.Add(new SqlParameter("@RecorderCount", SqlDbType.BigInt));
                paras.Add(new SqlParameter("@PageSize", intPageSize));
                paras.Add(new SqlParameter("@PageIndex", intPageIndex));
                paras.Add(new SqlParameter("@TotalCount", SqlDbType.Int));
                paras.Add(new SqlParameter("@TotalPageCount", SqlDbType.Int));
                // Indexes 9 and 10 are @TotalCount and @TotalPageCount in the order they were
                // added, so inserting a parameter earlier in the list shifts these positions.
                paras[9].Direction = ParameterDirection.Output;
                paras[10].Direction = ParameterDirection.Output;
                foreach (SqlParameter parameter in paras)
                {
                    myAdap.SelectCommand.Parameters.Add(parameter);
                }
                DataSet myDataSet = new DataSet();
                myAdap.Fill(myDataSet);
                // getConn opened the connection before Fill, so Fill leaves it open and it has to
                // be closed explicitly. The output parameter values are read after Fill has
                // finished.
                conn.Close();
                if (myDataSet.Tables.Count > 0)
                {
                    // On success, pages[1] receives the page size and pages[2] the total record
                    // count from @TotalCount. When no table comes back, pages stays unchanged and
                    // the result is null.
                    pages[1] = intPageSize.ToString();
                    pages[2] = myAdap.SelectCommand.Parameters["@TotalCount"].Value.ToString();
                    return myDataSet;
                }
                else
                {
                    return null;
                }


            }
            catch (Exception ex)
            {
                ExceptOut(ex);
                return null;
            }

        }

        /// <summary>
        /// Shorthand for the paged query that selects all columns with sort type 0.
        /// </summary>
        public DataSet getDataSource(string table, string strWhereClause, string strOrder, int intPageSize, ref string[] pages)
        {
            return getDataSource(table, "", strWhereClause, strOrder, 0, intPageSize, ref pages);
        }

        //返回指定ID的字段值
        public string getValueById(string table, string strId, string strIdColumn, string strValueColumn)
        {
            try
            {
                // Only the id value travels as a parameter. The table and column names are
                // formatted straight into the text.
                SqlCommand cmdTemp = getCmd(String.Format("SELECT TOP 1 * FROM {0} WHERE {1} = @Id", table, strIdColumn));
                cmdTemp.Parameters.AddWithValue("@Id", strId);
                SqlDataReader myReader = cmdTemp.ExecuteReader(CommandBehavior.CloseConnection);
                String strValue = "";
                using (myReader)
                {
                    // TOP 1 yields at most one row. When nothing matches, the loop never runs and
                    // the result is an empty string.
                    while (myReader.Read())
                    {
                        strValue = myReader[strValueColumn].ToString();
                    }
                    return strValue;
                }
            }
            catch (Exception e)
            {
                ExceptOut(e);
                return "null";
            }
        }

        //返回指定ID的Catalog字段值
        public string getValueById(string table, string strId)
        {
            try
            {
                // Same lookup as the general overload, fixed to the Code_ID key column and the
                // Code_Value result column.
                SqlCommand cmdTemp = getCmd(String.Format("SELECT TOP 1 * FROM {0} WHERE Code_ID = @Id", table));
                cmdTemp.Parameters.AddWithValue("@Id", strId);
                SqlDataReader myReader = cmdTemp.ExecuteReader(CommandBehavior.CloseConnection);
                String strValue = "";
                using (myReader)
                {
                    while (myReader.Read())
                    {
                        strValue = myReader["Code_Value"].ToString();
                    }
                    return strValue;
                }

            }
            catch (Exception e)
            {
                ExceptOut(e);
                return "null";
            }
        }
        //以ADO方式往数据库增加数据

        public int Add(string table, string[] strColumns, string[] strValues, bool[] bolTypes)
        {
            try
            {
                // strColumns and strValues are matched by position, and bolTypes must be at least
                // as long as strValues, because it is indexed with the same i.
                StringBuilder mySql = new StringBuilder();
                mySql.Append("INSERT INTO ");
                mySql.Append(table);
                mySql.Append("(");
                for (int i = 0; i < strColumns.Length; i++)
                {
                    mySql.Append(strColumns[i]);
                    if (i != (strColumns.Length - 1)) mySql.Append(",");
                }
                mySql.Append(")VALUES(");
                for (int i = 0; i < strValues.Length; i++)
                {
                    // When bolTypes[i] is true, the value is quoted with its single quotes doubled
                    // and a null becomes ''. When it is false, the value is inserted unquoted.
                    // Example: columns {Name, Age}, values {"O'Neil", ""}, types {true, false}
                    // give "INSERT INTO tbX(Name,Age)VALUES('O''Neil',0)".
                    if (bolTypes[i] == true)
                    {
                        mySql.Append("'" + (strValues[i] ?? "").Replace("'", "''") + "'");
                    }
                    else
                    {
                        // An empty unquoted value becomes 0. Appending the empty string after it
                        // adds nothing.
                        if ("" == strValues[i]) mySql.Append("0");
                        mySql.Append(strValues[i]);
                    }
                    if (i != (strValues.Length - 1)) mySql.Append(",");
                }
                mySql.Append(")");
                // The INSERT and the @@IDENTITY select run as one batch, so ExecuteScalar returns
                // the identity generated by this insert. A table with no identity yields no
                // number, and int.Parse then throws.
                SqlCommand myCmd = getCmd(mySql.ToString() + "SELECT  @@IDENTITY  as  'ID'");
                int intReturn = int.Parse(myCmd.ExecuteScalar().ToString());
                conn.Close();
                return intReturn;
            }
            catch (Exception e)
            {
                ExceptOut(e);
                return 0;
            }
        }
        //以ADO方式修改项目

        public bool Update(string table, string[] strColumns, string[] strValues, bool[] bolTypes, string strWhereClause)
        {
            try
            {

                // Each column gets " = " and its value, which is quoted or left raw by the same
                // bolTypes rule as Add, and the caller's WHERE text is appended as given.
                StringBuilder mySql = new StringBuilder();
                mySql.Append("UPDATE ");
                mySql.Append(table);
                mySql.Append(" SET ");
                for (int i = 0; i < strColumns.Length; i++)
                {
                    mySql.Append(strColumns[i]);
                    mySql.Append(" = ");
                    if (bolTypes[i] == true)
                    {
                        mySql.Append("'" + (strValues[i] ?? "").Replace("'", "''") + "'");
                    }
                    else
                    {
                        if ("" == strValues[i]) mySql.Append("0");
                        mySql.Append(strValues[i]);
                    }
                    if (i != (strColumns.Length - 1))
                    {
                        mySql.Append(",");
                    }
                }
                mySql.Append(" WHERE ");
                mySql.Append(strWhereClause);

                SqlCommand myCmd = getCmd(mySql.ToString());
                int intReturn = myCmd.ExecuteNonQuery();
                conn.Close();
                // The result is true only when at least one row changed. A WHERE clause that
                // matches nothing returns false without an exception.
                if (intReturn > 0) return true;
                else return false;
            }
            catch (Exception e)
            {
                ExceptOut(e);
                return false;
            }
        }

        /// <summary>
        /// Wraps single values in one-element arrays so that the array overload builds the
        /// statement.
        /// </summary>
        public bool Update(string table, string strColumn, string strValue, bool bolType, string strWhereClause)
        {
            try
            {
                string[] strColumns = { strColumn }, strValues = { strValue };
                bool[] bolTypes = { bolType };
                if (Update(table, strColumns, strValues, bolTypes, strWhereClause)) return true;
                else return false;
            }
            catch (Exception e)
            {
                ExceptOut(e);
                return false;
            }
        }

        //以ADO方式删除项目

        public bool Delete(string table, string strWhereClause)
        {

            try
            {
                // The statement always includes " WHERE ", so the caller must pass a filter
                // condition.
                StringBuilder mySql = new StringBuilder();
                mySql.Append("DELETE FROM ");
                mySql.Append(table);
                mySql.Append(" WHERE ");
                mySql.Append(strWhereClause);
                SqlCommand myCmd = getCmd(mySql.ToString());
                int intReturn = myCmd.ExecuteNonQuery();
                conn.Close();
                // The result is true when at least one row was removed, and false when nothing
                // matched.
                if (intReturn > 0) return true;
                else return false;
            }
            catch (Exception e)
            {
                ExceptOut(e);
                return false;
            }
        }
        //根据关键字返回文本列表
        public DataSet GetAutoTxtResult(string strTable, string strColumn, string strKeyword)
        {
            // Searches for the keyword anywhere in the column with LIKE '%keyword%', doubling
            // single quotes first. A null or empty keyword gives '%%', which matches every
            // non-null value. No TOP and no ordering are applied.
            DataSet ds = getDataSet(strTable, 0, string.Format("{0} like '%{1}%'", strColumn, (strKeyword ?? "").Replace("'", "''")), "");
            return ds;
        }
        /// <summary>
        /// Looks up an IP through the GetLocation stored procedure. The default text is returned
        /// when the IP is blank or no row comes back.
        /// </summary>
        protected string GetLocation(string strIP)
        {
            string loc = "未知位置";
            if (strIP.Trim() != "")
            {
                SqlDataAdapter myAdap = new SqlDataAdapter();
                myAdap.SelectCommand = new SqlCommand();
                myAdap.SelectCommand.Connection = getConn();
                myAdap.SelectCommand.CommandText = "GetLocation";
                myAdap.SelectCommand.CommandType = CommandType.StoredProcedure;
                SqlParameter para = new SqlParameter("@IP", SqlDbType.NVarChar);
                para.Direction = ParameterDirection.Input;
                para.Value = strIP;
                myAdap.SelectCommand.Parameters.Add(para);
                DataTable table = new DataTable();
                myAdap.Fill(table);
                // Closed explicitly because getConn had already opened the connection, so Fill
                // leaves it open.
                conn.Close();
                if (table.Rows.Count > 0)
                {
                    // Only the first row is used. Example: country "CN" and local "Beijing" give
                    // "CN,Beijing", and an empty local gives just "CN".
                    if (table.Rows[0]["local"].ToString() != "")
                        loc = table.Rows[0]["country"].ToString() + "," + table.Rows[0]["local"].ToString();
                    else
                        loc = table.Rows[0]["country"].ToString();
                }
            }
            return loc;
        }
        /// <summary>
        /// Derives a thumbnail name from a picture name, or returns the default image path for a
        /// blank input.
        /// </summary>
        protected string getSmallPic(string strPic)
        {
            string strDefPic = "/Images/Page_NoPic.jpg";
            if (strPic.Trim() != "")
            {
                // Inserts "_Cut_" after the first underscore-separated segment and rejoins the
                // rest with "_". Example: "a_b_c.jpg" splits into {a, b, c.jpg} and becomes
                // "a_Cut_b_c.jpg".
                string[] temp = strPic.Split('_');
                StringBuilder strTemp = new StringBuilder();
                for (int i = 0; i < temp.Length; i++)
                {
                    strTemp.Append(temp[i]);
                    if (i == 0)
                        strTemp.Append("_Cut_");
                    else
                        if (i > 0 && i != temp.Length - 1) strTemp.Append("_");
                }
                return strTemp.ToString();
            }
            else
                return strDefPic;
        }

        /// <summary>
        /// Rethrows the given exception, so the catch blocks that call it pass the failure on to
        /// their caller.
        /// </summary>
        public void ExceptOut(Exception e)
        {
            throw e;
        }
    }
  
}
