/*
 * Lists orders 25 at a time in a DataGrid and lets an admin filter them by state and change one
 * order's state. The same "login" cookie check as the other admin pages guards it. Paging state
 * lives in ViewState: PageIndex and PageCount, plus the current SQL in sqlSelect and sqlcount.
 * Page_OnClick and Page_SelectIndexChanged restore that state and call BindDatas, which fetches
 * one page into ds and adds text columns for the numeric pay and collect modes. ItemDataBound
 * reads the same ds to set each row's state drop-down.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataBaseAccess;

namespace sylatec.admin
{
	/// <summary>
	/// shopping_orderform 的摘要说明。
	/// </summary>
	public class shopping_orderform : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button btnselect;
		protected System.Web.UI.WebControls.DataGrid DataGrid1;
		protected System.Web.UI.WebControls.Label lblRecordCount;
		protected System.Web.UI.WebControls.LinkButton LinkFirst;
		protected System.Web.UI.WebControls.LinkButton lbnPrevPage;
		protected System.Web.UI.WebControls.LinkButton lbnNextPage;
		protected System.Web.UI.WebControls.LinkButton Linklast;
		protected System.Web.UI.WebControls.Label lblCurrentPage;
		protected System.Web.UI.WebControls.Label lblPageCount;
		protected System.Web.UI.WebControls.Label lblPageSize;
		protected System.Web.UI.WebControls.DropDownList dropPage;
		protected System.Web.UI.WebControls.DropDownList select;
		/// <summary>
		/// Row offset of the current page, CurrentPage*PageSize, set by the paging handlers.
		/// </summary>
		public int orderNo=0;
		AccessDataBase db = new AccessDataBase();
		/// <summary>
		/// Shared between BindDatas and DataGrid1_ItemDataBound. It must hold the page just bound,
		/// because rows are looked up by ItemIndex.
		/// </summary>
		DataSet ds=new DataSet();
		private int PageSize;
		private int RecordCount;
		private int PageCount;
		private int CurrentPage;
		/// <summary>
		/// Stays null until btnselect is clicked. AspNetPagerCount treats null as "count all
		/// orders".
		/// </summary>
		private string sqlcount { get { return (string)ViewState["sqlcount"]; } set { ViewState["sqlcount"]=value; } }
		/// <summary>
		/// Set to "" on first load, which BindDatas reads as the unfiltered query.
		/// </summary>
		private string sqlSelect { get { return (string)ViewState["sqlSelect"]; } set { ViewState["sqlSelect"]=value; } }

		private void Page_Load(object sender, System.EventArgs e)
		{
            if (Request.Cookies["login"] != null)
            {
                HttpCookie myCookie1 = Request.Cookies["login"];
                int Counts1 = db.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id=" + Convert.ToInt32(Server.HtmlDecode(myCookie1.Value.ToString())));
                if (Counts1 > 0)
                {
			// 在此处放置用户代码以初始化页面
			PageSize=25;
			if( ! IsPostBack)
			{
				// RecordCount must be set first, because isFirstLoad divides it to get PageCount.
				AspNetPagerCount("");
				isFirstLoad("");
				// Item text is the 1-based page number. Its index is the 0-based page that
				// Page_SelectIndexChanged uses.
				for(int i = 0; i<PageCount;i++)
				{
					int m =1+i;
					dropPage.Items.Add(m.ToString());
				}
			}
               }
                else Response.Redirect("admin_login.aspx");
            }
            else Response.Redirect("admin_login.aspx");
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
			
			this.btnselect.Click += new System.EventHandler(this.btnselect_Click);
			this.DataGrid1.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.DataGrid1_ItemCommand);
			this.DataGrid1.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.DataGrid1_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
		
		/// <summary>
		/// With no SQL it counts all orders. Otherwise the given SQL must be a count query: it is
		/// run both into ds and as a scalar.
		/// </summary>
		private void AspNetPagerCount(string sql)
		{
			int iCount=0;
			if(sql==""||sql==null)
			{
				string sql1="SELECT count(*) FROM sylatec_order ";
				iCount=db.ExceExecuteScalar(sql1);
			}
			else
			{
				ds=db.ExceExecuteNonQuery(sql,"sylatec_order");
				iCount=db.ExceExecuteScalar(sql);
			}
			RecordCount=iCount;
		}

		/// <summary>
		/// Stores the query, binds page 0 and then derives the page count by rounding up. 51
		/// records give 51/25 = 2, plus 1 for the remainder, so 3 pages. 50 give 2 pages and 0 give
		/// 0.
		/// </summary>
		private void isFirstLoad(string sql)
		{
			PageSize=25;
			sqlSelect=sql;
			BindDatas(sql);
			CurrentPage=0;
			this.ViewState["PageIndex"]=0;
			lblRecordCount.Text=RecordCount.ToString();
			int resthis=RecordCount%PageSize;
			if(resthis==0)
				PageCount=RecordCount/PageSize;
			else
			{
				PageCount=RecordCount/PageSize;
				PageCount++;
			}
			lblPageCount.Text=PageCount.ToString();
			this.ViewState["PageCount"]=PageCount;
		}

		private void BindDatas(string sql)
		{
			string sql1=sql;
			lblPageSize.Text=PageSize.ToString();
			// Offset of the first row, such as 50 for page index 2. It is passed with PageSize so
			// only that page is fetched.
			int iStart=CurrentPage*PageSize;
			if(sql1==""||sql1==null)
			{
				sql1="select * from sylatec_order";
				DataGrid1.DataSource=null;
                ds = db.ExceExecuteNonQuery(sql1, iStart, PageSize, "sylatec_order");
				if(ds.Tables[0].Rows.Count>0)
				{
					//给泛型添加两个字段 显示文字
					ds.Tables[0].Columns.Add(new DataColumn("stroder_pay_mode",System.Type.GetType("System.String")));
					ds.Tables[0].Columns.Add(new DataColumn("stroder_collect_mode",System.Type.GetType("System.String")));
					int pay_mode=0;//接收付款模式
					int collect_mode=0;//接收取件模式
					//循环循环记录的个数
					for(int u=0;u<ds.Tables[0].Rows.Count;u++)
					{
						pay_mode=Convert.ToInt32(ds.Tables[0].Rows[u]["oder_pay_mode"].ToString());
						if(pay_mode==1)
							ds.Tables[0].Rows[u]["stroder_pay_mode"]="邮局支付";
						else if(pay_mode==2)
							ds.Tables[0].Rows[u]["stroder_pay_mode"]="网上支付";
						collect_mode=Convert.ToInt32(ds.Tables[0].Rows[u]["oder_collect_mode"].ToString());
						if(collect_mode==1)
							ds.Tables[0].Rows[u]["stroder_collect_mode"]="平邮";
						if(collect_mode==2)
							ds.Tables[0].Rows[u]["stroder_collect_mode"]="快递";
						if(collect_mode==3)
							ds.Tables[0].Rows[u]["stroder_collect_mode"]="EMS";
					}
				}
				// The table name matches the one passed to the fill above.
				DataGrid1.DataSource=ds.Tables["sylatec_order"].DefaultView;
				DataGrid1.DataKeyField ="oder_id";
				DataGrid1.DataBind();//绑定数据;
			}
			else
			{
				sql1=sql;
				DataGrid1.DataSource=null;
                ds = db.ExceExecuteNonQuery(sql1, iStart, PageSize, "sylatec_order");
				if(ds.Tables[0].Rows.Count>0)
				{
					ds.Tables[0].Columns.Add(new DataColumn("stroder_pay_mode",System.Type.GetType("System.String")));
					ds.Tables[0].Columns.Add(new DataColumn("stroder_collect_mode",System.Type.GetType("System.String")));
					int pay_mode=0;//接收付款模式
					int collect_mode=0;//接收取件模式
					//循环循环记录的个数
					for(int u=0;u<ds.Tables[0].Rows.Count;u++)
					{
						pay_mode=Convert.ToInt32(ds.Tables[0].Rows[u]["oder_pay_mode"].ToString());
						if(pay_mode==1)
							ds.Tables[0].Rows[u]["stroder_pay_mode"]="邮局支付";
						else if(pay_mode==2)
							ds.Tables[0].Rows[u]["stroder_pay_mode"]="网上支付";
						collect_mode=Convert.ToInt32(ds.Tables[0].Rows[u]["oder_collect_mode"].ToString());
						if(collect_mode==1)
							ds.Tables[0].Rows[u]["stroder_collect_mode"]="平邮";
						if(collect_mode==2)
							ds.Tables[0].Rows[u]["stroder_collect_mode"]="快递";
						if(collect_mode==3)
							ds.Tables[0].Rows[u]["stroder_collect_mode"]="EMS";
					}
				}
				DataGrid1.DataSource=ds.Tables["sylatec_order"].DefaultView;
				DataGrid1.DataKeyField ="oder_id";
				DataGrid1.DataBind();//绑定数据	
			}
			// Both buttons are enabled and then switched off at the edges. With 3 pages, index 2
			// disables next and index 0 disables prev.
			lbnNextPage.Enabled=true;//当当前当前位置不为末页时为真 否则就为假
			lbnPrevPage.Enabled=true;//当当前当前位置不为首页时为真 否则就为假
			if(CurrentPage==PageCount-1)//当当前页的位置等于pagecount-1时就为末页，就把下一页按钮假 表示为末页
				lbnNextPage.Enabled=false;
			if(CurrentPage==0)
				lbnPrevPage.Enabled=false;
			lblCurrentPage.Text=(CurrentPage+1).ToString();//当前位置为0 开始
		}
		public void Page_OnClick(object sender,CommandEventArgs e)
		{
			// Fields are not kept between requests, so page index and count come back from
			// ViewState.
			CurrentPage=(int)this.ViewState["PageIndex"];
			PageCount=(int)this.ViewState["PageCount"];
			string argu=e.CommandName;
			switch(argu)
			{
				case "next":
					// Next moves only while not on the last page, yet orderNo is recomputed either
					// way.
					if(CurrentPage<PageCount-1)//lbnNextPage按钮事件  必须当当前位置<pagecount-1 因为PageCount总个数从1开始 而CurentPage是从0开始
						CurrentPage+=1;
					orderNo=CurrentPage*PageSize;
					break;
				case "prev":
					if(CurrentPage>0)//lbnPrevPage按钮事件
					{
						CurrentPage-=1;
						orderNo=CurrentPage*PageSize;
					}
					break;
				case "first":
					CurrentPage=0;//LinkButton 首页
					orderNo=0;
					break;
				case "last":
					CurrentPage=PageCount-1;//LinkButton 尾页
					orderNo=CurrentPage*PageSize;
					break;
			}
			// The new index is saved so the next click starts from it.
			this.ViewState["PageIndex"]=CurrentPage;
			BindDatas(sqlSelect);
		}

		//下拉列表框索引改变事件
		public void Page_SelectIndexChanged(object sender,EventArgs e)
		{
            // The drop-down index is the 0-based page, since item i shows page i+1.
            CurrentPage = dropPage.SelectedIndex;
            PageCount = (int)this.ViewState["PageCount"];
            this.ViewState["PageIndex"] = CurrentPage;
            orderNo = CurrentPage * PageSize;
            BindDatas(sqlSelect);
		}

		private void DataGrid1_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			if(e.Item.ItemType==ListItemType.Header) return;//Mono 重新绑定时表头先于清空旧行绑定
			// Every row already in the grid is reset each time an item binds. Rows are read from
			// ds by ItemIndex, which works because ds holds only the current page.
			foreach(DataGridItem obj in DataGrid1.Items)
			{	
				//finecontrol算法类DropDownList1的状态
				DropDownList dpl=(DropDownList)obj.FindControl("DropDownList1");
				ImageButton btn2 =(ImageButton)obj.FindControl("ImaBtnEdit");
				if(dpl!=null)
				{
					string sCheckState=ds.Tables["sylatec_order"].Rows[obj.ItemIndex]["oder_state"].ToString();
					if(sCheckState!="")
						if(sCheckState=="完成配送")
						{
							dpl.SelectedValue=sCheckState;
							dpl.Enabled=false;
							btn2.Enabled=false;
						}
						else
						{
							dpl.SelectedValue=sCheckState;
							dpl.Enabled=true;
						}
						// The confirm prompt is added to every row that has the drop-down,
						// whatever its state.
						btn2.Attributes.Add("onclick","return confirm('确认修改定单状态吗?(不可恢复)');");
				}
			}
		}

		private void btnselect_Click(object sender, System.EventArgs e)
		{
			// Index 0 means all orders. Any other choice filters by the selected state text.
			if(this.select.SelectedIndex==0)
			{
				sqlSelect="select * from sylatec_order";
				sqlcount="SELECT count(*) from sylatec_order";
				AspNetPagerCount(sqlcount);
				isFirstLoad(sqlSelect);
				// Rebuilt because the filtered page count can differ.
				dropPage.Items.Clear();
				for(int i = 0; i<PageCount;i++)
				{
					int m =1+i;
					dropPage.Items.Add(m.ToString());
				}
			}
			else
			{
				string state=this.select.SelectedValue.Replace("'","''");
				sqlSelect="select * from sylatec_order where oder_state='"+state+"'";
				sqlcount="SELECT count(*) from sylatec_order where oder_state='"+state+"'";
				AspNetPagerCount(sqlcount);
				isFirstLoad(sqlSelect);
				dropPage.Items.Clear();
				for(int i = 0; i<PageCount;i++)
				{
					int m =1+i;
					dropPage.Items.Add(m.ToString());
				}
			}

		}

		private void DataGrid1_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			if(e.CommandName=="update")//执行修改操作
			{
				int id=Convert.ToInt32(DataGrid1.DataKeys[e.Item.ItemIndex].ToString());
				// The row's new state is read from the drop-down in its seventh cell.
				DropDownList dropsta=(DropDownList)DataGrid1.Items[e.Item.ItemIndex].Cells[6].FindControl("DropDownList1");
				string state=dropsta.SelectedValue;
                
                string sql = "update sylatec_order set oder_state='" + state.Replace("'", "''") + "' where oder_id="+id.ToString();
                if (db.ExceExecuteNonQuery(sql))
                {
                    db.MessageBox("修改成功!");
                    // Recounts and rebinds with the stored query, returning to page 0. A null
                    // sqlcount, meaning no filter has been chosen, counts all orders.
                    AspNetPagerCount(sqlcount);
                    isFirstLoad(sqlSelect);
                    dropPage.Items.Clear();
                    for (int i = 0; i < PageCount; i++)
                    {
                        int m = 1 + i;
                        dropPage.Items.Add(m.ToString());
                    } 
                }
                else db.MessageBox("修改失败!"); 
			}
		}
	}
}
