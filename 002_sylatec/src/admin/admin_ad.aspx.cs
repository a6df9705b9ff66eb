/*
 * Manages advertisement records for the admin area. Every request first checks the login cookie
 * against sylatec_admin_login and sends the browser to the login page if no admin matches. Binder
 * loads all ads into the grid and adds a computed position label from advert_top. Grid commands
 * either toggle an ad's status flag (advert_star_stop 1 or 2) or load one ad into the form for
 * editing, keeping its id in view state. The caption of btnUpdate decides whether a submit inserts
 * or updates, and lBtnDel_Click deletes the checked rows and rebinds.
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
	/// admin_ad 的摘要说明。
	/// </summary>
	public class admin_ad : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlInputText Text1;
		protected System.Web.UI.WebControls.TextBox TEXTAREA1;
		protected System.Web.UI.WebControls.DataGrid DataGrid1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.DropDownList DropDownList1;
		protected System.Web.UI.WebControls.LinkButton lBtnDel;
		protected System.Web.UI.WebControls.Button btnUpdate;
		protected System.Web.UI.WebControls.Label Message;
		/// <summary>
		/// Id of the ad chosen for editing, kept in view state so that it survives until the
		/// postback that submits the edit; before any edit command it reads as 0, because
		/// Convert.ToInt32 of a missing entry gives 0.
		/// </summary>
		int intadvertidtemp { get { return Convert.ToInt32(ViewState["intadvertidtemp"]); } set { ViewState["intadvertidtemp"]=value; } }
		DataBaseAccess.AccessDataBase access=new DataBaseAccess.AccessDataBase();  //ACCESS数据库操作类不能删除
		protected string strimg1="/admin/images/qy_ico.gif";
		protected string strimg2="/admin/images/tz_ico.gif";

		private void Page_Load(object sender, System.EventArgs e)
		{
			// The cookie value is HTML-decoded, converted to an int and counted in the admin
			// table; a value that is not numeric makes Convert.ToInt32 throw rather than redirect.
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
					// The grid is bound only on first load, so on postbacks it is rebuilt from
					// view state and DataKeys and checkbox states still line up with the rows the
					// user saw.
					if(! this.Page.IsPostBack)   //如果页面第一次载入
						Binder(); //绑定数据函数
					//删除时确认提示
					lBtnDel.Attributes.Add("onclick","return confirm('您确认要删除已选记录吗?');");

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
			this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
			this.DataGrid1.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.DataGrid1_ItemCommand);
			this.lBtnDel.Click += new System.EventHandler(this.lBtnDel_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void Binder()
		{
			//绑定DataGrid实例事件

			/////SQL语句
			string str="select * from sylatec_advert order by advert_top desc";
			DataSet ds=access.ExceExecuteNonQuery(str,"sylatec_advert");
			// advert_weizhi exists only in the in-memory table for display; rows whose advert_top
			// is neither 1 nor 2 keep it null.
			ds.Tables[0].Columns.Add(new DataColumn("advert_weizhi",Type.GetType("System.String")));
			for (int i=0;i<ds.Tables[0].Rows.Count ;i++)
			{
				if(ds.Tables[0].Rows[i]["advert_top"].ToString()=="1")
					ds.Tables[0].Rows[i]["advert_weizhi"]="文章回复上部";
				else if(ds.Tables[0].Rows[i]["advert_top"].ToString()=="2")
					ds.Tables[0].Rows[i]["advert_weizhi"]="相册回复上部";
			}
			DataGrid1.DataSource=ds.Tables[0].DefaultView;
			// DataKeys then holds advert_id for each row, which the item command and delete
			// handlers use to map a grid row back to its record.
			DataGrid1.DataKeyField="advert_id";
			DataGrid1.DataBind();
		}
		private void DataGrid1_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			if(e.CommandName=="fettle") //停用广告
			{
				int UpdateID=Convert.ToInt32(DataGrid1.DataKeys[e.Item.ItemIndex].ToString());
				////SQL语句
				string stringinvert="update sylatec_advert set advert_star_stop=2 where advert_top=(select advert_top from sylatec_advert where advert_id="+UpdateID+")"; 
				string strgic="select advert_star_stop from sylatec_advert where advert_id="+UpdateID+"";  
				// Toggle: an active ad (1) is simply set to 2. An inactive ad (2) first has every
				// ad with the same advert_top set to 2, and is then set to 1; e.g. ads 5 and 7 at
				// position 1 with 7 active, toggling 5 leaves 7 at 2 and 5 at 1. Any other status
				// value changes nothing.
				int ists=access.ExceExecuteScalar(strgic); //判断当前记录的状态是否为启用状态
				if(ists==1) //如果当前记录是启用状态的话
				{
					//SQL语句
					string updaterest="update sylatec_advert set advert_star_stop=2 where advert_id="+UpdateID+"";
					//执行SQL语句
					bool isss=access.ExceExecuteNonQuery(updaterest);
					// The grid is rebound only when the update reports success; otherwise no
					// rebind and no message follow.
					if(isss) //成功设为停用状态
					{
						Binder();  //绑定数据
					}
				}
				else if (ists==2) //如果当前记录是停用状态的话
				{
					//执行SQL语句
					bool isr=access.ExceExecuteNonQuery(stringinvert);//先把状态一样的设为停用状态
					// If the position-wide reset does not succeed, the ad is still switched on
					// without it.
					if(isr) //如果执行成功
					{
						////SQL语句
						string strstar="update sylatec_advert set advert_star_stop=1 where advert_id="+UpdateID+"";
						//执行SQL语句
						bool isy=access.ExceExecuteNonQuery(strstar);
						if(isy) //成功启用
						{
							Binder();  //绑定数据
						}
					}
					else
					{
						////SQL语句
						string strstar="update sylatec_advert set advert_star_stop=1 where advert_id="+UpdateID+"";
						//执行SQL语句
						bool isy=access.ExceExecuteNonQuery(strstar);
						if(isy) //成功启用
						{
							Binder();  //绑定数据
						}
					}
			
				}
			}
			else if (e.CommandName=="update") //修改数据
			{
				// Kept so the later btnUpdate_Click postback knows which row to update.
				intadvertidtemp=Convert.ToInt32(DataGrid1.DataKeys[e.Item.ItemIndex].ToString());
				//取得数据
				string str="select * from sylatec_advert where advert_id="+intadvertidtemp+"";
				DataSet ds=access.ExceExecuteNonQuery(str,"sylatec_advert");
				// Reads the first returned row; if the ad no longer exists, Rows[0] throws.
				Text1.Value=ds.Tables[0].Rows[0]["advert_explain"].ToString();
				// Undoes the &apos substitution made when saving, e.g. stored it&aposs is shown
				// again as it's.
				TEXTAREA1.Text=ds.Tables[0].Rows[0]["advert_content"].ToString().Replace("&apos","'");
				// Position 1 selects dropdown index 0 and position 2 index 1, the reverse of the
				// mapping used when saving; other values leave the selection as it was.
				if(ds.Tables[0].Rows[0]["advert_top"].ToString()=="1")
					DropDownList1.SelectedIndex=0;
				else if (ds.Tables[0].Rows[0]["advert_top"].ToString()=="2")
					DropDownList1.SelectedIndex=1;
				// The caption itself is the mode flag that btnUpdate_Click compares against.
				btnUpdate.Text="修改广告";
			}
		}

		private void  btnUpdate_Click(object sender, System.EventArgs e)
		{
			// These literal captions must match the ones assigned elsewhere in this class, or
			// neither branch runs.
			if(btnUpdate.Text=="添加广告")//表示现在处于添加广告
			{
				string Advertsays=Text1.Value.Trim(); //广告说明
				string Advertcontent=TEXTAREA1.Text.Trim();  //广告内容
				// Content quotes become &apos while the description's quotes are doubled below;
				// both keep a quote from ending the SQL string literal.
				string AdvertContent=Advertcontent.Replace("'","&apos");  //防止输入SQL关键字
				// Dropdown index 0 stores advert_top 1; any other index stores 2.
				int advertidtop=0  ; //广告代码
				if(DropDownList1.SelectedIndex==0)
					advertidtop=1;
				else
					advertidtop=2;
				// Emptiness is tested on trimmed text, so whitespace-only input is rejected; the
				// alert goes out as script through the Message label, which Page_Load clears on
				// the next request.
				if(Advertsays.Length==0)
					Message.Text="<script language='javascript'> alert('广告说明不能为空');</script>";
				else if(Advertcontent.Length==0)
					Message.Text="<script language='javascript'> alert('广告代码不能为空');</script>";
				else
				{
					//SQL语句
					string str="insert into sylatec_advert(advert_top,advert_explain,advert_content,advert_star_stop)"+
						"values("+advertidtop+",'"+Advertsays.Replace("'","''")+"','"+AdvertContent+"',2)";
					// New ads are inserted with advert_star_stop 2, so they stay inactive until
					// toggled from the grid.
					bool ibs=access.ExceExecuteNonQuery(str);
					if(ibs) //数据操作成功
					{
						Message.Text="<script language='javascript'> alert('添加广告信息成功');</script>";
						Text1.Value=TEXTAREA1.Text="";
						Binder();
					}
					else  //数据操作失败
					{
						// The message is put in application state, shared by all sessions, before
						// the browser is sent to the error page.
						Application["error"]="添加广告信息失败";
						Response.Redirect("/error.aspx");
					}
				}

			}
			else if(btnUpdate.Text=="修改广告")//如果是准备修改数据的话
			{
				string Advertsays=Text1.Value.Trim(); //广告说明
				string Advertcontent=TEXTAREA1.Text.Trim();  //广告内容
				string AdvertContent=Advertcontent.Replace("'","&apos");  //防止输入SQL关键字
				int advertidtop=0; //广告代码
				if(DropDownList1.SelectedIndex==0)
					advertidtop=1;
				else
					advertidtop=2;
				if(Advertsays.Length==0)
					Message.Text="<script language='javascript'> alert('广告说明不能为空');</script>";
				else if(Advertcontent.Length==0)
					Message.Text="<script language='javascript'> alert('广告代码不能为空');</script>";
				else
				{
					//SQL语句
					string str="update sylatec_advert set advert_top="+advertidtop+",advert_explain='"+Advertsays.Replace("'","''")+"',"+
						"advert_content='"+AdvertContent+"' where advert_id="+intadvertidtemp+"";
					// The update targets intadvertidtemp as stored by the last edit command.
					bool ibs=access.ExceExecuteNonQuery(str);
					if(ibs) //数据操作成功
					{
						Message.Text="<script language='javascript'> alert('修改广告信息成功');</script>";
						// The form returns to add mode only after a successful update; a
						// validation message leaves it in edit mode.
						btnUpdate.Text="添加广告";
						Text1.Value=TEXTAREA1.Text="";
						Binder();
					}
					else  //数据操作失败
					{
						Application["error"]="广告信息修改失败";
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
				// items because the grid was not rebound before this handler. The delete results
				// are not checked; any exception stops the loop and redirects, and deletes already
				// run stay done.
				foreach (DataGridItem myDataGridItem in DataGrid1.Items)
				{
					//checkbox,看是否被选中，得到checkbox对象
					CheckBox checkColumn = (CheckBox)myDataGridItem.FindControl("CheckBox1");
					if (checkColumn != null)
					{
						//如多个CheckBox同时被选定,来删除相应的广告
						if (checkColumn.Checked)
							access.ExceExecuteNonQuery("delete * from sylatec_advert where advert_id="+Convert.ToInt32(DataGrid1.DataKeys[myDataGridItem.ItemIndex].ToString())+"","sylatec_advert");
					}//end if (checkColumn != null)
				}//end foreach (DataGridItem myDataGridItem in DataGrid1.Items)
				Binder(); //绑定数据
			}
			catch (Exception)
			{
				Application["error"]="系统未知错误，请和管理员联系";
				Response.Redirect("/error.aspx");
			}
		}

	}
}
