/*
 * Admin page for listing, adding, renaming, deleting and reordering shop categories in
 * sylatec_shop_class, where class_id_sort holds each category's 1-based display position.
 * Page_Load checks the "login" cookie against sylatec_admin_login, binds the grid on the first
 * request, then calls isFirstload to act on the query-string action. The grid's Edit, up and down
 * commands change no data themselves; they redirect to shopping_Subject.aspx with a_id, action and
 * class, which are the parameters isFirstload reads to fill the edit box or swap two positions.
 * After an insert or delete, uporder renumbers every position to 1..n, so the up/down swaps can
 * rely on neighbours being exactly one apart. The button caption set by isFirstload decides which
 * branch submit1_Click runs.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;

namespace sylatec.admin
{
	public class Shops_Subject : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox textfiled;

		/// <summary>
		/// One data-access helper per page instance; every query on this page goes through it.
		/// </summary>
		DataBaseAccess.AccessDataBase accdb = new DataBaseAccess.AccessDataBase();
	
		protected System.Web.UI.WebControls.Button submit1;
		protected System.Web.UI.WebControls.DataGrid DataGrid1;
	

		private void Page_Load(object sender, System.EventArgs e)
		{
            // Access needs a "login" cookie whose value converts to an int admin id matching at
            // least one sylatec_admin_login row; a missing cookie or a zero count redirects to the
            // login page.
            if (Request.Cookies["login"] != null)
            {
                HttpCookie aCookie = Request.Cookies["login"];

                int count = accdb.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id=" + Convert.ToInt32(Server.HtmlDecode(aCookie.Value.ToString())));





                if (count > 0)
                {
				
				

							// Binding only on the first request keeps the rows restored from view
							// state, so DataKeys[e.Item.ItemIndex] in the command handlers points
							// at the row that was clicked.
							if(!Page.IsPostBack)
							{
					
                                BindDataList(); 
							}
							// Runs on postbacks too, so any action in the query string is handled
							// on every request; the Edit branch guards itself with IsPostBack so
							// typed text is not overwritten.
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

		private void BindDataList()
		{
			// Ordering by class_id_sort makes the grid show categories in display order.
			string strsql="select class_id,class_id_sort,class_name from sylatec_shop_class order by class_id_sort";
			DataSet myDataSet=accdb.ExceExecuteNonQuery(strsql,"sylatec_shop_class");
			DataGrid1.DataSource = null;
			DataGrid1.DataSource=myDataSet.Tables["sylatec_shop_class"].DefaultView;
			// DataKeys then holds class_id for each row, which the delete and item-command
			// handlers read by item index.
			DataGrid1.DataKeyField="class_id" ;
			DataGrid1.DataBind();

		}


		private void DataGrid1_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			// Header, footer and pager rows have no Imagebtn_del control, so only data rows get
			// the hover script and the confirm prompt.
			if(e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
				
				//鼠标经过改变颜色
				e.Item.Attributes.Add("onMouseOver","this.style.backgroundColor='#C1C7E8';this.style.cursor='hand';") ;
				e.Item.Attributes.Add("onMouseOut","this.style.backgroundColor='';this.style.cursor='hand';") ;
				

			  
				ImageButton Imagebtnselect = (ImageButton)e.Item.FindControl("Imagebtn_del") ;
				// If the user cancels, confirm returns false and the click never posts back, so
				// DataGrid1_DeleteCommand does not run.
				Imagebtnselect.Attributes.Add("onclick","return confirm('你确定删除这条记录吗?(不可恢复)');");

			}
		}


		/// <summary>
		/// Renumbers every category to consecutive positions in current order: ids are read sorted
		/// by class_id_sort into an array sized by a row count, then written back as 1, 2, 3 and so
		/// on. For example, positions 2, 5, 9 become 1, 2, 3.
		/// </summary>
		private void uporder()
		{
			int int_id_sort=0;
			int i=0;

			string strsql="select count(class_id) from [sylatec_shop_class]";

			int []id_sort=new int[accdb.ExceExecuteScalar(strsql)];

			string strsql1="select class_id from [sylatec_shop_class] order by class_id_sort";

			OleDbDataReader aReader=accdb.DataReader(strsql1);

			while(aReader.Read())
			{
				id_sort[i]=Convert.ToInt32(aReader["class_id"].ToString());
				
				i=i+1;
			}
			aReader.Close();  

			int_id_sort=1;
			i=0;
			for(i=0;i<id_sort.Length;i++)
			{
				string strsql2="update sylatec_shop_class set class_id_sort="+int_id_sort+" where class_id="+id_sort[i];
				accdb.OleDbCommand(strsql2);

				int_id_sort=int_id_sort+1;

			}
			aReader.Close();
		}


		private void submit1_Click(object sender, System.EventArgs e)
		{


			// An empty name shows an alert and nothing is saved.
			if(textfiled.Text=="")
				this.Page.RegisterStartupScript("aa","<script>alert('分类名称不能为空')</script>");
			else
			{
				string str=submit1.Text;
				// Single quotes are doubled because the name is placed inside a quoted SQL
				// literal.
				string name=textfiled.Text.Trim().Replace("'","''");
				int class_sort=0;
				int tempcount=0;
				switch(str)
				{
					case "增加新分类":
						string strsql="select * from sylatec_shop_class where class_name='"+name+"'";
						OleDbDataReader thisdataReader=accdb.DataReader(strsql);

						// Any existing row with the same name rejects the insert before anything
						// is written.
						if(thisdataReader.Read())
						{
							this.Page.RegisterStartupScript("aa","<script>alert('分类名称不能相同')</script>");
							return;
						}

						string strsqlab="select Max(class_id_sort) from sylatec_shop_class";
						// A maximum of 0 gives position 1; otherwise the new category goes last,
						// e.g. a maximum of 4 gives 5.
						tempcount=accdb.ExceExecuteScalar(strsqlab);
						if(tempcount==0) 
							class_sort=1;
						else 
							class_sort=tempcount+1;
						string strinsert="insert into sylatec_shop_class (class_name,class_id_sort) values('"+name+"',"+class_sort.ToString()+")";
						tempcount=accdb.OleDbCommand(strinsert);
						if(tempcount!=0)
						{	

							// Renumbering after the insert closes any gaps left in the positions.
							uporder();
							this.Page.RegisterStartupScript("aa","<script>alert('添加分类成功')</script>");
						}
						
						BindDataList();
						textfiled.Text="";
						break;
					case "修改分类":
						if(Request.QueryString["a_id"]!=null)
						{
							int aid;
							// A non-numeric a_id leaves aid at 0 and the update is still sent.
							int.TryParse(Request.QueryString["a_id"], out aid);
							// Unlike the add branch, the name is not trimmed here.
							name=textfiled.Text.Replace("'","''");

							string strupdates="update sylatec_shop_class set class_name='"+name+"'"+"where class_id="+aid;
							tempcount=accdb.OleDbCommand(strupdates);

							if(tempcount!=0)
								this.Page.RegisterStartupScript("aa","<script>alert('修改成功')</script>");

							Response.Redirect("shopping_Subject.aspx");
							BindDataList();
							textfiled.Text="";
						}
						break;
					default:
						break;
				}
			}
		}

		private void DataGrid1_DeleteCommand(object source, DataGridCommandEventArgs e)
		{

			int aid=Convert.ToInt32((DataGrid1.DataKeys[e.Item.ItemIndex]).ToString());
			string strsql="select count(*) from sylatec_shop where shop_class_id="+aid+"";
			int count =accdb.ExceExecuteScalar(strsql);
			string  str="delete * from sylatec_shop_class where class_id="+aid;
			// A category still referenced by rows in sylatec_shop cannot be deleted; the user must
			// remove those products first.
			if(count>0)
				this.Page.RegisterStartupScript("aa","<script>alert('请先删除该商品分类的所有商品')</script>");
			else
			{
				bool boolls=accdb.ExceExecuteNonQuery(str);
				if(boolls)
				{
					// Renumbering keeps positions consecutive, e.g. deleting position 2 from 1, 2,
					// 3 leaves 1, 3, which becomes 1, 2.
					uporder();
					this.Page.RegisterStartupScript("aa","<script>alert('删除成功')</script>");
				
				}	
				BindDataList();
				textfiled.Text="";

			}
		}


		public void ImgBtnEdit_Click(string a_id,string CommandName)
		{
			Response.Redirect("shopping_Subject.aspx?a_id="+Server.UrlEncode(a_id)+"&action="+Server.UrlEncode(CommandName));
			
		}

		
		public void ImgBtnup_Click(string a_id,string CommandName,int class_id_sort)
		{
			// The row's current position travels as class so the up/down handling in isFirstload
			// can swap without re-reading it.
			Response.Redirect("shopping_Subject.aspx?a_id="+Server.UrlEncode(a_id)+"&action="+Server.UrlEncode(CommandName)+"&class="+class_id_sort);
		}


		public void ImgBtndown_Click(string a_id,string CommandName,int class_id_sort)
		{
			Response.Redirect("shopping_Subject.aspx?a_id="+Server.UrlEncode(a_id)+"&action="+Server.UrlEncode(CommandName)+"&class="+class_id_sort);
		}

		private void DataGrid1_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{

			// The position is read for every command, Edit included; if no row matches, tempsort
			// stays 0.
			string aid=(DataGrid1.DataKeys[e.Item.ItemIndex]).ToString();
			string sqltemp="select class_id_sort from sylatec_shop_class where class_id="+aid;
			OleDbDataReader tempreader=accdb.DataReader(sqltemp);
			int tempsort=0;
			if(tempreader.Read())
				tempsort=Convert.ToInt32(tempreader["class_id_sort"].ToString());
			tempreader.Close();
			//修改
			if(e.CommandName=="Edit")
				ImgBtnEdit_Click((DataGrid1.DataKeys[e.Item.ItemIndex]).ToString(),"Edit");


			if(e.CommandName=="up")
				ImgBtnup_Click((DataGrid1.DataKeys[e.Item.ItemIndex]).ToString(),"up",tempsort);

			if(e.CommandName=="down")
				ImgBtndown_Click((DataGrid1.DataKeys[e.Item.ItemIndex]).ToString(),"down",tempsort);

		}

		private void isFirstload()
		{
			if(Request.QueryString["action"]==null) return;
			string strdo=(Request.QueryString["action"]);
			switch (strdo)
			{
				case "Edit":
						if(Request.QueryString["a_id"]==null) return;

						string a_id=Request.QueryString["a_id"];

						// An empty a_id returns the form to add mode with a cleared box.
						if(a_id=="")
						{
							textfiled.Text="";
							submit1.Text="增加新分类";
						}
						else
						{
							if(!IsPostBack)
							{
								submit1.Text="修改分类";

								int a_idnumber;
								int.TryParse(a_id, out a_idnumber);
								string strsqls="select class_name from sylatec_shop_class where class_id="+a_idnumber;
								System.Data.OleDb.OleDbDataReader thisreader=accdb.DataReader(strsqls);
					
								if(thisreader.Read())
								{
									string class_name=thisreader["class_name"].ToString();
									textfiled.Text=class_name;
								}
					
								thisreader.Close();
							}
						}	
					break;
				case "up":
						int class_idup=0;
						int class_sortup=0;
					int i;
						if(Request.QueryString["a_id"]==null) return;

						class_idup=Convert.ToInt32(Request.QueryString["a_id"].ToString());

						if(Request.QueryString["class"]==null) return;

						class_sortup=Convert.ToInt32(Request.QueryString["class"].ToString());

						// Moves a row up by swapping with the one above: that row is parked at
						// 9999, the current row drops by one, and the parked row takes the old
						// position. With class=3, the row at 2 goes to 9999, the row at 3 becomes
						// 2, and the parked row becomes 3. Position 1 cannot move up. This needs
						// consecutive positions and no real row at 9999.
						if((class_sortup-1)>0)
						{
							string sqlup="update [sylatec_shop_class] set class_id_sort=9999 where class_id_sort="+(class_sortup-1);
							i=accdb.OleDbCommand(sqlup); 
							string sqlup2="update [sylatec_shop_class] set class_id_sort=class_id_sort-1 where class_id_sort="+class_sortup;
							i=accdb.OleDbCommand(sqlup2);
							string sqlup3="update [sylatec_shop_class] set class_id_sort="+class_sortup+" where class_id_sort=9999";
							i=accdb.OleDbCommand(sqlup3);
						}

						
					
					// Redirecting to the bare URL drops the action parameters, so refreshing the
					// page does not repeat the swap.
					Response.Redirect("shopping_Subject.aspx");
					BindDataList();
					textfiled.Text="";
					break;
				case "down":
					int class_iddown=0;
					int class_sortdown=0;

					if(Request.QueryString["a_id"]==null) return;

					class_iddown=Convert.ToInt32(Request.QueryString["a_id"].ToString());

					if(Request.QueryString["class"]==null) return;

					class_sortdown=Convert.ToInt32(Request.QueryString["class"].ToString());

					// The last position cannot move down. With class=2 and a maximum of 4, the row
					// at 3 is parked at 9999, the row at 2 becomes 3, and the parked row becomes
					// 2.
					int maxcountdown=accdb.ExceExecuteScalar("select Max(class_id_sort) from sylatec_shop_class");
			
					if(class_sortdown<maxcountdown)
					{
						string sqldown="update [sylatec_shop_class] set class_id_sort=9999 where class_id_sort="+(class_sortdown+1);
						i=accdb.OleDbCommand(sqldown); 
						
						string sqldown2="update [sylatec_shop_class] set class_id_sort=class_id_sort+1 where class_id_sort="+class_sortdown;
						i=accdb.OleDbCommand(sqldown2);
						
						string sqldown3="update [sylatec_shop_class] set class_id_sort="+class_sortdown+" where class_id_sort=9999";
						i=accdb.OleDbCommand(sqldown3);
					}

					
				
					Response.Redirect("shopping_Subject.aspx");
					BindDataList();
					textfiled.Text="";
					break;
				default:
					break;

			}
		}
}
}
