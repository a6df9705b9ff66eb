/*
 * Shows one article with a paged list of its comments and lets visitors post a comment. Page_Load
 * first checks the StateOpenClose cookie, then bumps the view count and turns away hidden articles
 * unless the acticleid cookie holds the same id. On a first request it builds the adverts, class
 * drop-down, article body, skin halves, pager and comments; a postback rebuilds only the body and
 * the skin. Click handlers run after Page_Load, so BtnFaBiao_Click can use str_top from
 * show_artical and the comment limit and word list that LoadSkin loads through SetSetupInfo.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Security;

namespace sylatec
{
	/// <summary>
	/// WebForm1 的摘要说明。
	/// </summary>
	public class article_read : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DropDownList SelectType;
		protected System.Web.UI.WebControls.Label LabelPageList;
		protected System.Web.UI.HtmlControls.HtmlInputText username;
		protected System.Web.UI.HtmlControls.HtmlGenericControl DivPinglun;
		protected System.Web.UI.HtmlControls.HtmlGenericControl DivAdvanse;
		protected System.Web.UI.WebControls.Button BtnFaBiao;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divContent;
		protected System.Web.UI.HtmlControls.HtmlInputText txtYanzhenMa;
		protected System.Web.UI.WebControls.Label Label1;
		
		protected System.Web.UI.WebControls.Panel Panel1;

		/// <summary>
		/// Because it is static, every request shares this field. atrical_Class only ever raises it
		/// to the largest class_id it has seen, and type+1 becomes the value of the unclassified
		/// drop-down item.
		/// </summary>
		private static int type = 0;
		DataBaseAccess.AccessDataBase access = new DataBaseAccess.AccessDataBase(); 
		MyFunctionsClass Myf = new MyFunctionsClass();
		public string strTitle="";
		public string strName="";
		public string strKeys="";
		public string strCopyright="";
		public string strSkinTop="";
		public string strSkinBottom="";

		/// <summary>
		/// Zero means there is no length limit: Page_Load then hides Label1, and BtnFaBiao_Click
		/// skips the length check.
		/// </summary>
		private int max_comment_word = 0;
		/// <summary>
		/// Holds the '|'-separated list of words that BtnFaBiao_Click replaces with ***.
		/// </summary>
		private string Max_badstr_num = "";

		private int a_id=0;//文章id
		private int dPages=0;//总记录数
		private int dRecordCount = 0;
		/// <summary>
		/// One-based comment page taken from the page query value; show_artical_ReviewTitle turns
		/// it into a zero-based row offset.
		/// </summary>
		private int dCurrentPage = 1;
		private int dPerPage = 20;
		public string strsite_url = "";
		protected string imgsrc = "";
		private int typeid = 0;
		protected int intWithd = 0;
		private string strCookieUsername = "";
		/// <summary>
		/// Plain-text article title, set by show_artical and stored as ar_title when a comment is
		/// inserted.
		/// </summary>
		private string str_top = "";
		private void Page_Load(object sender, System.EventArgs e)
		{
			//判断网站是否已经关闭
			if(Request.Cookies["StateOpenClose"] == null || Request.Cookies["StateOpenClose"].Value.Length == 0 || Request.Cookies["StateOpenClose"].Value == "close")
				Response.Redirect(strsite_url+"default.aspx");
			else
			{
				//添加的读取皮肤根目录路径
				imgsrc = SkinImg();

				// This runs before the IsPostBack test, so every request that carries an id bumps
				// the view counter, postbacks included.
				if(Request.QueryString["id"]!=null)
				{
					a_id = Convert.ToInt32(Request["id"].ToString());
					a_view_num(a_id);//更新查看数
				}

				//判断是否是隐藏文章
				string strHide = "select count(*) from sylatec_article where a_ishide=1 and a_id="+a_id+"";
				if(access.ExceExecuteScalar(strHide)>0)
				{
					//判断cookies[] 是否存在
					if(Request.Cookies["acticleid"] == null)
					{
						Response.Redirect(strsite_url+"article.aspx");
						return;
					}
					//否则判断值是否相等
					HttpCookie cookieaccessid = Request.Cookies["acticleid"];
					// The acticleid cookie must hold exactly this article's id; a non-numeric
					// value makes Convert.ToInt32 throw.
					int cookieaccessid_value = Convert.ToInt32(cookieaccessid.Value);
					if(cookieaccessid_value != a_id)
					{
						Response.Redirect(strsite_url+"article.aspx");
						return;
					}
				}

				// Visitors without a loginname cookie are named youke, which is the value
				// BtnFaBiao_Click treats as a guest.
				if(Request.Cookies["loginname"]!=null)
				{
					HttpCookie cookieuser = Request.Cookies["loginname"];
					strCookieUsername = cookieuser.Value.ToString();
				}
				else
					strCookieUsername = "youke";

				if(Request.QueryString["class_id"]!=null)
					typeid = Convert.ToInt32(Request["class_id"].ToString());
				if(Request.QueryString["page"]!=null)
					dCurrentPage = Convert.ToInt32(Request["page"].ToString());

				//判断是否允许评论
				if(access.ExceExecuteScalar("select count(*) from sylatec_setup where is_comment=2")>0)
					Panel1.Visible = false;

				if(!IsPostBack)
				{
					show_DivAdvanse();
					atrical_Class();
					ViewPage();//加载文章显示页面
					LoadSkin();
					PageCount();
					DivPinglun.InnerHtml = show_artical_ReviewTitle();
					this.DataBind();
					// With no class_id, the unclassified item (value type+1) is selected;
					// otherwise the item whose value equals class_id is selected.
					if(typeid==0)
						SelectType.SelectedValue = (type+1).ToString();
					else
						SelectType.SelectedValue = typeid.ToString();
				}
				else
				{
					ViewPage();
					LoadSkin();
				}

				if(max_comment_word==0)
					Label1.Visible = false;
				else
					Label1.Text = "(评论限制"+max_comment_word.ToString()+"个字符)";
			}
		}

		
		

		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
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
			this.BtnFaBiao.Click += new System.EventHandler(this.BtnFaBiao_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
				
		/// <summary>
		///  获取根路径(返回:http://域名/)
		/// </summary>
		private void PoweredUrl()
		{
			string strSite = "select * from sylatec_setup";
			// Copies site_url from the first setup row. With no rows, strsite_url keeps its empty
			// default and redirects built from it stay relative.
			DataSet ds = access.ExceExecuteNonQuery(strSite,"sylatec_setup");
			if(ds.Tables[0].Rows.Count>0)
				strsite_url = ds.Tables[0].Rows[0]["site_url"].ToString();
		}

		/// <summary>
		/// 显示文章
		/// </summary>
		private void ViewPage()
		{
			divContent.InnerHtml = show_artical();
		}

		/// <summary>
		/// 显示文章
		/// </summary>
		/// <returns>文章内容</returns>
		private string show_artical()
		{
			string strContent="";
			string sql = "select * from sylatec_article where a_id="+a_id+"";
			DataSet dsArticle = access.ExceExecuteNonQuery(sql,"sylatec_article");
			// Adds a string column that the loop below fills with each article's class name, for
			// display beside the class link.
			dsArticle.Tables[0].Columns.Add(new DataColumn("article_type",System.Type.GetType("System.String")));//增加一列

			//得到所有的栏目
			string strtype = "select * from sylatec_article_class";
			DataSet dsType = access.ExceExecuteNonQuery(strtype,"sylatec_article_class");
			// Each article row is compared with every class row. An a_type_id of 0 is labelled as
			// unclassified; otherwise the class with the equal class_id supplies the name. If
			// there are no class rows at all, the column stays null and prints as empty.
			for(int i=0;i<dsArticle.Tables[0].Rows.Count;i++)
			{
				for(int j=0;j<dsType.Tables[0].Rows.Count;j++)
				{
					if(Convert.ToInt32(dsArticle.Tables[0].Rows[i]["a_type_id"].ToString())==0)
						dsArticle.Tables[0].Rows[i]["article_type"] = "未分类";
					else if(Convert.ToInt32(dsArticle.Tables[0].Rows[i]["a_type_id"].ToString())==Convert.ToInt32(dsType.Tables[0].Rows[j]["class_id"].ToString()))
						dsArticle.Tables[0].Rows[i]["article_type"] = dsType.Tables[0].Rows[j]["class_name"].ToString();
				}
			}

			for(int i=0;i<dsArticle.Tables[0].Rows.Count;i++)
			{
				str_top = Myf.stripHtml(dsArticle.Tables[0].Rows[i]["a_topic"].ToString().Replace("''","'"));//应用到评论中得标题
				strContent+="<div align=\"center\"><span class=\"font14_black_blod\">";
				strContent+=Myf.stripHtml(dsArticle.Tables[0].Rows[i]["a_topic"].ToString().Replace("''","'"));
				strContent+="</span><br><span class=\"font11_black\">";
				strContent+="(文章分类：<a href='/article.aspx?typeidtemp="+dsArticle.Tables[0].Rows[i]["a_type_id"].ToString()+"'>"+dsArticle.Tables[0].Rows[i]["article_type"].ToString()+"</a>";
				// a_addtime is shown as yyyy-MM-dd, so the time of day is dropped.
				strContent+=" 发表时间："+Convert.ToDateTime(dsArticle.Tables[0].Rows[i]["a_addtime"].ToString()).ToString("yyyy-MM-dd")+"";
				strContent+="&nbsp;浏览/评论：";
				strContent+=dsArticle.Tables[0].Rows[0]["a_view_num"].ToString();
				strContent+="/"+dsArticle.Tables[0].Rows[i]["a_text_num"].ToString()+")";
				strContent+="</span></div><BR>";
				// The body only has doubled quotes restored and is not HTML-stripped, so its
				// markup renders as stored.
				strContent+=dsArticle.Tables[0].Rows[i]["a_text"].ToString().Replace("''","'");
			}
			return strContent;
		}

		/// <summary>
		/// 显示页码等
		/// </summary>
		private void PageCount()
		{
			string strContent="";
			string strPageListContent="";
			string FileName = "article_read.aspx?id="+a_id+"&page="; 
			int G_CurrPageTen = 0; //9页的块
			string strPage = "";
		
			strPage = "SELECT count(*) as RecordCound FROM sylatec_article_review  where a_id="+a_id;

			dRecordCount = access.ExceExecuteScalar(strPage);
	
			// The page count is rounded up: 41 comments at 20 per page gives ceil(2.05) = 3 pages,
			// and 0 comments gives 0 pages and an empty pager.
			dPages = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(dRecordCount)/Convert.ToDouble(dPerPage)));
			// Page links come in blocks of nine. Page 11 falls in block ceil(11/9) = 2, which
			// covers pages 10 to 18.
			G_CurrPageTen = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(dCurrentPage)/9));//当前属于第几块
			for(int i=1;i<=dPages;i++)
			{
				if(Convert.ToInt32(Math.Ceiling(Convert.ToDouble(i)/9))==G_CurrPageTen)
				{
					if(G_CurrPageTen>1)
					{
						// On the first page of any block after the first (for example i = 10 in
						// block 2), the list starts with a << link to page 9, the last page of the
						// previous block.
						if((G_CurrPageTen-1)*9 == (i-1))
							strPageListContent = "<a href=\""+FileName+(i-1)+"\">&lt&lt</a> ";
					}
					if(strPageListContent!="")
						strPageListContent+=" ";
					if(i==dCurrentPage)
						strPageListContent+="<a href='javascript:void(null)'><span style='color:#666666;font-size:14px'>"+i+"</font></a>";
					else
						strPageListContent+="<a href=\""+FileName+i+"\">"+i+"</a>";
				
				}
				// Reaching the first page of the next block adds a >> link to that page and stops.
				// For example, with 13 pages and current page 3, pages 1 to 9 are listed and >>
				// points to page 10.
				if(Convert.ToInt32(Math.Ceiling(Convert.ToDouble(i)/9))>G_CurrPageTen)
				{
					strPageListContent=strPageListContent+" <a href=\""+FileName+i+"\">&gt;&gt;</a>";
					break; 
				}
			}
			LabelPageList.Text=strPageListContent;
		}
		/// <summary>
		/// 加载皮肤
		/// </summary>
		private void LoadSkin()
		{
			string sql = "select skin_aux from sylatec_skin where isdefault=1";
			DataSet dsSkin = access.ExceExecuteNonQuery(sql,"sylatec_skin");
			// Needs a skin row with isdefault=1; Rows[0] throws if there is none.
			string skinHtml = dsSkin.Tables[0].Rows[0]["skin_aux"].ToString().Replace("''","'");
			SetSetupInfo();
			skinHtml = System.Text.RegularExpressions.Regex.Replace(skinHtml,@"\${1}(copyright){1}\${1}",strCopyright,System.Text.RegularExpressions.RegexOptions.IgnoreCase); 
			
			string[] strtemp;
			System.Text.RegularExpressions.Regex delimeter1 = new System.Text.RegularExpressions.Regex(@"\$COntent\$",System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			// Splits the skin at a $content$ marker, in any case, into the HTML before and after
			// the article. A skin without the marker yields one piece, and strtemp[1] then throws
			// IndexOutOfRangeException.
			strtemp = delimeter1.Split(skinHtml);
			strSkinTop = strtemp[0];
			strSkinBottom = strtemp[1];
		}

		
		/// <summary>
		/// 栏目显示
		/// </summary>
		private void atrical_Class()
		{
			string strClass = "select * from sylatec_article_class order by class_id_sort ";
			DataSet ds = access.ExceExecuteNonQuery(strClass,"sylatec_article_class");
			
			SelectType.Items.Clear();
			// Index 0 is a placeholder with value 0, so class row i lands at index i+1, which is
			// where the loop sets its value.
			SelectType.Items.Add("请选择文章分类");
			SelectType.Items[0].Value = "0";
			SelectType.SelectedIndex = 0;
			int count = 0;
			for(int i=0;i<ds.Tables[0].Rows.Count;i++)
			{
				if(type<Convert.ToInt32(ds.Tables[0].Rows[i]["class_id"].ToString()))
					type=Convert.ToInt32(ds.Tables[0].Rows[i]["class_id"].ToString());
				SelectType.Items.Add(ds.Tables[0].Rows[i]["class_name"].ToString());
				SelectType.Items[i+1].Value = ds.Tables[0].Rows[i]["class_id"].ToString();//SelectType选择的下标与value值对应的catolgid一致
				count++;
			}
			// The unclassified item goes last, with a value one above the largest class_id; for
			// example, classes 3, 5 and 7 give it the value 8.
			SelectType.Items.Add("未分类");
			SelectType.Items[count+1].Value = (type+1).ToString();
		}

		/// <summary>
		/// 显示评论
		/// </summary>
		/// <returns></returns>
		private string show_artical_ReviewTitle()
		{
			string strAll = "";
			string sql    = "select * from sylatec_article_review where a_id="+a_id+" order by Ar_datatiem desc";
			// The unpaged query supplies the total shown in the heading. The paged call asks for
			// dPerPage rows starting at (dCurrentPage-1)*dPerPage, so page 3 starts at row 40.
			DataSet ds     = access.ExceExecuteNonQuery(sql,"ss");
			DataSet dscool = access.ExceExecuteNonQuery(sql,(dCurrentPage-1)*dPerPage,dPerPage,"sylatec_article_review");//dCurrentPage-1 因为第一页是从第0条开始读起，当前页为第1页所以为当前页-1
			
			// A page with no rows, including any page past the last, returns an empty string with
			// no heading.
			if(dscool.Tables[0].Rows.Count>0)
			{
				strAll+="<div class='table_width'>";
				strAll+="<div class='Font14_Color_noLine'>";
				strAll+="<img src='"+strsite_url+imgsrc+"img/volume_ico.gif' align='absmiddle'> 评论内容("+ds.Tables[0].Rows.Count+"条)</div>";
				strAll+="</div>";
				for(int i=0;i<dscool.Tables[0].Rows.Count;i++)
				{
					strAll+="<div class='comment_table'>";
					strAll+="<div class='comment_title'>";
					strAll+=Myf.stripHtml(dscool.Tables[0].Rows[i]["Ar_name"].ToString())+" | "+dscool.Tables[0].Rows[i]["ar_datatiem"].ToString()+"</div>";
                    strAll+="<div class='comment_content'>";
					strAll+=Myf.stripHtml(dscool.Tables[0].Rows[i]["ar_content"].ToString())+"</div>";
					strAll+="</div>";
				}
			}
			return strAll;
		}

		/// <summary>
		/// 文章分类
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SelectType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			
			// Sends script that replaces the location with article.aspx, passing the chosen item's
			// value as type. Response.End then stops the page, so nothing renders after the
			// script.
			Response.Write("<script language=javascript>location.replace(\"article.aspx?view=0&type="+SelectType.Items[SelectType.SelectedIndex].Value+"\")</script>");
			Response.End();
		}

		/// <summary>
		/// 读取设置参数
		/// </summary>
		private void SetSetupInfo()
		{
			DataSet ds = access.ExceExecuteNonQuery("SELECT * FROM sylatec_setup","table01");
			if(ds!=null)
			{
				strName = ds.Tables[0].Rows[0]["site_name"].ToString();
				strTitle = strName+"-"+ds.Tables[0].Rows[0]["site_title"].ToString()+"|sylatec V1.0";
				strKeys = ds.Tables[0].Rows[0]["site_keyword"].ToString();

				DataSet dssoft = access.ExceExecuteNonQuery("select * from sylatec_logion","sylatec_logion");//版本控制
				if(dssoft!=null)
				{
					// isupfile 0 and 1 both produce the credit block followed by site_copyright; 2
					// produces site_copyright alone; any other value leaves strCopyright as it
					// was.
					if(Convert.ToInt32(dssoft.Tables[0].Rows[0]["isupfile"].ToString())==0)
						strCopyright = " <div align='center'>SYLATEC  <a href='http://forum.example' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.vendor.example' target='_blank'>VENDOR CO.</a><br/>"+ds.Tables[0].Rows[0]["site_copyright"].ToString()+"</div>";
					if(Convert.ToInt32(dssoft.Tables[0].Rows[0]["isupfile"].ToString())==1)
						strCopyright = " <div align='center'>SYLATEC  <a href='http://forum.example' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.vendor.example' target='_blank'>VENDOR CO.</a><br/>"+ds.Tables[0].Rows[0]["site_copyright"].ToString()+"</div>";
					if(Convert.ToInt32(dssoft.Tables[0].Rows[0]["isupfile"].ToString())==2)
						strCopyright = ds.Tables[0].Rows[0]["site_copyright"].ToString();
				}
				
				// These fields are set only here, so they hold setup values only after LoadSkin
				// has run in Page_Load.
				max_comment_word = Convert.ToInt32(ds.Tables[0].Rows[0]["max_comment_word"].ToString());
				Max_badstr_num = ds.Tables[0].Rows[0]["Max_badstr_num"].ToString();//敏感词汇

				intWithd = Convert.ToInt32(ds.Tables[0].Rows[0]["show_imgw_num"].ToString());
			}
		}

		/// <summary>
		/// 右部广告
		/// </summary>
		private void show_DivAdvanse()
		{
			DataSet ds1 = access.ExceExecuteNonQuery("SELECT * FROM sylatec_advert where advert_top=1","table01");
			if(ds1!=null)
			{
				DivAdvanse.InnerHtml = "";
				for(int i=0;i<ds1.Tables[0].Rows.Count;i++)
				{
					// Only adverts whose advert_star_stop is 1 are shown, each between line
					// breaks, with &apos turned back into a single quote.
					if(ds1.Tables[0].Rows[i]["advert_star_stop"].ToString()=="1")
					{
						this.DivAdvanse.InnerHtml = this.DivAdvanse.InnerHtml+"<BR>"; 
						string strAdTemp = ds1.Tables[0].Rows[i]["advert_content"].ToString();
						string strAdTemp1 = strAdTemp.Replace("&apos","'");
						this.DivAdvanse.InnerHtml = this.DivAdvanse.InnerHtml+strAdTemp1;
						this.DivAdvanse.InnerHtml = this.DivAdvanse.InnerHtml+"<BR>"; 
					}
				}
			}
		}

		/// <summary>
		/// 发表评论
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnFaBiao_Click(object sender, System.EventArgs e)
		{
			// The checks run in order, and the first one that fails alerts and stops: guest
			// comments switched off for a youke visitor, a missing CheckCode cookie, a code that
			// differs case-sensitively from the input, an empty nickname, and then the length
			// limit.
			bool flag_bankname = strCookieUsername.Equals("youke");
			//判断是否允许游客发表评论
			if(access.ExceExecuteScalar("select count(*) from sylatec_setup where is_guest_comment=2")>0 && flag_bankname!=false)
				this.Page.RegisterStartupScript("","<script language='javascript'>alert('已经关闭游客评论功能')</script>");
			else if(Request.Cookies["CheckCode"] == null)
				this.Page.RegisterStartupScript("","<script language='javascript'> alert('您的浏览器设置已被禁用 Cookies，您必须设置浏览器允许使用 Cookies 选项后才能使用本系统。');</script>");
			else if(String.Compare(Request.Cookies["CheckCode"].Value,this.txtYanzhenMa.Value.Trim(),false)!=0)
				this.Page.RegisterStartupScript("","<script language='javascript'> alert('验证码错误，请输入正确的验证码。');</script>");
			else if(this.username.Value.Length == 0 || this.username.Value == "")
				this.Page.RegisterStartupScript("","<script>alert('您的昵称不能为空')</script>");
			else
			{//发表评论程序
				// The limit counts the characters of the raw content; for example, 201 characters
				// against a limit of 200 fails.
				if(Request.Form["content"].Length>max_comment_word && max_comment_word>0)
					this.Page.RegisterStartupScript("","<script language=javascript>alert('评论内容字数请限制在"+max_comment_word+"个字符之间!');</script>");
				else
				{
					string exesql ="";
					//替换敏感词汇
					string []badstr;
					char []badflag = new char[1];
					badflag[0] = '|';//标识
					badstr = Max_badstr_num.Split(badflag);
					string strtemp = Request.Form["content"].ToString();
					// Every non-empty entry is replaced by *** wherever it occurs. Empty entries,
					// such as those from "a||b" or a trailing '|', are skipped because
					// String.Replace rejects an empty old value.
					for(int i=0;i<badstr.Length;i++)
					{
						if(badstr[i]!="")
							strtemp = strtemp.Replace(badstr[i],"***");
					}
										
					exesql = "INSERT INTO sylatec_article_review(ar_name,ar_title,ar_content,a_id,ar_datatiem) Values(";
					// When ifguest is 1, the anonymous name is stored. Otherwise the posted
					// username is stripped of HTML and has its single quotes doubled to fit the
					// SQL literal.
					if(Request.Form["ifguest"] == "1")
						exesql += "'匿名',";
					else
							exesql +="'"+Myf.stripHtml(Request.Form["username"].ToString()).Replace("'","''")+"',";
					exesql +="'"+str_top.Replace("'","''")+"',";//获取文章的title
					exesql +="'"+Myf.filt_review(strtemp).Replace("'","''")+"',";
					exesql += a_id+",now())";
					// Success means exactly one affected row. Only then is a_text_num bumped and
					// the same comment page reloaded.
					if(access.OleDbCommand(exesql)==1)
					{
						a_text_num(a_id);
						this.Page.RegisterStartupScript("","<script language=javascript>alert('评论已成功发表!');location.replace('article_read.aspx?id="+a_id+"&page="+dCurrentPage+"');</script>");
					}else
						this.Page.RegisterStartupScript("","<script language=javascript>alert('评论发表失败,请重试!');</script>");
				}
				// The pager and comment list are rebuilt for every post that passed the earlier
				// checks, whether or not the insert succeeded.
				PageCount();
				DivPinglun.InnerHtml = show_artical_ReviewTitle();
				this.DataBind();
			}
		}

		/// <summary>
		///  更新浏览次数
		/// </summary>
		private void a_view_num(int inta_id)
		{
			string strviewnum = "update sylatec_article set a_view_num=a_view_num+1 where a_id="+inta_id+"";
			// If the update reports failure, a message is stored in Application["error"] and the
			// visitor is redirected to error.aspx.
			if(!access.ExceExecuteNonQuery(strviewnum))
			{
				Application["error"] = "系统未知错误，请和管理员联系";
				Response.Redirect(strsite_url+"error.aspx");
			}
		}

		/// <summary>
		/// 更新评论次数
		/// </summary>
		private void a_text_num(int inta_id)
		{
			// Same as a_view_num but for the comment counter; it is called only after a comment
			// row is inserted.
			string strviewnum = "update sylatec_article set a_text_num=a_text_num+1 where a_id="+inta_id+"";
			if(!access.ExceExecuteNonQuery(strviewnum))
			{
				Application["error"] = "系统未知错误，请和管理员联系";
				Response.Redirect(strsite_url+"error.aspx");
			}
		}
		/// <summary>
		/// 获取皮肤Css所在的目录
		/// </summary>
		/// <returns></returns>
		private string SkinImg()
		{
			string sql = "select skin_aux from sylatec_skin where isdefault=1";
			DataSet dsSkin = access.ExceExecuteNonQuery(sql,"sylatec_skin");
			string skinHtml = dsSkin.Tables[0].Rows[0]["skin_aux"].ToString().Replace("''","'");
			string str="";
			// Captures the path in front of a .css file name inside href="…"; for
			// href="/skins/blue/style.css", NeedData is /skins/blue/style.
			string pattern = "href=\"(?<NeedData>.*?)/*?.css\"";
			System.Text.RegularExpressions.MatchCollection Mc = System.Text.RegularExpressions.Regex.Matches(skinHtml,pattern);
			// If several stylesheets match, the last one wins.
			foreach(System.Text.RegularExpressions.Match m in Mc)
			{
				str = m.Groups["NeedData"].Value;
			}
			// The length argument equals the index of the last slash, so the first character is
			// dropped and the result ends at that slash: /skins/blue/style gives skins/blue/. With
			// no match, str is empty, LastIndexOf returns -1 and Substring throws.
			return str.Substring(1,str.LastIndexOf("/"));
		}
	
	}
}
