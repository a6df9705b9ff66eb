/*
 * Wraps OLE DB access to a Jet database whose file path comes from the DBAccess app setting,
 * mapped through the current HTTP request. Each query method gets a fresh connection from
 * createAccess, runs the SQL text it is given, and closes the connection itself or leaves closing
 * to Fill or to the returned reader. Most methods catch errors, show them as a JavaScript alert
 * through MessageBox and return a default value (an empty DataSet, false, 0, "" or null) rather
 * than throwing. strcopyrigh combines two table queries to build a footer string.
 */
using System;
using System.Web;
using System.Data;
using System.Data.OleDb;
using System.Configuration;

namespace DataBaseAccess
{
	/// <summary>
	/// AccessDataBase 的摘要说明。
	/// </summary>
	public class AccessDataBase
	{

		/// <summary>
		/// This is built when an instance is created, so construction needs HttpContext.Current and
		/// the DBAccess setting, whose virtual path MapPath turns into a server file path.
		/// </summary>
		private string MyAccessConnString=@"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + HttpContext.Current.Server.MapPath(System.Configuration.ConfigurationSettings.AppSettings["DBAccess"]);

		public AccessDataBase()
		{
		}
	    /// <summary>
	    /// Returns a new, unopened connection on each call, and the caller opens and closes it.
	    /// </summary>
	    private OleDbConnection createAccess()
		{
			OleDbConnection con= new OleDbConnection(MyAccessConnString);
            return  con;
			}
		public void MessageBox(string strMessage)
		{
			// Backslashes are escaped first so the backslashes added by later replacements aren't
			// doubled. Quotes and line breaks are escaped to keep the text inside the
			// single-quoted JavaScript string, and '<' so it can't close the script tag. A null
			// message gives an empty alert.
			string text = (strMessage ?? "").Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n").Replace("<", "\\x3C");
            // Writes straight into the response output, so the script lands wherever the page
            // currently is in its rendering.
            System.Web.HttpContext.Current.Response.Write("<script language=javascript >alert('" + text + "')</script>");
		}
		//*********************************************************
		//过程名：ExceExecuteNonQuery(SQL语句,起始记录,记录数,数据源表);
		//作 用：执行查询 SELECT 并返回指定范围记录的数据集。
		//参 数：（sql:要执行的SQL语句，StartIndex:起始记录，PageSize:记录数，tablename:要填充的数据表）;
		//备注：返回数据集 DataSet
		//*********************************************************
		public DataSet ExceExecuteNonQuery(string sql,int StartIndex,int PageSize,string tablename)
		{
			OleDbConnection acctconnection=createAccess();		
			DataSet mydataset =new DataSet();	
			try
			{			
				mydataset.Clear();
				OleDbDataAdapter myAdapter= new OleDbDataAdapter(sql,acctconnection);
				// Fill opens and closes the closed connection itself. It skips StartIndex rows and
				// keeps at most PageSize, so StartIndex 20 with PageSize 10 yields records 21 to
				// 30 in the table named tablename.
				myAdapter.Fill(mydataset,StartIndex,PageSize,tablename); 
			}
				
			catch(OleDbException e)
			{
				// Only OleDbException is caught here, and any other exception reaches the caller.
				MessageBox(e.Message);
			} 		
			return mydataset; 
		}
							
