/*
 * Shows an admin page that lists file log entries with their attachments, ten per page, and lets
 * the admin delete or recategorise them. Page_Load first checks the "login" cookie against the
 * admin table and redirects to the login page on failure. On first load it counts records, binds
 * page one and fills the page and category dropdowns. On postback it acts on the hidden "actions"
 * and "selectid" form fields. The active filter lives in the ViewState-backed sqlcount and
 * sqlSelect, and AspNetPagerCount must set RecordCount before isFirstLoad turns it into PageCount.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using DataBaseAccess;
namespace sylatec.admin
{
	/// <summary>
	/// Files_List 的摘要说明。
	/// </summary>
	public class Files_List : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblRecordCount;
		protected System.Web.UI.WebControls.LinkButton LinkFirst;
		protected System.Web.UI.WebControls.LinkButton lbnPrevPage;
		protected System.Web.UI.WebControls.LinkButton lbnNextPage;
		protected System.Web.UI.WebControls.LinkButton Linklast;
		protected System.Web.UI.WebControls.Label lblCurrentPage;
		protected System.Web.UI.WebControls.Label lblPageCount;
		protected System.Web.UI.WebControls.Label lblPageSize;
		protected System.Web.UI.WebControls.LinkButton lBtnAll;
		protected System.Web.UI.WebControls.LinkButton Linkbutton1;
		protected System.Web.UI.WebControls.LinkButton lBtnDel;
		protected System.Web.UI.WebControls.LinkButton lBtnMove;
		protected System.Web.UI.WebControls.DropDownList dropTitile2;
		protected System.Web.UI.WebControls.TextBox txtKeyWord;
		protected System.Web.UI.WebControls.DropDownList dropTitile1;
		protected System.Web.UI.WebControls.Button Button2;
		protected System.Web.UI.WebControls.DropDownList DropDownList1;

		/// <summary>
		/// One shared data-access object serves every query on the page, including the counts
		/// issued per row while the list is built.
		/// </summary>
		DataBaseAccess.AccessDataBase accdb =   new AccessDataBase();

		/// <summary>
		/// These counters are plain fields, so they restart at zero on every request; only
		/// ViewState "PageIndex" and "PageCount" carry paging across postbacks, and Page_OnClick
		/// reloads them before use.
		/// </summary>
		private	int	PageSize;
		private	int	RecordCount;
		private	int	PageCount;
		private	int	CurrentPage;
		//SQL 语句
		private string sqlcount { get { return (string)ViewState["sqlcount"]; } set { ViewState["sqlcount"]=value; } }
		/// <summary>
		/// On first load isFirstLoad stores an empty string here, which BindDataList treats as the
		/// default newest-first query; Button2_Click replaces it with a filtered query that later
		/// postbacks reuse.
		/// </summary>
		private string sqlSelect { get { return (string)ViewState["sqlSelect"]; } set { ViewState["sqlSelect"]=value; } }
		/// <summary>
		/// Holds the parent log id of the attachment removed in action "4", so the code can check
		/// whether that log still has attachments.
		/// </summary>
		private int logids;
		protected System.Web.UI.HtmlControls.HtmlGenericControl contents;
		
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			/*** 用户权限检查 ***/
			if(Request.Cookies["login"]!=null)
			{
				//取 Cookie
				HttpCookie  cookie = Request.Cookies["login"];
				// The cookie value must parse as an integer admin id; Convert.ToInt32 throws on
				// non-numeric text.
				string sqladmin="select count(*) from sylatec_admin_login where admin_id="+Convert.ToInt32(Server.HtmlDecode(cookie.Value.ToString()))+"";
				int  count= accdb.ExceExecuteScalar(sqladmin);
				// A positive count means the admin id exists; any other result sends the browser
				// to the login page.
				if(count>0)
				{

					//初始化每页大小，默认为 10
					PageSize=10;

					if(!this.Page.IsPostBack)
					{	
						
						// An empty query makes AspNetPagerCount count every log and makes
						// BindDataList use the default newest-first query.
						string sql="";
						//初始化记录和页数
						AspNetPagerCount(sql);
						//绑定数据
						isFirstLoad(sql);
					
						// Adds one item per page, numbered from 1: 23 records give PageCount 3 and
						// items "1","2","3", so item index i matches zero-based page i.
						for(int i=0;i<PageCount;i++)
						{
							int j=1+i;
							DropDownList1.Items.Add(j.ToString());
						}

						// Both dropdowns get the same class names: dropTitile1 filters searches
						// and dropTitile2 picks the move target.
						string sqlclass="select class_name from sylatec_files_class";
						DataSet ds=accdb.ExceExecuteNonQuery(sqlclass,"sylatec_files_class");
						for(int i=0;i<ds.Tables[0].Rows.Count;i++)
						{
							this.dropTitile1.Items.Add(ds.Tables[0].Rows[i]["class_name"].ToString());
							this.dropTitile2.Items.Add(ds.Tables[0].Rows[i]["class_name"].ToString());
						}
						lBtnDel.Attributes.Add("onclick","return confirm('您确认要删除已选记录吗?');");
						// Clears the keyword box on focus so the placeholder text is not submitted
						// as a search term.
						txtKeyWord.Attributes["onfocus"]="this.value='';";
						
						// These client functions receive the checkbox group named checkbox_log
						// that BindDataList writes with one checkbox per log.
						this.lBtnAll.Attributes.Add("onclick","return CheckAllLog(Form1.checkbox_log);");
						this.Linkbutton1.Attributes.Add("onclick","return ClearAllLog(Form1.checkbox_log);");
						this.lBtnDel.Attributes.Add("onclick","return DelLog(Form1.checkbox_log);");
						this.lBtnMove.Attributes.Add("onclick","return MoveLog(Form1.checkbox_log);");
					}
					else
					{
						// The client scripts post an action code with the selected ids; codes "0"
						// and "1" do nothing.
						switch (Request.Form["actions"])
						{
							case "0":
								break;
							case "1":
								break;
							// Bulk delete: for each selected log, read its attachment rows first,
							// because their file paths are needed after the log row is gone, then
							// remove files from disk and finally the attachment rows.
							case "2":
								//删除文件
								string[] selectid=Request.Form["selectid"].Split(',');
								string fpathsql="";
								string delsql="";
								string bacsql="";
								for(int i=0;i<selectid.Length;i++)
								{
									//根据日志ID去文件表找出对应关系
									fpathsql="select * from sylatec_upfile where logid="+Convert.ToInt32(selectid[i])+" and Isphoto=2";
									DataSet frds=accdb.ExceExecuteNonQuery(fpathsql,"sylatec_upfile");
									//删除日志表
									delsql="delete * from sylatec_files_log where fileslog_id="+Convert.ToInt32(selectid[i]).ToString();
									accdb.ExceExecuteNonQuery(delsql);
									//还需要删除文件库里面的文件附件
									string filepath="";
									string previewpath="";
									for(int j=0;j<frds.Tables[0].Rows.Count;j++)
									{
										// Reloads each attachment by its fileid and reads row 0 of
										// the result for the file and preview paths.
										DataSet fds=accdb.ExceExecuteNonQuery("select * from sylatec_upfile where Isphoto=2 and fileid="+frds.Tables[0].Rows[j]["fileid"].ToString(),"sylatec_upfile");
										filepath=fds.Tables[0].Rows[0]["file_path"].ToString();
										previewpath=fds.Tables[0].Rows[0]["preview"].ToString();
										delete_imagefile(filepath,previewpath);
									}
									bacsql="delete * from sylatec_upfile where logid="+Convert.ToInt32(selectid[i])+" and Isphoto=2";
									accdb.ExceExecuteNonQuery(bacsql);
									
								}
								this.Page.RegisterStartupScript("Startup", "<script>alert('删除文件成功!')</script>");
							

								// Recounts with the saved filter, returns to page one and rebuilds
								// the page dropdown, since removing logs can reduce the number of
								// pages.
								AspNetPagerCount(sqlcount);
								isFirstLoad(sqlSelect);
								DropDownList1.Items.Clear();
								for(int i=0;i<PageCount;i++)
								{
									int k=1+i;
									DropDownList1.Items.Add(k.ToString());
								}
						
								break;
							case "3":
								//工作日志分类 代码：
								//批量移动文章
								string[] id=Request.Form["selectid"].Split(',');
								// Looks up the target class id by name, with single quotes doubled
								// inside the literal; only a positive id leads to any updates or
								// to the success message.
								string wsql="select class_id from sylatec_files_class where class_name='"+Request.Form["movetoid"].ToString().Replace("'","''")+"'";
								int workcid=accdb.ExceExecuteScalar(wsql);
								if(workcid>0)
								{
									for(int i=0;i<id.Length;i++)
									{
										string movesql="update sylatec_files_log set fileslog_type_id="+workcid.ToString()+" where fileslog_id="+Convert.ToInt32(id[i]).ToString();
										accdb.ExceExecuteNonQuery(movesql);
									}
									this.Page.RegisterStartupScript("Startup", "<script>alert('移动文件成功!')</script>");
									// CurrentPage has not been read from ViewState on this
									// request, so it is still zero and this binds offset 0 of the
									// saved query.
									BindDataList(sqlSelect);
								}
								break;
							// Single attachment delete: load the attachment row for its log id and
							// paths, delete the row, then delete the parent log if no attachments
							// remain. The files on disk are removed last.
							case "4":
								//删除一条记录
								string fileid=Convert.ToInt32(Request.Form["selectid"].ToString()).ToString();
								DataSet fileds=accdb.ExceExecuteNonQuery("select * from sylatec_upfile where fileid="+fileid,"sylatec_upfile");
								// Assumes the fileid matched a row; reading row 0 of an empty
								// table throws.
								logids=Convert.ToInt32(fileds.Tables[0].Rows[0]["logid"].ToString());
								string otherpath=fileds.Tables[0].Rows[0]["file_path"].ToString();
								string otherpath2=fileds.Tables[0].Rows[0]["preview"].ToString();

								string onedelsql="delete * from sylatec_upfile where fileid="+fileid;
								//执行
								accdb.ExceExecuteNonQuery(onedelsql);
								//判断当前日志是否还有附件
								System.Data.OleDb.OleDbDataReader odr=accdb.DataReader("select * from sylatec_upfile where Isphoto=2 and logid="+logids.ToString()+"");
								// A successful Read means at least one attachment remains, so the
								// log stays and only the list is rebound.
								if(odr.Read())
								{
									this.Page.RegisterStartupScript("Startup", "<script>alert('删除文件成功!')</script>");
									BindDataList(sqlSelect);
								}
								else
								{
									//如果没有附件了,删除该日志 重新绑定
									string dellog="delete * from sylatec_files_log where fileslog_id="+logids.ToString()+"";
									accdb.ExceExecuteNonQuery(dellog);

									this.Page.RegisterStartupScript("Startup", "<script>alert('删除文件成功!')</script>");
							

									// The log was removed, so the record and page counts can
									// change; this recounts and rebuilds the page dropdown as in
									// the bulk delete.
									AspNetPagerCount(sqlcount);
									isFirstLoad(sqlSelect);
									DropDownList1.Items.Clear();
									for(int i=0;i<PageCount;i++)
									{
										int k=1+i;
										DropDownList1.Items.Add(k.ToString());
									}
								}
								// Closed after both branches, before the disk deletion.
								odr.Close();
								
								//删除文件库里面的文件附件
								delete_imagefile(otherpath,otherpath2);
								break;
						}
					}
				}
				else
					Response.Redirect("admin_login.aspx");
			}
			else
				Response.Redirect("admin_login.aspx");
		}



		#region Web 窗体设计器生成的代码
		/// <summary>
		/// InitializeComponent attaches only Button2_Click and Page_Load; it runs before
		/// base.OnInit.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.Button2.Click += new System.EventHandler(this.Button2_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		
		/////////////////////////////////////////////
		///
		///用户自定义函数
		///
		/////////////////////////////////////////////

		//删除文件库的文件

		private bool delete_imagefile(string Max,string Min)
		{
			// The result reflects only the last attempted delete. If Max deletes and Min throws,
			// the result is false, and if both paths are empty it stays false.
			bool result=false;
			//路径
			string mapsite=Server.MapPath(Max);
			string mapsite2=Server.MapPath(Min);
		
			if(Max==""||Max==string.Empty)
			{
			}
			else
			{
				try
				{
					// File.Delete raises no exception for a file that does not exist, so a missing
					// file still counts as success.
					File.Delete(mapsite);
					result=true;
				}
				catch(Exception)
				{
					result=false;
				}
			}
			if(Min==""||Min==string.Empty)
			{
			}
			else
			{
				try
				{
					File.Delete(mapsite2);
					result=true;
				}
				catch(Exception)
				{
					result=false;
				}
			}
			return result;
		}



		//求出总记录数

		private void AspNetPagerCount(string sql)
		{
			// An empty or null query counts every log. Otherwise the query is run as a scalar, so
			// callers pass the count query held in sqlcount.
			int rd=0;
			 if(sql==""||sql==null)
			 {
				string sqlfile="select Count(*) from sylatec_files_log";
				rd=accdb.ExceExecuteScalar(sqlfile);
			 }
			 else
			 {
				 DataSet ds22=accdb.ExceExecuteNonQuery(sql,"sylatec_files_log");
				 rd=accdb.ExceExecuteScalar(sql);

			 }
			// isFirstLoad reads this value, so this method must run first.
			RecordCount=rd;
		}
		//页面加载时执行

		private void isFirstLoad(string sql)
		{

			// Resets to page one, stores the query for later postbacks and binds it, then derives
			// PageCount by rounding up. For example, 23 records give 23%10 = 3, so 23/10+1 = 3
			// pages; 20 records give 2 pages, and 0 records give 0 pages.
			PageSize=10;
			sqlSelect=sql;
			BindDataList(sql);
		
			CurrentPage=0;
			this.ViewState["PageIndex"]=0;
			lblRecordCount.Text=RecordCount.ToString();
			int tt=RecordCount%PageSize;
			if(tt==0)
				PageCount=RecordCount/PageSize;
			else
			{
				
				PageCount=RecordCount/PageSize+1;
			}
			lblPageCount.Text=PageCount.ToString();
			this.ViewState["PageCount"]=PageCount;
		
		}
		//查询记录集并绑定数据

		private void BindDataList(string sql)
		{
			// Converts the zero-based page into a row offset: page index 2 starts at row 20 and
			// asks for PageSize rows from that point.
			lblPageSize.Text=PageSize.ToString();
			int i=CurrentPage*PageSize;
			
			DataSet ds;
			if(sql=="")
			{
				string sqls="select * from sylatec_files_log order by addtime desc";
				ds=accdb.ExceExecuteNonQuery(sqls,i,PageSize,"sylatec_files_log");
			}
			else
				ds=accdb.ExceExecuteNonQuery(sql,i,PageSize,"sylatec_files_log");
			// The markup is rebuilt from scratch on every bind; ViewState "contents" records how
			// many logs this page shows.
			if(ds.Tables["sylatec_files_log"].Rows.Count>0)
			{
				contents.InnerHtml="";
				this.ViewState["contents"]=ds.Tables["sylatec_files_log"].Rows.Count;
				for(int a=0;a<ds.Tables["sylatec_files_log"].Rows.Count;a++)
				{
					// Each log costs extra queries: one for its attachment count and one for its
					// class name, and an empty class name falls back to the default label.
					int sum=accdb.ExceExecuteScalar("select count(*) from sylatec_upfile where Isphoto=2 and logid="+ds.Tables["sylatec_files_log"].Rows[a]["fileslog_id"].ToString());
					string logname=accdb.ExceExecuteScalar2("select class_name from sylatec_files_class where class_id="+ds.Tables["sylatec_files_log"].Rows[a]["fileslog_type_id"]);
					string fileslogids=ds.Tables["sylatec_files_log"].Rows[a]["fileslog_id"].ToString();
					if(logname=="") logname="未分类";
					contents.InnerHtml=contents.InnerHtml+"<table width='90%' height='20' border='0' cellpadding='0' cellspacing='0' bgcolor='#ebebeb'>";
					contents.InnerHtml=contents.InnerHtml+"<tr bgcolor='#fcfcfc'>";
					// The checkbox value is the log id that the client scripts gather into
					// selectid for actions "2" and "3".
					contents.InnerHtml=contents.InnerHtml+"<td height='20' align='left' bgcolor='#fcfcfc'><input type='checkbox' name='checkbox_log' value='"+fileslogids+"'>";
					contents.InnerHtml=contents.InnerHtml+"<span class='font11_black'>【"+Server.HtmlEncode(logname)+"】</span><a href='files_update.aspx?a_id="+ds.Tables["sylatec_files_log"].Rows[a]["fileslog_id"].ToString()+"' class='blue'>"+Server.HtmlEncode(ds.Tables["sylatec_files_log"].Rows[a]["fileslog_topic"].ToString())+"</a> <span class='font11_red'>";
					contents.InnerHtml=contents.InnerHtml+"("+sum.ToString()+"个) </span>";
					contents.InnerHtml=contents.InnerHtml+"<span class='font11_black'>";
					contents.InnerHtml=contents.InnerHtml+ds.Tables["sylatec_files_log"].Rows[a]["addtime"].ToString()+"</span>";
					// The viewclose_, viewopen_ and more ids all carry the log id, so openview and
					// closeview can toggle the right pair of spans and attachment div.
					contents.InnerHtml=contents.InnerHtml+"<span id='viewclose_"+fileslogids+"' style='display:none'> <img src='images/photo-.gif' width='16' height='16' align='absMiddle'>";
					contents.InnerHtml=contents.InnerHtml+"&nbsp;<a href='#' class='blue' onclick='return closeview(viewopen_"+fileslogids+",viewclose_"+fileslogids+",more"+fileslogids+")'>";
					contents.InnerHtml=contents.InnerHtml+"关闭查看</a></span>";
					
					contents.InnerHtml=contents.InnerHtml+"<span id='viewopen_"+fileslogids+"' style='display:inline'>";
					contents.InnerHtml=contents.InnerHtml+" <img src='images/photo+.gif' width='16' height='16' align='absMiddle'>";
					contents.InnerHtml=contents.InnerHtml+"&nbsp;<a href='#' class='blue' onclick='return openview(viewopen_"+fileslogids+",viewclose_"+fileslogids+",more"+fileslogids+")'>";
					contents.InnerHtml=contents.InnerHtml+"打开查看</a></span></td>";
					
					contents.InnerHtml=contents.InnerHtml+"</tr>";
					contents.InnerHtml=contents.InnerHtml+"</table>";
					
					//日志附件
					contents.InnerHtml=contents.InnerHtml+"<div id='more"+fileslogids+"' style='display:none'>";
					// Only attachments with Isphoto=2 are listed, the same filter used by the
					// counts and deletes above.
					string fileabsql="select * from sylatec_upfile where Isphoto=2 and logid="+ds.Tables["sylatec_files_log"].Rows[a]["fileslog_id"].ToString();
					DataSet fileds=accdb.ExceExecuteNonQuery(fileabsql,"sylatec_upfile");
					if(fileds.Tables["sylatec_upfile"].Rows.Count>0)
					{
						contents.InnerHtml=contents.InnerHtml+"<table width='90%' height='20' border='0' cellpadding='0' cellspacing='0' bgcolor='#ebebeb'>";
						contents.InnerHtml=contents.InnerHtml+"<tr bgcolor='#fcfcfc'>";
						contents.InnerHtml=contents.InnerHtml+"<td width='30' align='center' bgcolor='#fcfcfc' class='point_point'>&nbsp;</td>";
						contents.InnerHtml=contents.InnerHtml+"<td width='60' height='25' align='center' bgcolor='#fcfcfc'>";
						contents.InnerHtml=contents.InnerHtml+"<img src='/admin/images/add_btn.gif' width='16' height='16' align='absMiddle'>";
						contents.InnerHtml=contents.InnerHtml+"<span class='font11_black'>&nbsp;&nbsp;<strong>附件</strong></span></td>";
						contents.InnerHtml=contents.InnerHtml+"<td height='25' valign='bottom' bgcolor='#fcfcfc' class='point_point'>&nbsp;</td>";
						contents.InnerHtml=contents.InnerHtml+"</tr>";
						contents.InnerHtml=contents.InnerHtml+"</table>";
						
						//附件列表
						contents.InnerHtml=contents.InnerHtml+"<table width='90%' height='20' border='0' cellpadding='0' cellspacing='0' bgcolor='#ebebeb'>";
						contents.InnerHtml=contents.InnerHtml+"<tr bgcolor='#fcfcfc'>";
						contents.InnerHtml=contents.InnerHtml+"<td width='90' height='20' bgcolor='#fcfcfc' class='font11_black'><p>&nbsp;</p>";
						contents.InnerHtml=contents.InnerHtml+"</td>";
						contents.InnerHtml=contents.InnerHtml+"<td bgcolor='#fcfcfc' class='font11_black'>";
						for(int i3=0;i3<fileds.Tables["sylatec_upfile"].Rows.Count;i3++)
						{
							string fileName=fileds.Tables["sylatec_upfile"].Rows[i3]["file_name"].ToString();
							contents.InnerHtml=contents.InnerHtml+"<a href='"+Server.HtmlEncode(fileds.Tables["sylatec_upfile"].Rows[i3]["file_path"].ToString())+"' class='link' target='_blank'>";
							contents.InnerHtml=contents.InnerHtml+"("+(i3+1).ToString()+")"+Server.HtmlEncode(fileName)+"";
                            // The delete icon passes the attachment's fileid to delOnefile, which
                            // feeds the single delete in action "4".
                            contents.InnerHtml = contents.InnerHtml + "</a>&nbsp;&nbsp;<a href='#' ><img src='/admin/images/Recovery_ico.gif' onclick='return delOnefile("+fileds.Tables["sylatec_upfile"].Rows[i3]["fileid"].ToString()+")'width='9' height='9' align='absMiddle'></a><br>";
						}
						contents.InnerHtml=contents.InnerHtml+"</td>";
						contents.InnerHtml=contents.InnerHtml+"</tr>";
						contents.InnerHtml=contents.InnerHtml+"</table>";
						
					}
					//日志附件结束
					contents.InnerHtml=contents.InnerHtml+"</div>";
				}
			}
			else
				contents.InnerHtml="";
				
			//控制前后页的使用于否
			lbnNextPage.Enabled=true;
			lbnPrevPage.Enabled=true;
			// Next is disabled on the last page and Prev on the first, and the label shows the
			// page 1-based.
			if(CurrentPage==PageCount-1) lbnNextPage.Enabled=false;
			if(CurrentPage==0)	lbnPrevPage.Enabled=false;
			lblCurrentPage.Text=(CurrentPage+1).ToString();
											
		}


		//前后页控制

		public void Page_OnClick(Object sender,CommandEventArgs e)
		{
			// The fields restart at zero on each request, so the paging state is restored from
			// ViewState before it is moved.
			CurrentPage=(int)this.ViewState["PageIndex"];
			PageCount=(int)this.ViewState["PageCount"];
			string CommandName=e.CommandName;
			switch(CommandName)
			{
				case "next":
					// Next and Prev clamp to the range 0 to PageCount-1. First and Last jump to
					// the ends, and unknown command names leave the page unchanged.
					if(CurrentPage<PageCount-1)	CurrentPage++;
					break;
				case "prev":
					if(CurrentPage>0)	CurrentPage--;
					break;
				case "first":
					CurrentPage=0;	
					break;
				case "last":
					CurrentPage=PageCount-1;
					break;
			}
			// Saves the new index so the next click starts from it.
			this.ViewState["PageIndex"]=CurrentPage;
			BindDataList(sqlSelect);
		}
		//页数下拉控制
		public void Page_SelectIndexChanged(Object sender,EventArgs e)
		{
			// The dropdown items were added in page order, so the selected index is the zero-based
			// page number.
			CurrentPage=DropDownList1.SelectedIndex;
			this.ViewState["PageIndex"]=CurrentPage;
			BindDataList(sqlSelect);
		}

		private void DataList1_DeleteCommand(object source, System.Web.UI.WebControls.DataListCommandEventArgs e)
		{
		}
		//检索
		private void Button2_Click(object sender, System.EventArgs e)
		{
		
			// Doubles single quotes so the keyword can be placed inside a SQL literal. The topic
			// must match the keyword exactly, and the placeholder text means no keyword filter.
			string keyWord=txtKeyWord.Text.Trim().Replace("'","''");
			string whereStr="";
			int classid=0;
			// The fallback category label maps to type id 0.
			if(this.dropTitile1.SelectedValue=="未分类")
			{
				classid=0;
				if(keyWord=="请输入关键字")
					whereStr=whereStr+" where fileslog_type_id="+classid.ToString();
				else
					whereStr=whereStr+" where fileslog_type_id="+classid.ToString()+" and fileslog_topic='"+keyWord+"'";
			}
			else if(this.dropTitile1.SelectedValue=="所有文件")
			{
				if(keyWord=="请输入关键字")
					whereStr=" ";
				else
					whereStr="  WHERE  fileslog_topic='"+keyWord+"'";
			}
			else
			{
				// For any other category the id is looked up by name, with quotes doubled.
				string sqlclassid="select class_id from sylatec_files_class where class_name='"+this.dropTitile1.SelectedValue.Replace("'","''")+"'";
				classid=accdb.ExceExecuteScalar(sqlclassid);
				if(keyWord=="请输入关键字")
					whereStr=whereStr+" where fileslog_type_id="+classid.ToString();
				else
					whereStr=whereStr+" where fileslog_type_id="+classid.ToString()+" and fileslog_topic='"+keyWord+"'";
			}
			// Both queries share the same where clause and are saved in ViewState, so paging and
			// postback actions keep the filter. The filtered select has no ordering, unlike the
			// default query.
			sqlcount="SELECT count(*) FROM sylatec_files_log"+whereStr+"";
			sqlSelect="select * from sylatec_files_log "+whereStr+"";
			
			AspNetPagerCount(sqlcount);
			//绑定数据
			isFirstLoad(sqlSelect);
			// The page count changes with the filter, so the page list is rebuilt from scratch.
			DropDownList1.Items.Clear();
			for(int i=0;i<PageCount;i++)
			{
				int k=1+i;
				DropDownList1.Items.Add(k.ToString());
			}
           
		}

		/// <summary>
		/// Resets to the unfiltered list on page one and rebuilds the page dropdown; any exception
		/// is discarded.
		/// </summary>
		private void lBtnDel_Click(object sender, System.EventArgs e)
		{
			
				try
				{
					DropDownList1.Items.Clear();
					DropDownList1.SelectedIndex=0;
					string sql="";
					//初始化记录和页数
					AspNetPagerCount(sql);
					//绑定数据
					isFirstLoad(sql);
					
					for(int i=0;i<PageCount;i++)
					{
						int j=1+i;
						DropDownList1.Items.Add(j.ToString());
					}
					this.DataBind();
				}
				catch(Exception)
				{
				}
		}

		private void lBtnMove_Click(object sender, System.EventArgs e)
		{
			// Index 0 of the target dropdown counts as no category chosen, and accdb.MessageBox
			// shows the prompt.
			if(this.dropTitile2.SelectedIndex==0)
				accdb.MessageBox("请选择要移动的文章分类");
		}
	}
}
