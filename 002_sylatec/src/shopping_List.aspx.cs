/*
 * Admin page that lists shop product records twenty-five per page in a grid, with keyword and
 * category search, bulk deletion and bulk category moves. Every request first checks the login
 * cookie against the admin table and redirects to the login page when that check fails. Paging
 * state lives in ViewState: countSize zero means the unfiltered list, and nonzero means the query
 * saved in sqlSelect drives binding. The pager and page drop-down handlers pick a BindDataList
 * overload from that flag. After any delete or move, the whole product table is rewritten to an
 * XML snapshot, and the grid, counts and page list are rebuilt from page one.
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

namespace sylatec
{
	public class shopping_List : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtKeyWord;
		protected System.Web.UI.WebControls.DropDownList dropTiaoJian;
		protected System.Web.UI.WebControls.DropDownList dropTitile1;
		protected System.Web.UI.WebControls.DataGrid DataGrid1;
		protected System.Web.UI.WebControls.LinkButton lBtnDel;
		protected System.Web.UI.WebControls.LinkButton lBtnMove;
		protected System.Web.UI.WebControls.DropDownList dropTitile2;
		protected System.Web.UI.WebControls.Label lblRecordCount;
		protected System.Web.UI.WebControls.LinkButton LinkFirst;
		protected System.Web.UI.WebControls.LinkButton lbnPrevPage;
		protected System.Web.UI.WebControls.LinkButton lbnNextPage;
		protected System.Web.UI.WebControls.LinkButton Linklast;
		protected System.Web.UI.WebControls.Label lblCurrentPage;
		protected System.Web.UI.WebControls.Label lblPageCount;
		protected System.Web.UI.WebControls.Label lblPageSize;
		protected System.Web.UI.WebControls.DropDownList dropPage;
		protected System.Web.UI.WebControls.Button Button2;
		/// <summary>
		/// These plain fields start at zero on every request. PageSize is set in Page_Load, and
		/// CurrentPage and PageCount are read back from ViewState where the pager handlers need
		/// them.
		/// </summary>
		private int PageSize;
		private int RecordCount; // Record count
		private int PageCount;  // Page count
		private int CurrentPage; 
		/// <summary>
		/// Zero selects the unfiltered listing, and any other value means sqlSelect is in force. A
		/// missing ViewState entry converts to 0, so a fresh page starts unfiltered.
		/// </summary>
		private int countSize { get { return Convert.ToInt32(ViewState["countSize"]); } set { ViewState["countSize"]=value; } }
		/// <summary>
		/// Holds the full filtered query built by selectContent, kept in ViewState so paging
		/// postbacks can rebind the same result.
		/// </summary>
		private string sqlSelect { get { return (string)ViewState["sqlSelect"]; } set { ViewState["sqlSelect"]=value; } }
		private AccessDataBase access=new AccessDataBase();

		protected System.Web.UI.WebControls.LinkButton Linkbutton4;
		protected System.Web.UI.WebControls.LinkButton Linkbutton5;
		protected System.Web.UI.WebControls.Label Message;
		protected System.Web.UI.WebControls.DropDownList Dropdownlist1;
		protected System.Web.UI.WebControls.DropDownList dropTitile3;
	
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
			this.Button2.Click += new System.EventHandler(this.Button2_Click);
			this.Linkbutton4.Click += new System.EventHandler(this.Linkbutton4_Click);
			this.Linkbutton5.Click += new System.EventHandler(this.Linkbutton5_Click);
			this.DataGrid1.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.DataGrid1_ItemCommand);
			this.DataGrid1.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.DataGrid1_ItemDataBound);
			this.lBtnDel.Click += new System.EventHandler(this.lBtnDel_Click);
			this.lBtnMove.Click += new System.EventHandler(this.lBtnMove_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
        
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(Request.Cookies["login"]!=null)
			{
				HttpCookie aCookie=Request.Cookies["login"];
				// The cookie value must decode to an integer; a non-numeric value makes
				// Convert.ToInt32 throw rather than redirect. A count above zero means an admin
				// row exists with that id.
				int iCount=access.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id="+Convert.ToInt32(Server.HtmlDecode(aCookie.Value.ToString())));
				if(iCount>0)
				{
					// Set on every request because the field does not survive postbacks.
					PageSize=25;
					Message.Text="";

					if(!this.IsPostBack) 
					{
						// On the first request the page starts in unfiltered mode, counts the rows
						// and binds page one, and isFirstLoad computes PageCount before the page
						// drop-down is filled.
						countSize=0;
						AspNetPagerCount();
						this.isFirstLoad();
						// Page numbers are shown one-based, so a page count of 3 gives items 1, 2,
						// 3, whose indexes match CurrentPage.
						for (int i=0;i<PageCount;i++)
						{
							int inum=1+i;
							this.dropPage.Items.Add(inum.ToString());
						}
						// All three class lists receive names in class_id_sort order;
						// selectContent and lBtnMove_Click resolve those names back to class_id by
						// name.
						DataSet dsClass=access.ExceExecuteNonQuery("select * from sylatec_shop_class order by class_id_sort","sylatec_shop_class");
						for(int j=0;j<dsClass.Tables[0].Rows.Count;j++)
						{							
							this.dropTitile1.Items.Add(dsClass.Tables[0].Rows[j]["class_name"].ToString());
							this.dropTitile2.Items.Add(dsClass.Tables[0].Rows[j]["class_name"].ToString());
							this.dropTitile3.Items.Add(dsClass.Tables[0].Rows[j]["class_name"].ToString());
						}
					}
					// Clearing the box on focus removes the prompt text, which selectContent
					// treats as no keyword.
					txtKeyWord.Attributes["onfocus"]="this.value='';";
					this.lBtnDel.Attributes.Add("onclick","return confirm('你确定删除这些记录吗?(不可恢复)');");
					this.Linkbutton4.Attributes.Add("onclick","return confirm('你确定删除这些记录吗?(不可恢复)');");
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


		/// <summary>
		/// Binds the unfiltered list, newest first, at page CurrentPage. recordNumber is the row
		/// offset, so page index 2 with size 25 passes 50.
		/// </summary>
		private void BindDataList()
		{
			this.lblPageSize.Text=PageSize.ToString();
			int recordNumber=CurrentPage*PageSize;
			this.DataGrid1.DataSource=null;
			string sql="select * from sylatec_shop order by shop_addtime desc";
			DataSet ds0=access.ExceExecuteNonQuery(sql,recordNumber,PageSize,"ss");
			// Adds a display column for the category name, filled per row by scanning all classes.
			// Class id 0 gets the fixed uncategorized label, a matching class_id gets its
			// class_name, and a row with no match keeps a null value.
			ds0.Tables[0].Columns.Add(new DataColumn("article_type",System.Type.GetType("System.String")));
			DataSet ds=access.ExceExecuteNonQuery("select * from sylatec_shop_class","sylatec_shop_class");
			for(int i=0;i<ds0.Tables[0].Rows.Count;i++)
			{
				for(int k=0;k<ds.Tables[0].Rows.Count;k++)
				{
					if(Convert.ToInt32(ds0.Tables[0].Rows[i]["shop_class_id"].ToString())==0)
					{
						ds0.Tables[0].Rows[i]["article_type"]="未分类";
					}
					else if(Convert.ToInt32(ds0.Tables[0].Rows[i]["shop_class_id"].ToString())==Convert.ToInt32(ds.Tables[0].Rows[k]["class_id"].ToString()))
					{								
										
						ds0.Tables[0].Rows[i]["article_type"]=ds.Tables[0].Rows[k]["class_name"].ToString();
					}
				}
			}
			this.DataGrid1.DataSource=ds0.Tables["ss"].DefaultView;
			DataGrid1.DataKeyField="shop_id";
			DataGrid1.DataBind();
			lbnNextPage.Enabled=true;
			lbnPrevPage.Enabled=true;
			// Next is disabled on the last index and Prev on index 0; with a single page, both are
			// off.
			if(CurrentPage==PageCount-1)
				lbnNextPage.Enabled=false;
			if(CurrentPage==0)
				lbnPrevPage.Enabled=false;
			this.lblCurrentPage.Text=(CurrentPage+1).ToString();
			// Each grid row gets a client id tr0, tr1 and so on, and its checkbox onclick passes
			// that row to the client checkme script.
			for (int i=0;i<DataGrid1.Items.Count;i++)
			{
				System.Web.UI.WebControls.CheckBox c=(System.Web.UI.WebControls.CheckBox)DataGrid1.Items[i].FindControl("Checkbox1");
				DataGrid1.Items[i].Attributes.Add("id","tr"+i.ToString());
				c.Attributes.Add("onclick","checkme(this,tr"+i.ToString()+");");
			}
		}

		/// <summary>
		/// Does the same binding as the parameterless overload, but for a caller-supplied query; it
		/// is used when a search filter is active.
		/// </summary>
		private void BindDataList(string sql)
		{
			this.lblPageSize.Text=PageSize.ToString();
			int recordNumber=CurrentPage*PageSize;
			this.DataGrid1.DataSource=null;
			DataSet ds0=access.ExceExecuteNonQuery(sql,recordNumber,PageSize,"ss");
			ds0.Tables[0].Columns.Add(new DataColumn("article_type",System.Type.GetType("System.String")));
			DataSet ds=access.ExceExecuteNonQuery("select * from sylatec_shop_class","sylatec_shop_class");
			for(int i=0;i<ds0.Tables[0].Rows.Count;i++)
			{
				for(int k=0;k<ds.Tables[0].Rows.Count;k++)
				{
					if(Convert.ToInt32(ds0.Tables[0].Rows[i]["shop_class_id"].ToString())==0)
					{
						ds0.Tables[0].Rows[i]["article_type"]="未分类";
					}
					else if(Convert.ToInt32(ds0.Tables[0].Rows[i]["shop_class_id"].ToString())==Convert.ToInt32(ds.Tables[0].Rows[k]["class_id"].ToString()))
					{								
						ds0.Tables[0].Rows[i]["article_type"]=ds.Tables[0].Rows[k]["class_name"].ToString();
					}
				}
			}
			this.DataGrid1.DataSource=ds0.Tables["ss"].DefaultView;
			DataGrid1.DataKeyField="shop_id";
			DataGrid1.DataBind();

			lbnNextPage.Enabled=true;
			lbnPrevPage.Enabled=true;
			if(CurrentPage==PageCount-1)
				lbnNextPage.Enabled=false;
			if(CurrentPage==0)
				lbnPrevPage.Enabled=false;
			this.lblCurrentPage.Text=(CurrentPage+1).ToString();
			for (int i=0;i<DataGrid1.Items.Count;i++)
			{
				System.Web.UI.WebControls.CheckBox c=(System.Web.UI.WebControls.CheckBox)DataGrid1.Items[i].FindControl("Checkbox1");
				DataGrid1.Items[i].Attributes.Add("id","tr"+i.ToString());
				c.Attributes.Add("onclick","checkme(this,tr"+i.ToString()+");");
			}

		}

		/// <summary>
		/// Counts all product rows into RecordCount for the unfiltered mode.
		/// </summary>
		private void AspNetPagerCount()
		{
			int num=0;
			string sql="select count(*) from sylatec_shop";
			num=access.ExceExecuteScalar(sql);
			RecordCount=num;
		}

		/// <summary>
		/// Counts a filtered result by loading every matching row and taking the row count.
		/// </summary>
		private void AspNetPagerCount(string sql)
		{
			DataSet ds=access.ExceExecuteNonQuery(sql,"ss");
			RecordCount=ds.Tables["ss"].Rows.Count;
		}

		/// <summary>
		/// Handles the pager commands next, prev, first and last. Next and prev stay within
		/// 0..PageCount-1, the page drop-down index is kept in step, and the new index is stored
		/// before rebinding in the current mode.
		/// </summary>
		public void Page_OnClick(Object sender,CommandEventArgs e)
		{
			CurrentPage=(int)this.ViewState["PageIndex"];
			PageCount=(int)this.ViewState["PageCount"];
			string cmd=e.CommandName;
			switch (cmd)
			{
				case "next" :
					if(CurrentPage<PageCount-1)
					{
						CurrentPage++;
						this.dropPage.SelectedIndex = CurrentPage;
					}
					break;
				case "prev":
					if(CurrentPage>0)
					{
						CurrentPage--;
						this.dropPage.SelectedIndex = CurrentPage;
					}
					break;
				case "first":
					CurrentPage=0;
					this.dropPage.SelectedIndex = CurrentPage;
					break;
				case "last":
					CurrentPage=PageCount-1;
					this.dropPage.SelectedIndex = CurrentPage;
					break;

			}
			ViewState["PageIndex"]=CurrentPage;
			if(countSize==0)
				BindDataList();
			else
				BindDataList(sqlSelect);
		}
		/// <summary>
		/// Jumps to the page picked in the drop-down, whose index is the zero-based page index.
		/// </summary>
		public void Page_SelectIndexChanged(object sender,System.EventArgs e)
		{
			if(countSize==0)
			{
				CurrentPage=this.dropPage.SelectedIndex;
				ViewState["PageIndex"] =CurrentPage;
				BindDataList();
			}
			else
			{
				CurrentPage=this.dropPage.SelectedIndex;
				ViewState["PageIndex"] =CurrentPage;
				BindDataList(sqlSelect);
			}
		}

		/// <summary>
		/// Binds first, then sets the page to 0 and works out PageCount with ceiling division. For
		/// example, 51 records at 25 per page gives 51/25 = 2 plus one for the remainder, so 3; 50
		/// gives exactly 2, and 0 gives 0.
		/// </summary>
		private void isFirstLoad()
		{
			BindDataList();
			CurrentPage=0;
			ViewState["PageIndex"] =0;
			lblRecordCount.Text=RecordCount.ToString();
			int pageInt=RecordCount%PageSize;
			if(pageInt==0)
				PageCount=RecordCount/PageSize;
			else
			{
				PageCount=RecordCount/PageSize;
				PageCount++;
			}
			lblPageCount.Text=PageCount.ToString();
			ViewState["PageCount"]=PageCount;
		}
		/// <summary>
		/// Filtered counterpart of isFirstLoad. It binds the query at the caller's CurrentPage,
		/// recounts it, computes PageCount the same way and rebuilds the page drop-down with the
		/// first page selected.
		/// </summary>
		private void isFirstLoadBinder(string sql)
		{
			BindDataList(sql);
			
			AspNetPagerCount(sql);
			lblRecordCount.Text=RecordCount.ToString();
			int pageInt=RecordCount%PageSize;
			if(pageInt==0)
				PageCount=RecordCount/PageSize;
			else
			{
				PageCount=RecordCount/PageSize;
				PageCount++;
			}
			lblPageCount.Text=PageCount.ToString();
			ViewState["PageCount"]=PageCount;
			this.dropPage.Items.Clear();
			this.dropPage.Visible = true;
			for (int i=0;i<PageCount;i++)
			{
				int inum=1+i;
				this.dropPage.Items.Add(inum.ToString());
			}
			this.dropPage.SelectedIndex=0;
		}


		public void ImgBtnEdit_Click(string shop_id)
		{
			Response.Redirect("shopping_update.aspx?shop_id="+Server.UrlEncode(shop_id));
		}
		/// <summary>
		/// Only the update command is handled; the row's key, shop_id from DataKeyField, is
		/// URL-encoded into the edit page address.
		/// </summary>
		private void DataGrid1_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			if(e.CommandName=="update")
			{
				ImgBtnEdit_Click(this.DataGrid1.DataKeys[e.Item.ItemIndex].ToString());
			}

		}

		//删除XML文件
		private void FileXml(string file_name)
		{
			// Removes an existing file at the given physical path before the snapshot is written
			// again; a missing file is skipped.
			if(File.Exists(file_name))
			{
				File.Delete(file_name);
			}

		}
		//删除图片
		private bool delete_imagefile(string Max,string Min)
		{
			// Tries the full image, then the preview, each only when its path is non-empty. The
			// result reflects the last attempt: a failed full delete followed by a successful
			// preview delete returns true, and two empty paths return false.
			bool isDelete=false;
			string file_maxName=Server.MapPath(Max);
			string file_minName=Server.MapPath(Min);
			if((Max!="")&&(Max!=String.Empty))
			{
				try
				{
					System.IO.File.Delete(file_maxName);
					isDelete=true;
				}
				catch(Exception)
				{
					isDelete=false;
				}
			}
			if((Min!="")&&(Min!=String.Empty))
			{
				try
				{
					System.IO.File.Delete(file_minName);
					isDelete=true;
				}
				catch(Exception)
				{
					isDelete=false;
				}
			}
			return isDelete;
		}
		/// <summary>
		/// For each checked row, reads its attachment rows (logid equal to the product key, Isphoto
		/// 3), deletes their image files, then deletes the attachment rows and the product row. The
		/// product is deleted whether or not the attachment delete reports success.
		/// </summary>
		private void lBtnDel_Click(object sender, System.EventArgs e)
		{
			try
			{
				foreach(DataGridItem row in DataGrid1.Items)
				{
					System.Web.UI.WebControls.CheckBox checkboxItem=(System.Web.UI.WebControls.CheckBox)row.FindControl("CheckBox1");
					if(checkboxItem!=null&&checkboxItem.Checked)
					{
						string str="select file_path,preview from sylatec_upfile where logid="+Convert.ToInt32(DataGrid1.DataKeys[row.ItemIndex].ToString())+" and Isphoto="+3+"";
						DataSet ds=access.ExceExecuteNonQuery(str,"sylatec_upfile");
						for(int j=0;j<ds.Tables[0].Rows.Count;j++)
						{
							delete_imagefile(ds.Tables[0].Rows[j]["file_path"].ToString(),ds.Tables[0].Rows[j]["preview"].ToString());
						}
						string str1="delete * from sylatec_upfile where logid="+Convert.ToInt32(DataGrid1.DataKeys[row.ItemIndex].ToString())+" and Isphoto="+3+"";
						if(access.ExceExecuteNonQuery(str1))
						{
							if(access.ExceExecuteNonQuery("delete * from sylatec_shop where shop_id="+Convert.ToInt32(DataGrid1.DataKeys[row.ItemIndex].ToString())+""))
							{
								// After each successful product delete, the whole product table is
								// written to shop.xml with its schema.
								string sql="select * from sylatec_shop";
								string file_name=Server.MapPath("/files/localfiles/shop.xml");
								this.FileXml(file_name);
								DataSet dsProduct=access.ExceExecuteNonQuery(sql,"ss");
								dsProduct.WriteXml(file_name,XmlWriteMode.WriteSchema);
							}
						}
						else
						{
							if(access.ExceExecuteNonQuery("delete * from sylatec_shop where shop_id="+Convert.ToInt32(DataGrid1.DataKeys[row.ItemIndex].ToString())+""))
							{
								string sql="select * from sylatec_shop";
								string file_name=Server.MapPath("/files/localfiles/shop.xml");
								this.FileXml(file_name);
								DataSet dsProduct=access.ExceExecuteNonQuery(sql,"ss");
								dsProduct.WriteXml(file_name,XmlWriteMode.WriteSchema);
							}
						}
					}
				}
				// Refreshes in the current mode from page one, since the counts and page list
				// change after deletion.
				if(countSize==0)
				{
					AspNetPagerCount();
					this.isFirstLoad();
					this.dropPage.Items.Clear();
					this.dropPage.SelectedIndex=0;
					for (int i=0;i<PageCount;i++)
					{
						int inum=1+i;
						this.dropPage.Items.Add(inum.ToString());
					}
				}
				else
				{
					AspNetPagerCount(sqlSelect);
					isFirstLoadBinder(sqlSelect);
					this.dropPage.Items.Clear();
					this.dropPage.SelectedIndex=0;
					for (int i=0;i<PageCount;i++)
					{
						int inum=1+i;
						this.dropPage.Items.Add(inum.ToString());
					}
				}
			}
			catch(Exception ee)
			{
				// Any exception stops the loop; rows handled before it stay deleted, and the
				// message is shown through access.MessageBox.
				access.MessageBox(ee.Message);
			}
		}

		/// <summary>
		/// Builds a WHERE clause from the keyword, the match-field choice and the class choice,
		/// doubling single quotes before the values go into string literals. The code treats class
		/// list index 0 as no class filter and index 1 as class id 0.
		/// </summary>
		private void selectContent()
		{
			string keyword=this.txtKeyWord.Text.Trim().Replace("'","''");
			string pro_class_name=this.dropTitile1.SelectedValue.Replace("'","''");
			string str="";
			// When the keyword still equals the prompt text, only the class filter applies; with
			// index 0 as well, the page returns to unfiltered mode and stops.
			if(keyword.Equals("请输入关键字"))
			{
				if(this.dropTitile1.SelectedIndex==1)
				{
					str=" shop_class_id=0";
				}
				else
				{
					if(this.dropTitile1.SelectedIndex==0)
					{
            
						countSize=0;
						AspNetPagerCount();
						this.isFirstLoad();
						this.dropPage.Items.Clear();
						for (int i=0;i<PageCount;i++)
						{
							int inum=1+i;
							this.dropPage.Items.Add(inum.ToString());
						}
						return;
					}
					else
						str=" shop_class_id=(select class_id from sylatec_shop_class where class_name='"+pro_class_name+"')";
				}
			}
			else
			{
				// Match-field index 0 searches name or text, 1 searches name only, and 2 searches
				// text only. An empty keyword yields the pattern '%%'.
				if(this.dropTiaoJian.SelectedIndex==0)
				{
					str="(shop_name like '%"+keyword+"%' or shop_text like '%"+keyword+"%')";
				}
				else if(this.dropTiaoJian.SelectedIndex==1)
				{
					str="shop_name like '%"+keyword+"%'";
				}
				else if(this.dropTiaoJian.SelectedIndex==2)
				{
					str="shop_text like '%"+keyword+"%'";
				}
				if(this.dropTitile1.SelectedIndex==1)
				{
					str+=" and shop_class_id=0";
				}
				else if(this.dropTitile1.SelectedIndex!=0)
				{
					str=str+" and shop_class_id=(select class_id from sylatec_shop_class where class_name='"+pro_class_name+"')";
				}
			}

			// Saves the query, resets to page one, binds, and raises countSize so later paging
			// uses sqlSelect.
			sqlSelect="select * from sylatec_shop where "+str+" order by shop_addtime desc";
			CurrentPage=0;
			ViewState["PageIndex"] =0;
			isFirstLoadBinder(sqlSelect);
			countSize++;

		}
		private void Button2_Click(object sender, System.EventArgs e)
		{
			selectContent();
		}

		private void lBtnMove_Click(object sender, System.EventArgs e)
		{
			foreach(DataGridItem row in DataGrid1.Items)
			{
				System.Web.UI.WebControls.CheckBox checkboxItem=(System.Web.UI.WebControls.CheckBox)row.FindControl("CheckBox1");
				if(checkboxItem!=null&&checkboxItem.Checked)
				{
					// The target class comes from dropTitile3 when the handler is invoked through
					// Linkbutton5 and from dropTitile2 otherwise; it is looked up again for each
					// checked row.
					int class_id= access.ExceExecuteScalar("select class_id from sylatec_shop_class where class_name='"+(sender==this.Linkbutton5 ? this.dropTitile3 : this.dropTitile2).SelectedValue.Replace("'","''")+"'");
					string sql="update sylatec_shop set shop_class_id="+class_id+" where shop_id="+Convert.ToInt32(DataGrid1.DataKeys[row.ItemIndex].ToString())+"";
					if(access.ExceExecuteNonQuery(sql))
					{
						string sql1="select * from sylatec_shop";
						string file_name=Server.MapPath("/files/localfiles/shop.xml");
						this.FileXml(file_name);
						DataSet dsProduct=access.ExceExecuteNonQuery(sql1,"ss");
						dsProduct.WriteXml(file_name,XmlWriteMode.WriteSchema);
					}
					else
					{
						// A failed update records an error text in Application state and
						// redirects, so rows after it are not moved.
						Application["error"]="移动分类";
						Response.Redirect("/error.aspx");
					}
				}
			}
			// The refresh follows the class choice in dropTitile1, not countSize: index 0 reloads
			// the full list, and otherwise a class-only query is bound. That query is not stored
			// in sqlSelect, so later paging follows whatever mode countSize holds.
			if(this.dropTitile1.SelectedIndex==0)
			{
				AspNetPagerCount();
				this.isFirstLoad();
				this.dropPage.Items.Clear();
				for (int i=0;i<PageCount;i++)
				{
					int inum=1+i;
					this.dropPage.Items.Add(inum.ToString());
				}
				this.dropPage.SelectedIndex=0;
			}
			else
			{
				string sql="";
				if(this.dropTitile1.SelectedIndex==1)
					sql="select * from sylatec_shop where shop_class_id=0";
				else
					sql="select * from sylatec_shop where shop_class_id=(select class_id from sylatec_shop_class where class_name='"+this.dropTitile1.SelectedValue.Replace("'","''")+"')";
				CurrentPage=0;
				ViewState["PageIndex"] =0;
				isFirstLoadBinder(sql);
			}
		}

		private void DataGrid1_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
		}

		private void Linkbutton5_Click(object sender, System.EventArgs e)
		{
			// Passes itself as sender so the shared handler reads dropTitile3.
			lBtnMove_Click(this.Linkbutton5,new System.EventArgs());
		}

		private void Linkbutton4_Click(object sender, System.EventArgs e)
		{
			// Runs the same bulk delete as lBtnDel; both buttons get the same confirm prompt in
			// Page_Load.
			lBtnDel_Click(this.Linkbutton4,new System.EventArgs());
		}
	}
}
