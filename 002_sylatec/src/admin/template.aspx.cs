/*
 * Lists skin templates from the sylatec_skin table as HTML thumbnail cards and lets a logged-in
 * admin delete a template or make one the default. Page_Load first requires a "login" cookie whose
 * admin_id is found in sylatec_admin_login, and otherwise redirects to admin_login.aspx. On
 * postback, the form field "actions" chooses the operation: "1" removes the row named by
 * "deleteid" along with its image files, and "2" makes "selectid" the default through updateMoBan.
 * After either action, selectSkin reloads the default into skin_name and id, and then showHtml
 * renders the list. Failed database writes store a message in Application["error"] and redirect to
 * /error.aspx.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using DataBaseAccess;
using System.IO;
using System.Web.Security;

namespace sylatec.admin
{
	/// <summary>
	/// template 的摘要说明。
	/// </summary>
	public class template : System.Web.UI.Page
	{
		/// <summary>
		/// Database helper used by every query here: ExceExecuteNonQuery with a table name returns
		/// a DataSet, without one it returns a success flag, and ExceExecuteScalar returns an int.
		/// </summary>
		private DataBaseAccess.AccessDataBase accdb = new DataBaseAccess.AccessDataBase();
		protected System.Web.UI.HtmlControls.HtmlGenericControl contents;
		private int PageSize;
		private int RecordCount;
		private int PageCount;
		private int CurrentPage;
		protected string skin_name;
		/// <summary>
		/// Id of the current default skin, filled by selectSkin and compared in showHtml to choose
		/// the highlighted button; it stays 0 when no row has isdefault=1.
		/// </summary>
		protected int id;
		protected System.Web.UI.WebControls.Label Message;
		/// <summary>
		/// Static, so one value is shared by every request in the application; updateMoBan uses it
		/// to hold the previous default's id while switching.
		/// </summary>
		static int idtemp = 0;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		/// <summary>
		/// Nothing in this class assigns it, so BindDataList receives an empty string and falls
		/// back to listing the whole table.
		/// </summary>
		static string sql = "";
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// A Label keeps its text in view state, so clearing it stops an alert script from an
			// earlier postback from running again.
			this.Message.Text="";	
			if(Request.Cookies["login"]!=null)
			{
				HttpCookie logincookies =Request.Cookies["login"];
				// The cookie value is HTML-decoded and converted to an int; a non-numeric value
				// makes Convert.ToInt32 throw instead of redirecting.
				int count=accdb.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id="+Convert.ToInt32(Server.HtmlDecode(logincookies.Value.ToString())));
				if(count>0)
				{
					if(!this.Page.IsPostBack)
					{
						selectSkin();
						BindDataList(sql);
					}
					else
					{
                        // The "0" values of deleteid and selectid mean that no card was chosen;
                        // the card links call buttionDel(id) and radiocheck(id) with the row ids.
                        if (Request.Form["actions"] != null)
						{
							switch (Request.Form["actions"])
							{
								case "1":
									if(Request.Form["deleteid"]!="0")
									{
										// 主键
										int id=Convert.ToInt32(Request.Form["deleteid"].ToString());
										string s="select * from sylatec_skin where id="+id+"";
										DataSet myds=accdb.ExceExecuteNonQuery(s, "sylatec_skin");
										// If no row has that id, Rows[0] throws. Both branches run
										// the same delete, so the row is removed whether or not
										// its files could be deleted.
										if(delete_imagefile(myds.Tables[0].Rows[0]["skin_yuan_path"].ToString(),myds.Tables[0].Rows[0]["skin_pic_path"].ToString()))
										{
											
											string sqlDelete="delete * from sylatec_skin where id="+id+"";
										    if(accdb.ExceExecuteNonQuery(sqlDelete))
										    {
											    Message.Text="<script language='javascript'> alert('删除模板成功');</script>";
										    }
											else
											{
												Application["error"]="删除模板失败";
												Response.Redirect("/error.aspx");
											}
										}
										else
										{
											string sqlDelete="delete * from sylatec_skin where id="+id+"";
											if(accdb.ExceExecuteNonQuery(sqlDelete))
											{
												Message.Text="<script language='javascript'> alert('删除模板成功');</script>";
											}
											else
											{
												Application["error"]="删除模板失败";
												Response.Redirect("/error.aspx");
											}
										}									
									}
									break;
								case "2":
									if(Request.Form["selectid"]!="0")
									updateMoBan(Convert.ToInt32(Request.Form["selectid"].ToString()));
									break;
								default:
									break;
							}
						}
						// Runs after the action so the list and the highlighted default reflect
						// the delete or the new default.
						selectSkin();
						BindDataList(sql);
					}
				}
				else
				{
					Response.Redirect("admin_login.aspx");
				}
			}
			else
			{
				Response.Redirect("admin_login.aspx");
			}
		}

		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		
		private void BindDataList(string sql)
		{
			if((sql=="")||(sql==null))
			{
				string mySql="select * from sylatec_skin";
				showHtml(mySql);
			}	
			else
			{
				showHtml(sql);
			}
		}

		/// <summary>
		/// Builds one card per row into contents. Each card has the thumbnail (skin_pic_path)
		/// linked to the full image (skin_yuan_path), the name and author, an edit link to
		/// template_update.aspx, a delete link and a select button. An empty table leaves contents
		/// blank.
		/// </summary>
		private void showHtml(string sql)
		{
			DataSet ds=accdb.ExceExecuteNonQuery(sql, "sylatec_skin");
			contents.InnerHtml="";
			if(ds.Tables[0].Rows.Count>0)
			{
				for(int row=0;row<ds.Tables[0].Rows.Count;row++)
				{
					int id=Convert.ToInt32(ds.Tables[0].Rows[row]["id"].ToString());
					contents.InnerHtml+="<div class='filepic'>"; // begin
					contents.InnerHtml+="<table width='90' border='0' cellpadding='0' cellspacing='1' bgcolor='#e6e6e6'>"; 
					contents.InnerHtml+="<tr>";
					contents.InnerHtml+="<td height='70' colspan='2' align='center' bgcolor='#ffffff'>";
					contents.InnerHtml+="<div class='fileimg'>";
					contents.InnerHtml+="<a href='"+ds.Tables[0].Rows[row]["skin_yuan_path"].ToString()+"' title='图片说明:' target='_blank'><img src='"+ds.Tables[0].Rows[row]["skin_pic_path"].ToString()+"' width='80' height='60' border='0'></a><div></div>";
					contents.InnerHtml+="</div>";
					contents.InnerHtml+="</td>";
					contents.InnerHtml+="</tr>";
					contents.InnerHtml+="<tr>";
					contents.InnerHtml+="<td height='18' colspan='2' align='center' bgcolor='#f6f6f6' class='font11_black'>"+ds.Tables[0].Rows[row]["skin_name"]+"</td>";
					contents.InnerHtml+="</tr>";
					contents.InnerHtml+="<tr>";
					contents.InnerHtml+="<td height='18' colspan='2' align='center' bgcolor='#f6f6f6' class='font11_black'>"+ds.Tables[0].Rows[row]["skin_author"].ToString()+"</td>";
					contents.InnerHtml+="</tr>";
					contents.InnerHtml+="<tr>";
					contents.InnerHtml+="<td height='20' align='center' bgcolor='#F6F6F6' >[<a href='template_update.aspx?idtemp="+id+"' class='blue'>修改模板</a>][<a href='#' class='font11_red' onclick='return buttionDel("+id+")'>删除</a>]</td>";
					contents.InnerHtml+="</tr>";
					contents.InnerHtml+="<tr>";
					// this.id is needed because the local id shadows the field. For example, with
					// default id 3, only card 3 gets template2_btn.gif and every other card gets
					// template_btn.gif.
					if(this.id==id)
						contents.InnerHtml+="<td height='20' align='center' bgcolor='#F6F6F6' ><img style='CURSOR: hand' src='/admin/images/template2_btn.gif' width='100' height='20' onclick='radiocheck("+id+")'></td>";
					else
						contents.InnerHtml+="<td height='20' align='center' bgcolor='#F6F6F6' ><img style='CURSOR: hand' src='/admin/images/template_btn.gif' width='100' height='20' onclick='radiocheck("+id+")'></td>";
					contents.InnerHtml+="</tr>";
					contents.InnerHtml+="</table>"; // end
					contents.InnerHtml+="</div>"; // end
				}
			}
		}

		/// <summary>
		/// Reads the first isdefault=1 row; if there is none, skin_name and id keep their previous
		/// values.
		/// </summary>
		private void selectSkin()
		{
			string s="select * from sylatec_skin where isdefault=1";
			DataSet myds=accdb.ExceExecuteNonQuery(s, "sylatec_skin");
			if(myds.Tables[0].Rows.Count!=0)
			{
				skin_name = myds.Tables[0].Rows[0]["skin_name"].ToString();
				id = Convert.ToInt32(myds.Tables[0].Rows[0]["id"].ToString());
			}
		}

		/// <summary>
		/// Clears the old default before setting the new one. If setting the new one fails, the old
		/// flag is restored and the page redirects to the error page. For example, with default 2
		/// and selection 5, row 2 becomes 0 and row 5 becomes 1. If clearing fails, it still tries
		/// the new row but reports nothing when that also fails.
		/// </summary>
		private void updateMoBan(int skinid)
		{
			if(skinid!=0)
			{
                idtemp = accdb.ExceExecuteScalar("select id from sylatec_skin where isdefault=1");
				string s2="update sylatec_skin set isdefault=1 where id="+skinid+"";
				string s1="update sylatec_skin set isdefault=0 where id="+idtemp+"";
                bool flag = accdb.ExceExecuteNonQuery(s1);
				if (flag)
				{
                    bool flas = accdb.ExceExecuteNonQuery(s2);
					if(flas)
					{
                        Message.Text="<script language='javascript'> alert('更新模板成功');</script>";
					}
					else
					{
						accdb.ExceExecuteNonQuery("update sylatec_skin set isdefault=1 where id="+idtemp+"");
						Application["error"]="更新模板失败";
						Response.Redirect("/error.aspx");
					}
				}
				else
				{
                    bool flas = accdb.ExceExecuteNonQuery(s2);
			        if(flas)
			        {
						Message.Text="<script language='javascript'> alert('更新模板成功');</script>";
					}
				}
			}
		}

		/// <summary>
		/// Maps both virtual paths and deletes each one that is non-empty. The result reflects only
		/// the last deletion tried, and it is false when both paths are empty. File.Delete does not
		/// throw for a missing file, so an already-missing image still counts as deleted.
		/// </summary>
		private bool delete_imagefile(string Max,string Min)
		{
			bool flg=false;
			string max_path = Server.MapPath(Max);
			string min_path = Server.MapPath(Min);
			if((Max=="")||(Max==string.Empty))
			{}
			else
			{
				try
				{
					File.Delete(max_path);
					flg=true;
				}
				catch(Exception)
				{
					flg=false;
				}
				
			}
			if((Min=="")||(Min==string.Empty))
			{}
			else
			{
				try
				{
					File.Delete(min_path);
                    flg = true;
				}
				catch(Exception)
				{
					flg=false;
				}
				
			}
            
			return(flg);	
		}
	}
}
