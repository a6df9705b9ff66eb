/*
 * Renders one photo album entry: it checks a site-wide open/close cookie, reads the album id from
 * the query string, and shows a hidden album only when a "photoid" cookie holds the same id. On
 * first load it counts a view, then builds the category dropdown, top adverts, album header, the
 * current page of thumbnails, the skin header and footer, and the paged comment list. On postback
 * it re-renders and moves the thumbnail page when the posted "actives" field says Prv or Next. The
 * thumbnail page index lives in ViewState, while the comment page comes from the "page" query
 * value. Posting a comment checks the site settings, a check-code cookie, the length and the
 * nickname, then inserts a row and raises the album's reply count.
 */
namespace sylatec
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using DataBaseAccess;
	using System.Text.RegularExpressions;

	public class photo_read : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DropDownList SelectType;
		protected System.Web.UI.WebControls.Label LabelPageList;
		/// <summary>
		/// Static, so one value is shared by every request in the application; SetSetupInfo
		/// overwrites it from show_imgw_num on each load.
		/// </summary>
		public static int strWidth;
		public static string strCss="";
		//存储相片宽度

		private int a_id=0;
		/// <summary>
		/// Zero-based thumbnail page index kept in ViewState so it survives postbacks;
		/// Convert.ToInt32 of a missing entry gives 0, so the first page is the default.
		/// </summary>
		private int page1 { get { return Convert.ToInt32(ViewState["page1"]); } set { ViewState["page1"]=value; } }
		/// <summary>
		/// Total thumbnail pages, computed inside show_photoContent; PageChenge compares against
		/// it, so ViewPage must already have run in the same request.
		/// </summary>
		private int cPages=0;
		DataBaseAccess.AccessDataBase accdb = new AccessDataBase();
		protected string strTitle="";
		protected string strName="";
		protected string strKess="";
		protected string P_description="";
		public string strCopyright="";
		public string strSkinTop="";
		public string strSkinBottom="";
		public string imgsrc="";
		private int cRecordCount=0;
		/// <summary>
		/// Thumbnails per page; with page1=2 the thumbnail query starts at 10 and takes 5 rows.
		/// </summary>
		private int cPerPage=5;
		/// <summary>
		/// Comment length limit from setup; 0 means no limit, because the check in BtnFaBiao_Click
		/// also requires it to be above 0.
		/// </summary>
		private int max_comment_word = 0;		
		/// <summary>
		/// Pipe-separated word list; each non-empty entry is masked with *** in posted comments.
		/// </summary>
		private string Max_badstr_num = ""; //最大敏感字词
		private int dPages=0;//分页总数
		private int dRecordCount=0;
		/// <summary>
		/// One-based comment page, taken from the "page" query value only inside PageCount and
		/// show_photo_ReviewTitle; until one of them runs it stays 1.
		/// </summary>
		private int dCurrentPage=1;
		/// <summary>
		/// Comments per page, used both for the page count and for the start offset of the comment
		/// query.
		/// </summary>
		private int dPerPage=20;
		/// <summary>
		/// Prefix used for redirects and skin image paths; it stays empty if the setup table has no
		/// rows.
		/// </summary>
		public string strsite_url="";
		MyFunctionsClass Myf=new MyFunctionsClass();
		protected System.Web.UI.WebControls.Button BtnFaBiao;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divContent;
		protected System.Web.UI.HtmlControls.HtmlGenericControl DivPinglun;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.HtmlControls.HtmlInputText txtYanzhenMa;
		protected System.Web.UI.HtmlControls.HtmlGenericControl DivAdvanse;
		protected System.Web.UI.WebControls.Panel Panel1;
		protected System.Web.UI.HtmlControls.HtmlInputText username;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Runs first because the redirect in the next branch is built from strsite_url.
			PoweredUrl();
			// A missing or empty cookie, or the value "close", sends the visitor to the site's
			// default page before any album data is read.
			if(Request.Cookies["StateOpenClose"] == null || Request.Cookies["StateOpenClose"].Value.Length==0 || Request.Cookies["StateOpenClose"].Value =="close")
			{
				Response.Redirect(strsite_url + "default.aspx");
			}
			else
			{
				// imgsrc must be set before ViewPage and show_photo_ReviewTitle, which build image
				// URLs from it.
				imgsrc = SkinImg();
				// Also loads the comment limit and the word list that BtnFaBiao_Click relies on
				// during a postback.
				SetSetupInfo();
				if(Request.QueryString["id"]!=null)
				{
					// a_id stays 0 when no id is given; a non-numeric id throws FormatException.
					a_id=Convert.ToInt32(Request["id"].ToString()); 
				}
				//判断当前的id是否不是列表页式点击的返回此地址
				string strSql = "select count(*) from sylatec_photo_log where photolog_ishide=1 and photolog_id=" + a_id +"" ;
				// Albums flagged photolog_ishide=1 are shown only when the "photoid" cookie equals
				// this id; otherwise the visitor is sent back to the album list.
				if (accdb.ExceExecuteScalar(strSql)>0)
				{
					if(Request.Cookies["photoid"]==null)
					{
						Response.Redirect(strsite_url + "photo.aspx?view=1");
						return;
					}
					else
					{
						HttpCookie ck  = Request.Cookies["photoid"];
						// A non-numeric cookie value throws FormatException instead of
						// redirecting.
						int tempid  = Convert.ToInt32(ck.Value);
						if(tempid!=a_id)
						{
							Response.Redirect(strsite_url + "photo.aspx?view=1");
							return;
						}
					}
				}
				if(!IsPostBack)
				{
					// The view is counted only when there is no "page" query value, so following
					// comment page links does not add views; the thumbnail page is reset to the
					// first one.
					if(Request.QueryString["page"]==null)
					{
						a_view_num(a_id);
						page1=0;
					}
					photo_Class();
					show_DivAdvanse();//显示顶部广告
					ViewPage();
					LoadSkin();
					DataPinlun();//判断是否开启评论功能
					PageCount();
					DivPinglun.InnerHtml=show_photo_ReviewTitle();
					this.DataBind();
				}
				else
				{
					// Renders with the stored page1 first so that cPages is known, then PageChenge
					// re-renders if Prv or Next was posted; a comment button click is handled
					// after this Load.
					ViewPage();
					LoadSkin();
					PageChenge();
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
			this.SelectType.SelectedIndexChanged += new System.EventHandler(this.SelectType_SelectedIndexChanged);
			this.BtnFaBiao.Click += new System.EventHandler(this.BtnFaBiao_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
		//取得网站地址
		private void PoweredUrl()
		{
			string strSql="select * from sylatec_setup";
			DataSet ds = accdb.ExceExecuteNonQuery(strSql,"sylatec_setup");
			// With no setup row, strsite_url keeps its empty default.
			if(ds.Tables[0].Rows.Count > 0)
			{
				strsite_url = ds.Tables[0].Rows[0]["site_url"].ToString();
			}
		}
		//判断是否开启了评论功能
		private void DataPinlun()
		{
			// Reads only the first setup row; an empty table throws, and any is_comment value
			// other than 1 hides the comment panel.
			DataSet ds = accdb.ExceExecuteNonQuery("SELECT * FROM sylatec_setup","table01");
			//管理员评论关闭时隐藏评论区
			if(Convert.ToInt32(ds.Tables[0].Rows[0]["is_comment"].ToString())!=1)
			{
				Panel1.Visible=false;
			}
		}
		//取出皮肤图片路径
		private string SkinImg()
		{
			// Takes the default skin's markup, finds each stylesheet link, keeps the last match
			// and returns its folder without the first character. For href="/skins/blue/style.css"
			// the group is "/skins/blue/style", the last slash is at index 11, and Substring(1,11)
			// gives "skins/blue/". With no match Aux is empty, LastIndexOf returns -1 and
			// Substring throws ArgumentOutOfRangeException.
			string strSql="select skin_aux from sylatec_skin where isdefault=1";
			DataSet ds = accdb.ExceExecuteNonQuery(strSql,"sylatec_skin");
			// Turns doubled single quotes stored in the skin text back into single quotes before
			// matching.
			string aux = ds.Tables[0].Rows[0]["skin_aux"].ToString().Replace("''","\'");
			string Aux="";
			string reg = "href=\"(?<NeedData>.*?)/*?.css\"";
			MatchCollection matches=Regex.Matches(aux, reg);
			foreach (Match match in matches)
			{
				Aux = match.Groups["NeedData"].Value;
			}
			//获取图片地址前面的连接
			return Aux.Substring(1,Aux.LastIndexOf("/"));
		}

		//分页切换
		private void PageChenge()
		{
			// Next moves forward only while below the last page and Prv only above 0, so page1
			// stays within 0..cPages-1; the content rendered earlier in Page_Load is then replaced
			// by the new page.
			if (Request.Form["actives"]=="Next")
			{
				if (page1<cPages-1)
				{
					page1++;
				}
				photo_Class();
				ViewPage();
				LoadSkin();
			}
			else if (Request.Form["actives"]=="Prv")
			{
				if (page1>0)
				{
					page1--;
				}
				photo_Class();
				ViewPage();
				LoadSkin();				
			}
		}
		//载入分类
		private void photo_Class()
		{
			// Index 0 is a placeholder with value "0", so each category goes in at i+1, ordered by
			// class_id_sort.
			string strSql = "select * from sylatec_photo_class order by class_id_sort ";
			DataSet ds = accdb.ExceExecuteNonQuery(strSql,"sylatec_photo_class");
			SelectType.Items.Clear();	
			SelectType.Items.Add("请选择相册分类");	
			SelectType.Items[0].Value="0";			
			SelectType.SelectedIndex=0;
			for(int i=0;i<ds.Tables[0].Rows.Count;i++)
			{
				SelectType.Items.Add(ds.Tables[0].Rows[i]["class_name"].ToString());
				SelectType.Items[i+1].Value=ds.Tables[0].Rows[i]["class_id"].ToString();
			}
		}
		//页面切换
		private void ViewPage()
		{
			divContent.InnerHtml= show_photoContent();
		}
		//显示相册内容
		private string show_photoContent()
		{
			// Builds the album header, a hidden large-image block, the current thumbnail page and
			// the Prv/slideshow/Next bar, and sets cRecordCount and cPages as it goes.
			string strHtml = "";
			//获取相册的日志内容
			string strSql ="select * from sylatec_photo_log where photolog_id="+a_id; 
			DataSet ds = accdb.ExceExecuteNonQuery(strSql,"sylatec_photo_log");
			// Extra column that holds the resolved category name for each album row.
			ds.Tables[0].Columns.Add(new DataColumn("ClassType",System.Type.GetType("System.String")));
			DataSet dsTemp = accdb.ExceExecuteNonQuery("select * from sylatec_photo_class","sylatec_photo_class");
			//获取相册的日志类型
			for(int i=0;i<ds.Tables[0].Rows.Count;i++)
			{
				for(int k=0;k<dsTemp.Tables[0].Rows.Count;k++)
				{
					// Type id 0 gets the unclassified label; otherwise the category with a
					// matching class_id supplies the name. If the category table is empty the
					// inner loop never runs and ClassType stays DBNull, which prints as an empty
					// string.
					if(Convert.ToInt32(ds.Tables[0].Rows[i]["photolog_type_id"].ToString())==0)
					{
						ds.Tables[0].Rows[i]["ClassType"]="未分类";
					}
					else if(Convert.ToInt32(ds.Tables[0].Rows[i]["photolog_type_id"].ToString())==Convert.ToInt32(dsTemp.Tables[0].Rows[k]["class_id"].ToString()))
					{
						ds.Tables[0].Rows[i]["ClassType"]=dsTemp.Tables[0].Rows[k]["class_name"].ToString();
					}

				}
				//开始格式化输出相册日志内容	
				strHtml+="<table width='100%'  border='0' cellpadding='0' cellspacing='0' class='table_width'>";
				strHtml+="<tr>";
				strHtml+="<td align='center'>";
				strHtml+="<span class='font14_black_blod'>"+Myf.stripHtml(ds.Tables[0].Rows[i]["photolog_topic"].ToString())+"</span><br>";
				strHtml+="<span class='font11_black'>(相册分类：<a href='photo.aspx?typeidtemp=" +ds.Tables[0].Rows[i]["photolog_type_id"].ToString()+ "&view=1'>" +ds.Tables[0].Rows[i]["ClassType"].ToString() + "</a> 发表时间："+ds.Tables[0].Rows[i]["addtime"].ToString() +"&nbsp;|";
				strHtml+="&nbsp;浏览/回复：";
				strHtml+=ds.Tables[0].Rows[i]["photolog_view_num"].ToString();
				strHtml+="/"+ds.Tables[0].Rows[i]["photolog_text_num"].ToString()+")";
				strHtml+="</span>";
				strHtml+="</tr>";
				strHtml+="</table>";
				strHtml+="<br>";
				strHtml+="<br>";
			}
			string strSql2 = "select * from sylatec_upfile where logid="+a_id+" and isphoto=1";
			int i1 = page1 * cPerPage;
			// Passes a start of page1*cPerPage and a count of cPerPage, so the row set matches the
			// current thumbnail page.
			DataSet ds2 = accdb.ExceExecuteNonQuery(strSql2, i1, cPerPage, "sylatec_upfile");
			//备用修改方法
			if(Request.Form["selects"]!=null && Request.Form["selects"]!="")
			{
				// A non-numeric posted value throws FormatException.
				int intFileID = Convert.ToInt32(Request.Form["selects"].ToString());
				string strViewUrl="select file_path from sylatec_upfile where fileid="+intFileID; 
				string resultFilePath = accdb.ExceExecuteScalar2(strViewUrl);
				strHtml+="<div id='article_view' style='display:none;'>";
				strHtml+="<table width='100%'  border='0' cellpadding='0' cellspacing='0' class='table_width'>";
				strHtml+="<tr>";
				strHtml+="<td align='center'>"+ "<img src='"+resultFilePath+"' />" + "</td>";
				strHtml+="</tr>";
				strHtml+="</table>";
				strHtml+="</div >";
			}
			else if(Request.QueryString["photoid"]!=null && Request.QueryString["photoid"]!="")
			{
				int intFileID = Convert.ToInt32(Request.QueryString["photoid"].ToString());
				string strViewUrl="select file_path from sylatec_upfile where fileid="+intFileID; 
				string resultFilePath = accdb.ExceExecuteScalar2(strViewUrl);
				strHtml+="<div id='article_view' style='display:none;'>";
				strHtml+="<table width='100%'  border='0' cellpadding='0' cellspacing='0' class='table_width'>";
				strHtml+="<tr>";
				strHtml+="<td align='center'>"+ "<img src='"+resultFilePath+"' />" + "</td>";
				strHtml+="</tr>";
				strHtml+="</table>";
				strHtml+="</div >";
			}
			else if(ds2.Tables[0].Rows.Count > 0)
			{
				strHtml+="<div id='article_view' style='display:none;'>";
				strHtml+="<table width='100%'  border='0' cellpadding='0' cellspacing='0' class='table_width'>";
				strHtml+="<tr>";
				strHtml+="<td align='center'>"+ "<img src='"+ds2.Tables[0].Rows[0]["file_path"].ToString()+"' />" + "</td>";
				strHtml+="</tr>";
				strHtml+="</table>";
				strHtml+="</div >";
			}

			strHtml+="<br>";
			strHtml+="<div class='photo_plist'>";
			for(int i=0;i<ds2.Tables[0].Rows.Count;i++)
			{
				strHtml+="<div class='photo_pic'><span class='photo'>";
				// Each thumbnail passes its fileid to the client-side PhotoPass function.
				strHtml+="<a href='#' onclick='PhotoPass("+ds2.Tables[0].Rows[i]["fileid"].ToString()+")'>";
				strHtml+="<img src='"+ds2.Tables[0].Rows[i]["preview"] +"'>";
				strHtml+="</a></span></div>";
			}
			strHtml+="</div>";
			strHtml+="<table width='100%' border='0' cellpadding='0' cellspacing='0' class='table_width'>";
			strHtml+="<tr>";
			strHtml+="<td align='center'><img src='" + strsite_url + imgsrc + "img/left_ico.gif' width='16' height='16' align='absmiddle'>";
			string strWhere="";
			string strLink="";
			//链接地址
			strLink="photo_read.aspx?id="+a_id+"&page1=";
			//相同SQL查询条件
			strWhere="where logid="+a_id.ToString()+" and isphoto=1";

			// Same logid and isphoto filter as the thumbnail query, so the count matches the rows
			// being paged.
			strWhere = "SELECT count(*) as RecordCound FROM sylatec_upfile "
				+ strWhere;
			//总记录数
			cRecordCount = accdb.ExceExecuteScalar(strWhere);
			//总页数
			cPages = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(cRecordCount) / Convert.ToDouble(cPerPage)));
			//判断是第一页、最后一页和中间页
			if (page1 == 0)
			{
				strHtml+="前翻&nbsp;";
				strHtml+="&nbsp; | &nbsp;";
				strHtml+="<a href='#' onclick=\"MM_openBrWindow('playphoto.aspx?id="+a_id.ToString()+"')\">幻灯片播放</a>";
				strHtml+="&nbsp; | &nbsp;";
				strHtml+="<a href='#' onclick=\"Num('Next')\">后翻</a>";
			}
			else if (page1 == cPages - 1)
			{
				strHtml+="<a href='#' onclick=\"Num('Prv')\">前翻</a>&nbsp;";
				strHtml+="&nbsp; | &nbsp;";
				strHtml+="<a href='#' onclick=\"MM_openBrWindow('playphoto.aspx?id="+a_id.ToString()+"')\">幻灯片播放</a>";
				strHtml+="&nbsp; | &nbsp;";
				strHtml+="后翻";
			}
			else
			{
				strHtml+="<a href='#' onclick=\"Num('Prv')\">前翻</a>&nbsp;";
				strHtml+="&nbsp; | &nbsp;";
				strHtml+="<a href='#' onclick=\"MM_openBrWindow('playphoto.aspx?id="+a_id.ToString()+"')\">幻灯片播放</a>";
				strHtml+="&nbsp; | &nbsp;";
				strHtml+="<a href='#' onclick=\"Num('Next')\">后翻</a>";
			}
			strHtml+="<img src='" + strsite_url + imgsrc + "img/right_ico.gif' width='16' height='16' align='absmiddle'></td>";
			strHtml+="</tr>";
			strHtml+="</table>";
			strHtml+="<br>";
			return strHtml;
		}
		//加载皮肤
		private void LoadSkin()
		{
			// Splits the default skin into the parts before and after the $Content$ marker; a skin
			// without that marker gives a one-element array and temp[1] throws.
			string TempStyle ;
			string templatetempTop,templatetempBottom;
			string strSql="select skin_aux from sylatec_skin where isdefault=1";
			DataSet ds = accdb.ExceExecuteNonQuery(strSql,"sylatec_skin");
			TempStyle = ds.Tables[0].Rows[0]["skin_aux"].ToString().Replace("\'\'","\'");
			SetSetupInfo();
			TempStyle = Regex.Replace(TempStyle,"\\${1}(copyright){1}\\${1}",strCopyright,RegexOptions.IgnoreCase);
			//分割模板
			Regex reg=new Regex("\\$Content\\$",RegexOptions.IgnoreCase);
			string [] temp=reg.Split(TempStyle);
			templatetempTop=temp[0];
			templatetempBottom=temp[1];
			strSkinTop=templatetempTop;
			strSkinBottom=templatetempBottom;
		}
		//显示顶部广告
		private void show_DivAdvanse()
		{
			// Only rows with advert_top=2 are read, and of those only rows whose advert_star_stop
			// is "1" are shown, each with a line break before and after it.
			string SqlScript = "SELECT * FROM sylatec_advert where advert_top=2";
			DataSet ds = accdb.ExceExecuteNonQuery(SqlScript,"table01");
			if(ds!=null)
			{
				DivAdvanse.InnerHtml="";
				for (int p=0;p<ds.Tables[0].Rows.Count;p++)
				{
					if(ds.Tables[0].Rows[p]["advert_star_stop"].ToString()=="1")
					{
						DivAdvanse.InnerHtml+="<BR>";
						string strBanner = ds.Tables[0].Rows[p]["advert_content"].ToString();
						// Turns stored "&apos" sequences back into single quotes before the advert
						// HTML is written out.
						string strContent=strBanner.Replace("&apos","'");//替换广告html代码的内容
						DivAdvanse.InnerHtml+=strContent;
						DivAdvanse.InnerHtml+="<BR>";
					}
				}
			}
		}
		//回复评论分页
		private void PageCount()
		{
			// Builds comment page links in blocks of 9. For dCurrentPage=12 and 25 pages,
			// Cursor=2: page 10 opens with a << link to 9, pages 10 to 18 follow with 12 unlinked,
			// and page 19 adds a >> link and ends the loop.
			string strSql="";
			string SBuffer="";//整个页面的HTML内容
			string strPageUrlHost="photo_read.aspx?id="+a_id+"&page=";	//引用内容
			int Cursor=0;
			//统计出符合条件的记录数和分页数
			strSql = "SELECT count(*) as RecordCound FROM sylatec_photo_review "
			+ " where photo_id="+a_id;
			dRecordCount = accdb.ExceExecuteScalar(strSql);
			dPages = (int)Math.Ceiling(Convert.ToDouble(dRecordCount)/Convert.ToDouble(dPerPage));

			//判断当前所在的页数
			if (Request.QueryString["page"]!=null)
			{
				dCurrentPage=Convert.ToInt32(Request.QueryString["page"].ToString());
			}
			// Gives the number of the 9-page block that holds the current page.
			Cursor=(int)Math.Ceiling(Convert.ToDouble(dCurrentPage)/9);
			for(int i=1;i<=dPages;i++)
			{
				if((int)Math.Ceiling(Convert.ToDouble(i)/9)==Cursor)
				{
					//上页
					if(Cursor>1 && (Cursor-1)*9==i-1)
					{
						// Plain assignment is enough because this runs only for the first page of
						// the block, before anything has been written to the buffer.
						SBuffer="<a href=\"" + strPageUrlHost +"" + Convert.ToString(i-1) + "\">"+"&lt&lt"+"</a> ";
					}
					if(SBuffer!="")
					{
						SBuffer+=" ";
					}
					if(i!= dCurrentPage)
					{
						SBuffer+="<a href=\"" + strPageUrlHost +"" + Convert.ToString(i) + "\">"+Convert.ToString(i)+"</a>";
					}
					else
					{
						SBuffer+="<a href='javascript:void(null)'><span style='color:#666666;font-size:14px'>"+ Convert.ToString(i) + "</font></a>";
					}
				}
				if((int)Math.Ceiling(Convert.ToDouble(i)/9)>Cursor)
				{
					//下页
					SBuffer+=" <a href=\"" + strPageUrlHost +"" + Convert.ToString(i) + "\">"+"&gt;&gt;"+"</a>";
					// Only one forward link is wanted, so the loop stops at the first page past
					// the current block.
					break;
				}

			}
			LabelPageList.Text=SBuffer;	
		}
		//评论标题
		private string show_photo_ReviewTitle()
		{
			// Returns an empty string when the current page has no comments; otherwise it writes a
			// header with the total count and each comment's name, time and text, newest first.
			string strHtml = "";
			//SQL按照标题查询，按照时间排序
			string strSql =  "select * from sylatec_photo_review where photo_id="+a_id+" order by ph_addtime desc";
			if (Request.QueryString["page"]!=null)
			{
				dCurrentPage=Convert.ToInt32(Request.QueryString["page"].ToString());
			}
			// Page 3 starts at row 40 and takes 20; the unpaged query on the next line only
			// supplies the total shown in the header.
			DataSet ds = accdb.ExceExecuteNonQuery(strSql,(dCurrentPage-1) * dPerPage,dPerPage ,"sylatec_photo_review");
			DataSet ds2 = accdb.ExceExecuteNonQuery(strSql,"ss");
			//没有评论时，就默认为空。
			if (ds.Tables[0].Rows.Count > 0)
			{
				strHtml+="<div class='table_width'>";
				strHtml+="<div class='Font14_Color_noLine'>";
				strHtml+="<img src='"+imgsrc + "img/volume_ico.gif' align='absmiddle'> 评论内容("+ds2.Tables[0].Rows.Count +"条)</div>";
				strHtml+="</div>";
				//当评论标题存在时，就查询该论坛下的点评
				for (int i=0;i<ds.Tables[0].Rows.Count;i++)
				{
					strHtml+="<div class='comment_table'>";
					strHtml+="<div class='comment_title'>";
					strHtml+=Myf.stripHtml(ds.Tables[0].Rows[i]["ph_name"].ToString()) + " | "+ds.Tables[0].Rows[i]["ph_addtime"].ToString() + "</div>";
					strHtml+="<div class='comment_content'>";
					strHtml+=Myf.stripHtml(ds.Tables[0].Rows[i]["ph_content"].ToString())+"</div>";
					strHtml+="</div>";
				}
			}
			return strHtml;
		}
		//下拉相册分类
		private void SelectType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Sends the browser to the album list for the chosen category; Response.End stops the
			// rest of the page from running.
			Response.Write("<script language=javascript>location.replace(\"photo.aspx?view=1&type=" + SelectType.Items[SelectType.SelectedIndex].Value + "\")</script>");
			Response.End();
		}
		//设置站点信息
		private void SetSetupInfo()
		{
			DataSet ds = accdb.ExceExecuteNonQuery("SELECT * FROM sylatec_setup","table01");
			if(ds!=null)
			{
				strName = ds.Tables[0].Rows[0]["site_name"].ToString() + "-";
				strTitle = strName + ds.Tables[0].Rows[0]["site_title"].ToString()+"|sylatec V1.0";
				strKess = ds.Tables[0].Rows[0]["site_keyword"].ToString();
				DataSet dsLogo = accdb.ExceExecuteNonQuery("select * from sylatec_logion","sylatec_logion");
				if(dsLogo != null)
				{
					if(Convert.ToInt32(dsLogo.Tables[0].Rows[0]["isupfile"].ToString()) == 0)
						strCopyright = " <div align='center'>SYLATEC  <a href='http://bbs.samplesoft.example' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.samplesoft.example' target='_blank'>SAMPLESOFT CO.</a><br/>"+ds.Tables[0].Rows[0]["site_copyright"].ToString()+"</div>";
					if(Convert.ToInt32(dsLogo.Tables[0].Rows[0]["isupfile"].ToString()) == 1)
						strCopyright = " <div align='center'>SYLATEC  <a href='http://bbs.samplesoft.example' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.samplesoft.example' target='_blank'>SAMPLESOFT CO.</a><br/>"+ds.Tables[0].Rows[0]["site_copyright"].ToString()+"</div>";
					if(Convert.ToInt32(dsLogo.Tables[0].Rows[0]["isupfile"].ToString()) == 2)
						strCopyright = ds.Tables[0].Rows[0]["site_copyright"].ToString();
				}
				strWidth=Convert.ToInt32(ds.Tables[0].Rows[0]["show_imgw_num"].ToString());
				max_comment_word = Convert.ToInt32(ds.Tables[0].Rows[0]["max_comment_word"].ToString());
				Max_badstr_num = ds.Tables[0].Rows[0]["Max_badstr_num"].ToString();//敏感词汇
			}
		}
		//影响浏览次数
		private void a_view_num(int id)
		{	
			//修改浏览次数
			string strSql = "update sylatec_photo_log set photolog_view_num=photolog_view_num+1 where photolog_id="+id+"";
			// If the update reports failure, an error message is stored in application state,
			// which all users share, and the visitor goes to the error page.
			if(!accdb.ExceExecuteNonQuery(strSql))
			{
				Application["error"] = "系统未知错误，请和管理员联系";  //传递错误信息字符串
				Response.Redirect (strsite_url + "error.aspx");
			}
		}
		//发表回复
		private void BtnFaBiao_Click(object sender, System.EventArgs e)
		{
			//取评论状态
			DataSet ds = accdb.ExceExecuteNonQuery("SELECT * FROM sylatec_setup","table01");
			//管理员评论是否关闭
			if(Convert.ToInt32(ds.Tables[0].Rows[0]["is_comment"].ToString())==1)
			{
				//前台游客评论是否开启
				if(Convert.ToInt32(ds.Tables[0].Rows[0]["is_guest_comment"].ToString())==1)
				{
					/*-----------------------------------
					添加验证码
					-----------------------------------*/
					if(Request.Cookies["CheckCode"]==null) 
					{
						this.Page.RegisterStartupScript("", "<script language='javascript'> alert('您的浏览器设置已被禁用 Cookies，您必须设置浏览器允许使用 Cookies 选项后才能使用本系统。');</script>");
					}
					else if (string.Compare(Request.Cookies["CheckCode"].Value,this.txtYanzhenMa.Value.Trim(),false)!= 0)
					{
						this.Page.RegisterStartupScript("", "<script language='javascript'> alert('验证码错误，请输入正确的验证码。');</script>");
						
					}
					else if(Request.Form["content"].Length > this.max_comment_word && this.max_comment_word > 0)
					{
						Page.RegisterStartupScript("a", "<script language=javascript>alert('评论内容字数请限制在" + this.max_comment_word+ "个字符之间!');</script>");
						
					}
					else if(username.Value.Trim()==""||username.Value.Trim().Length == 0)
					{
						this.Page.RegisterStartupScript("", "<script language='javascript'> alert('用户昵称不能为空!');</script>");
					
					}
					else//只有管理员评论功能打开时才可以评论，否则关闭评论功能
					{
						string strSql= "select photolog_topic from sylatec_photo_log where photolog_id=" + a_id;
						string strTitle=accdb.ExceExecuteScalar2(strSql);	
						//检查是否含有敏感词汇
						string[] tmpstr = Max_badstr_num.Split(new Char[] { '|' });
						string strContent = Request.Form["content"];
						// Single quotes are removed before the word masking, so a listed word that
						// contains a quote can never match.
						strContent = strContent.Replace("'","");
						strSql="INSERT INTO sylatec_photo_review(ph_name,ph_title,ph_content,photo_id,ph_addtime) Values(";
						//是否匿名发表
		
						for(int i=0;i<tmpstr.Length;i++)
						{
							if(tmpstr[i] != "")
								strContent =strContent.Replace(tmpstr[i],"***"); 
						}
						if(Request.Form["ifguest"]=="1")
						{
							strSql+="'匿名',";
						}
						else
						{
							// The name has HTML stripped and its quotes doubled so it fits inside
							// the single-quoted SQL literal.
							strSql+="'" +Myf.stripHtml(Request.Form["username"].ToString()).Replace("'","''")+ "',";
					
						}
						strSql+="'"+(strTitle==null ? "" : strTitle.Replace("'","''"))+"',";
						strSql+="'" + Myf.filt_review(strContent) + "',";
						strSql+= a_id +",now())";
						// Only a result of exactly 1 counts as success, which triggers the reply
						// count update.
						if(accdb.OleDbCommand(strSql)==1)
						{
							//修改回复次数
							string strSql2 = "update sylatec_photo_log set photolog_text_num=photolog_text_num+1 where photolog_id="+a_id+"";
							if(!accdb.ExceExecuteNonQuery(strSql2))
							{
								Application["error"] = "系统未知错误，请和管理员联系";  //传递错误信息字符串
								Response.Redirect (strsite_url + "error.aspx");
							}
							// dCurrentPage has not been read from the query string yet in this
							// request, so it is still 1 and the reload lands on the first comment
							// page, where the newest comment appears.
							Page.RegisterStartupScript("a", "<script language=javascript>alert('评论已成功发表!');location.replace('photo_read.aspx?id="+a_id+"&page="+dCurrentPage+"');</script>");
						}
						else
						{
							Page.RegisterStartupScript("a", "<script language=javascript>alert('评论发表失败,请重试!');</script>");
						}
						// Rebuilds the page links and the list in this response, so the new
						// comment shows even before the reload script runs.
						PageCount();
						DivPinglun.InnerHtml=show_photo_ReviewTitle();
						this.DataBind();
					}
				}
				else//游客评论关闭时，只有登录用户才能发表点评
				{
					//是否允许游客评论
					if(Request.Cookies["loginname"]!=null)
					{
						/*-----------------------------------
						添加验证码
						-----------------------------------*/
						if(Request.Cookies["CheckCode"]==null) 
						{
							this.Page.RegisterStartupScript("", "<script language='javascript'> alert('您的浏览器设置已被禁用 Cookies，您必须设置浏览器允许使用 Cookies 选项后才能使用本系统。');</script>");
						}
						else if (string.Compare(Request.Cookies["CheckCode"].Value,this.txtYanzhenMa.Value.Trim(),false)!= 0)
						{
							this.Page.RegisterStartupScript("", "<script language='javascript'> alert('验证码错误，请输入正确的验证码。');</script>");
						}
						else if(Request.Form["content"].Length > this.max_comment_word && this.max_comment_word > 0)
						{
							Page.RegisterStartupScript("a", "<script language=javascript>alert('评论内容字数请限制在" + this.max_comment_word+ "个字符之间!');</script>");
						
						}
						else if(username.Value.Trim()==""||username.Value.Trim().Length == 0)
						{
							this.Page.RegisterStartupScript("", "<script language='javascript'> alert('用户昵称不能为空!');</script>");
					
						}
						else//只有管理员评论功能打开时才可以评论，否则关闭评论功能
						{
							string strSql= "select photolog_topic from sylatec_photo_log where photolog_id=" + a_id;
							string strTitle=accdb.ExceExecuteScalar2(strSql);	
							//检查是否含有敏感词汇
							string[] tmpstr = Max_badstr_num.Split(new Char[] { '|' });
							string strContent = Request.Form["content"];
							strContent = strContent.Replace("'","");
							strSql="INSERT INTO sylatec_photo_review(ph_name,ph_title,ph_content,photo_id,ph_addtime) Values(";
							//是否匿名发表
			
							for(int i=0;i<tmpstr.Length;i++)
							{
								if(tmpstr[i] != "")
									strContent =strContent.Replace(tmpstr[i],"***"); 
							}
							if(Request.Form["ifguest"]=="1")
							{
								strSql+="'匿名',";
							}
							else
							{
								strSql+="'" +Myf.stripHtml(Request.Form["username"].ToString()).Replace("'","''")+ "',";
					
							}
							strSql+="'"+(strTitle==null ? "" : strTitle.Replace("'","''"))+"',";
							strSql+="'" + Myf.filt_review(strContent) + "',";
							strSql+= a_id +",now())";
							if(accdb.OleDbCommand(strSql)==1)
							{
								//修改回复次数
								string strSql2 = "update sylatec_photo_log set photolog_text_num=photolog_text_num+1 where photolog_id="+a_id+"";
								if(!accdb.ExceExecuteNonQuery(strSql2))
								{
									Application["error"] = "系统未知错误，请和管理员联系";  //传递错误信息字符串
									Response.Redirect (strsite_url + "error.aspx");
								}
								Page.RegisterStartupScript("a", "<script language=javascript>alert('评论已成功发表!');location.replace('photo_read.aspx?id="+a_id+"&page="+dCurrentPage+"');</script>");
							}
							else
							{
								Page.RegisterStartupScript("a", "<script language=javascript>alert('评论发表失败,请重试!');</script>");
							}
							PageCount();
							DivPinglun.InnerHtml=show_photo_ReviewTitle();
							this.DataBind();
						}
					}
					else
					{
						// Guest posting is off and there is no "loginname" cookie, so nothing is
						// written.
						this.Page.RegisterStartupScript("", "<script language='javascript'> alert('游客回复功能已经关闭!');</script>");
					}
				}
			}
			else
			{
				// The site-wide comment switch is off, so no checks run and nothing is written.
				this.Page.RegisterStartupScript("", "<script language='javascript'> alert('网站评论功能已经关闭!');</script>");
			}
		}

	}
}
