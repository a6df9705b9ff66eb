using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataBaseAccess;

namespace sylatec
{
	/// <summary>
	/// 用户查看订单的操作部分
	/// </summary>
	public class vieworder : System.Web.UI.Page
	{
		/// <summary>
		/// Stays 0 when no a_id parameter is given, so both order queries then look for id 0.
		/// </summary>
		private int a_idtemp;
		private DataBaseAccess.AccessDataBase accdb=new DataBaseAccess.AccessDataBase();

		public string P_title="";
		public string P_Keyword="";
		public string P_description="";
		public string P_contents="";

		public string strCopyright="";
		public string strsite_url="";

		/// <summary>
		/// Holds each item's subtotal as a boxed double for the total row.
		/// </summary>
		ArrayList zhj;
		private string username;

		private void Page_Load(object sender, System.EventArgs e)
		{
			PoweredUrl();
			// 在此处放置用户代码以初始化页面
			if (Request.Cookies["StateOpenClose"]==null||Request.Cookies["StateOpenClose"].Value.Length==0||Request.Cookies["StateOpenClose"].Value=="close")
			{
				// The redirect uses strsite_url, which is why PoweredUrl runs first.
				Response.Redirect(this.strsite_url+"default.aspx");
			}
			else
			{
				if (!Page.IsPostBack)
				{
					// On a postback nothing is built, so P_contents stays empty.
					LoadVieworder();
				}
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		#region 函数执行部分
		/// <summary>
		/// 取得域名
		/// </summary>
		void PoweredUrl()
		{
			string sql="select * from sylatec_setup";
			DataSet ds =accdb.ExceExecuteNonQuery(sql,"sylatec_setup");
			if (ds.Tables[0].Rows.Count>0)
			{
				this.strsite_url = ds.Tables[0].Rows[0]["site_url"].ToString();
			}
		}
		/// <summary>
		/// 加载页面数据的配置文件部分
		/// </summary>
		private void LoadVieworder()
		{
			string sqlString1 = "select * from sylatec_setup";
			DataSet ds1=accdb.ExceExecuteNonQuery(sqlString1,"sylatec_setup");
			if(ds1.Tables[0].Rows.Count>0)
			{
				string strsite_name,strsite_title;
				strsite_name=ds1.Tables[0].Rows[0]["site_name"].ToString();
				strsite_title=ds1.Tables[0].Rows[0]["site_title"].ToString();
				this.P_title=strsite_name+"-"+strsite_title+"|sylatec V1.0";
				this.P_Keyword=ds1.Tables[0].Rows[0]["site_keyword"].ToString();
				DataSet logionds=accdb.ExceExecuteNonQuery("select * from sylatec_logion","sylatec_logion");
				if (logionds!=null)
				{
					if (System.Convert.ToInt32(logionds.Tables[0].Rows[0]["isupfile"].ToString())==0)
					{
						this.strCopyright=" <div align='center'>SYLATEC  <a href='http://bbs.sampleportal.example' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.samplesoft.example' target='_blank'>SAMPLESOFT CO.</a><br/>"+ds1.Tables[0].Rows[0]["site_copyright"].ToString()+"</div>";
					}
					if (System.Convert.ToInt32(logionds.Tables[0].Rows[0]["isupfile"].ToString())==1)
					{
						this.strCopyright=" <div align='center'>SYLATEC  <a href='http://bbs.sampleportal.example' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.samplesoft.example' target='_blank'>SAMPLESOFT CO.</a><br/>"+ds1.Tables[0].Rows[0]["site_copyright"].ToString()+"</div>";
					}
					if (System.Convert.ToInt32(logionds.Tables[0].Rows[0]["isupfile"].ToString())==2)
					{
						this.strCopyright=ds1.Tables[0].Rows[0]["site_copyright"].ToString();
					}
				}
			}
			string sqlString2="select * from sylatec_skin where isdefault=1";
			DataSet ds2=accdb.ExceExecuteNonQuery(sqlString2,"sylatec_skin");
			if(ds2.Tables[0].Rows.Count>0)
			{
				string skin_aux=ds2.Tables[0].Rows[0]["skin_aux"].ToString().Replace("''","'");
				skin_aux=System.Text.RegularExpressions.Regex.Replace(skin_aux,@"\${1}(copyright){1}\${1}",this.strCopyright,System.Text.RegularExpressions.RegexOptions.IgnoreCase);

				if(Request.QueryString["a_id"]!=null)
				{
					// Convert.ToInt32 throws on a non-numeric a_id.
					a_idtemp=System.Convert.ToInt32(Request.QueryString["a_id"].ToString());
				}
				string vieworderstr="";
				if (Request.Cookies["loginname"]!=null)
				{
					HttpCookie myCookie = Request.Cookies["loginname"];
					username=myCookie.Value.ToString();
				}
				else
				{
					// Without a loginname cookie, the welcome line shows a guest placeholder
					// instead of a name.
					username="游客";
				}
				
				vieworderstr=vieworderstr+"<table border='0' cellpadding='0' cellspacing='0' class='nav'>";
				vieworderstr=vieworderstr+"  <tr>";
				vieworderstr=vieworderstr+"<td align='left'>"+username+" 欢迎您 | <a href='user_alter.aspx'>修改资料</a> | <a href='changepasswd.aspx'>修改密码</a> | <a href='shopping_vehicle.aspx'>购物车</a> | <a href='shopping_order.aspx'>订单查询</a> | <a href='#'>退出</a></td>";
				vieworderstr=vieworderstr+" </tr>";
				vieworderstr=vieworderstr+" </table>";
				vieworderstr=vieworderstr+" <br>";


				string sqlString="select * from sylatec_order where oder_id="+a_idtemp;
				DataSet ds=
					accdb.ExceExecuteNonQuery(sqlString,"sylatec_order");
				// With no matching order row the header table is left out, but the item query
				// below still runs on its own.
				if(ds.Tables[0].Rows.Count>0)
				{

					vieworderstr=vieworderstr+"<table width='95%'  border='0' cellpadding='0' cellspacing='1' class='table_width'>";
					vieworderstr=vieworderstr+"<tr>\t "; 
					vieworderstr=vieworderstr+"<td height='25' align='left'><span class='font11_black_bold'>订单号：</span><span class='font11_red_bold'>"+ds.Tables[0].Rows[0]["oder_number"].ToString()+"</span>";
					vieworderstr=vieworderstr+"<span class='font11_black_bold'>　 日期： </span><span class='font11_red_bold'>"+Convert.ToDateTime(ds.Tables[0].Rows[0]["oder_addtime"]).ToString("yyyy-MM-dd")+"</span>";
					vieworderstr=vieworderstr+"<span class='font11_black_bold'> 　订单状态 ：</span><span class='font11_red_bold'>"+ds.Tables[0].Rows[0]["oder_state"].ToString()+"</span>";
					vieworderstr=vieworderstr+"</td>";
					vieworderstr=vieworderstr+"</tr>";
					vieworderstr=vieworderstr+"</table>";
				}

				// Items are matched by or_shop_id equal to the same order id used for the header.
				string strSql="select * from sylatec_order_shop where or_shop_id="+a_idtemp;
				DataSet ds3=accdb.ExceExecuteNonQuery(strSql,"sylatec_order_shop");
				if(ds3.Tables[0].Rows.Count>0)
				{
					vieworderstr=vieworderstr+"<table width='100%'  border='0' cellpadding='0' cellspacing='1' class='table_width'>";
					vieworderstr=vieworderstr+"<tr class='table_style_color1'>";
					vieworderstr=vieworderstr+"<td width='23%' align='center' class='font11_black_bold' >商品</td>";
					vieworderstr=vieworderstr+"<td width='15%' height='20' align='center' class='font11_black_bold' >数量</td>";
					vieworderstr=vieworderstr+"<td width='29%' align='center' class='font11_black_bold'>小计</td>";
					vieworderstr=vieworderstr+"</tr>";
					zhj=new ArrayList();
					int i;
					for(i=0;i<ds3.Tables[0].Rows.Count;i++)
					{
						int s =i+1;
						// Rows alternate by 1-based position: odd rows get table_style_color2 and
						// even rows get table_style_color1, the same class as the heading row.
						if(s%2==0)
						{	
							vieworderstr=vieworderstr+"<tr class='table_style_color1'>";
						}
						else
						{
							vieworderstr=vieworderstr+"<tr class='table_style_color2'>";		
						}	

						vieworderstr =vieworderstr+"<td height='20' align='center' >"+ds3.Tables[0].Rows[i]["or_shopname"].ToString()+"</td>";
						vieworderstr=vieworderstr+"<td height='20' align='center'>"+ds3.Tables[0].Rows[i]["or_shopsum"].ToString()
							+ds3.Tables[0].Rows[i]["or_shopunit"].ToString()+"</td>";							
						
						// Quantity is parsed as an integer, so a stored value like "2.5" throws.
						// With quantity 2 and price 12.5, the subtotal is 25.
						int shuliang=System.Convert.ToInt32(ds3.Tables[0].Rows[i]["or_shopsum"].ToString());
						double shujia=System.Convert.ToDouble(ds3.Tables[0].Rows[i]["or_shopprice"].ToString());
						double xiaoji=shujia*shuliang;
						zhj.Add(xiaoji);

						vieworderstr =vieworderstr+"<td height='20' align='center'>"+xiaoji.ToString()+"元</td>";
						vieworderstr=vieworderstr+"</tr>";						
					}
					// The total row continues the alternation. With 3 items the rows are color2,
					// color1, color2, so the count is odd and the total row takes color1.
					if(ds3.Tables[0].Rows.Count%2==0)
					{	
						vieworderstr=vieworderstr+"<tr class='table_style_color2'>";
					}
					else
					{
						vieworderstr=vieworderstr+"<tr class='table_style_color1'>";		
					}
						
					vieworderstr=vieworderstr+"<td height='20' align='center'>&nbsp;</td>";
					vieworderstr=vieworderstr+"<td height='20'>&nbsp;</td>";
					// Adds the subtotals from zhj, for example 25 + 10 = 35, and prints the sum as
					// the order total.
					double dd=0.0;
					for(int igl=0;igl<zhj.Count;igl++)
					{
						dd=dd+System.Convert.ToDouble(zhj[igl].ToString());
					}
					vieworderstr=vieworderstr+"<td height='20' align='center'>总计：<span class='font11_color'>"
						+dd.ToString()+"元</span></td>";
					vieworderstr=vieworderstr+"</tr>";
					vieworderstr=vieworderstr+"</table>";
				}

				// Only when a default skin row exists is P_contents set; otherwise the page body
				// stays empty.
				this.P_contents=skin_aux.Replace("$content$",vieworderstr);
			}
		}
		#endregion
	}
}