		//*********************************************************
		//过程名：ExceExecuteNonQuery(SQL语句);
		//作 用：执行插入，删除，更改等命令，返回新增，删除，更改成功的行数（boole型）；
		//参 数：SQL:要执行的SQL语句；
		//使用示例：System.String strinsert="insert into newtable values('OleDb', '001')";
		//调用示例：bool dbret=access.ExceExecuteNonQuery(strinsert);
		//备注：如果返回 TRUE 则命令执行成功，否则执行失败！
		//*********************************************************
		public bool ExceExecuteNonQuery(String sql)
		{	
			OleDbConnection acctconnection=createAccess();	
			bool bn=false;	
			try
			{
				OleDbCommand myOleDbCommand = new OleDbCommand();
				myOleDbCommand.Connection =acctconnection;		
				myOleDbCommand.CommandText= sql;			
			    acctconnection.Open();			
				// Returns true only when at least one row is affected, so an UPDATE matching no
				// rows returns false just as an error does.
				if(myOleDbCommand.ExecuteNonQuery()>0)	
				    bn=true;
				else
					bn=false;
			}
			catch(Exception E)
			{
				MessageBox(E.Message);
			}
			finally
			{
				// Runs even if Open failed, and Close on a connection that is not open does
				// nothing.
				acctconnection.Close();
			}
			return bn;//执行写入操作
		}
		//*********************************************************
		//过程名：ExceExecuteNonQuery(SQL语句,表名);
		//作 用：查询数据库，并将结果填入指定名称的数据表；
		//参 数：SQL，表名;
		//使用示例：string mysql="select * from users";
		//调用示例：DataSet mess=access.ExceExecuteNonQuery(mysql,"users");
		//备注：返回数据集 DataSet
		//*********************************************************
		public DataSet ExceExecuteNonQuery(string sql,string tablename)
		{
			OleDbConnection acctconnection=createAccess();				
			DataSet mydataset =new DataSet();
			try
			{
				mydataset.Clear();		
				OleDbDataAdapter myAdapter= new OleDbDataAdapter(sql, acctconnection);
				myAdapter.Fill(mydataset,tablename);
	
			}
			catch(Exception E)
			{
				MessageBox(E.Message);
			}
			finally
			{
				acctconnection.Close();
			}
		return mydataset; 
}

        //*********************************************************
        //过程名：ExceExecuteScalar(SQL语句);
        //作 用：执行查询 SELECT 并返回第一行第一列的整数值，出错时返回 0。
        //参 数：SQL:要执行的SQL语句;
        //使用示例：(string sql="select count(*) from Suerinfo") 
        //调用示例：intTest=access.ExceExecuteScalar(sql);
        //*********************************************************
        public int ExceExecuteScalar(string sql)
		{
			OleDbConnection acctconnection=createAccess();
			int intTest=0;
			try
			{
				acctconnection.Open();
				OleDbCommand myOleDbCommand=new OleDbCommand(sql,acctconnection);
				// A query returning no rows yields null, which converts to 0. A DBNull or
				// non-numeric value throws and is also turned into 0 below, without any alert.
				intTest=Convert.ToInt32(myOleDbCommand.ExecuteScalar());							
			}
			catch(Exception)
			{
				intTest=0;
			}
			finally
			{
				// Closes only when Open succeeded.
				if(acctconnection.State==ConnectionState.Open)
					acctconnection.Close();
			}
			return intTest;
		}

				public OleDbDataReader DataReader(string sql)
				{
					OleDbConnection acctconnection=createAccess();
					OleDbDataReader sqlDr=null;
          // The connection is opened before the try, so a failure to open reaches the caller
          // rather than an alert.
          acctconnection.Open();
          try
          {
              OleDbCommand myOleDbCommand=new OleDbCommand(sql,acctconnection);
              // CloseConnection makes closing the reader also close this connection, so the caller
              // must close the returned reader. After an OleDbException, null is returned.
              sqlDr=myOleDbCommand.ExecuteReader(CommandBehavior.CloseConnection);
          }
          catch  (OleDbException e) 
          {
              acctconnection.Close();
              MessageBox(e.Message);
          }
          return sqlDr ; 
        }
				//*********************************************************
				//过程名：OleDbCommand(SQL语句);
				//作 用：执行命令，并给出受影响的行数；
				//参 数：SQL;
				//使用示例：(System.String mysql="delete from menu")		
				//调用示例：rowrel=access.OleDbCommand(mysql);
				//备注：返回受影响的行数 int 类型
				//*********************************************************
				public int OleDbCommand(System.String sql)
				{
					OleDbConnection acctconnection=createAccess();
					int rows=0;
					// The connection is opened outside the try, so an open failure propagates.
					// Otherwise the method returns the affected-row count, or 0 after an
					// OleDbException.
					acctconnection.Open();
					try
					{			
						OleDbCommand cmd=new OleDbCommand(sql,acctconnection);						
						rows=cmd.ExecuteNonQuery();
					}
					catch(OleDbException e)
					{
						MessageBox(e.Message);	
					}
					finally
					{
						if(acctconnection.State==ConnectionState.Open)
							acctconnection.Close();
					}
					return rows; //返回影响行数
				}

