/*
 * Admin page for managing file categories in sylatec_files_class: it lists them in a grid ordered
 * by class_id_sort, and adds, renames, deletes and reorders them. The Edit, up and down grid
 * commands only redirect back to the page with a_id, action and, for moves, the current sort value
 * in the query string. isFirstload, called on every authenticated Page_Load, then carries out that
 * action. The submit button's caption switches between adding a new category and renaming the one
 * named in a_id. uporder renumbers class_id_sort as 1..n after adds and deletes, so moves can swap
 * adjacent values.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


using DataBaseAccess;	

namespace sylatec.admin
{
	/// <summary>
	/// Files_Subject 的摘要说明。
	/// </summary>
	public class Files_Subject : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid DataGrid1;
		private DataBaseAccess.AccessDataBase accdb = new AccessDataBase();
		protected System.Web.UI.WebControls.TextBox textfiled;
		protected System.Web.UI.WebControls.Button submit1;

		protected System.Web.UI.HtmlControls.HtmlForm Form1;

	
	
		
	
		/// <summary>
		/// Same cookie check as the upload page: the "login" cookie must hold an existing admin id,
		/// or the request goes to admin_login.aspx. Here int_admin holds the matching row count,
		/// not the id.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
            if (Request.Cookies["login"] != null)
            {
                HttpCookie cookie = Request.Cookies["login"];
                string sql = "select count(*) from sylatec_admin_login where admin_id=" + Convert.ToInt32(Server.HtmlDecode(cookie.Value.ToString())) + "";
                int int_admin = accdb.ExceExecuteScalar(sql);
                if (int_admin > 0)
                {
                    
                    // The grid is bound only on the first request. isFirstload runs on postbacks
                    // too, but its Edit branch loads the category name only when the request is
                    // not a postback.
                    if (!this.Page.IsPostBack)
                        BindDataList();
                    isFirstload();
                }
                else
                    Response.Redirect("admin_login.aspx");
            }
            else
                Response.Redirect("admin_login.aspx");  




        }

		
		#region Web 窗体设计器生成的代码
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
			this.submit1.Click += new System.EventHandler(this.submit1_Click);
			this.DataGrid1.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.DataGrid1_ItemCommand);
			this.DataGrid1.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.DataGrid1_DeleteCommand);
			this.DataGrid1.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.DataGrid1_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private static string SqlText(string value)
		{
			if(value == null)
				return "";
			return value.Replace("'", "''");
		}

		private void BindDataList()
		{
			string sql="select class_id,class_id_sort,class_name from sylatec_files_class order by class_id_sort";
			System.Data.DataSet ds=accdb.ExceExecuteNonQuery(sql,"sylatec_files_class");
			DataGrid1.DataSource=null;
			DataGrid1.DataSource=ds.Tables["sylatec_files_class"].DefaultView;
			// Setting class_id as DataKeyField lets the grid handlers map a row index back to its
			// class_id.
			DataGrid1.DataKeyField="class_id";			
			DataGrid1.DataBind();
		}
		
		private void DataGrid1_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			if(e.Item.ItemType==ListItemType.Item || e.Item.ItemType==ListItemType.AlternatingItem)
			{
				// Rows get hover highlighting, and the row's delete image button gets a browser
				// confirm prompt; cancelling it returns false and stops the postback.
				e.Item.Attributes.Add("onMouseOver", "this.style.backgroundColor='#C1C7E8';this.style.cursor='hand';" ); 
				e.Item.Attributes.Add("onMouseOut", "this.style.backgroundColor='';this.style.cursor='hand';" ); 
					
				ImageButton ImgBtnDeletedl=(ImageButton)e.Item.FindControl("Imagebtn_del");
				ImgBtnDeletedl.Attributes.Add("onclick","return confirm('你确定删除这条记录吗?(不可恢复)');");

			}
		}
		/// <summary>
		/// Renumbers class_id_sort to 1, 2, 3, ... in the current sort order, which closes gaps
		/// left by deletes: for example, sorts 1, 3, 4 become 1, 2, 3.
		/// </summary>
		private void uporder()
		{
			int n=0;
			int i=0;
			string sql="select count(class_id) from ["+"sylatec_files_class"+"]";			
			int[] classids=new int[accdb.ExceExecuteScalar(sql)];
			string sql2="select class_id from ["+"sylatec_files_class" +"]"+ " order by class_id_sort";
			System.Data.OleDb.OleDbDataReader myDataReader=accdb.DataReader(sql2);			
			while(myDataReader.Read())			
			{
				classids[i]=Convert.ToInt32(myDataReader["class_id"].ToString());
				i++;
			}		
			myDataReader.Close();
			
			n=1;
			for(i=0;i<classids.Length;i++)
			{				
				string sql3="update "+"sylatec_files_class"+" set class_id_sort="+ n +" where class_id="+classids[i]+"";
				accdb.OleDbCommand(sql3);
				n++;
			}

			myDataReader.Close();
		}
		/// <summary>
		/// An empty box shows an alert. Otherwise the button caption selects the branch: the add
		/// caption inserts a new category, and the rename caption updates the category given by
		/// a_id.
		/// </summary>
		private void submit1_Click(object sender, System.EventArgs e)
		{
			if(textfiled.Text=="")
			{
				Response.Write("<script>alert('分类名称不能为空')</script>");
			}
			else
			{
                
				string action=submit1.Text;
				string TitileName=textfiled.Text.Trim();
				int codesort=0;
				int ndResult=0;
				switch(action)
				{
					case "增加新分类":
						//出现重复值
						string cmdtxt1="select class_id from sylatec_files_class where class_name='"+SqlText(TitileName)+"'";
						int file_titile=accdb.ExceExecuteScalar(cmdtxt1);
						if(file_titile>0)
						{					
							textfiled.Text		= "";
							Response.Write("<script>alert('已存在该分类请重新添加')</script>");
							return;
						}
						//出现重复值 end
						

						string sql="select Max(class_id_sort) from sylatec_files_class";
						// A new category goes to the end at the maximum sort plus one, so a
						// maximum of 5 gives 6 and a result of 0 gives 1.
						ndResult=accdb.ExceExecuteScalar(sql);			
						if(ndResult==0) codesort=1;
						else codesort=ndResult+1;
                    
						string cmdtxt="insert into sylatec_files_class "+
							
							"("+
							"class_name,"+						
							"class_id_sort"+						
							") values("+

							"'"+SqlText(TitileName)+"',"+
							codesort+
							")";
					
						ndResult=accdb.OleDbCommand(cmdtxt);
                    
						// uporder runs only when OleDbCommand reports a non-zero result; the grid
						// is rebound either way.
						if(ndResult!=0)
						{                						
							uporder();
							this.Page.RegisterStartupScript("Startup","<script>alert('添加分类成功!')</script>");
						}
					
					BindDataList();
					textfiled.Text="";
						
					break;
					case "修改分类":
						// The category to rename comes from a_id, set by the Edit redirect; a
						// missing or non-numeric value ends the handler with no change. Rebuilding
						// strid from the parsed int keeps only digits in the SQL.
						if(Request.QueryString["a_id"]==null) 
							return;
						string strid=Request.QueryString["a_id"];
						int editid;
						if(!int.TryParse(strid, out editid))
							return;
						strid=editid.ToString();
						TitileName		=textfiled.Text;

						//出现重复值
						string cmdtxt2="select class_id from sylatec_files_class where class_name='"+SqlText(TitileName)+"' and class_id not in("+strid+")";
						int file_titile2=accdb.ExceExecuteScalar(cmdtxt2);
						if(file_titile2>0)
						{
							textfiled.Text		= "";
							Response.Write("<script>alert('已存在该分类请重新添加')</script>");
						}
						else
						{
							//出现重复值 end


							string cmdtxt3="update sylatec_files_class set class_name='"+SqlText(TitileName)+"'"+"where class_id="+strid;
	
							ndResult=accdb.OleDbCommand(cmdtxt3);
					
							BindDataList();
							textfiled.Text="";
							this.Page.RegisterStartupScript("Startup","<script>alert('修改分类成功!')</script>");
							// Redirecting to the bare page drops a_id and action, which puts the
							// form back into add mode.
							Response.Redirect("files_Subject.aspx");	
						}							
						break;
				}
				
				
			}
		
		}

		/// <summary>
		/// Deletes the clicked row's category and moves its log entries to class 0. Both outcomes
		/// of the log update run the same renumbering, and the grid is rebound whether or not the
		/// delete succeeded.
		/// </summary>
		private void DataGrid1_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			int id=Convert.ToInt32(DataGrid1.DataKeys[e.Item.ItemIndex].ToString());
			string cmdtxt="delete * from sylatec_files_class where class_id="+id+"";
			string cmdtxt2="update sylatec_files_log set fileslog_type_id=0 where fileslog_type_id="+id+"";
			if(accdb.ExceExecuteNonQuery(cmdtxt))
			{
				if(accdb.ExceExecuteNonQuery(cmdtxt2))
				{					
					uporder();
					this.Page.RegisterStartupScript("Startup","<script>alert('删除分类成功!')</script>");
				}
				else
				{
					uporder();
					this.Page.RegisterStartupScript("Startup","<script>alert('删除分类成功!')</script>");
				}         
			}
			BindDataList();
			textfiled.Text="";
		}
		/// <summary>
		/// The Edit, up and down helpers only redirect; isFirstload does the work on the request
		/// that follows.
		/// </summary>
		public void ImgBtnEdit_Click(string a_id,string CommandName)
		{	
			Response.Redirect("files_Subject.aspx?a_id="+Server.UrlEncode(a_id)+"&action="+Server.UrlEncode(CommandName)); 
		}

		public void ImgBtnup_Click(string a_id,string CommandName,int class_id_sort)
		{			
			Response.Redirect("files_Subject.aspx?a_id="+Server.UrlEncode(a_id)+"&action="+Server.UrlEncode(CommandName)+"&class="+class_id_sort);
		}

		public void ImgBtndown_Click(string a_id,string CommandName,int class_id_sort)
		{				
			Response.Redirect("files_Subject.aspx?a_id="+Server.UrlEncode(a_id)+"&action="+Server.UrlEncode(CommandName)+"&class="+class_id_sort);
		}


		/// <summary>
		/// Reads the clicked row's current class_id_sort before dispatching, so up and down can
		/// carry it in the query string.
		/// </summary>
		private void DataGrid1_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{			
			string id=DataGrid1.DataKeys[e.Item.ItemIndex].ToString();
			string cmdtxt="select class_id_sort from sylatec_files_class where class_id="+id;			
			System.Data.OleDb.OleDbDataReader myDataReader=accdb.DataReader(cmdtxt);
			int class_id_sort=0;			
			if(myDataReader.Read())
			{
				class_id_sort=Convert.ToInt32(myDataReader["class_id_sort"].ToString());
			}
			myDataReader.Close();

			switch(e.CommandName)
            {
	            case "Edit":
		            ImgBtnEdit_Click(DataGrid1.DataKeys[e.Item.ItemIndex].ToString(),"Edit");					
		            break;
	            case "up":
		            ImgBtnup_Click(DataGrid1.DataKeys[e.Item.ItemIndex].ToString(),"up",class_id_sort);
		            break;
	            case "down":
		            ImgBtndown_Click(DataGrid1.DataKeys[e.Item.ItemIndex].ToString(),"down",class_id_sort);
		            break;
            }
		}

		/// <summary>
		/// Performs the action named in the query string's action value, using a_id and, for moves,
		/// class.
		/// </summary>
		private void isFirstload()
		{
			if(Request.QueryString["action"]==null)
				return;
			string action=Request.QueryString["action"];
			switch(action)
			{
				case "Edit":					
					if(Request.QueryString["a_id"]==null) 
						return;
					string id=Request.QueryString["a_id"];
					// An empty a_id puts the form into add mode.
					if(id=="")
					{
						textfiled.Text="";
						submit1.Text="增加新分类";
					}
					else
					{
						if(!IsPostBack)
						{
							submit1.Text="修改分类";

							int editid;
							if(!int.TryParse(id, out editid))
								return;
						
							string cmdtxt="select class_name from sylatec_files_class where class_id="+editid;
							System.Data.OleDb.OleDbDataReader myDataReader=accdb.DataReader(cmdtxt);
							if(myDataReader.Read())
							{
								string topiccontent=myDataReader["class_name"].ToString();
								textfiled.Text=topiccontent;
							}
							myDataReader.Close();
						}
					}
					break;
                
				case "up":
                				
					int oldid=0;
					int oldsort=0;

					if(Request.QueryString["a_id"]==null) 
						return;
					oldid=Convert.ToInt32(Request.QueryString["a_id"].ToString());

					if(Request.QueryString["class"]==null) 
						return;
					oldsort=Convert.ToInt32(Request.QueryString["class"].ToString());
					
					// Moves a category up by swapping sort values with its neighbour, using 9999
					// as a holding value so the two rows never share a number. For example, moving
					// sort 3 up sets the row at 2 to 9999, the row at 3 to 2, and the 9999 row to
					// 3. Position 1 cannot move up, and the swap relies on no category already
					// having sort 9999.
					if(oldsort-1>0)
					{
						string sql3="update [sylatec_files_class]"+" set class_id_sort=9999 where class_id_sort="+(oldsort-1);
						string sql="update [sylatec_files_class] set class_id_sort=class_id_sort-1 where class_id_sort="+oldsort;
						string sql2="update [sylatec_files_class]"+" set class_id_sort="+oldsort+" where class_id_sort=9999";
						accdb.OleDbCommand(sql3);
						accdb.OleDbCommand(sql);
						accdb.OleDbCommand(sql2);
					}
					// Redirecting to the bare page clears the query string, so a refresh does not
					// repeat the move.
					Response.Redirect("files_Subject.aspx");	
					BindDataList();
					textfiled.Text="";
					break;
				case "down":

					int oldid1=0;
					int oldsort1=0;

					if(Request.QueryString["a_id"]==null) 
						return;
					oldid1=Convert.ToInt32(Request.QueryString["a_id"].ToString());

					if(Request.QueryString["class"]==null) 
						return;
					oldsort1=Convert.ToInt32(Request.QueryString["class"].ToString());


					string sql4="select Max(class_id_sort) from sylatec_files_class";
					int ndResult=accdb.ExceExecuteScalar(sql4);	
					// Mirrors the up case: moving 2 down with a maximum of 4 swaps it with 3, and
					// the category at the maximum sort cannot move down.
					if(oldsort1<ndResult)
					{
						string sql5="update [sylatec_files_class]"+" set class_id_sort=9999 where class_id_sort="+(oldsort1+1);
						string sql6="update [sylatec_files_class] set class_id_sort=class_id_sort+1 where class_id_sort="+oldsort1;
						string sql7="update [sylatec_files_class]"+" set class_id_sort="+oldsort1+" where class_id_sort=9999";
						accdb.OleDbCommand(sql5);
						accdb.OleDbCommand(sql6);
						accdb.OleDbCommand(sql7);
					}
					Response.Redirect("files_Subject.aspx");	
					BindDataList();
					textfiled.Text="";
					break;
			}
		}

	}
}
