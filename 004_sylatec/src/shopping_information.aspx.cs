/*
 * Collects delivery details for the cart held in the session and stores them as an order.
 * Page_Load fills strsite_url and sends visitors without an open StateOpenClose cookie to
 * default.aspx. On a first request with an id, it forwards to shopping_vehicle.aspx with that id
 * as shop_id. Without an id, Load_information builds the order form inside the default skin into
 * P_contents. A postback whose form carries select_num1 equal to 1 runs Save_order, which inserts
 * the order row and one line per cart row, then empties the cart.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using DataBaseAccess;

namespace sylatec
{
	/// <summary>
	/// shopping_information 的摘要说明。
	/// </summary>
	public class shopping_information : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlTextArea TEXTAREA1;
		protected System.Web.UI.HtmlControls.HtmlInputText Textusername;
		protected System.Web.UI.HtmlControls.HtmlInputText Textaddress;
		protected System.Web.UI.HtmlControls.HtmlInputText TextNumber;
		protected System.Web.UI.HtmlControls.HtmlInputText TextTel;
		protected System.Web.UI.HtmlControls.HtmlSelect SelectPayMoneny;
		protected System.Web.UI.HtmlControls.HtmlSelect SelectCendreder;
		protected System.Web.UI.HtmlControls.HtmlInputButton btnok;
		private DataBaseAccess.AccessDataBase accdb=new DataBaseAccess.AccessDataBase();

		public string P_title="";
		public string P_Keyword="";
		public string P_description="";
		public string strCopyright="";
		public string P_contents="";

		public string strsite_url="";

		private void Page_Load(object sender, System.EventArgs e)
		{
			PoweredUrl();

			if(Request.Cookies["StateOpenClose"]==null||Request.Cookies["StateOpenClose"].Value.Length==0||Request.Cookies["StateOpenClose"].Value=="close")
				Response.Redirect(strsite_url+"default.aspx");

			// 在此处放置用户代码以初始化页面
			if(!IsPostBack)
			{
				// Redirect ends the response, so Load_information only runs for requests without
				// an id.
				if(Request.QueryString["id"]!=null)
				{
					Response.Redirect(strsite_url+"shopping_vehicle.aspx?shop_id="+Request.QueryString["id"].ToString());
				}
				Load_information();
			}
			else
			{
				if(Request.Form["select_num1"]!=null)
				{
					// A non-numeric select_num1 makes Convert.ToInt32 throw, and values other than
					// 1 do nothing.
					int mode=Convert.ToInt32(Request.Form["select_num1"].ToString());
					switch(mode)
					{
						case 1:
							Save_order();
							break;
					}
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
		#endregion

		#region 链接URL的处理
		private void PoweredUrl()
		{
			string strcc="select * from sylatec_setup";
			DataSet ds = accdb.ExceExecuteNonQuery(strcc,"sylatec_setup");
			if(ds.Tables[0].Rows.Count>0)
				strsite_url=ds.Tables[0].Rows[0]["site_url"].ToString();
		}
		#endregion

		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}

		private void Load_information()
		{
			//读取系统设置来替换换肤中的内容
			string strReg="select * from sylatec_setup";
			DataSet ds1=accdb.ExceExecuteNonQuery(strReg,"sylatec_setup");
			string strName,strTitle;
			if(ds1.Tables["sylatec_setup"].Rows.Count>0)
			{
				strName=ds1.Tables["sylatec_setup"].Rows[0]["site_name"].ToString();
				strTitle=ds1.Tables["sylatec_setup"].Rows[0]["site_title"].ToString();
				P_title=strName+"-"+strTitle+"|sylatec V1.0";
				P_Keyword=ds1.Tables["sylatec_setup"].Rows[0]["site_keyword"].ToString();
				strCopyright=ds1.Tables["sylatec_setup"].Rows[0]["site_copyright"].ToString();
			}

			//读取换肤规则来替换换肤中的内容					
			string strSkin="select * from sylatec_skin where isdefault=1";
			DataSet ds=accdb.ExceExecuteNonQuery(strSkin,"sylatec_skin");
			// With no default skin row, P_contents stays empty.
			if(ds.Tables["sylatec_skin"].Rows.Count>0)
			{
				string SkinPage=ds.Tables["sylatec_skin"].Rows[0]["skin_aux"].ToString().Replace("''","'");
				SkinPage = Regex.Replace(SkinPage, @"\${1}(copyright){1}\${1}", strCopyright, RegexOptions.IgnoreCase);

				//读取定单信息内容块
				string tempStr="";
				tempStr+="<table border='0' cellpadding='0' cellspacing='0' class='nav'>";
				tempStr+="<tr>";
				tempStr+="<td align='left'>您目前所在位置：主页&gt;填写收货信息</td>";
				tempStr+="<td valign='middle'>&nbsp;</td>";
				tempStr+="</tr>";
				tempStr+="</table>";
				tempStr+="<br>";
				tempStr+="<table border='0' cellpadding='0' cellspacing='1' class='table_width'>";
				tempStr+=" <tbody>";
				tempStr+=" <tr>";
				tempStr+="<td width='200' align='right'> 姓 名：</td>";
				// Save_order reads these inputs through Request by their name attributes, so the
				// names here must match its keys. runat inside this string has no server-side
				// effect, since it is only text in P_contents.
				tempStr+=" <td><input class='box' id='Textusername' tabindex='2' size='30' name=Textusername runat='server'></td>";
				tempStr+="  </tr>";
				tempStr+="   <tr>";
				tempStr+=" <td width='200' align='right' >地 址：</td>";
				tempStr+=" <td ><input type='text' class='box' tabindex='3' size='30' id=Textaddress name=Textaddress runat='server'></td>";
				tempStr+="</tr>";
				tempStr+=" <tr>";
				tempStr+=" <td width='200' align='right' >邮 编：</td>";
				tempStr+=" <td ><input type='text'maxlength='6' class='box' tabindex='4' size='30' id=TextNumber name=TextNumber runat='server'></td>";
				tempStr+=" </tr>";
				tempStr+=" <tr>";
				tempStr+="<td width='200' align='right' >电 话：</td>";
				tempStr+=" <td ><input class='box' maxlength='20' tabindex='5' size='30' id=TextTel name=TextTel runat='server'></td>";
				tempStr+="   </tr>";
				tempStr+="<tr>";
				tempStr+="  <td width='200' align='right' >付款方式：</td>";
				tempStr+="<td align='left'>";
				tempStr+="<select size='1' class='box' id=SelectPayMoneny name=SelectPayMoneny runat='server'>";
				tempStr+="<option selected value='0'>请选择您的付款方式</option>";
				tempStr+="<option value='1'>邮局汇款</option>";
				tempStr+="<option value='2'>网上支付</option>";
				tempStr+=" </select>";
				tempStr+="  </td>";
				tempStr+="  </tr>";
				tempStr+=" <tr >";
				tempStr+=" <td width='200' align='right' >收货方式：</td>";
				tempStr+="<td align='left' >";
				tempStr+=" <select size='1' class='box' id=SelectCendreder name=SelectCendreder runat='server'>";
				tempStr+="<option selected value='0'>请选择您的收货方式</option>";
				tempStr+="<option value='1'>平邮 10.0元</option>";
				tempStr+="<option value='2'>快递 15.0元</option>";
				tempStr+="<option value='3'>EMS 25.0元</option>";
				tempStr+="  </select>";
				tempStr+=" </td>";
				tempStr+="</tr>";
				tempStr+=" <tr align='left'>";
				tempStr+=" <td width='200' align='right' valign='top'>备 注：</td>";
				tempStr+="<td><textarea cols='50' rows='5' class='box' id=TEXTAREA1 name=TEXTAREA1 runat='server'></textarea></td>";
				tempStr+="   </tr>";
				tempStr+=" <tr>";
				tempStr+="  <td height='40' ><div align='center'>";
				tempStr+=" </div></td>";
				// btnok is a type=button input that runs OKSub(), so it does not submit the form
				// by itself.
				tempStr+="  <td height='40' ><input name='btnok' type='button' onclick='OKSub();' class='btn_bg' value='确认支付' id=btnok runat='server'>";
				tempStr+="&nbsp;<input name='Submit222' type='reset' class='btn_bg' value='清除重写' id=Button1></td>";
				tempStr+="  </tr>";
				tempStr+="  </tbody>";
				tempStr+="  </table>";
				tempStr+="  <br></td>";

				// String.Replace matches only the lower-case $content$, unlike the
				// case-insensitive split in shopping.aspx.
				P_contents=SkinPage.Replace("$content$",tempStr);
			}					
		}

		private void Save_order()
		{
			// The order number is the current time to the second as 14 digits.
			string number=System.DateTime.Now.ToString("yyyyMMddHHmmss");
			string username="";
			string address="";
			string code="";
			string phone="";
			int pay_mode;
			int collect_mode;
			string remark="";
			string status="等待处理";

			// Quotes are doubled so the text stays inside the single-quoted SQL literals below.
			username=Request["Textusername"].Trim().Replace("'","''");
			address=Request["Textaddress"].Trim().Replace("'","''");
			try
			{
				// idcoder is parsed only to check that the postcode is numeric. "12345" is stored
				// as code, "abc" or an empty field throws and gets the second alert, and "1234567"
				// parses but fails the length check.
				int idcoder=Convert.ToInt32(Request["TextNumber"].Trim());
				// The length test uses the untrimmed value, so surrounding spaces count toward the
				// six.
				if(Request["TextNumber"].Length>6)
				{
					this.Page.RegisterStartupScript("","<script>alert('邮政编码小于六位!');history.go(-1);</script>");
					return;
				}
				else
					code=Request["TextNumber"].Trim();
			}
			catch(Exception)
			{
				this.Page.RegisterStartupScript("","<script>alert('请输入正确的邮编格式(非字符)!');history.go(-1);</script>");
				return;
			}
			phone=Request["TextTel"].Trim().Replace("'","''");
			// Select values are stored as posted, and the placeholder options post 0.
			pay_mode=Convert.ToInt32(Request["SelectPayMoneny"].ToString());
			collect_mode=Convert.ToInt32(Request["SelectCendreder"].ToString());
			remark=Request["TEXTAREA1"].Trim().Replace("'","''");

			string sql="insert into sylatec_order (oder_number,oder_name,oder_pay_mode,oder_collect_mode,oder_state,oder_code,oder_address,oder_phone,oder_remark) values('"+number+"','"+username+"',"+pay_mode+","+collect_mode+",'"+status+"','"+code+"','"+address+"','"+phone+"','"+remark+"')";
			try
			{
				// Order lines are written only when the order insert reports success.
				if(accdb.ExceExecuteNonQuery(sql))
				{
					if(Session["myCartTable"] != null)
					{
						DataTable myCartTable=(DataTable)Session["myCartTable"];
						if(myCartTable.Rows.Count>0)
						{							
							for(int tempi=0;tempi<=myCartTable.Rows.Count-1;tempi++)
							{								
								// Finds the row just inserted by its number and user name, taking
								// the highest id if several share both.
								int oder_id=accdb.ExceExecuteScalar("select Max(oder_id) from sylatec_order where oder_number='"+number+"' and oder_name='"+username+"'");

								int shopid=Convert.ToInt32(myCartTable.Rows[tempi]["shop_id"].ToString());		
								string shop_name=myCartTable.Rows[tempi]["shop_name"].ToString().Replace("'","''");
								double shop_price=Convert.ToDouble(myCartTable.Rows[tempi]["shop_price"].ToString());
								string shop_unit=myCartTable.Rows[tempi]["shop_unit"].ToString().Replace("'","''");
								int shop_sum=Convert.ToInt32(myCartTable.Rows[tempi]["ProdCount"].ToString());
								
								// Each line copies the cart row's name, price, unit and ProdCount,
								// and links to the order through or_shop_id holding oder_id.
								string sql_order_product="insert into sylatec_order_shop(or_shopname,or_shopprice,or_shopunit,or_shopsum,or_shop_id) values('"+shop_name+"',"+shop_price+",'"+shop_unit+"',"+shop_sum+","+oder_id+")"; 

								accdb.ExceExecuteNonQuery(sql_order_product);						
							}
							// The cart is removed only after its rows are written, so an empty
							// cart table stays in the session.
							Session.Remove("myCartTable");
						}
					}
					// The success script sends the browser to the root-relative /shopping.aspx,
					// not a strsite_url path.
					this.Page.RegisterStartupScript("","<script>alert('保存定单信息成功!');window.location.href='/shopping.aspx';</script>");
				}
				else
				{
					// Application state is shared by every session, so this message is not tied to
					// the current user.
					Application["error"]="添加用户信息失败";
					Response.Redirect(strsite_url+"error.aspx");
				}
			}
			catch(Exception ex)
			{
				// Any exception from the inserts or lookups reaches the visitor as an alert with
				// its message, then the browser steps back.
				Response.Write("<script>alert('"+ex.Message+"!');history.go(-1);</script>");
			}
		}
	}
}
