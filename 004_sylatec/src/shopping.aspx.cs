/*
 * Lists shops a page at a time, optionally filtered by class, inside the default skin. Page_Load
 * fills strsite_url and sends visitors without an open StateOpenClose cookie to default.aspx. It
 * then reads the page size, the page and type query values, and the skin's image folder. A first
 * request fills the class drop-down and calls SelectType_SelectedIndexChanged directly, while on a
 * postback that handler runs as the drop-down's change event. The handler sets strSqlWhere, then
 * runs LoadSkin, PageCount and ViewPage in that order, because SetSetupInfo, reached through
 * LoadSkin, loads the abstract length the listing needs.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using DataBaseAccess;
using System.Text.RegularExpressions;

namespace sylatec
{
	/// <summary>
	/// shopping 的摘要说明。
	/// </summary>
	public class shopping : System.Web.UI.Page
	{
		AccessDataBase access = new AccessDataBase();
		MyFunctionsClass Myf=new MyFunctionsClass();

		public string strTitle="";
		public string strName="";
		public string strKeys="";
		public string strCopyright="";
		public string strSkinTop="";
		public string strSkinBottom="";
		private int sum=0;

		public string strsite_url="";
		// CustomPager 需要的参数
		private int dPages =0;      // 页数
		private int dPerPage;      // 每页显示记录数
		private int dRecordCount =0;  // 记录总数
		private int dCurrentPage =1;  // 当前页数
		private string strSqlWhere =""; // 查询条件
		private int dType=0;          //分类编码
		/// <summary>
		/// Skin folder path from SkinImg. Each buy link places it between strsite_url and
		/// img/buy_cart.gif.
		/// </summary>
		private string imgsrc="";

		private int intShopAbstract=0;

		protected System.Web.UI.WebControls.DropDownList SelectType;
		protected System.Web.UI.WebControls.HyperLink LinkView0;
		protected System.Web.UI.WebControls.Label LabelPageList;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divContent;

		private void Page_Load(object sender, System.EventArgs e)
		{
			PoweredUrl();

			// Redirect(url) ends the response, so nothing below runs when the cookie is missing,
			// empty or "close".
			if(Request.Cookies["StateOpenClose"]==null||Request.Cookies["StateOpenClose"].Value.Length==0||Request.Cookies["StateOpenClose"].Value=="close")
				Response.Redirect(strsite_url+"default.aspx");

			//读取系统中获取多少条记录
			string strNum1="select shop_list_num from sylatec_setup where id=1";
			DataSet ds=access.ExceExecuteNonQuery(strNum1,"sylatec_setup");
			dPerPage=Convert.ToInt32(ds.Tables[0].Rows[0]["shop_list_num"].ToString());

			if (Request.QueryString["page"] != null)
				dCurrentPage = Convert.ToInt32(Request["page"].ToString());

			if (Request.QueryString["type"] != null)
				dType = Convert.ToInt32(Request["type"].ToString());

			imgsrc=SkinImg();
			if(!IsPostBack)
			{
				shop_Class();
				SelectType_SelectedIndexChanged(SelectType,new System.EventArgs());				
			}
			else
				dCurrentPage =1;		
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
			this.SelectType.SelectedIndexChanged += new System.EventHandler(this.SelectType_SelectedIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		#region 链接URL的处理
		private void PoweredUrl()
		{
			string strcc="select * from sylatec_setup";
			DataSet ds = access.ExceExecuteNonQuery(strcc,"sylatec_setup");
			if(ds.Tables[0].Rows.Count>0)
				strsite_url=ds.Tables[0].Rows[0]["site_url"].ToString();
		}
		#endregion

		private void ViewPage()
		{
			divContent.InnerHtml=show_ShowTitle();
		}

		private void PageCount()
		{
			string sql="";
			string str="";
			string str2="shopping.aspx?type="+dType.ToString()+"&page=";
			int canshu=0;
			
			// Counts with the same strSqlWhere as show_ShowTitle, so the page links match the
			// filtered list.
			sql = "SELECT count(*) as RecordCound FROM sylatec_shop " + strSqlWhere;
			dRecordCount=access.ExceExecuteScalar(sql);
			// Page count is rounded up: 45 records at 10 per page give 5 pages. 0 records give 0
			// pages and an empty link list, and a page size of 0 makes the conversion throw.
			dPages=System.Convert.ToInt32(System.Math.Ceiling(System.Convert.ToDouble(dRecordCount) / System.Convert.ToDouble(dPerPage)));
			// Links are shown in groups of nine, and canshu is the current page's group. For
			// example, page 12 is in group 2, which covers pages 10 to 18.
			canshu=System.Convert.ToInt32(System.Math.Ceiling(System.Convert.ToDouble(dCurrentPage) / 9));
			sum=(dCurrentPage-1)*dPerPage;

			// Trace with 30 pages and page 12: pages 1–9 are skipped, and page 10 opens group 2
			// with a << link to page 9. Pages 10–18 become links except 12, which is shown as
			// plain text, and page 19 adds a >> link and ends the loop.
			for(int i=1;i<=dPages;i++)
			{
				if (System.Convert.ToInt32(System.Math.Ceiling(System.Convert.ToDouble(i) / 9)) == canshu)
				{
					if ((canshu > 1)&&((canshu-1)*9==(i-1)))
						str="<a href=\""+str2+(i-1).ToString()+"\">&lt&lt</a> ";
					if (str != "")
						str = str + " ";
					if (i==dCurrentPage)
					{
						str=str+"<a href='javascript:void(null)'><span style='color:#666666;font-size:14px'>"+i.ToString()+"</font></a>";
					}
					else
						str=str+"<a href=\""+str2+i.ToString()+"\">"+i.ToString()+"</a>";
				}
				if (System.Convert.ToInt32(System.Math.Ceiling(System.Convert.ToDouble(i) / 9)) > canshu)
				{
					str=str+" <a href=\""+str2+i.ToString()+"\">&gt;&gt;</a>";
					break;
				}	
			}
			LabelPageList.Text=str;
		}

		private void LoadSkin()
		{
			string sql="select skin_aux from sylatec_skin where isdefault=1";
			DataSet ds=access.ExceExecuteNonQuery(sql,"sylatec_skin");
			string SkinPage=ds.Tables[0].Rows[0]["skin_aux"].ToString().Replace("''","'");

			//读取版权信息
			SetSetupInfo();
			SkinPage = Regex.Replace(SkinPage, @"\${1}(copyright){1}\${1}", strCopyright, RegexOptions.IgnoreCase);

			string[] skinStr;
			Regex r1 = new Regex(@"\$COntent\$",RegexOptions.IgnoreCase);
			// The skin needs a $content$ marker, matched in any case. The text before it becomes
			// strSkinTop and the text after becomes strSkinBottom. With no marker, skinStr has one
			// element and the [1] index throws.
			skinStr=r1.Split(SkinPage);

			strSkinTop=skinStr[0];
			strSkinBottom=skinStr[1];
		}

		//读取列出系统中的分类
		private void shop_Class()
		{
			string sqlClass="select * from sylatec_shop_class order by class_id_sort ";
			DataSet tempDs=access.ExceExecuteNonQuery(sqlClass,"sylatec_shop_class");

			SelectType.Items.Clear();
			SelectType.Items.Add("请选择店铺分类");
			// Item 0 is the placeholder whose value 0 means no filter, so each class row lands at
			// index i+1. The class matching the type query value is preselected.
			SelectType.Items[0].Value="0";
			SelectType.SelectedIndex=0;
			for(int i=0;i<tempDs.Tables[0].Rows.Count;i++)
			{
				SelectType.Items.Add(tempDs.Tables[0].Rows[i]["class_name"].ToString());
				SelectType.Items[i+1].Value=tempDs.Tables[0].Rows[i]["class_id"].ToString();
				if(tempDs.Tables[0].Rows[i]["class_id"].ToString()==dType.ToString())
					SelectType.SelectedIndex=i+1;
			}
		}

		//显示
		private string show_ShowTitle()
		{
			string strResult="";
			string sqlStr="select * from sylatec_shop " + strSqlWhere;
			sqlStr=sqlStr+" order by Shop_addtime desc";
						
			// Fetches only the current page's rows, starting at (page-1) times the page size. Page
			// 3 at 10 per page starts at row 20 and takes 10.
			DataSet ds=access.ExceExecuteNonQuery(sqlStr,(dCurrentPage-1)*dPerPage,dPerPage,"sylatec_article");

			ds.Tables[0].Columns.Add(new DataColumn("shop_type",typeof(System.String)));

			DataSet ds_2=access.ExceExecuteNonQuery("select * from sylatec_shop_class","sylatec_shop_class");

			// Fills shop_type by scanning every class for each shop. Class id 0 gets the
			// unclassified label and a matching id gets its class name. An id with no match, or
			// any shop when the class table is empty, leaves the column empty.
			for(int i_2=0;i_2<ds.Tables[0].Rows.Count;i_2++)
			{
				for(int j_2=0;j_2<ds_2.Tables[0].Rows.Count;j_2++)
					if(Convert.ToInt32(ds.Tables[0].Rows[i_2]["shop_class_id"].ToString())==0)
						ds.Tables[0].Rows[i_2]["shop_type"]="未分类";
					else if(Convert.ToInt32(ds.Tables[0].Rows[i_2]["shop_class_id"].ToString())==Convert.ToInt32(ds_2.Tables[0].Rows[j_2]["class_id"].ToString()))
						ds.Tables[0].Rows[i_2]["shop_type"]=ds_2.Tables[0].Rows[j_2]["class_name"].ToString();			
			}

			for(int i=0;i<ds.Tables[0].Rows.Count;i++)
			{	
				// Takes the earliest file with Isphoto 3 linked to this shop, using its preview as
				// the thumbnail and its file_path as the link. Without one, both fall back to a
				// javascript:void(null) link.
				DataSet pic_DataSet=access.ExceExecuteNonQuery("select top 1 * from sylatec_upfile where Isphoto=3 and logid="+ds.Tables[0].Rows[i]["shop_id"].ToString()+" order by addtime","sylatec_upfile");
				string imgPath="javascript:void(null);";
				string picpath="javascript:void(null);";
				if(pic_DataSet.Tables[0].Rows.Count>0)
				{
					imgPath=pic_DataSet.Tables[0].Rows[0]["preview"].ToString();
					picpath=pic_DataSet.Tables[0].Rows[0]["file_path"].ToString();
				}

				strResult+="<div class='shop_pic'>\n";
				strResult+="<table width='100%'  border='0' cellpadding='0' cellspacing='0' class='shopping_font'>\n";
				strResult+="<tr>\n";
				strResult+="<td width='85' rowspan='3' align='center'><a href='"+picpath+"'><img src='"+imgPath+"' width='80' height='60' border='0'></a></td>\n";
				strResult+="<td>【<a href='shopping.aspx?type="+ds.Tables[0].Rows[i]["shop_class_id"].ToString()+"' target='_blank'>"+Myf.stripHtml(ds.Tables[0].Rows[i]["shop_type"].ToString())+"</a>】<a href='shopping_read.aspx?id="+ds.Tables[0].Rows[i]["shop_id"].ToString()+"' target='_blank'><b>"+Myf.stripHtml(ds.Tables[0].Rows[i]["shop_name"].ToString().Replace("''","'"))+"</b></a><br>\n";
				strResult+="价格：<span class='font11_color'>"+Myf.stripHtml(ds.Tables[0].Rows[i]["shop_price"].ToString())+"￥"+Myf.stripHtml(ds.Tables[0].Rows[i]["shop_unit"].ToString())+"</span></td>\n";
				strResult+="</tr>\n";				
				strResult+="<tr>\n";

				// intShopAbstract goes to InterceptStr with the stripped description. It is 0
				// unless SetSetupInfo has run, which is why LoadSkin comes before ViewPage.
				strResult+="<td>说明："+Myf.InterceptStr(Myf.stripHtml(ds.Tables[0].Rows[i]["shop_text"].ToString().Replace("''","'")),intShopAbstract,true)+"[<a href='shopping_read.aspx?id="+ds.Tables[0].Rows[i]["shop_id"].ToString()+"' target='_blank'>详细信息</a>]</tr>\n";
				strResult+="<tr>\n";

				strResult+="<td align='right'><img src='"+strsite_url+imgsrc+"img/buy_cart.gif'> <a href='shopping_information.aspx?id="+ds.Tables[0].Rows[i]["shop_id"].ToString()+"'>立即购买</a></td>\n";
				strResult+="</tr>\n";
				strResult+="</table>\n";
				strResult+="</div>\n";
			}
			return strResult;
		}

		#region selectIndex
		private void SelectType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Index 0 is the placeholder, so it clears the filter and every shop is listed. Any
			// other index filters on its class id.
			if(SelectType.SelectedIndex!=0)
				strSqlWhere=" WHERE Shop_class_id="+SelectType.Items[SelectType.SelectedIndex].Value;
			else
				strSqlWhere="";
			dType=Convert.ToInt32(SelectType.Items[SelectType.SelectedIndex].Value);
			LoadSkin();			
			PageCount();
			ViewPage();
			this.DataBind();
		}
		#endregion


		private string SkinImg()
		{
			string sql="select skin_aux from sylatec_skin where isdefault=1";
			DataSet ds=access.ExceExecuteNonQuery(sql,"sylatec_skin");
			string SkinPage=ds.Tables[0].Rows[0]["skin_aux"].ToString().Replace("''","'");

			string strimg="";
			string pattern="href=\"(?<NeedData>.*?)/*?.css\"";
			MatchCollection mcs = Regex.Matches(SkinPage,pattern);
			foreach(Match m in mcs)
				strimg=m.Groups["NeedData"].Value;

			// Keeps the last .css href, drops its leading character and keeps everything up to and
			// including the last slash. For example, href "/skins/blue/style.css" gives NeedData
			// "/skins/blue/style" and returns "skins/blue/". A skin with no such link leaves
			// strimg empty, and Substring throws.
			return strimg.Substring(1,strimg.LastIndexOf("/"));
		}
		#region 设置系统信息
		private void SetSetupInfo()
		{
			DataSet ds=access.ExceExecuteNonQuery("SELECT * FROM sylatec_setup","table01");
			if(ds!=null) 
			{
				strName=ds.Tables[0].Rows[0]["site_name"].ToString()+"-";
				strTitle=strName+ds.Tables[0].Rows[0]["site_title"].ToString()+"|sylatec V1.0";
				strKeys=ds.Tables[0].Rows[0]["site_keyword"].ToString();

				DataSet ds2=access.ExceExecuteNonQuery("select * from sylatec_logion","sylatec_logion");
				if(ds2!=null)
				{
					// isupfile 0 and 1 build the same block, a product credit followed by
					// site_copyright, and 2 uses site_copyright alone. Any other value leaves
					// strCopyright unchanged.
					if(Convert.ToInt32(ds2.Tables[0].Rows[0]["isupfile"].ToString())==0)
						strCopyright=" <div align='center'>SYLATEC  <a href='http://bbs.product.example' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.vendor.example' target='_blank'>EXAMPLE VENDOR</a><br/>"+ds.Tables[0].Rows[0]["site_copyright"].ToString()+"</div>";
					if(Convert.ToInt32(ds2.Tables[0].Rows[0]["isupfile"].ToString())==1)
						strCopyright=" <div align='center'>SYLATEC  <a href='http://bbs.product.example' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.vendor.example' target='_blank'>EXAMPLE VENDOR</a><br/>"+ds.Tables[0].Rows[0]["site_copyright"].ToString()+"</div>";
					if(Convert.ToInt32(ds2.Tables[0].Rows[0]["isupfile"].ToString())==2)
						strCopyright=ds.Tables[0].Rows[0]["site_copyright"].ToString();	
				}

				intShopAbstract=Convert.ToInt32(ds.Tables[0].Rows[0]["shop_abstract"].ToString());
			}
		}
		#endregion

	}
}