		//*********************************************************
		//过程名：ExceExecuteScalar2(SQL语句);
		//作 用：执行查询 SELECT 并返回第一行第一列的字符串值。
		//参 数：
		//		SQL：要执行的SQL语句;
		//使用示例：(string sql="select count(*) from Suerinfo")
		//调用示例：sqlstr=access.ExceExecuteScalar2(sql);
		//备注：直将返回集合的第一行，第一列的数值,特别适合于SQL服务器上如：SELECT COUNT(*) FROM TABLE1类似这样的查询
		//*********************************************************			
			public string ExceExecuteScalar2(string sql)
			{
				OleDbConnection acctconnection=createAccess();
				string strTest="";
				try
				{
					acctconnection.Open();
					OleDbCommand myOleDbCommand=new OleDbCommand(sql,acctconnection);
					// The query executes once for this DBNull test and again to read the value. A
					// query with no rows gives null, which is not DBNull, and Convert.ToString
					// turns it into "".
					if(myOleDbCommand.ExecuteScalar()==System.DBNull.Value)
						strTest="";
					else
						strTest=Convert.ToString(myOleDbCommand.ExecuteScalar());
				}
				catch(Exception E)
				{
					MessageBox(E.Message);
				}
				finally
				{
					if(acctconnection.State==ConnectionState.Open)
						acctconnection.Close();
				}
				return strTest;
			}

		/// <summary>
		/// Builds a footer from site_copyright in the first row of sylatec_setup, chosen by
		/// isupfile in the first row of sylatec_logion. A value of 0 or 1 wraps it in the same
		/// fixed HTML credit block, 2 returns the text alone, and any other value returns "". Both
		/// tables need at least one row, since Rows[0] is read without checking the count.
		/// </summary>
		public string strcopyrigh()
		{
			string s="";
					System.Data.DataSet mydataset=ExceExecuteNonQuery("SELECT * FROM sylatec_setup","table01");
					if(mydataset!=null)
					{
						System.Data.DataSet mydataset0=ExceExecuteNonQuery("select * from sylatec_logion","sylatec_logion");
						if(mydataset0!=null)
						{
							if(System.Convert.ToInt32(mydataset0.Tables[0].Rows[0]["isupfile"].ToString())==0)
								s=" <div align='center'>SYLATEC  <a href='http://bbs.sylatec.example' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.norvitor.example' target='_blank'>NORVITOR CO.</a><br/>" + mydataset.Tables[0].Rows[0]["site_copyright"].ToString() + "</div>" ;
							if(System.Convert.ToInt32(mydataset0.Tables[0].Rows[0]["isupfile"].ToString())==1)
							  s=" <div align='center'>SYLATEC  <a href='http://bbs.sylatec.example' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.norvitor.example' target='_blank'>NORVITOR CO.</a><br/>" + mydataset.Tables[0].Rows[0]["site_copyright"].ToString() + "</div>" ;
							if(System.Convert.ToInt32(mydataset0.Tables[0].Rows[0]["isupfile"].ToString())==2)
								s=mydataset.Tables[0].Rows[0]["site_copyright"].ToString();
						}
					}			
			return s;
		}

	}
}
