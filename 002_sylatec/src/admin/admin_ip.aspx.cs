/*
 * Manages the list of restricted IP addresses, behind the same cookie-based admin check as the
 * other admin pages. Records are shown 25 per page: isFirstLoad binds page 0 and computes the page
 * count, which is kept in view state together with the current page index. Page_OnClick and the
 * page dropdown read that state back, move the index and rebind. The four text inputs hold the
 * dot-separated parts of one address, and Button1's caption chooses between insert and update,
 * with the record id for updates held in view state. After add, edit or delete the count, page
 * total and dropdown are rebuilt.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace sylatec.admin
{
	/// <summary>
	/// admin_ip 的摘要说明。
	/// </summary>
	public class admin_ip : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid DataGrid1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		/// <summary>
		/// Id of the row chosen for editing, stored in view state; reads as 0 until an update
		/// command stores one.
		/// </summary>
		int intRestrict_id { get { return Convert.ToInt32(ViewState["intRestrict_id"]); } set { ViewState["intRestrict_id"]=value; } }
		DataBaseAccess.AccessDataBase access=new DataBaseAccess.AccessDataBase();  //ACCESS数据库操作类不能删除

		#region  定义分页用到的变量
		/// <summary>
		/// These fields start fresh on every request; only PageIndex and PageCount are carried
		/// between requests, through view state.
		/// </summary>
		private int PageSize;      //定义变量用于存储每页显示记录的个数
		private int RecordCount;   //定义变量用于存储总记录数
		private int PageCount;     //定义变量用于存储总页数
		private int CurrentPage;   //定义变量用于存储当前页号
		#endregion

		protected System.Web.UI.WebControls.Label lblRecordCount;
		protected System.Web.UI.WebControls.LinkButton LinkFirst;
		protected System.Web.UI.WebControls.LinkButton lbnPrevPage;
		protected System.Web.UI.WebControls.LinkButton lbnNextPage;
		protected System.Web.UI.WebControls.LinkButton Linklast;
		protected System.Web.UI.WebControls.Label lblCurrentPage;
		protected System.Web.UI.WebControls.Label lblPageCount;
		protected System.Web.UI.WebControls.Label lblPageSize;
		protected System.Web.UI.WebControls.DropDownList DropDownList1;
		protected System.Web.UI.WebControls.LinkButton lBtnDel;
		protected System.Web.UI.HtmlControls.HtmlInputText Text1;
		protected System.Web.UI.HtmlControls.HtmlInputText Text2;
		protected System.Web.UI.HtmlControls.HtmlInputText Text3;
		protected System.Web.UI.HtmlControls.HtmlInputText Text4;
		protected System.Web.UI.WebControls.Label Message;
		protected System.Web.UI.WebControls.Button Button1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(Request.Cookies["login"]!=null) //判断是否有管理权限
			{
				HttpCookie cok=Request.Cookies["login"];
				///SQL语句
				string str="select count(*) from sylatec_admin_login where admin_id="+Convert.ToInt32(Server.HtmlDecode(cok.Value.ToString()));
				//得到记录条数
				int iRecordCount=access.ExceExecuteScalar(str);
				if(iRecordCount>0)
				{
					Message.Text="";
					// Set on every request because Page_Load runs before the postback handlers,
					// and BindDataList uses PageSize to compute its offset.
					PageSize=25;
					lblPageSize.Text=PageSize.ToString();
					if(! this.Page.IsPostBack)  //如果页面第一次载入
					{
						// The returned count is discarded here; isFirstLoad queries it again.
						AspNetPagerCount();//统计数据记录
						isFirstLoad(); //是否第一次载入
						int j;
						// One dropdown item per page, labelled from 1, so an item's index equals
						// the zero-based page index; e.g. 60 records give PageCount 3 and items 1,
						// 2, 3.
						for(j=0;j<PageCount;j++)
						{
							int n=1+j;
							DropDownList1.Items.Add(n.ToString());
						}
						
					}
					//删除时确认提示
					lBtnDel.Attributes.Add("onclick","return confirm('你确定删除这条记录吗?');");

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
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.DataGrid1.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.DataGrid1_ItemCommand);
			this.lBtnDel.Click += new System.EventHandler(this.lBtnDel_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void BindDataList()
		{
			//绑定DataGrid实例事件

			int PageDown=CurrentPage*PageSize;
			DataGrid1.DataSource=null;
			/////SQL语句
			string str="select * from sylatec_restrict order by restrict_addtime desc";
			// The paged helper gets a start offset of CurrentPage*PageSize and a size; e.g. page
			// index 2 with 25 per page starts at offset 50. The result table is named ss, which
			// the next line reads.
			DataSet ds=access.ExceExecuteNonQuery(str,PageDown,PageSize,"ss");
			DataGrid1.DataSource=ds.Tables["ss"].DefaultView;
			DataGrid1.DataKeyField="restrict_id";
			DataGrid1.DataBind();

			//绑定完以后计算分页
			// 设定两个按钮
			lbnNextPage.Enabled= true;
			// Both buttons are enabled, then Next is disabled on the last page and Prev on the
			// first; with a single page both end up disabled.
			lbnPrevPage.Enabled = true;

			// 如果是最后一页，不需要“下一页”
			if(CurrentPage == PageCount-1)
			{
				lbnNextPage.Enabled = false;
			}
			// 如果是第一页，不需要“前一页”
			if (CurrentPage == 0) 
			{
				lbnPrevPage.Enabled = false;
			}
			// 在分页条显示状态目前是第几页
			lblCurrentPage.Text = (CurrentPage+1).ToString();

			//--------变色实现开始-----------//
			for(int i=0;i<DataGrid1.Items.Count;i++)
			{
			// Each row gets the id trN and its checkbox passes that row to the client function
			// checkme; the control searched for here is Checkbox1, and a row without it would
			// throw on the Attributes call.
			System.Web.UI.WebControls.CheckBox Checkbox1= (System.Web.UI.WebControls.CheckBox)DataGrid1.Items[i].FindControl("Checkbox1");
			DataGrid1.Items[i].Attributes.Add("id","tr"+i.ToString());

			Checkbox1.Attributes.Add("onclick","checkme(this,tr"+i.ToString()+");");
			}
			//-----实现结束-----//
		}

		///	统计数据总共有多少记录
		private int AspNetPagerCount()
		{
			// This local shadows the RecordCount field, so the field changes only where a caller
			// assigns the return value.
			int RecordCount = 0;
			/////SQL语句
			string str="select count(*) from sylatec_restrict";
			//得到记录条数
			RecordCount=access.ExceExecuteScalar(str);
			return RecordCount;
		}

		//翻页按钮事件
		public void Page_OnClick(object sender, CommandEventArgs e) 
		{
			// Both values were stored by isFirstLoad; the casts throw if either is missing from
			// view state.
			CurrentPage = (int)this.ViewState["PageIndex"];
			PageCount = (int)this.ViewState["PageCount"];

			string cmdName = e.CommandName;
			switch(cmdName)
			{
				case "next":
					// Next and prev stop at the ends, keeping the index in 0..PageCount-1; first
					// and last jump directly.
					if (CurrentPage < (PageCount-1))
					{
						CurrentPage ++;
						DropDownList1.SelectedIndex = CurrentPage;
					}
					break;
				case "prev":
					if (CurrentPage > 0)
					{
						CurrentPage --;
						DropDownList1.SelectedIndex = CurrentPage;
					}
					break;
				case "first":
					CurrentPage =0;
					DropDownList1.SelectedIndex = CurrentPage;
					break;
				case "last":
					CurrentPage =PageCount-1;
					DropDownList1.SelectedIndex = CurrentPage;
					break;
			}
			// The new index is saved before rebinding so the next click starts from it; an unknown
			// command name just rebinds the current page.
			this.ViewState["PageIndex"]=CurrentPage;
			BindDataList();
		}

		///按DOWNLIST选择页面 
		public void Page_SelectIndexChanged(object sender, System.EventArgs e) 
		{
			// The dropdown index is used directly as the page index, which holds because items are
			// added in page order.
			CurrentPage=DropDownList1.SelectedIndex;
			this.ViewState["PageIndex"]=CurrentPage;
			BindDataList();
		}

		private void isFirstLoad()
		{

			PageSize=25;
			lblPageSize.Text=PageSize.ToString();
			//第一次加载数据
			BindDataList();
			CurrentPage=0;
			this.ViewState["PageIndex"]=0;

			// 记录数基本确定以后，可以进行分页上的一些计算
			RecordCount = AspNetPagerCount();
			lblRecordCount.Text=RecordCount.ToString();
			// PageCount is RecordCount/PageSize rounded up: 51 records give 51/25=2 with remainder
			// 1, so 3 pages; 50 give exactly 2; 0 records give 0 pages.
			int imodnum=RecordCount % PageSize;
			if(imodnum==0)
				PageCount=RecordCount/PageSize;
			else
			{
				PageCount=RecordCount /PageSize;
				PageCount++;
			}
			lblPageCount.Text=PageCount.ToString() ;
			// Stored for Page_OnClick, which reads it back on later requests.
			this.ViewState["PageCount"]=PageCount;
	
		}

		private void DataGrid1_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{

			if(e.CommandName=="update") //如果是修改的话,把用户原来的资料取出
			{
				//取得数据
				intRestrict_id=Convert.ToInt32(DataGrid1.DataKeys[e.Item.ItemIndex].ToString());

				// The address is rebuilt from the link text shown in the row's second cell, split
				// at dots, e.g. a.b.c.d fills the four inputs with a, b, c and d; text with fewer
				// than four parts makes the indexing throw.
				HyperLink HyperLink1=(HyperLink)DataGrid1.Items[e.Item.ItemIndex].Cells[1].FindControl("HyperLink1");
				string strbrotherrestrict=HyperLink1.Text;
				string[] strrestrict=strbrotherrestrict.Split('.');
				Text1.Value=strrestrict[0];
				Text2.Value=strrestrict[1];
				Text3.Value=strrestrict[2];
				Text4.Value=strrestrict[3];

				// The caption switches Button1_Click into update mode.
				Button1.Text="确认修改";
			}

		}

		private void Button1_Click(object sender, System.EventArgs e)
		{
			// The literal captions must match those set in DataGrid1_ItemCommand and after a
			// successful edit, or neither branch runs.
			if(Button1.Text=="确认添加") //如果是添加的话
			{
				string text1=Text1.Value.Trim();
				string text2=Text2.Value.Trim();
				string text3=Text3.Value.Trim();
				string text4=Text4.Value.Trim();
				// Only emptiness of each trimmed part is tested before the parts are joined with
				// dots.
				if(text1.Length==0||text2.Length==0||text3.Length==0||text4.Length==0)
					Message.Text="<script language='javascript'>alert('请输入完整的IP地址');</script>";
				else
				{
					string alltext=text1+"."+text2+"."+text3+"."+text4+"";
					//SQL语句
					string str="insert into sylatec_restrict(restrict_ip) values('"+alltext.Replace("'","''")+"')";
					//执行数据库操作
					bool issd=access.ExceExecuteNonQuery(str);
					if(issd)//判断是否执行成功
					{
						Message.Text="<script language='javascript'>alert('限制IP地址信息录入成功');</script>";
						// After a change the page total and dropdown are rebuilt from scratch and
						// the view returns to page 0; the dropdown is cleared first so that items
						// are not appended twice.
						AspNetPagerCount();//统计数据记录
						isFirstLoad(); //是否第一次载入
						DropDownList1.Items.Clear();
						int j;
						for(j=0;j<PageCount;j++)
						{
							int n=1+j;
							DropDownList1.Items.Add(n.ToString());
						}
						Text1.Value=Text2.Value=Text3.Value=Text4.Value="";
					}
					else
					{
						Application["error"]="限制IP地址信息录入失败";
						Response.Redirect("/error.aspx");
					}
				}
			}
			else if(Button1.Text=="确认修改") //如果是修改的话
			{
				string text1=Text1.Value.Trim();
				string text2=Text2.Value.Trim();
				string text3=Text3.Value.Trim();
				string text4=Text4.Value.Trim();
				if(text1.Length==0||text2.Length==0||text3.Length==0||text4.Length==0)
					Message.Text="<script language='javascript'>alert('请输入完整的IP地址');</script>";
				else
				{
					string alltext=text1+"."+text2+"."+text3+"."+text4+"";
					//SQL语句
					string str="update sylatec_restrict set restrict_ip='"+alltext.Replace("'","''")+"' where restrict_id="+intRestrict_id+"";
					//执行数据库操作
					bool issd=access.ExceExecuteNonQuery(str);
					if(issd)//判断是否执行成功
					{
						Message.Text="<script language='javascript'>alert('限制IP地址信息修改成功');</script>";
						Text1.Value=Text2.Value=Text3.Value=Text4.Value="";
						AspNetPagerCount();//统计数据记录
						isFirstLoad(); //是否第一次载入
						DropDownList1.Items.Clear();
						int j;
						for(j=0;j<PageCount;j++)
						{
							int n=1+j;
							DropDownList1.Items.Add(n.ToString());
						}
						// The form returns to add mode only after a successful update.
						Button1.Text="确认添加";
					}
					else
					{
						Application["error"]="限制IP地址信息修改失败";
						Response.Redirect("/error.aspx");
					}
				}
			}

		}

		private void lBtnDel_Click(object sender, System.EventArgs e)
		{
			try
			{
				// One delete runs per checked row, keyed through DataKeys, which still match the
				// items because the grid was not rebound before this handler; any exception stops
				// the loop, and deletes already run stay done.
				foreach (DataGridItem myDataGridItem in DataGrid1.Items)
				{
					//checkbox,看是否被选中，得到checkbox对象
					CheckBox checkColumn = (CheckBox)myDataGridItem.FindControl("CheckBox1");
					if (checkColumn != null)
					{
						//如多个CheckBox同时被选定,来删除相应的记录
						if (checkColumn.Checked)
							access.ExceExecuteNonQuery("delete * from sylatec_restrict where restrict_id="+Convert.ToInt32(DataGrid1.DataKeys[myDataGridItem.ItemIndex].ToString())+"","sylatec_restrict");
					}//end if (checkColumn != null)
				}//end foreach (DataGridItem myDataGridItem in DataGrid1.Items)


				//重新设置默认参数选项
				DropDownList1.Items.Clear();
				DropDownList1.SelectedIndex=0;
				// Rebuilds the count and page total after the deletes and rebinds page 0, then the
				// dropdown is refilled from the new PageCount.
				isFirstLoad(); //是否第一次载入
				int j;
				for(j=0;j<PageCount;j++)
				{
					int n=1+j;
					DropDownList1.Items.Add(n.ToString());
				}


				

				// isFirstLoad has already bound page 0, so this binds the same page a second time.
				BindDataList(); //绑定数据
			}
			catch (Exception)
			{
				// The message is put in application state, shared by all sessions, before the
				// browser is sent to the error page.
				Application["error"]="系统未知错误，请和管理员联系";
				Response.Redirect("/error.aspx");
			}
		
		}
	}
}
