/*
 * Lists the photo categories in sylatec_photo_class in a grid and lets a logged-in admin add,
 * rename, delete and reorder them. Each request first looks up the login cookie's admin id in
 * sylatec_admin_login and redirects to the login page when it is missing or unknown. The edit, up
 * and down grid commands change no data themselves: they redirect back here with a_id, action and
 * class query values, and isFirstload acts on those during the next load. Adding and deleting call
 * uporder, which renumbers class_id_sort to 1..n, so the up/down swaps can rely on consecutive
 * positions.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataBaseAccess;
 
namespace sylatec.admin
{
	/// <summary>
	/// Photo_Subject 的摘要说明。
	/// </summary>
	public class Photo_Subject : System.Web.UI.Page
	{
		 
		//连接数据库类
		DataBaseAccess.AccessDataBase accdb =new AccessDataBase();

		protected System.Web.UI.WebControls.DataGrid DataGrid1;
		protected System.Web.UI.WebControls.TextBox textfiled;
		protected System.Web.UI.WebControls.Button submit1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if (Request.Cookies["login"]!=null)
			{
				HttpCookie cookie_login=Request.Cookies["login"];
				//数据库查询
				string sql1="select count(*) from sylatec_admin_login where admin_id="+Convert.ToInt32(Server.HtmlDecode(cookie_login.Value.ToString()));
				int num1=accdb.ExceExecuteScalar(sql1);
				// Any matching admin row counts as logged in; zero matches falls through to the
				// login redirect.
				if (num1>0)
				{
					// The grid is bound only on the first load; on postbacks it comes back from
					// view state, which lets its command events fire. isFirstload runs on every
					// load because its action is in the query string, which stays the same across
					// postbacks.
					if(!Page.IsPostBack)BindDataList();
					isFirstload();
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

		//--------------------------------------------------------绑定数据-------------------------------------------------

		private void BindDataList()
		{
			// Ordering by class_id_sort makes the grid show the display order that the up and down
			// commands change.
			String strSql="select class_id,class_id_sort,class_name from sylatec_photo_class order by class_id_sort";
			DataSet ds=accdb.ExceExecuteNonQuery(strSql,"sylatec_photo_class");
			DataGrid1.DataSource=null;
			DataGrid1.DataSource=ds.Tables["sylatec_photo_class"].DefaultView;
            // With this key field, DataKeys[ItemIndex] returns the row's class_id, which the
            // delete and item command handlers use.
            DataGrid1.DataKeyField="class_id";
			DataGrid1.DataBind();
		}
		
		private void DataGrid1_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
				// Header, footer and pager rows are skipped because they hold no delete button,
				// and FindControl would find nothing there.
				if(e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
				e.Item.Attributes.Add("onMouseOver","this.style.backgroundColor='#C1C7E8';this.style.cursor='hand';"); 
				e.Item.Attributes.Add("onMouseOut","this.style.backgroundColor='';this.style.cursor='hand';");
				System.Web.UI.WebControls.ImageButton ImgBtnUp=(System.Web.UI.WebControls.ImageButton)e.Item.FindControl("Imagebtn_del");
				// When the confirm dialog is cancelled it returns false, and the delete postback
				// does not happen.
				ImgBtnUp.Attributes.Add("onclick","return confirm('你确定删除这条记录吗?(不可恢复)');");
			}
		}


		/// <summary>
		/// Renumbers class_id_sort as 1, 2, 3... following the current order, so gaps left by
		/// deletes disappear. It counts the rows to size the array, reads the ids in sort order,
		/// then runs one update per id. Example: ids 7, 3, 4 with sorts 2, 5, 9 end up with sorts
		/// 1, 2, 3.
		/// </summary>
		void uporder()
		{
			int class_sort=0;
			int logsort=0;
			string strsql1="select count(class_id) from [sylatec_photo_class]";
			int maxint=accdb.ExceExecuteScalar(strsql1);
			int[] new_class_id=new int[maxint];
			string strsql="select class_id from [sylatec_photo_class] order by class_id_sort";
			OleDbDataReader myread=accdb.DataReader(strsql);
			while(myread.Read())
			{
				new_class_id[logsort]=Convert.ToInt32(myread["class_id"].ToString());
				logsort++;
			}
			myread.Close();
			class_sort=1;
			logsort=0;
			for(;logsort<new_class_id.Length;logsort++)
			{
				string mystrsql="update sylatec_photo_class set class_id_sort="+class_sort+" where class_id="+new_class_id[logsort]+"";
				accdb.OleDbCommand(mystrsql);
				class_sort++;
			}
			myread.Close();

		}
		//--------------------------------------------------------添加类别，修改类别-------------------------------------------------

		private void submit1_Click(object sender, System.EventArgs e)
		{
			if (textfiled.Text=="") // 判断输入值是否为空数据
			{
				Response.Write("<script>alert('分类名称不能为空')</script>");
			}	
			else
			{
				string submitvalue=submit1.Text;
				string classname=textfiled.Text.Trim();
				int class_sort=0;
				int rown=0;
				switch (submitvalue)
				{
					case "增加新分类":       // 增加新分类
						//判断是否存在此分类
						string judge="select class_id from sylatec_photo_class where class_name='"+classname.Replace("'","''")+"'";
						// The query returns a class_id, so any positive result is treated as an
						// existing category with the same trimmed name.
						int num=accdb.ExceExecuteScalar(judge);
						if (num>0)
						{
							textfiled.Text="";
							Response.Write("<script>alert('已存在该分类请重新添加')</script>"); 
							break;
						}
						else // 不存在则添加
						{
							string sqlFile="select Max(class_id_sort) from sylatec_photo_class";
							// A new category goes to the end. For example, a maximum sort of 4
							// gives 5, and a result of 0 gives 1.
							rown=accdb.ExceExecuteScalar(sqlFile);                      // ＝0为空;
							if (rown==0)
							{
								class_sort=1;
							}
							else
							{
								class_sort=rown+1;
							}
							string sqlcom="insert into sylatec_photo_class (class_name,class_id_sort) values('"+classname.Replace("'","''")+"',"+class_sort.ToString()+")";
							rown=accdb.OleDbCommand(sqlcom);
							// The renumbering and the success alert happen only when the insert
							// reports affected rows.
							if (rown!=0)
							{
								uporder();//进行重新排序
								Page.RegisterStartupScript("Startup","<script>alert('添加分类成功!')</script>"); 
							}
						}
						// The grid is rebound after either outcome, so a new row shows up at once.
						BindDataList();
						textfiled.Text="";   // 绑定数据显示，文本框置空
						break;
					case "修改分类":        // 修改数据
						// Edit mode needs the a_id that ImgBtnEdit_Click put in the URL. A missing
						// or non-numeric id leaves the switch without saving anything.
						if(Request.QueryString["a_id"]==null) break ;
						string c_id=Request.QueryString["a_id"];
						int c_idnum;
						if (!int.TryParse(c_id, out c_idnum)) break;
						// This branch uses the untrimmed text, unlike the add branch.
						classname=textfiled.Text;
						//判断是否存在此分类
						string judgeA="select class_id from sylatec_photo_class where class_name='"+classname.Replace("'","''")+"' and class_id not in("+c_idnum+")";
						// The duplicate check excludes the row being edited, so saving an
						// unchanged name still passes.
						int num1=accdb.ExceExecuteScalar(judgeA);
						if (num1>0)
						{
							textfiled.Text="";
							Response.Write("<script>alert('已存在该分类请重新添加')</script>"); 
						}
						else
						{
							string strsql="update sylatec_photo_class set class_name='"+classname.Replace("'","''")+"'where class_id="+c_idnum;
							rown=accdb.OleDbCommand(strsql);
							BindDataList();
							textfiled.Text="";
							Page.RegisterStartupScript("Startup","<script>alert('修改分类成功!')</script>");
							// Redirecting to the bare URL drops a_id and action, which returns the
							// form to its add state.
							Response.Redirect("Photo_Subject.aspx"); 
						}
						break;
				}
			}
		}
		//--------------------------------------------------------删除类别-------------------------------------------------

		private void DataGrid1_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// DataKeys gives the clicked row's class_id because DataKeyField was set in
			// BindDataList.
			int c_id=Convert.ToInt32(DataGrid1.DataKeys[e.Item.ItemIndex].ToString());

			string sqlcom="delete * from sylatec_photo_class where class_id="+c_id;
			// Photos in the deleted category get type id 0. This update runs only after the delete
			// itself succeeds.
			string sqlcom1="update sylatec_photo_log set photolog_type_id=0 where photolog_type_id="+c_id+"";
			bool sqlnum=accdb.ExceExecuteNonQuery(sqlcom); 
			if (sqlnum)
			{
				accdb.ExceExecuteNonQuery(sqlcom1);
				// Renumbering closes the gap that the deleted row left in the sort positions.
				uporder();
				Page.RegisterStartupScript("Startup","<script>alert('删除成功!')</script>");
			}
			BindDataList();
			textfiled.Text="";   // 绑定数据显示，文本框置空
		}

		//--------------------------------------------------------编辑类别-------------------------------------------------
		public void ImgBtnEdit_Click(string a_id, string CommandName)
		{
			// The redirect makes isFirstload load the category name into the text box and switch
			// the button to edit mode.
			Response.Redirect("Photo_Subject.aspx?a_id="+Server.UrlEncode(a_id)+"&action="+ Server.UrlEncode(CommandName));
		}
		//--------------------------------------------------------分类向上排序-------------------------------------------------

		public void ImgBtnup_Click(string a_id, string CommandName,int class_id_sort)
		{
			// The current sort position travels in the URL, so the next load can swap without
			// reading it again.
			Response.Redirect("Photo_Subject.aspx?a_id="+Server.UrlEncode(a_id)+"&action="+ Server.UrlEncode(CommandName)+"&class="+class_id_sort);
		}
		//--------------------------------------------------------分类向下排序-------------------------------------------------

		public void ImgBtndown_Click(string a_id,string CommandName,int class_id_sort)
		{
			Response.Redirect("Photo_Subject.aspx?a_id="+Server.UrlEncode(a_id)+"&action="+ Server.UrlEncode(CommandName)+"&class="+class_id_sort);
		}
		//排序调用
		private void DataGrid1_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{

			// The sort value is read for every command, although only up and down pass it on.
			string c_id=DataGrid1.DataKeys[e.Item.ItemIndex].ToString();

			string strsql="select class_id_sort from sylatec_photo_class where class_id="+c_id;

			OleDbDataReader myread=accdb.DataReader(strsql);
			int class_sort1=0;
			if (myread.Read())
			{
				class_sort1=Convert.ToInt32(myread["class_id_sort"].ToString());
			}
			myread.Close();
		


			// These CommandName values must match the ones set on the buttons in the grid
			// template.
			if (e.CommandName=="Edit")
			{
				ImgBtnEdit_Click(DataGrid1.DataKeys[e.Item.ItemIndex].ToString(),"Edit");		
			}
			if (e.CommandName=="up")
			{
				ImgBtnup_Click(DataGrid1.DataKeys[e.Item.ItemIndex].ToString(),"up",class_sort1);		
			}
			if (e.CommandName=="down")
			{
				ImgBtndown_Click(DataGrid1.DataKeys[e.Item.ItemIndex].ToString(),"down",class_sort1);		
			}
		}
		//------------------------------------------------初始化 修改  排序 
		private void isFirstload()
		{
			// Without an action in the URL the page keeps its default add state.
			if (Request.QueryString["action"]== null) return;
			string action=Request.QueryString["action"];
			switch (action)
			{
				case "Edit":    
					if (Request.QueryString["a_id"]==null) break ;
					string c_id=Request.QueryString["a_id"];
					// An empty a_id switches the form back to adding a new category.
					if (c_id=="") // 增加
					{
						textfiled.Text="";
						submit1.Text="增加新分类";
					}
					else // 编辑
					{
						// The text box is filled only on the first load, so a postback keeps what
						// the admin typed.
						if (!Page.IsPostBack)
						{
							submit1.Text="修改分类";
							int c_idnum;
							if (!int.TryParse(c_id, out c_idnum)) break;
							string strsql="select class_name from sylatec_photo_class where class_id="+c_idnum;
							OleDbDataReader myread=accdb.DataReader(strsql);
							if (myread.Read())
							{
								String class_name1=myread["class_name"].ToString();
								textfiled.Text=class_name1;
							}
							myread.Close();
						}
					}
					break;

				case "up":
					int c_id1=0; // 获取修改的类
					int class1=0;
					if (Request.QueryString["a_id"]==null) break ;
					// c_id1 is parsed, but the swap below uses only the sort position.
					c_id1=Convert.ToInt32(Request.QueryString["a_id"].ToString());
					if (Request.QueryString["class"]==null) break ;
					class1=Convert.ToInt32(Request.QueryString["class"].ToString());

					// Swaps with the row one position above, with 9999 as a temporary value. For
					// class1=3, the row at 2 goes to 9999, the row at 3 goes to 2, then the row at
					// 9999 goes to 3. The order of the updates matters: without the parking step,
					// two rows would share position 2. Position 1 cannot move up.
					if ((class1-1)>0)
					{
						string sqlcom1="update [sylatec_photo_class] set class_id_sort=9999 where class_id_sort="+(class1-1);
						string sqlcom2="update [sylatec_photo_class] set class_id_sort=class_id_sort-1 where class_id_sort="+class1; 
						string sqlcom3="update [sylatec_photo_class] set class_id_sort="+class1+" where class_id_sort=9999";
						accdb.OleDbCommand(sqlcom1);
						accdb.OleDbCommand(sqlcom2);
						accdb.OleDbCommand(sqlcom3);
					}
					// Redirecting without the query string means a browser refresh does not repeat
					// the swap.
					Response.Redirect("Photo_Subject.aspx");             
					BindDataList();
					textfiled.Text="";   // 绑定数据显示，文本框置空
					break;
				case "down":
					int c_id2=0; // 获取修改的类
					int class2=0;
					if (Request.QueryString["a_id"]==null) break ;
					c_id2=Convert.ToInt32(Request.QueryString["a_id"].ToString());
					if (Request.QueryString["class"]==null) break ;
					class2=Convert.ToInt32(Request.QueryString["class"].ToString());

					int nmax1=accdb.ExceExecuteScalar("select Max(class_id_sort) from sylatec_photo_class");
					// A row moves down only when it is not already last. For example, class2=4
					// with a maximum of 4 changes nothing.
					if (class2<nmax1)
					{
						// This mirrors the up swap: the row below is parked at 9999, the current
						// row moves down one, and the parked row takes the old position.
						string sqlcom1="update [sylatec_photo_class] set class_id_sort=9999 where class_id_sort="+(class2+1);
						string sqlcom2="update [sylatec_photo_class] set class_id_sort=class_id_sort+1 where class_id_sort="+class2; 
						string sqlcom3="update [sylatec_photo_class] set class_id_sort="+class2+" where class_id_sort=9999";
						accdb.OleDbCommand(sqlcom1);
						accdb.OleDbCommand(sqlcom2);
						accdb.OleDbCommand(sqlcom3);
					}
					// As with up, the redirect clears action, a_id and class from the URL.
					Response.Redirect("Photo_Subject.aspx");  
					BindDataList();
					textfiled.Text="";   // 绑定数据显示，文本框置空
					break;
			}
		}
	}
}
