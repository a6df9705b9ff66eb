/*
 * Renders a paged article list as HTML, filtered by the category chosen in a drop-down, and lets
 * visitors unlock password-protected articles. Page_Load reads settings and query/form values and
 * fills the category list on first load. It then calls SelectType_SelectedIndexChanged, which
 * builds the WHERE clause and runs PageCount, ViewPage and LoadSkin in that order. PageCount sets
 * the starting list number that the list builders continue from, and the list builders reset the
 * one-shot category override that PageCount also reads. The static field type is shared by every
 * request, and type+1 is used as the value for uncategorized articles (a_type_id=0).
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;
using DataBaseAccess;
namespace sylatec
{
    public class article : System.Web.UI.Page
    {
        //透明用的类变量
        private static int type=0;
        /// <summary>
        /// Becomes non-zero only when the typeidtemp query parameter is present; it tells the
        /// first-load branch to preselect a category, and is reset to 0 afterwards.
        /// </summary>
        private int typeSum=0;
        /// <summary>
        /// Filled by PoweredUrl from the first setup row and prefixed to every image URL and to the
        /// redirect target; stays empty if the setup table has no rows.
        /// </summary>
        public string strsite_url = "";
        public string strTitle = "" ;
        public string strName="";
        public string strKeys = "" ;
        public string strCopyright = "" ;
        /// <summary>
        /// The skin HTML before and after the $content$ marker, split by LoadSkin and exposed as
        /// public fields.
        /// </summary>
        public string strSkinTop = "";
        public string strSkinBottom = "";
        protected System.Web.UI.WebControls.DropDownList SelectType;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        
        // 定义对象
        private DataBaseAccess.AccessDataBase access = new DataBaseAccess.AccessDataBase();
        private MyFunctionsClass Myf = new MyFunctionsClass();
        
        // 定义成员
        private int dView   = 0;
        /// <summary>
        /// Running list number: PageCount seeds it with the offset of the current page, and each
        /// rendered article pre-increments it, so page 3 at 10 per page numbers its rows 21, 22,
        /// and so on.
        /// </summary>
        private int sum     = 0;   // 显示文章顺序的变量
        private int t1      = 20;  // 文章的标题数量
        private int t2      = 60;  // 文章标题的长度
        private int t3      = 250; // 文章内容截取的字数
        private int t4      = 1;   // 文章排序
        private int t5      = 1; //是否显示文章的类别
        private string t6  = "111"; //是否显示时间（第一位），按钮（第二位）,回复数（第三位）
        /// <summary>
        /// Computed by PageCount as ceil(record count / per-page); it bounds the page-link loop.
        /// </summary>
        private int dPages  = 0;   // 文章的页数
        private int dPerPage;      // 文章每页显示行数
        private int dRecordCount = 0; // 文章的总记录数
        private int dCurrentPage = 1; // 当前页码
        /// <summary>
        /// Built by SelectType_SelectedIndexChanged and appended after the table name in the count
        /// and list queries when no category override is active.
        /// </summary>
        private string  strSqlWhere="";//显示的条件
        /// <summary>
        /// Selected category value from the query string or drop-down; equal to type+1 it means
        /// uncategorized articles.
        /// </summary>
        private int dType=0;// 类型
        /// <summary>
        /// One-shot category override from the posted type_id field; 99999 is a sentinel for
        /// uncategorized. The list builders reset it to 0 after building their query, so only the
        /// first list query of a request uses it.
        /// </summary>
        private int inta_type_id=0;
        /// <summary>
        /// Holds the id of the hidden article whose password matched in this request; the list
        /// builders render that one article in full and then clear it.
        /// </summary>
        private string strArticleID = "";//文章访客输入密码后显示的隐藏文章ID       
        /// <summary>
        /// Relative skin folder found by SkinImg, e.g. "skin/blue/", joined between strsite_url and
        /// "img/..." for every icon.
        /// </summary>
        protected string imgsrc = "";//定义变量，得到库中的img
        /// <summary>
        /// Category id passed as typeidtemp; 0 selects the uncategorized bucket on first load.
        /// </summary>
        private int Request_typeid=0;//url过来的typeid
        protected System.Web.UI.WebControls.Label LabelPageList;
        protected System.Web.UI.WebControls.HyperLink LinkView0;
        protected System.Web.UI.WebControls.HyperLink LinkView1;
        protected System.Web.UI.WebControls.HyperLink LinkView2;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divContent;
        /// <summary>
        /// Entry point for every request: checks the site open/close cookie, reads per-page
        /// settings and request values, verifies a posted article password, then renders through
        /// SelectType_SelectedIndexChanged.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            //判断当前是否开启了网站的标识
            PoweredUrl();
            // The redirect target uses strsite_url, so PoweredUrl must run first. A missing, empty
            // or "close" cookie sends the visitor to default.aspx and nothing below runs.
            if (Request.Cookies["StateOpenClose"] == null || Request.Cookies["StateOpenClose"].Value.Length==0 || Request.Cookies["StateOpenClose"].Value == "close")
            {
                Response.Redirect(strsite_url+"default.aspx");
            }
            else
            {
                // 读取系统设置的参数
                string strSQLSetups = "select article_list_num from sylatec_setup where id=1";
                // Only row 0 is read; an empty setup table makes the index below throw.
                DataSet dsSetups = access.ExceExecuteNonQuery(strSQLSetups,"sylatec_setup");
        
                // Used as the divisor in PageCount and as the page size for the paged queries, so
                // a value of 0 would make the page-count conversion throw (NaN or infinity cannot
                // be converted to Int32).
                dPerPage = Convert.ToInt32(dsSetups.Tables[0].Rows[0]["article_list_num"].ToString());
            
                // 读取网址参数，当前浏览模式，当前页码
                if (Request.QueryString["view"]!= null) dView = Convert.ToInt32(Request["view"].ToString());
                // Convert.ToInt32 throws a FormatException on non-numeric page, type or view
                // values; there is no fallback.
                if (Request.QueryString["page"] != null) dCurrentPage = Convert.ToInt32(Request["page"].ToString());
                if (Request.QueryString["type"] != null) dType = Convert.ToInt32(Request["type"].ToString());
                // Records that a category was requested by link, so the first-load branch below
                // can preselect it in the drop-down.
                if (Request.QueryString["typeidtemp"]!=null) 
                {
                    Request_typeid=Convert.ToInt32(Request.QueryString["typeidtemp"].ToString());
                    typeSum++;
                }
                // An empty posted type_id leaves inta_type_id at 0, so the drop-down selection and
                // strSqlWhere decide the filter instead.
                if (Request.Form["type_id"] != null)
                {
                    if(Request.Form["type_id"].Length!=0)
                        inta_type_id=Convert.ToInt32(Request.Form["type_id"].ToString());
                    // Setting the selection here, before the handler runs, keeps the posted
                    // category selected when the list is rebuilt.
                    if(inta_type_id!=0) SelectType.SelectedValue = inta_type_id.ToString();
                }
               // The client script posts the typed password with the article id; a blank password
               // field skips the check entirely.
               if (Request.Form["txtmesspwd"] != null)//点击密码图片获取密码与ID得到相应的文章
                {
                    if (Request.Form["txtmesspwd"].Length != 0)
                    {
                        string strmesspwd = Request.Form["txtmesspwd"];
                        // The typed password is MD5-hashed and uppercased so it can be compared
                        // with the stored hex digest; a missing txtmessid field makes the ToString
                        // call throw before the query runs.
                        string sql = "select count(*) from sylatec_article where a_ispassword='" +
                        FormsAuthentication.HashPasswordForStoringInConfigFile(strmesspwd, "MD5").ToUpper()
                        + "' and a_id=" + Convert.ToInt32(Request.Form["txtmessid"].ToString()) + "";//sql语句判断密码是否存在
                        // A count above zero means the id and digest matched a stored article,
                        // which unlocks that one article for this request.
                        if (access.ExceExecuteScalar(sql) > 0)//判断是否存在这篇文章且密码相等
                        {
                            strArticleID = Request.Form["txtmessid"].ToString();//赋值文章ID
                            // The id is written to both a cookie and the session; within this
                            // request only strArticleID decides what is unlocked.
                            HttpCookie mycookie = new HttpCookie("acticleid");
                            mycookie.Value = strArticleID;
                            Response.Cookies.Add(mycookie);
                            Session["acticleid"]=mycookie.Value;
                        }


                    }
                }
                // On first load the drop-down must be filled before the handler reads its
                // selection; on postback the view state already holds the items.
                if (!IsPostBack)
                {
                    atrical_Class();// 装载文章类型
                    // Example: typeidtemp=0 with the largest class_id being 7 selects value 8
                    // (uncategorized) and sets the 99999 sentinel, so the queries filter on
                    // a_type_id=0.
                    if (typeSum > 0)
                    {
                        if (Request_typeid == 0)
                        {                            
                            Request_typeid=type+1;
                            inta_type_id = 99999;
                        }                       
                        // Selecting a value that is not in the list makes ASP.NET throw, so
                        // typeidtemp must name a loaded class_id, or 0.
                        SelectType.SelectedValue = Request_typeid.ToString();
                    }
                    // Called directly because no change event is raised on first load; this does
                    // the rendering for the request.
                    SelectType_SelectedIndexChanged(SelectType, new System.EventArgs());
                    typeSum = 0;
                }
                else
                {
                    // The postback rebuild runs with the requested page number. If the drop-down's
                    // own change event is also raised later in this postback, that second run sees
                    // page 1 from the next line.
                    SelectType_SelectedIndexChanged(SelectType, new System.EventArgs());
                    dCurrentPage = 1;
                }
                // Recomputed after rendering; the handler has already set the same value, which
                // the list HTML used.
                imgsrc=SkinImg();               
            }
        }

        #region Web 窗体设计器生成的代码
        /// <summary>
        /// InitializeComponent must run before base.OnInit so the Load and SelectedIndexChanged
        /// handlers are attached before those events fire.
        /// </summary>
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
       
        // 装载文章内容---------------------------------------------------
        //根据页面是否显示文章的类型等等，调用文章显示方法
        private void ViewPage()
        {
            // The abstract length from setup overrides the default 250 in t3 on every render.
            string strSQLSetups = "select article_abstract from sylatec_setup where id=1";
            DataSet dsSetups = access.ExceExecuteNonQuery(strSQLSetups,"sylatec_setup");
            t3 = Convert.ToInt32(dsSetups.Tables[0].Rows[0]["article_abstract"].ToString());
            // view=0 shows title plus abstract and meta icons; any other value shows the compact
            // one-line title list.
            if(dView==0)
                divContent.InnerHtml = show_artical(t1,t2,t3,t4,t5,t6);
            else
                divContent.InnerHtml = show_articalTitle(t1,t2,t4,t5,t6);
        }

        //------------------------------------------------------------------
        // 生成文章的分页导航
        private void PageCount()
        {
            string strSQL="";
            string strPageCount = "";
            // Links keep the current type and view so moving between pages does not lose the
            // filter.
            string strURLRecord = "article.aspx?type=" + dType.ToString() + "&view=" + dView.ToString() + "&page=";
            int nNowSegment = 0;
            //根据是否按类别显示文章
            if (inta_type_id!=0)
            {
                // The category checks mirror the list builders so the page count matches the rows
                // listed. PageCount runs first, while inta_type_id is still set, because the list
                // builders reset it.
                if(inta_type_id==99999)
                {    
                    strSQL="SELECT count(*) as RecordCound FROM sylatec_article where a_type_id=0 and a_isdraft=0";
                    // Re-selects the uncategorized item so the drop-down reflects the sentinel
                    // filter.
                    SelectType.SelectedValue = (type+1).ToString();                
                }
                else
                {
                    strSQL="SELECT count(*) as RecordCound FROM sylatec_article where a_isdraft=0 and a_type_id="+inta_type_id;
                    SelectType.SelectedValue = inta_type_id.ToString();
                }
            }
            else
            {
                // Without an override, a dType of type+1 means uncategorized and is mapped to
                // a_type_id=0, since that value is not a real class_id.
                if (dType == type+1)
                    strSQL = "SELECT count(*) as RecordCound FROM sylatec_article where a_type_id=0 and a_isdraft=0";
                else
                    strSQL = "SELECT count(*) as RecordCound FROM sylatec_article " + strSqlWhere;
            }
            dRecordCount= access.ExceExecuteScalar(strSQL);
            // Example: 45 records at 10 per page gives ceil(4.5) = 5 pages; 0 records gives 0
            // pages and no links.
            dPages = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(dRecordCount)/Convert.ToDouble(dPerPage)));
            // Page links are grouped in blocks of nine. Page 12 gives segment ceil(12/9) = 2, so
            // pages 10 to 18 are listed.
            nNowSegment = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(dCurrentPage) / 9));
            // Seeds the row numbering with the offset of the current page; ViewPage must run after
            // this.
            sum=(dCurrentPage-1)*dPerPage;
            for(int n=1;n<=dPages;n++)
            {
                // Only pages in the current block get links. In the page 12 example, n from 1 to 9
                // falls in segment 1 and adds nothing.
                if(Convert.ToInt32(Math.Ceiling(Convert.ToDouble(n)/9)) == nNowSegment)
                {
                    // At the first page of a block after the first (n=10 in the example), a "<<"
                    // link to the previous page (9) is emitted. It assigns rather than appends,
                    // which is fine because nothing was added before it.
                    if(nNowSegment>1 && ((nNowSegment-1)*9==(n-1)))
                        strPageCount = "<a href=\""+strURLRecord+(n-1).ToString()+"\">&lt&lt</a> ";
                    // Separates page links with a space, but only once something has already been
                    // written.
                    if(strPageCount!="") strPageCount+=" ";
                    if(n==dCurrentPage)
                        strPageCount+= "<a href='javascript:void(null)'><span style='color:#666666;font-size:14px'>"+n.ToString()+"</font></a>";
                    else
                        strPageCount += "<a href=\""+strURLRecord+n.ToString()+"\">"+n.ToString()+"</a>";
                }
                // The first page beyond the block (19 in the example) becomes a ">>" link, and the
                // loop stops there.
                if(Convert.ToInt32(Math.Ceiling(Convert.ToDouble(n)/9)) > nNowSegment)
                {
                    strPageCount+=" <a href=\""+strURLRecord+n.ToString()+"\">&gt;&gt;</a>";
                    break;
                }
            }
            LabelPageList.Text = strPageCount; 
        }

        /// <summary>
        /// Reads the site base URL from the first setup row; it leaves strsite_url empty when the
        /// table has no rows.
        /// </summary>
        private void PoweredUrl()
        {
            string PoweredSQL="select * from sylatec_setup";
            DataSet ds = access.ExceExecuteNonQuery(PoweredSQL,"sylatec_setup");
            // Guards only the empty case; a null DataSet would already throw on the Tables access.
            if(ds.Tables[0].Rows.Count>0)
                strsite_url=ds.Tables[0].Rows[0]["site_url"].ToString();
        }
        private string SkinImg()//得到该模板下的img路径
        {
            // Takes row 0 of the skins flagged isdefault=1, so with several defaults the first one
            // returned wins.
            string strSQLSkin = "select skin_aux from sylatec_skin where isdefault=1";
            DataSet dsSkin = access.ExceExecuteNonQuery(strSQLSkin,"sylatec_skin");
            // Doubled single quotes stored in the skin text are turned back into single quotes
            // before matching.
            string strSkin = dsSkin.Tables[0].Rows[0]["skin_aux"].ToString().Replace("''","'");
            string strnew = "";
            // Captures the path before a ".css" stylesheet reference; for
            // href="/skin/blue/style.css" the NeedData group is "/skin/blue/style".
            string strUpFileitemReg = "href=\"(?<NeedData>.*?)/*?.css\"";
            MatchCollection mc = Regex.Matches(strSkin, strUpFileitemReg);
            // Each match overwrites strnew, so the last stylesheet link in the skin decides the
            // folder.
            foreach (Match m in mc)
            {
                strnew = m.Groups["NeedData"].Value;
            }
            // Drops the first character and keeps up to the last slash. "/skin/blue/style" has its
            // last slash at index 10, so Substring(1,10) gives "skin/blue/". With no match, strnew
            // is empty and Substring(1,-1) throws ArgumentOutOfRangeException.
            return strnew.Substring(1,strnew.LastIndexOf("/"));
        }

        // 从数据库中装载当前的模板头尾并设置标签---------------------------
        private void LoadSkin()
        {
            
            string strSQLSkin = "select skin_aux from sylatec_skin where isdefault=1";
            DataSet dsSkin = access.ExceExecuteNonQuery(strSQLSkin,"sylatec_skin");
            // Same unescaping as SkinImg, so both methods see identical skin text.
            string strSkin = dsSkin.Tables[0].Rows[0]["skin_aux"].ToString().Replace("''","'");
            // 取出该模板需要导入的库中信息
            SetSetupInfo();
            //版权信息替换
            strSkin = Regex.Replace(strSkin,@"\${1}(copyright){1}\${1}",strCopyright,RegexOptions.IgnoreCase);
            //内容替换
            string[] pagesadd;              
            // Matches the $content$ marker in any letter case.
            Regex repl = new Regex(@"\$COntent\$",RegexOptions.IgnoreCase);
            // The skin must contain the marker at least once, or pagesadd[1] throws
            // IndexOutOfRangeException. With several markers, only the first two parts are kept.
            pagesadd=repl.Split(strSkin);//替换为内容的方法
            strSkinTop = pagesadd[0];
            strSkinBottom =pagesadd[1];
        }

        // 装载文章类型
        private void atrical_Class()
        {
            // Ordering by class_id_sort sets the drop-down order, not by id.
            string strSQL="select * from sylatec_article_class order by class_id_sort ";
            
            DataSet ds=access.ExceExecuteNonQuery(strSQL,"sylatec_article_class");
            // Items are rebuilt from scratch. Index 0 is the "choose a category" prompt with value
            // 0, which the handler treats as "all categories".
            SelectType.Items.Clear();
            SelectType.Items.Add("请选择文章分类");            
            SelectType.Items[0].Value="0";
            SelectType.SelectedIndex=0;
            int i=0;
            for(int n=0;n<ds.Tables[0].Rows.Count;n++)
            {
                // Tracks the largest class_id in the shared static type. It only grows and is
                // never reset, so a removed highest class still moves the uncategorized value.
                if(type<Convert.ToInt32(ds.Tables[0].Rows[n]["class_id"].ToString()))
                type=Convert.ToInt32(ds.Tables[0].Rows[n]["class_id"].ToString());
                SelectType.Items.Add(ds.Tables[0].Rows[n]["class_name"].ToString());
                // Row n goes to item n+1 because of the prompt at index 0. A class_id equal to
                // dType preselects that item.
                SelectType.Items[n+1].Value=ds.Tables[0].Rows[n]["class_id"].ToString();
                if(ds.Tables[0].Rows[n]["class_id"].ToString()==dType.ToString())
                    SelectType.SelectedIndex=n+1;               
                i++;
            }
            // i now equals the row count, so this appended item sits at index i+1. Its value
            // type+1 can't clash with any loaded class_id.
            SelectType.Items.Add("未分类");
            SelectType.Items[i+1].Value = (type+1).ToString();
            // Selects the uncategorized item when the request asked for type+1.
            if(dType==type+1) SelectType.SelectedIndex=i+1;
        }

        // 装载文章----------------------------------------------
        //第一列为标题数量
        //第二列为标题长度
        //第三列为文章摘要长度
        //第四列为文章排序方式
        private string show_artical( int t1temp1, int t2temp2, int t3temp3, int t4temp, int t5temp , string t6temp)
        {
            //定义变量，用来显示文章的信息
            string show_artical = "";

            // The query choice matches PageCount so the listed rows agree with the page count.
            string strSQL="";
              
            //根据标识判断是首页模板调用类型，还是article页面的调用的分类（通过inta_type_id和type来判断，也跟设置的只显示哪些类有关系）
            if (inta_type_id!=0)
			{
				// The 99999 sentinel means uncategorized, so it is mapped to a_type_id=0.
				if(inta_type_id==99999)
				{
					strSQL="SELECT * FROM sylatec_article where a_type_id=0 and a_isdraft=0";
				}
				else
				{
					strSQL="select * from sylatec_article where a_isdraft=0 and a_type_id="+inta_type_id;
				}
                // The override is used once. Later list queries in this request fall back to dType
                // and strSqlWhere.
                inta_type_id = 0;
			}
			else
			{
                // With no override, dType equal to type+1 also means uncategorized.
                if (dType == type+1)
					strSQL="SELECT * FROM  sylatec_article where a_type_id=0 and a_isdraft=0";
				else
					strSQL="select * from sylatec_article "+strSqlWhere;//文章记录视图
			}            
            
            //增加文章排序方式
            switch (t4temp)
            {
                // Pinned articles come first in every ordering. Any other t4 value adds no ORDER
                // BY clause.
                case 1://按时间排序                   
                    strSQL=strSQL + " order by a_istop desc,a_addtime desc";
                    break;
                case 2://按点击量排序                    
                    strSQL=strSQL + " order by a_istop desc,a_view_num desc";
                    break;
                case 3://按评论数排序                    
                    strSQL=strSQL + " order ty a_istop desc,a_text_num desc";
                    break;
            }
            
           
            
            // Passes the start offset (dCurrentPage-1)*dPerPage and dPerPage as the row count,
            // with the same offset that seeded sum in PageCount.
            DataSet ds = access.ExceExecuteNonQuery(strSQL,(dCurrentPage-1)*dPerPage,dPerPage,"sylatec_article");//查询了某类型的所有文章
            // An extra string column is added to hold the category name, because article rows
            // carry only a_type_id.
            ds.Tables[0].Columns.Add(new DataColumn("article_type", Type.GetType("System.String")));//添加一个新列名

            // All classes are loaded, not only the drop-down's, so every article's a_type_id can
            // be resolved to a name.
            DataSet dsart=access.ExceExecuteNonQuery("select * from sylatec_article_class","sylatec_article_class");//查找文章分类
            
            for(int i=0;i<ds.Tables[0].Rows.Count;i++)
            {
                // The name is assigned inside the inner loop, so with an empty class table even
                // a_type_id=0 rows keep an empty category name.
                for(int j=0;j<dsart.Tables[0].Rows.Count;j++)
                    if(Convert.ToInt32(ds.Tables[0].Rows[i]["a_type_id"].ToString())==0)
                        ds.Tables[0].Rows[i]["article_type"]="未分类";
                    else if(Convert.ToInt32(ds.Tables[0].Rows[i]["a_type_id"].ToString())==Convert.ToInt32(dsart.Tables[0].Rows[j]["class_id"].ToString()))
                        ds.Tables[0].Rows[i]["article_type"]=dsart.Tables[0].Rows[j]["class_name"].ToString();  
                    
            }//每一个文章的ar["article_type"]都具有对应的类型，ds 为文章
            
            // 这里将隐藏的功能再次实现，通过对a_ishide值的判断
            //为1时，需要输入密码才能查看，密码输入正确时，调用相应文章进行显示
            for(int i=0;i<ds.Tables[0].Rows.Count;i++)
            {
                // a_ishide "1" marks a password-protected article and "0" a public one. Rows with
                // any other value are skipped and don't advance the numbering.
                if(ds.Tables[0].Rows[i]["a_ishide"].ToString()=="1")//这里是日志文章的检索
                {
                    // With nothing unlocked in this request, a protected article shows only its
                    // numbered title, a lock icon and a hidden password box.
                    if(strArticleID==""||strArticleID.Length==0)
                    {
                        show_artical+="<table  border='0' cellpadding='0' cellspacing='0' class='table_width'>\n";
                        show_artical+="<tr>\n";
                        // The title is stripped of HTML and cut to t2 characters. The link toggles
                        // the div named "article" + id, which holds the password input.
                        show_artical+="<td align='left'><a href=\"javascript:HideDiv(article"+ds.Tables[0].Rows[i]["a_id"].ToString()+")\" class='color14'>"+(++sum)+":"+Myf.InterceptStr(Myf.stripHtml(ds.Tables[0].Rows[i]["a_topic"].ToString().Replace("''","'")),t2temp2,true)+"&nbsp;<img src='"+ strsite_url +imgsrc+"img/ico_lock.gif' align='absmiddle'></a></td>\n";
                        show_artical+="</tr>\n";
                        show_artical+="</table>\n";
                        // The input and button share the article id, which the client script posts
                        // as txtmessid with the password as txtmesspwd, the fields Page_Load
                        // checks.
                        show_artical+="<div class='pass_bg' id='article"+ds.Tables[0].Rows[i]["a_id"].ToString()+"' style='display:none'>\n";
                        show_artical+="<input id='"+ds.Tables[0].Rows[i]["a_id"].ToString()+"' name='messpwd' type='password' class='box' tabindex='2' size='20' onkeyPress='txtKeyPess(this);'/>\n";
                        show_artical+="<img id='"+ds.Tables[0].Rows[i]["a_id"].ToString()+"' style='CURSOR: hand' src='"+strsite_url+imgsrc+"img/pass_btn.gif' align='absmiddle' onclick=\"txtKeyPess1(this,'"+ds.Tables[0].Rows[i]["a_id"].ToString()+"')\"></div>\n";
                    }
                    else if (ds.Tables[0].Rows[i]["a_ishide"].ToString() == "1" && ds.Tables[0].Rows[i]["a_id"].ToString().Equals(strArticleID))
                    {
                        // The unlocked article is rendered like a public one, with title, abstract
                        // and read link.
                        show_artical+="<table  border='0' cellpadding='0' cellspacing='0' class='table_width'>";
                        show_artical+="<tr>";
                        show_artical+="<td align='left'><a href='article_read.aspx?id="+ds.Tables[0].Rows[i]["a_id"].ToString()+"&class_id="+ds.Tables[0].Rows[i]["a_type_id"].ToString()+"'  class='color14' target='_blank'>"+(++sum)+":"+Myf.InterceptStr(ds.Tables[0].Rows[i]["a_topic"].ToString().Replace("''","'"),t2temp2,true)+"</a></td>";
                        show_artical+="</tr>";
                        show_artical+="<tr>";
                        show_artical+="<td align='left'>"+Myf.InterceptStr(Myf.stripHtml(ds.Tables[0].Rows[i]["a_text"].ToString().Replace("''","'")),t3temp3,true)+"<img src='"+strsite_url+imgsrc+"img/read_ico.gif' align='absmiddle' /><a href='article_read.aspx?id="+ds.Tables[0].Rows[i]["a_id"].ToString()+"&class_id="+ds.Tables[0].Rows[i]["a_type_id"].ToString()+"' target='_blank'>阅读全文</a></td>";
                        show_artical+="</tr>";
                        show_artical+="<tr>";
                        show_artical += "<td height='20' align='right' valign='bottom'><a href='javascript:void(null);' style='cursor:default'>";
                        // t5 = 1 adds a category link whose typeid script call carries the
                        // article's a_type_id.
                        if (t5temp == 1)
                        {
                            show_artical += "<a href='#' onclick='typeid(" + ds.Tables[0].Rows[i]["a_type_id"].ToString() + ")'>";
                            show_artical += "<img src='"+strsite_url+imgsrc+"img/type_ico.gif' align='absmiddle' />";
                            show_artical += ds.Tables[0].Rows[i]["article_type"].ToString();
                            show_artical += "&nbsp;";
                            show_artical += "</a>";
                        }
                        //注意在这对首页模板的动态调用进行参数获得
                        if (t6temp.Substring(0,1) == "1")
                        {
                            show_artical += "<img src='"+strsite_url+imgsrc+"img/date_ico.gif' align='absmiddle' />";
                            show_artical += ds.Tables[0].Rows[i]["a_addtime"].ToString();
                            show_artical += "&nbsp;";
                        }
                        // t6 is a three-character flag string: position 0 shows the add time, 1
                        // the view count and 2 the reply count. It needs at least three
                        // characters, or Substring throws.
                        if (t6temp.Substring(1, 1) == "1") 
                        {
                            show_artical += "<img src='" + strsite_url + imgsrc + "img/browser_ico.gif' align='absmiddle' />";
                            show_artical += ds.Tables[0].Rows[i]["a_view_num"].ToString();
                            show_artical += "&nbsp;";
                        }
                        if (t6temp.Substring(2, 1) == "1")
                        {
                            show_artical += "<img src='" + strsite_url + imgsrc + "img/reply_ico.gif' align='absmiddle' />";
                            show_artical += "回复数：" + ds.Tables[0].Rows[i]["a_text_num"].ToString();
                            show_artical += "&nbsp;";
                        }
                        show_artical+="</td>";
                        show_artical+="</tr>";
                        show_artical+="</table>";
                        // Cleared after use, so every later protected row on this page renders
                        // locked again.
                        strArticleID="";
                    }
                    else
                    {
                        // Protected articles other than the unlocked one get the same locked
                        // markup as the first branch.
                        show_artical+="<table  border='0' cellpadding='0' cellspacing='0' class='table_width'>\n";
                        show_artical+="<tr>\n";
                        show_artical+="<td align='left'><a href=\"javascript:HideDiv(article"+ds.Tables[0].Rows[i]["a_id"].ToString()+")\" class='color14'>"+(++sum)+":"+Myf.InterceptStr(Myf.stripHtml(ds.Tables[0].Rows[i]["a_topic"].ToString().Replace("''","'")),t2temp2,true)+"&nbsp;<img src='"+ strsite_url +imgsrc+"img/ico_lock.gif' align='absmiddle'></a></td>\n";
                        show_artical+="</tr>\n";
                        show_artical+="</table>\n";
                        show_artical+="<div class='pass_bg' id='article"+ds.Tables[0].Rows[i]["a_id"].ToString()+"' style='display:none'>\n";
                        show_artical+="<input id='"+ds.Tables[0].Rows[i]["a_id"].ToString()+"' name='messpwd' type='password' class='box' tabindex='2' size='20' onkeyPress='txtKeyPess(this);'/>\n";
                        show_artical+="<img id='"+ds.Tables[0].Rows[i]["a_id"].ToString()+"' style='CURSOR: hand' src='"+strsite_url+imgsrc+"img/pass_btn.gif' align='absmiddle' onclick=\"txtKeyPess1(this,'"+ds.Tables[0].Rows[i]["a_id"].ToString()+"')\"></div>\n";
                    }
                }
                else if(ds.Tables[0].Rows[i]["a_ishide"].ToString()=="0")//这里是页面文章的检索
                {
                    // Public articles always show the full entry, with title, abstract and read
                    // link.
                    show_artical+="<table  border='0' cellpadding='0' cellspacing='0' class='table_width'>";
                    show_artical+="<tr>";
                    show_artical+="<td align='left'><a href='article_read.aspx?id="+ds.Tables[0].Rows[i]["a_id"].ToString()+"&class_id="+ds.Tables[0].Rows[i]["a_type_id"].ToString()+"'  class='color14' target='_blank'>"+(++sum)+":"+Myf.InterceptStr(Myf.stripHtml(ds.Tables[0].Rows[i]["a_topic"].ToString().Replace("''","'")),t2temp2,true)+"</a></td>";
                    show_artical+="</tr>";
                    show_artical+="<tr>";
			        show_artical+="<td align='left'>"+Myf.InterceptStr(Myf.stripHtml(ds.Tables[0].Rows[i]["a_text"].ToString().Replace("''","'")),t3temp3,true)+"<img src='"+strsite_url+imgsrc+"img/read_ico.gif' width='16' height='16' align='absmiddle' /><a href='article_read.aspx?id="+ds.Tables[0].Rows[i]["a_id"].ToString()+"&class_id="+ds.Tables[0].Rows[i]["a_type_id"].ToString()+"' target='_blank'>阅读全文</a></td>";
			        show_artical+="</tr>";
			        show_artical+="<tr>";
			        show_artical+="<td height='20' align='right' valign='bottom'><a href='javascript:void(null);' style='cursor:default'>";
                    // Same category, date, view and reply flags as in the unlocked branch above.
                    if (t5temp == 1)
                    {
                        show_artical += "<a href='#' onclick='typeid(" + ds.Tables[0].Rows[i]["a_type_id"].ToString() + ")'>";
					    show_artical+="<img src='"+strsite_url+imgsrc+"img/type_ico.gif' align='absmiddle' />";
					    show_artical+=ds.Tables[0].Rows[i]["article_type"].ToString();
					    show_artical+="&nbsp;";
					    show_artical+="</a>";
                    }
                    // The meta icons are added in a fixed order: date, views, replies.
                    if (t6temp.Substring(0, 1) == "1")
                    {
                        show_artical += "<img src='" + strsite_url + imgsrc + "img/date_ico.gif' align='absmiddle' />";
                        show_artical += ds.Tables[0].Rows[i]["a_addtime"].ToString();
                        show_artical += "&nbsp;";
                    }
                    if (t6temp.Substring(1, 1) == "1")
                    {
                        show_artical += "<img src='" + strsite_url + imgsrc + "img/browser_ico.gif' align='absmiddle' />";
                        show_artical += ds.Tables[0].Rows[i]["a_view_num"].ToString();
                        show_artical += "&nbsp;";
                    }
                    if (t6temp.Substring(2, 1) == "1")
                    {
                        show_artical += "<img src='" + strsite_url + imgsrc + "img/reply_ico.gif' align='absmiddle' />";
                        show_artical += "回复数：" + ds.Tables[0].Rows[i]["a_text_num"].ToString();
                        show_artical += "&nbsp;";
                    }
                    show_artical+="</td>";
                    show_artical+="</tr>";
                    show_artical+="</table>";
                }               
            }//for外
            //结束文章的style
            return show_artical;
		}
        
        //根据文章标题排序得到文章
        private string show_articalTitle(int t1temp1,int t2temp2,int t4temp,int t5temp,string t6temp)
        {
            //定义变量，用来显示文章的信息
            string show_artical = "";          
             
            // The compact title view uses the same query selection and one-shot override reset as
            // show_artical, so either view lists the same rows for a page.
            string strSQL="";
            
            //根据标识判断是首页模板调用类型，还是article页面的调用的分类（通过inta_type_id和type来判断，也跟设置的只显示哪些类有关系）
            if (inta_type_id!=0)
            {
                // The 99999 sentinel again maps to uncategorized articles with a_type_id=0.
                if(inta_type_id==99999)
                {
                    strSQL="SELECT * FROM sylatec_article where a_type_id=0 and a_isdraft=0";
                }
                else
                {
                    strSQL="select * from sylatec_article where a_isdraft=0 and a_type_id="+inta_type_id;
                }
                // Reset here as in show_artical, since only one of the two builders runs per
                // ViewPage call.
                inta_type_id = 0;
            }
            else
            {
                if (dType == type+1)
                    strSQL="SELECT * FROM  sylatec_article where a_type_id=0 and a_isdraft=0";
                else
                    strSQL="select * from sylatec_article "+strSqlWhere;//文章记录视图
            }
            
            //增加文章排序方式
            switch (t4temp)
            {
                case 1://按时间排序
                    
                    strSQL=strSQL + " order by a_istop desc,a_addtime desc";
                    break;
                case 2://按点击量排序
                    
                    strSQL=strSQL + " order by a_istop desc,a_view_num desc";
                    break;
                case 3://按评论数排序
                   
                    strSQL=strSQL + " order ty a_istop desc,a_text_num desc";
                    break;
            }                     
            
            // Uses the same offset and page size as show_artical. Titles here are not numbered, so
            // sum is left unchanged.
            DataSet ds = access.ExceExecuteNonQuery(strSQL,(dCurrentPage-1)*dPerPage,dPerPage,"sylatec_article");//查询了某类型的所有文章
            ds.Tables[0].Columns.Add(new DataColumn("article_type", Type.GetType("System.String")));//添加一个新列名

            DataSet dsart=access.ExceExecuteNonQuery("select * from sylatec_article_class","sylatec_article_class");//查找文章分类
            
            // Same category-name resolution as in show_artical, with the same empty-name result
            // when no classes exist.
            for(int i=0;i<ds.Tables[0].Rows.Count;i++)
            {
                for(int j=0;j<dsart.Tables[0].Rows.Count;j++)
                    if(Convert.ToInt32(ds.Tables[0].Rows[i]["a_type_id"].ToString())==0)             
                        ds.Tables[0].Rows[i]["article_type"]="未分类";                                
                    else if(Convert.ToInt32(ds.Tables[0].Rows[i]["a_type_id"].ToString())==Convert.ToInt32(dsart.Tables[0].Rows[j]["class_id"].ToString()))
                        ds.Tables[0].Rows[i]["article_type"]=dsart.Tables[0].Rows[j]["class_name"].ToString();      
                
            }//每一个文章的ar["article_type"]都具有对应的类型，ds 为文章
            
            //是否隐藏的功能
            //为1时，需要输入密码才能查看，密码输入正确时，调用相应文章进行显示
            
            for(int i=0;i<ds.Tables[0].Rows.Count;i++)
            {
                // Same protection rules as show_artical, but each row is a single line with the
                // category in brackets before the title.
                if(ds.Tables[0].Rows[i]["a_ishide"].ToString()=="1")//这里是日志文章
                {
                    // No unlock in this request, so the title toggles a hidden password row
                    // instead of linking to the article.
                    if(strArticleID==""||strArticleID.Length==0)
                    {
                        show_artical+="<table  border='0' cellpadding='0' cellspacing='0' class='table_width'>";
                        show_artical+="<tr>";
                        // The category link calls typeid with the article's a_type_id, and the
                        // title link toggles the table with id "article" + a_id.
                        show_artical+="<td align='left'><img src='"+strsite_url+imgsrc+"img/ico_list.gif' align='absmiddle'>&nbsp;<span class='font11_color'>[</span><span class='typecolor'><a href='#' onclick='typeid("+ds.Tables[0].Rows[i]["a_type_id"].ToString()+")'>"+ds.Tables[0].Rows[i]["article_type"].ToString()+"</a></span><span class='font11_color'>]</span><a href='javascript:HideDiv(article"+ds.Tables[0].Rows[i]["a_id"].ToString()+")'>  "+Myf.InterceptStr(Myf.stripHtml(ds.Tables[0].Rows[i]["a_topic"].ToString().Replace("''","'")),t2temp2,true)+" &nbsp;<img src='"+strsite_url+imgsrc+"img/ico_lock.gif' align='absmiddle'></a></td>";
                        show_artical+="</tr>";
                        show_artical+="</table>";
                        // The password input and button carry the article id for the client script
                        // that posts txtmessid and txtmesspwd.
                        show_artical+="<table height='30'  border='0' cellpadding='0' cellspacing='0' class='table_width' id='article"+ds.Tables[0].Rows[i]["a_id"].ToString()+"' style='display:none'>";
                        show_artical+="<tr>";
                        show_artical+="<td align='center'><div class='pass_bg'><input id='"+ds.Tables[0].Rows[i]["a_id"].ToString()+"' name='messpwd' type='password' class='box' tabindex='2' size='20' onkeyPress='txtKeyPess(this);'/><img id='"+ds.Tables[0].Rows[i]["a_id"].ToString()+"' style='CURSOR: hand' src='"+strsite_url+imgsrc+"img/pass_btn.gif' align='absmiddle' onclick=\"txtKeyPess1(this,'"+ds.Tables[0].Rows[i]["a_id"].ToString()+"')\"></div>";
                        show_artical+="</tr>";
                        show_artical+="</table>";
                    }
                    else if(ds.Tables[0].Rows[i]["a_ishide"].ToString()=="1"&&ds.Tables[0].Rows[i]["a_id"].ToString().Equals(strArticleID))
                    {
                        // The unlocked article links to article_read.aspx like a public row,
                        // followed by the optional add time.
                        show_artical+="<table  border='0' cellpadding='0' cellspacing='0' class='table_width'>";
                        show_artical+="<tr>";
                        show_artical+="<td height='25' align='left'><img src='"+strsite_url+imgsrc+"img/ico_list.gif' align='absmiddle'>&nbsp;<span class='font11_color'>[</span><span class='typecolor'><a href='#' onclick='typeid("+ds.Tables[0].Rows[i]["a_type_id"].ToString()+")'>"+ds.Tables[0].Rows[i]["article_type"].ToString()+"</a></span><span class='font11_color'>]</span><a href='article_read.aspx?id="+ds.Tables[0].Rows[i]["a_id"].ToString()+"&class_id="+ds.Tables[0].Rows[i]["a_type_id"].ToString()+"' target='_blank'>  "+Myf.InterceptStr(Myf.stripHtml(ds.Tables[0].Rows[i]["a_topic"].ToString().Replace("''","'")),t2temp2,true)+"</a>";
                        show_artical+="&nbsp;|&nbsp;";
                        //显示时间
                        if (t6temp.Substring(0,1) == "1")
                        {
                            show_artical += ds.Tables[0].Rows[i]["a_addtime"].ToString();
                            show_artical += "&nbsp;";
                        }
                        show_artical+="</td>";
                        show_artical+="</tr>";
                        show_artical+="</table>";
                        //设置strArticleID=""下次判断文章隐藏时不会因为有变量而不出现密码框
                        strArticleID="";
                    }
                    else
                    {
                        // Protected rows other than the unlocked one keep the lock icon and hidden
                        // password row.
                        show_artical+="<table  border='0' cellpadding='0' cellspacing='0' class='table_width'>";
                        show_artical+="<tr>";
                        show_artical+="<td align='left'><img src='"+strsite_url+imgsrc+"img/ico_list.gif' align='absmiddle'>&nbsp;<span class='font11_color'>[</span><span class='typecolor'><a href='#' onclick='typeid("+ds.Tables[0].Rows[i]["a_type_id"].ToString()+")'>"+ds.Tables[0].Rows[i]["article_type"].ToString()+"</a></span><span class='font11_color'>]</span><a href='javascript:HideDiv(article"+ds.Tables[0].Rows[i]["a_id"].ToString()+")'>  "+Myf.InterceptStr(Myf.stripHtml(ds.Tables[0].Rows[i]["a_topic"].ToString().Replace("''","'")),t2temp2,true)+" &nbsp;<img src='"+strsite_url+imgsrc+"img/ico_lock.gif' align='absmiddle'></a></td>";
                        show_artical+="</tr>";
                        show_artical+="</table>";
                        show_artical+="<table height='30'  border='0' cellpadding='0' cellspacing='0' class='table_width' id='article"+ds.Tables[0].Rows[i]["a_id"].ToString()+"' style='display:none'>";
                        show_artical+="<tr>";
                        show_artical+="<td align='center'><div class='pass_bg'><input id='"+ds.Tables[0].Rows[i]["a_id"].ToString()+"' name='messpwd' type='password' class='box' tabindex='2' size='20' onkeyPress='txtKeyPess(this);'/><img id='"+ds.Tables[0].Rows[i]["a_id"].ToString()+"' style='CURSOR: hand' src='"+strsite_url+imgsrc+"img/pass_btn.gif' align='absmiddle' onclick=\"txtKeyPess1(this,'"+ds.Tables[0].Rows[i]["a_id"].ToString()+"')\"></div>";
                        show_artical+="</tr>";
                        show_artical+="</table>";
                    }
                }
                else if(ds.Tables[0].Rows[i]["a_ishide"].ToString()=="0")//这里是页面文章
                {
                    // Public rows link straight to the reader page. Only t6's first flag (the
                    // date) is used in this view.
                    show_artical+="<table  border='0' cellpadding='0' cellspacing='0' class='table_width'>";
                    show_artical+="<tr>";
                    show_artical+="<td height='25' align='left'><img src='"+strsite_url+imgsrc+"img/ico_list.gif' align='absmiddle'>&nbsp;<span class='font11_color'>[</span><span class='typecolor'><a href='#' onclick='typeid("+ds.Tables[0].Rows[i]["a_type_id"].ToString()+")'>"+ds.Tables[0].Rows[i]["article_type"].ToString()+"</a></span><span class='font11_color'>]</span><a href='article_read.aspx?id="+ds.Tables[0].Rows[i]["a_id"].ToString()+"&class_id="+ds.Tables[0].Rows[i]["a_type_id"].ToString()+"' target='_blank'>  "+Myf.InterceptStr(Myf.stripHtml(ds.Tables[0].Rows[i]["a_topic"].ToString().Replace("''","'")),t2temp2,true)+"</a>";
                    show_artical+="&nbsp;|&nbsp;";
                    //显示时间
                    if (t6temp.Substring(0,1) == "1")
                    {
                        show_artical += ds.Tables[0].Rows[i]["a_addtime"].ToString();
                        show_artical += "&nbsp;";
                    }
                    show_artical+="</td>";
                    show_artical+="</tr>";
                    show_artical+="</table>";
                }
            }
            //结束文章的style
            return show_artical;
        }

       
        
        // 实现下拉菜单的改变文章列表表的文章
        // 因为下面的page count 里还用到type的类型值，暂时的解决方法就是将这个操作放在page count 前，
        private void SelectType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // imgsrc must be set before ViewPage, because the list HTML embeds it in every icon
            // URL.
            imgsrc = SkinImg();
            //此方法主要实现的是当下拉列表框中的文章分类被选中时，改变此分类的查询SQL语句
            if (SelectType.SelectedIndex != 0) strSqlWhere = " WHERE a_isdraft=0 and a_type_id=" + SelectType.Items[SelectType.SelectedIndex].Value;
            else strSqlWhere = "WHERE a_isdraft=0";

            // dType follows the current selection, so the paging links and view links below carry
            // the chosen category.
            dType = Convert.ToInt32(SelectType.Items[SelectType.SelectedIndex].Value);
            // Must precede ViewPage: it seeds sum and reads inta_type_id before the list builder
            // resets it.
            PageCount();
            // Renders the list into divContent with the current page, filter and view mode.
            ViewPage();
             LoadSkin();
            // The view-mode links keep the category and page so switching view shows the same
            // rows.
            LinkView0.NavigateUrl="article.aspx?view=0&type="+dType.ToString()+"&page="+dCurrentPage;
            LinkView1.NavigateUrl="article.aspx?view=1&type="+dType.ToString()+"&page="+dCurrentPage;
        }

        // 从SETUP数据库中装载网站的有关信息-----------------------------------
        private void SetSetupInfo()
        {
            // Only row 0 is read. The title joins site name, a "-" and the site title.
            DataSet ds=access.ExceExecuteNonQuery("SELECT * FROM sylatec_setup","table01");
            // A DataSet with no rows would still throw at Rows[0] below.
            if (ds != null)
            {
                // strName keeps the trailing "-" so strTitle can be built by appending the site
                // title.
                strName=ds.Tables[0].Rows[0]["site_name"].ToString()+"-";
                strTitle=strName+ds.Tables[0].Rows[0]["site_title"].ToString()+"|sylatec V1.0";
                strKeys = ds.Tables[0].Rows[0]["site_keyword"].ToString();
                DataSet dsl=access.ExceExecuteNonQuery("select * from sylatec_logion","sylatec_logion");
                if(dsl!=null)
                {
                    if(Convert.ToInt32(dsl.Tables[0].Rows[0]["isupfile"].ToString())==0)
                        strCopyright = " <div align='center'>SYLATEC  <a href='http://bbs.forum.example' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.vendor.example' target='_blank'>VENDOR CO.</a><br/>" + ds.Tables[0].Rows[0]["site_copyright"].ToString() + "</div>";
                    if(Convert.ToInt32(dsl.Tables[0].Rows[0]["isupfile"].ToString())==1)
                        strCopyright = " <div align='center'>SYLATEC  <a href='http://bbs.forum.example' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.vendor.example' target='_blank'>VENDOR CO.</a><br/>" + ds.Tables[0].Rows[0]["site_copyright"].ToString() + "</div>";
                    // Only row 0 of the second table is read, so it must have at least one row.
                    if(Convert.ToInt32(dsl.Tables[0].Rows[0]["isupfile"].ToString())==2)
                        strCopyright=ds.Tables[0].Rows[0]["site_copyright"].ToString();
                }
            }
        }
        
    }//class内
}
