/*
 * Read-only admin view of one order. After the admin-cookie check, Page_Load takes oder_id from
 * the query string, using 0 if it is absent, and calls selectInfo. selectInfo fills the protected
 * header strings from sylatec_order. It then reads the sylatec_order_shop rows whose or_shop_id
 * equals the order id, building HTML table rows in text and adding price times quantity to
 * countsum.
 */
namespace sylatec.admin
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.OleDb; 
	using DataBaseAccess;
	/// <summary>
	///		vieworderform 的摘要说明。
	/// </summary>
	public class vieworderform : System.Web.UI.Page
	{
		AccessDataBase access=new AccessDataBase();
		protected string text;
		protected string stror_num;
		protected string strDatatime;
		protected string strOder_state;
		protected string strname;
		protected string strOder_code;
		protected string strOrder_phot;
		protected string strOder_pay_mode;
		protected string strAddress;
		/// <summary>
		/// Starts at 0 on each request, because the page object is new each time.
		/// </summary>
		protected float  countsum;
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if((Request.Cookies["login"]!=null))
			{
				HttpCookie adminCookie=Request.Cookies["login"];
				int result=access.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id="+Convert.ToInt32(Server.HtmlDecode(adminCookie.Value.ToString())) + "");	
				if(result>0)
				{		
					int oder_id=0;
					if(Request.QueryString["oder_id"]!=null)
					{
						oder_id=Convert.ToInt32(Request.QueryString["oder_id"].ToString());
					}
					// Runs on every load, including postbacks.
					selectInfo(oder_id);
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
			// CODEGEN:该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{   
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void selectInfo(int oder_id)
		{
			string sql="select * from sylatec_order where oder_id="+oder_id;
 			string shop_sql="select * from sylatec_order_shop where or_shop_id="+oder_id;
			OleDbDataReader dr=access.DataReader(sql);
			// If several rows match, the last one's values remain; if none match, the strings stay
			// null.
			while(dr.Read())
			{ 
				//差点订单编号
				stror_num=dr["oder_number"].ToString();
				//差订单日期
				strDatatime=string.Format("{0:yyyy-MM-dd}", dr["oder_addtime"]); 
				//差订单状态
				strOder_state=dr["oder_state"].ToString();
				//差姓名
				strname=dr["oder_name"].ToString();
				//邮编
				strOder_code=dr["oder_code"].ToString();					
				//差电话
				strOrder_phot=dr["oder_phone"].ToString();	
				//支付方式
				if(dr["oder_pay_mode"].ToString()=="1")
				{
					strOder_pay_mode="邮局支付";
				}
				else if(dr["oder_pay_mode"].ToString()=="2")
				{
					strOder_pay_mode="网上支付";
				}
				//差地址
				strAddress=dr["oder_address"].ToString();
			}
			// The first reader is closed before the second one is opened.
			dr.Close();

			//绑定商品购物清单
			OleDbDataReader dr1=access.DataReader(shop_sql);
			while(dr1.Read())
			{			
				// text starts null, and concatenation treats that as "". Database values are
				// inserted into the HTML as they are, and quantity and unit are joined, so "3" and
				// "box" give "3box".
				text=text+
					"<tr bgcolor='#fcfcfc' class='table_style_color1'>"+
					"<td height='20' align='center'>"+dr1["or_shopname"].ToString()+"</td>"+
					"<td height='20'><div align='center'>"+
					dr1["or_shopsum"].ToString()+
					dr1["or_shopunit"].ToString()+
					"</div></td>"+
					"<td height='20'><div align='center'>"+
					dr1["or_shopprice"].ToString() +
					"</div></td>"+
					"</tr>";
				// Example: price "12.5" and quantity "3" add 37.5. A value that does not parse
				// throws.
				countsum=countsum+float.Parse(dr1["or_shopprice"].ToString())*Convert.ToInt32(dr1["or_shopsum"].ToString());
			}
			dr1.Close();
		}
	}
}
