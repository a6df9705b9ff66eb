/*
 * Serves an admin page that lists photo albums (rows of sylatec_photo_log) and their photos
 * (sylatec_upfile rows with Isphoto=1), ten albums per page, and handles bulk delete and move
 * actions. Page_Load lets a request through only when its login cookie matches an admin id. On a
 * fresh request it builds the first page and the class lists; on a postback it acts on the hidden
 * form field actions. Button2_Click turns the class and keyword choices into a count query and a
 * select query kept in ViewState. AspNetPagerCount, isFirstLoad and BindDataList then use those
 * queries to count, reset and render. The paging handlers restore the page index and page count
 * from ViewState and re-render through BindDataList, which writes the whole list as HTML into
 * contents.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataBaseAccess;

namespace sylatec.admin
{
	/// <summary>
	/// Photo_List1 的摘要说明。
	/// </summary>
	public class Photo_List1 : System.Web.UI.Page
	{
		/// <summary>
		/// Data access helper used by every method. ExceExecuteScalar gives an int count or id and
		/// ExceExecuteScalar2 a string. ExceExecuteNonQuery runs delete and update statements, and
		/// with a table name it fills a DataSet, optionally from a start row for a given number of
		/// rows.
		/// </summary>
		private AccessDataBase accdb=new AccessDataBase();
		/// <summary>
		/// These four are plain fields, so they start fresh on every request. Only the page index
		/// and page count carry over a postback, through the ViewState entries PageIndex and
		/// PageCount.
		/// </summary>
		private int PageSize;
		private int RecordCount;
		private int PageCount;
		private int CurrentPage;
		/// <summary>
		/// The current search's count query and list query live in ViewState so that later
		/// postbacks reuse the same filter. sqlcount stays null until Button2_Click sets it, and
		/// AspNetPagerCount treats null as no filter.
		/// </summary>
		private string sqlcount { get { return (string)ViewState["sqlcount"]; } set { ViewState["sqlcount"]=value; } }
		private string sqlSelect { get { return (string)ViewState["sqlSelect"]; } set { ViewState["sqlSelect"]=value; } }
		/// <summary>
		/// Album id of the photos being deleted or moved, used afterwards to check whether that
		/// album still holds any photo.
		/// </summary>
		private int logids;
		/// <summary>
		/// Paths of the full image and its preview for the row being deleted, read from file_path
		/// and preview and passed to delete_imagefile.
		/// </summary>
		private string imagefileMax;
		private string imagefileMin;
		protected System.Web.UI.HtmlControls.HtmlGenericControl contents;
		protected System.Web.UI.WebControls.Label lblRecordCount;
		protected System.Web.UI.WebControls.LinkButton LinkFirst;
		protected System.Web.UI.WebControls.LinkButton lbnPrevPage;
		protected System.Web.UI.WebControls.LinkButton lbnNextPage;
		protected System.Web.UI.WebControls.LinkButton Linklast;
		protected System.Web.UI.WebControls.Label lblCurrentPage;
		protected System.Web.UI.WebControls.Label lblPageCount;
		protected System.Web.UI.WebControls.Label lblPageSize;
		protected System.Web.UI.WebControls.LinkButton Linkbutton1;
		protected System.Web.UI.WebControls.LinkButton lBtnDel;
		protected System.Web.UI.WebControls.LinkButton lBtnMove;
		protected System.Web.UI.WebControls.DropDownList dropTitile2;
		protected System.Web.UI.WebControls.TextBox txtKeyWord;
		protected System.Web.UI.WebControls.DropDownList dropTitile1;
		protected System.Web.UI.WebControls.Button Button2;
		protected System.Web.UI.WebControls.LinkButton lBtnAll;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.DropDownList DropDownList1;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Access needs a login cookie. Without one, or when its value matches no admin_id, the
			// request is redirected to admin_login.aspx.
			if(Request.Cookies["login"] != null)
			{
				HttpCookie cookie=Request.Cookies["login"];
				// The cookie value is HTML-decoded and converted to an int before it goes into the
				// query; a non-numeric value makes Convert.ToInt32 throw instead of redirecting.
				int j=accdb.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id="+Convert.ToInt32(Server.HtmlDecode(cookie.Value.ToString())));
			if (j>0)
				{
				// PageSize must be set before any binding, because BindDataList uses it for the
				// row offset and the row count.
				PageSize=10;
				if(this.Page.IsPostBack==false)
				{
					
					// An empty query string selects the default listing: AspNetPagerCount counts
					// every album and isFirstLoad shows them newest first, starting on page one.
					string strSQL="";
					AspNetPagerCount(strSQL);
					isFirstLoad(strSQL);
					
					//初始化分页的下拉列表
					for(int i=0;i<PageCount;i++)
					{	int num=1+i;
						// Item i holds page number i+1, so the selected index equals the
						// zero-based page index that Page_SelectIndexChanged reads back.
						this.DropDownList1.Items.Add(num.ToString());
					}
					
					//取类名
					string sql="select class_name from sylatec_photo_class";
					// The same class names fill both drop-downs. Button2_Click reads the shown
					// name from dropTitile1 and matches it against class_name.
					DataSet   objDataSet=accdb.ExceExecuteNonQuery(sql,"sylatec_ article_class");
					for(int i=0;i<objDataSet.Tables[0].Rows.Count;i++)
					{
						this.dropTitile1.Items.Add(objDataSet.Tables[0].Rows[i]["class_name"].ToString());
						this.dropTitile2.Items.Add(objDataSet.Tables[0].Rows[i]["class_name"].ToString());
					}
						
					//绑定Javascript
					this.lBtnAll.Attributes.Add("onclick","return CheckAllLog(Form1.checkbox_log);");
					// These link buttons call client-side functions on the album checkboxes named
					// checkbox_log that BindDataList renders, and the returned value lets those
					// functions cancel the postback.
					this.Linkbutton1.Attributes.Add("onclick","return ClearAllLog(Form1.checkbox_log);");
					this.lBtnDel.Attributes.Add("onclick","return DelLog(Form1.checkbox_log);");
					this.lBtnMove.Attributes.Add("onclick","return MoveLog(Form1.checkbox_log);");
					
					//初始化搜索文本框中的默认值
					this.txtKeyWord.Attributes["onfocus"]="this.value='';";
				}
				else
				{
					
							// The posted field actions chooses the operation and selectid carries
							// the ids: 0 deletes chosen photos, 1 moves photos to another album, 2
							// deletes whole albums, 3 moves albums to another class and 4 deletes
							// one photo. Any other value does nothing here, and the normal event
							// handlers still run.
							switch(Request.Form["actions"])
							{
								case "0":
								 {	
									 
									 // selectid is a comma-separated list of file ids. The album
									 // is taken from the first id only, so the emptiness check
									 // below looks at that one album.
									 string[] selectids = Request.Form["selectid"].Split(',');
									 logids=accdb.ExceExecuteScalar("select logid from sylatec_upfile where fileid="+SqlNumber(selectids[0]));
									 
								 	 for(int i=0;i<selectids.Length;i++)
	                                 {
									    //得到图片的名字
									    DataSet objDataSetMax=accdb.ExceExecuteNonQuery("select * from sylatec_upfile where fileid="+SqlNumber(selectids[i]),"sylatec_upfile");
									    // The paths are read before the row is deleted, because
									    // nothing records them afterwards; the files are removed
									    // after the row delete call.
									    imagefileMax=objDataSetMax.Tables[0].Rows[0]["file_path"].ToString();
									    imagefileMin=objDataSetMax.Tables[0].Rows[0]["preview"].ToString();
										string strSql="delete * from sylatec_upfile where fileid="+SqlNumber(selectids[i]);
										accdb.ExceExecuteNonQuery(strSql);
										this.delete_imagefile(imagefileMax,imagefileMin);
									 }
									 
									 
									 //判断照片是否已全部删除
									 System.Data.OleDb.OleDbDataReader odr=accdb.DataReader("select * from sylatec_upfile where Isphoto=1 and logid="+logids.ToString());
									 // If the album still has a photo, only the current page is
									 // redrawn. Otherwise the emptied album row is deleted too,
									 // and paging is recounted and reset to page one, because the
									 // album count has dropped.
									 if(odr.Read()==true)
									 {
										 this.Page.RegisterStartupScript("Startup","<script>alert('删除成功!')</script>");
										 BindDataList(sqlSelect);
									 }
									 else
									 {
										  //删除日志
									      string strSql_=  "delete * from sylatec_photo_log where photolog_id="+logids.ToString();
									      accdb.ExceExecuteNonQuery(strSql_);
										 
										 this.Page.RegisterStartupScript("Startup","<script>alert('删除成功!')</script>");
								         // Recounting reuses sqlcount and sqlSelect from ViewState
								         // so the active search stays in force. isFirstLoad
								         // recomputes PageCount, which the drop-down rebuild below
								         // depends on.
								         AspNetPagerCount(sqlcount);
                                         isFirstLoad(sqlSelect);
                                         this.DropDownList1.Items.Clear();
                                         for(int i=0;i<PageCount;i++)
                                         {	int num=1+i;
					                        this.DropDownList1.Items.Add(num.ToString());
				                         }
									 }
									 // The reader is closed after the branch, so it stays open
									 // across the log delete and the rebind that run inside it.
									 odr.Close();
									 
									 break;
								 }
								case "1":
								 {
									 // Moving rewrites each chosen photo's logid to the posted
									 // movetoid, parsed to a number (0 if invalid).
									 string[] selectids = Request.Form["selectid"].Split(',');
									 // The source album is read before the update; after it, the
									 // first file would report the target album instead.
									 logids=accdb.ExceExecuteScalar("select logid from sylatec_upfile where fileid="+SqlNumber(selectids[0]));
									 for(int i=0;i<selectids.Length;i++)
	                                 {
										string strSql="update sylatec_upfile set logid="+SqlNumber(Request.Form["movetoid"])+" where fileid="+SqlNumber(selectids[i]);
										accdb.ExceExecuteNonQuery(strSql);
									 }
									 
									 
										 //判断照片是否已全部移走
									 System.Data.OleDb.OleDbDataReader odr=accdb.DataReader("select * from sylatec_upfile where Isphoto=1 and logid="+logids.ToString());
									 // An album left with no photos after the move is deleted, the
									 // same as after a delete.
									 if(odr.Read()==true)
									 {
										 this.Page.RegisterStartupScript("Startup","<script>alert('移动成功!')</script>");
										 BindDataList(sqlSelect);
									 }
									 else
									 {
										  //删除日志
									      string strSql_=  "delete * from sylatec_photo_log where photolog_id="+logids.ToString();
									      accdb.ExceExecuteNonQuery(strSql_);
										 
										 this.Page.RegisterStartupScript("Startup","<script>alert('移动成功!')</script>");
								         AspNetPagerCount(sqlcount);
                                         isFirstLoad(sqlSelect);
                                         this.DropDownList1.Items.Clear();
                                         for(int i=0;i<PageCount;i++)
                                         {	int num=1+i;
					                        this.DropDownList1.Items.Add(num.ToString());
				                         }
									 }
									 odr.Close();
									 break;
								 }
								case "2":
								 {
									 // Here selectid lists album ids, not file ids.
									 string[] selectids = Request.Form["selectid"].Split(',');
														
		                             //删除操作
									 string userSelectId="",strSql;
		                             for(int i=0;i<selectids.Length;i++)
		                             {
			   				 
				                        // The album's photos are loaded first so their files can
				                        // still be found after the album row is deleted.
				                        userSelectId="select * from sylatec_upfile where logid="+SqlNumber(selectids[i])+" and Isphoto=1";
				                        DataSet objDataSet=accdb.ExceExecuteNonQuery(userSelectId,"sylatec_upfile");
                                        //删除日志
									    strSql="delete * from sylatec_photo_log where photolog_id="+SqlNumber(selectids[i]);
				                        accdb.ExceExecuteNonQuery(strSql);
			                        
			                         //删除照片
										string imagefileMax_bat="",imagefileMin_bat="";
                                        for(int k=0;k<objDataSet.Tables[0].Rows.Count;k++)
		                                {    
									       //得到图片的路径
									       DataSet objDataSetMax=accdb.ExceExecuteNonQuery("select * from sylatec_upfile where fileid="+objDataSet.Tables[0].Rows[k]["fileid"].ToString(),"sylatec_upfile");
									       // Each photo is looked up again by its fileid to get
									       // its paths, and then both of its files are removed
									       // from disk.
									       imagefileMax_bat=objDataSetMax.Tables[0].Rows[0]["file_path"].ToString();
									       imagefileMin_bat=objDataSetMax.Tables[0].Rows[0]["preview"].ToString();
										   this.delete_imagefile(imagefileMax_bat,imagefileMin_bat);
									    }
					                    // The album's photo rows go last, after their files; rows
					                    // with the same logid but Isphoto other than 1 are left in
					                    // place.
					                    strSql="delete * from sylatec_upfile where logid="+SqlNumber(selectids[i])+" and Isphoto=1";
					                    accdb.ExceExecuteNonQuery(strSql);
					
			                        }
									    this.Page.RegisterStartupScript("Startup","<script>alert('删除成功!')</script>");
								        // This case recounts and resets paging without the
								        // remaining-photos check that the photo cases make.
								        AspNetPagerCount(sqlcount);
                                        isFirstLoad(sqlSelect);
                                        this.DropDownList1.Items.Clear();
                                        for(int i=0;i<PageCount;i++)
                                        {	int num=1+i;
					                       this.DropDownList1.Items.Add(num.ToString());
				                        }
									 break;
								 }
								case "3":
								 {
									 string[] selectids = Request.Form["selectid"].Split(',');
									 // movetoid here is a class name, not an id. It is quoted with
									 // SqlText and resolved to class_id.
									 string strSql="select class_id from sylatec_photo_class where class_name='"+SqlText(Request.Form["movetoid"])+"'";
									 // A result that is not above 0 skips the update, so nothing
									 // changes and no message or rebind follows.
									 int id=accdb.ExceExecuteScalar(strSql);
									 //判断是否存在数据
									 if(id>0)
									 {
										 for(int i=0;i<selectids.Length;i++)
	                                     {
										  	// Only the class id of each album changes, so the
										  	// album count stays the same and the current page is
										  	// simply redrawn.
										  	string strSql_="update sylatec_photo_log set photolog_type_id="+id.ToString()+" where photolog_id="+SqlNumber(selectids[i]);
										  	accdb.ExceExecuteNonQuery(strSql_);
									     }
									    this.Page.RegisterStartupScript("Startup","<script>alert('移动成功!')</script>");
									    BindDataList(sqlSelect);
									  }
									    break;

								 }
								case "4":
								 {
									 // A single file id, as passed to delOnefile by the delete
									 // icon that BindDataList renders under each thumbnail.
									 string strSelectID=SqlNumber(Request.Form["selectid"]);
									 //得到照片的地址以便删除
									 DataSet objDataSet=accdb.ExceExecuteNonQuery("select * from sylatec_upfile where fileid="+strSelectID,"sylatec_upfile");
									 // The album id and both paths come from the same row, read
									 // before that row is deleted.
									 logids=Convert.ToInt32(objDataSet.Tables[0].Rows[0]["logid"].ToString());
									 imagefileMax=objDataSet.Tables[0].Rows[0]["file_path"].ToString();
									 imagefileMin=objDataSet.Tables[0].Rows[0]["preview"].ToString();
									  string strSql="delete * from sylatec_upfile where fileid="+strSelectID;
										accdb.ExceExecuteNonQuery(strSql);
									 
									 //判断照片是否已全部删除
									 System.Data.OleDb.OleDbDataReader odr=accdb.DataReader("select * from sylatec_upfile where Isphoto=1 and logid="+logids.ToString());
									 if(odr.Read()==true)
									 {
										 this.Page.RegisterStartupScript("Startup","<script>alert('删除成功!')</script>");
										 BindDataList(sqlSelect);
									 }
									 else
									 {
										  //删除日志
									      string strSql_=  "delete * from sylatec_photo_log where photolog_id="+logids.ToString();
									      accdb.ExceExecuteNonQuery(strSql_);
										 
										 this.Page.RegisterStartupScript("Startup","<script>alert('删除成功!')</script>");
								         AspNetPagerCount(sqlcount);
                                         isFirstLoad(sqlSelect);
                                         this.DropDownList1.Items.Clear();
                                         for(int i=0;i<PageCount;i++)
                                         {	int num=1+i;
					                        this.DropDownList1.Items.Add(num.ToString());
				                         }
									 }
									 odr.Close();
									 // Unlike case 0, the files are removed only after the album
									 // check and the page rebuild.
									 this.delete_imagefile(imagefileMax,imagefileMin);
						             break;
								 }
								 
							}
						
										
					}
				
				}
			else
                {
                    // The cookie is present but matches no admin row.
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
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			InitializeComponent();
			// Handlers are attached before base.OnInit runs, so Page_Load is subscribed before the
			// Load stage.
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Button2.Click += new System.EventHandler(this.Button2_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
		
		//取得记录总数
		  private void AspNetPagerCount(string sql)
		{
			int recountCount=0;
		
		   // An empty or null query counts every album. Otherwise the query passed in must itself
		   // return a count, as the sqlcount built by Button2_Click does.
		   if(sql==""||sql==null)
		{
			
			
			string strSql="select Count(*) from sylatec_photo_log";
			recountCount=accdb.ExceExecuteScalar(strSql);
			}
			else
			{
				DataSet objData_Count=accdb.ExceExecuteNonQuery(sql,"sylatec_photo_log");
				recountCount=accdb.ExceExecuteScalar(sql);
				}
			
			// Only RecordCount is set here; PageCount is derived later in isFirstLoad, so this
			// method has to run first.
			RecordCount=recountCount;

		}
		 
		  private void isFirstLoad(string sql)
		  {
			 //首次加载,一些相关属性的初始活.
			PageSize=10;
			// Storing sql in sqlSelect keeps it in ViewState for later paging and rebinding.
			sqlSelect=sql;
              // BindDataList runs before PageCount is recomputed below, so its Prev/Next settings
              // use the PageCount this object held before the call.
              BindDataList(sqlSelect);
			CurrentPage=0;

	       	// Page index 0 is stored for Page_OnClick and Page_SelectIndexChanged to start from.
	       	this.ViewState["PageIndex"]=0;
			   	
            this.lblRecordCount.Text=RecordCount.ToString();
			// PageCount is RecordCount/PageSize rounded up. 23 albums give 23/10 = 2, plus 1 for
			// the remainder 3, so 3 pages; 20 give exactly 2; 0 give 0 pages and an empty page
			// drop-down.
			int pageremin=RecordCount%PageSize;
			if(pageremin==0)
			PageCount=RecordCount/PageSize;
			else
			{
				PageCount=RecordCount/PageSize;
				PageCount++;
				}
			this.lblPageCount.Text=PageCount.ToString();			
			// Saved because PageCount is an ordinary field and Page_OnClick needs it on later
			// postbacks.
			this.ViewState["PageCount"]=PageCount;
		  }
		/*
		  绑定相册列表的方法:
		    1)根据第一次查询的.
			2)分页之后的数据
		 */
		 private void BindDataList(string sql)
			{
				this.lblPageSize.Text=PageSize.ToString();		
				// Zero-based row offset of the page: CurrentPage 2 with PageSize 10 starts at row
				// 20, and PageSize rows are requested from there.
				int pageindex=CurrentPage*PageSize;
				DataSet objDataSet,objData;
				
			 // An empty sql selects every album, newest first; any other value is run as given.
			 if(sql=="")
			 {
				string strSelect="select * from sylatec_photo_log order by addtime desc";
	
				objDataSet=accdb.ExceExecuteNonQuery(strSelect,pageindex,PageSize,"sylatec_photo_log");
				// objData holds every album regardless of filter or page, and it is used only to
				// fill each album's move-to selector.
				objData=accdb.ExceExecuteNonQuery("select * from sylatec_photo_log","sylatec_photo_log");
			 }
			 else
			 {
				objDataSet=accdb.ExceExecuteNonQuery(sql,pageindex,PageSize,"sylatec_photo_log");
		        objData=accdb.ExceExecuteNonQuery("select * from sylatec_photo_log","sylatec_photo_log");
			 }
				// With no rows the list area is emptied; the Prev/Next settings at the end apply
				// either way.
				if(objDataSet.Tables["sylatec_photo_log"].Rows.Count>0)
				{
					
					// contents is rebuilt from scratch on each bind, and each album appends a
					// header table and a hidden panel.
					contents.InnerHtml="";
					this.ViewState["contents"]=objDataSet.Tables["sylatec_photo_log"].Rows.Count;

					for (int i=0;i<objDataSet.Tables["sylatec_photo_log"].Rows.Count;i++)
					{
						// For each album, two extra lookups give its photo count and its class
						// name; an empty class result is shown as 未分类.
						int photosum=accdb.ExceExecuteScalar("select count(*) from sylatec_upfile where Isphoto=1 and logid="+objDataSet.Tables["sylatec_photo_log"].Rows[i]["photolog_id"].ToString());
						
						string photoClass=accdb.ExceExecuteScalar2("select class_name from sylatec_photo_class where class_id="+objDataSet.Tables["sylatec_photo_log"].Rows[i]["photolog_type_id"]);
						// The album id is both the checkbox value and the suffix of the element
						// ids viewopen_, viewclose_ and more and of the field names photo_ and
						// selectlog_. That suffix ties each album's client-side controls together.
						string photocheckbox=objDataSet.Tables["sylatec_photo_log"].Rows[i]["photolog_id"].ToString();
						if(photoClass=="")
						photoClass="未分类";
						contents.InnerHtml=contents.InnerHtml  + "<table width='90%' height='20' border='0' cellpadding='0' cellspacing='0' bgcolor='#ebebeb'>";
						contents.InnerHtml=contents.InnerHtml  + "<tr bgcolor='#fcfcfc'>";
						contents.InnerHtml=contents.InnerHtml  + "<td height='25' width='100%'  align='left' bgcolor='#fcfcfc' nowrap><input type='checkbox' name='checkbox_log' value='"+photocheckbox+"'>";
						// The class name and topic are HTML-encoded, and the link carries the
						// album id to Photo_update.aspx.
						contents.InnerHtml=contents.InnerHtml	+ "<span class='font11_black'>【"+Server.HtmlEncode(photoClass)+"】</span><a href='Photo_update.aspx?a_id=" + objDataSet.Tables["sylatec_photo_log"].Rows[i]["photolog_id"].ToString()+"' class='blue'>"+Server.HtmlEncode(objDataSet.Tables["sylatec_photo_log"].Rows[i]["photolog_topic"].ToString())+"</a> <span class='font11_red'>";
						contents.InnerHtml=contents.InnerHtml + "("+photosum.ToString()+"张)</span><span class='font11_black'> ";
						contents.InnerHtml=contents.InnerHtml  + objDataSet.Tables["sylatec_photo_log"].Rows[i]["addtime"].ToString();
						contents.InnerHtml=contents.InnerHtml	+ "</span>";
						// The two spans swap visibility; openview and closeview are each given the
						// open span, the close span and the more panel that holds the thumbnails.
						contents.InnerHtml=contents.InnerHtml	+ "<span id='viewclose_"+photocheckbox+"' style='display:none'> <img src='images/photo-.gif' width='16' height='16' align='absMiddle'>";
						contents.InnerHtml=contents.InnerHtml	+ "&nbsp;<a href='#' class='blue' onclick='return closeview(viewopen_" +photocheckbox+",viewclose_" +photocheckbox+ ",more" +photocheckbox+ ")'>";
						contents.InnerHtml=contents.InnerHtml	+ "关闭查看</a></span>";
						contents.InnerHtml=contents.InnerHtml	+ "<span id='viewopen_" +photocheckbox+"' style='display:inline'>";
						contents.InnerHtml=contents.InnerHtml	+ " <img src='images/photo+.gif' width='16' height='16' align='absMiddle'>";
						contents.InnerHtml=contents.InnerHtml	+ "&nbsp;<a href='#' class='blue' onclick='return openview(viewopen_" +photocheckbox+ ",viewclose_" +photocheckbox+ ",more"+photocheckbox+")'>";
						contents.InnerHtml=contents.InnerHtml	+ "打开查看</a></span>";
						contents.InnerHtml=contents.InnerHtml	+ "</td></tr></table>";
						contents.InnerHtml=contents.InnerHtml	+ "<div id='more" +photocheckbox+"' style='display:none'>";
						
					// Photos are fetched again per album for the thumbnails; only Isphoto=1 rows
					// count, matching photosum above.
					string strSelect1="select * from sylatec_upfile where Isphoto=1 and logid="+objDataSet.Tables["sylatec_photo_log"].Rows[i]["photolog_id"].ToString();
					DataSet objDataSet1=accdb.ExceExecuteNonQuery(strSelect1,"sylatec_upfile");;
					if(objDataSet1.Tables["sylatec_upfile"].Rows.Count>0)
					{
						string photosrc="",photopath="",photosize="",phototitle="";
						contents.InnerHtml=contents.InnerHtml  + "<table width='100%' border='0' cellpadding='0' cellspacing='0' bgcolor='#e6e6e6'>";
						contents.InnerHtml=contents.InnerHtml  + "<tr>";
						contents.InnerHtml=contents.InnerHtml	 + "<td width='25'>&nbsp;</td>";
						contents.InnerHtml=contents.InnerHtml	+ "<td>";
					for(int j=0;j<objDataSet1.Tables["sylatec_upfile"].Rows.Count;j++)
					 {
						photosrc=objDataSet1.Tables["sylatec_upfile"].Rows[j]["preview"].ToString();
						photopath=objDataSet1.Tables["sylatec_upfile"].Rows[j]["file_path"].ToString();
						photosize=objDataSet1.Tables["sylatec_upfile"].Rows[j]["file_size"].ToString();
						phototitle=objDataSet1.Tables["sylatec_upfile"].Rows[j]["file_title"].ToString();
						string photofile=objDataSet1.Tables["sylatec_upfile"].Rows[j]["fileid"].ToString();
						contents.InnerHtml=contents.InnerHtml  + "<div class='filepic'>";
						contents.InnerHtml=contents.InnerHtml  + "<table width='90' border='0' cellpadding='0' cellspacing='1'>";
						contents.InnerHtml=contents.InnerHtml + "<tr>";
						contents.InnerHtml=contents.InnerHtml + "<td height='70' colspan='2' align='center' bgcolor='#ffffff'><div class='fileimg'>";
						// The thumbnail shows the preview image and links to the full file_path in
						// a new window.
						contents.InnerHtml=contents.InnerHtml + "<a href='"+ Server.HtmlEncode(photopath) +"' title='"+Server.HtmlEncode(phototitle)+"' target='_blank'><img src='"+ photosrc +"' border='0'></a>";						
						contents.InnerHtml=contents.InnerHtml + "<div></div></div>";
						contents.InnerHtml=contents.InnerHtml  + "</td></tr><tr>";
						// file_size is printed as stored, with a K suffix.
						contents.InnerHtml=contents.InnerHtml + "<td height='18' colspan='2' align='center' bgcolor='#f6f6f6' class='font11_black'>size:"+ photosize+ "K</td>";
						contents.InnerHtml=contents.InnerHtml + "</tr><tr>";
						// Each thumbnail's checkbox is named photo_ plus the album id and carries
						// the file id, so the bulk links below work on that album's photos only.
						contents.InnerHtml=contents.InnerHtml + "<td height='20' align='center' bgcolor='#f6f6f6'><input name='photo_"+photocheckbox+"' type='checkbox' value='"+photofile+"'></td>";
						contents.InnerHtml=contents.InnerHtml	+ "<td align='center' valign='middle' bgcolor='#f6f6f6'>";
						contents.InnerHtml=contents.InnerHtml	+ "<a href='#'><img src='/admin/images/photo_del_ico.gif' alt='删除' width='41' height='15' border='0' onclick='return delOnefile("+photofile+")' align='absMiddle' longdesc='#'></a>";
						contents.InnerHtml=contents.InnerHtml	+ "<a href='Photo_update.aspx?a_id=" + objDataSet.Tables["sylatec_photo_log"].Rows[i]["photolog_id"].ToString() + "' class='blue'><img src='images/photo_mod_ico.gif' alt='编辑' width='41' height='15' border='0' align='absMiddle' longdesc='#'></a>";
						contents.InnerHtml=contents.InnerHtml	+ "</td></tr></table>";
						contents.InnerHtml=contents.InnerHtml + "</div>";
					  }
						contents.InnerHtml=contents.InnerHtml	+ "</td>";
						contents.InnerHtml=contents.InnerHtml	+ "</tr>";
						contents.InnerHtml=contents.InnerHtml	+ "<tr bgcolor='#d2d2d2'>";
						contents.InnerHtml=contents.InnerHtml	+ "<td>&nbsp;</td>";
						contents.InnerHtml=contents.InnerHtml	+ "<td height='2' bgcolor='#d2d2d2'><span class='font11_black'><img src='images/icon_all.gif' width='14' height='14' align='absMiddle'>";
						// These links pass the album's photo checkboxes to client functions;
						// movefile also gets this album's selectlog_ list of target albums.
						contents.InnerHtml=contents.InnerHtml	+ "<a href='#' class='blue1' onclick='return checkallfile(Form1.photo_"+photocheckbox+")'>全部选中</a> <img src='images/icon_quxiao.gif' width='14' height='14' align='absMiddle'>";
						contents.InnerHtml=contents.InnerHtml	+ "<a href='#' class='blue1' onclick='return clearallfile(Form1.photo_" +photocheckbox+ ")'>取消全选</a> <img src='images/icon_del.gif' width='14' height='14' align='absMiddle'>";
						contents.InnerHtml=contents.InnerHtml	+ "<a href='#' class='blue1' onclick='return delfile(Form1.photo_" +photocheckbox+ ")'>删除已选</a> <img src='images/icon_move.gif' width='14' height='14' align='absMiddle'>";
						contents.InnerHtml=contents.InnerHtml	+ "<a href='#' class='blue1' onclick='return movefile(Form1.photo_"+photocheckbox+",Form1.selectlog_"+photocheckbox+")'>移动到同类标题</a>";
						contents.InnerHtml=contents.InnerHtml	+ "<select name='selectlog_"+photocheckbox+"' class='box'>";
						
						// Every album is offered as a move target, including this one and albums
						// outside the current filter; the album id is the option value.
						for(int m=0;m<objData.Tables["sylatec_photo_log"].Rows.Count;m++)
						{
							contents.InnerHtml=contents.InnerHtml	+ "<option selected value='"+objData.Tables["sylatec_photo_log"].Rows[m]["photolog_id"].ToString()+"'>"+Server.HtmlEncode(objData.Tables["sylatec_photo_log"].Rows[m]["photolog_topic"].ToString())+"</option>";

							}
						contents.InnerHtml=contents.InnerHtml	+ "</select>";
						contents.InnerHtml=contents.InnerHtml	+ "</span>";
						contents.InnerHtml=contents.InnerHtml	+ "</td>";
						contents.InnerHtml=contents.InnerHtml	+ "</tr>";
						contents.InnerHtml=contents.InnerHtml	+ "</table>";
						contents.InnerHtml=contents.InnerHtml	+ "</div>";	
							
						}																		
				
				}
				}
				else
				contents.InnerHtml="";
				  //判断前一页和下一页是否是可用
			this.lbnNextPage.Enabled=true;
			this.lbnPrevPage.Enabled=true;
			
				// Next is disabled on the last page and Prev on the first. With PageCount 3,
				// CurrentPage 2 disables Next; on a single page both are disabled.
				if(CurrentPage==PageCount-1)
					this.lbnNextPage.Enabled=false;
				if(CurrentPage==0)
					this.lbnPrevPage.Enabled=false;
				// The label shows the page number counting from one.
				this.lblCurrentPage.Text=(CurrentPage+1).ToString();
			}
		/*
		  分页的事件
		 */ 
		 public void Page_OnClick(object sender,CommandEventArgs e)
		{
 
			// The page index and page count come back from ViewState because fields start fresh on
			// each postback; the casts need isFirstLoad to have stored them earlier.
			CurrentPage=(Int32)this.ViewState["PageIndex"]; 
			
			PageCount=(Int32)this.ViewState["PageCount"];


			// next and prev stop at the ends: from page index 2 of 3, next leaves it at 2. first
			// and last jump directly, and an unknown command leaves the index unchanged.
			switch(e.CommandName)
			{
				case "next":
					if(CurrentPage<PageCount-1)
					{
					CurrentPage+=1;
					}
					break;
				case "prev":
					if(CurrentPage>0)
					{
					CurrentPage-=1;
					}
					break;
				case "first":
					CurrentPage=0;
					break;
				case "last":
					CurrentPage=PageCount-1;
					break;

			}
			this.ViewState["PageIndex"]=CurrentPage;
			
			// Redraws with the stored sqlSelect so the active search filter is kept; the record
			// count and the drop-down are left as they are.
			BindDataList(sqlSelect);
		}
		   /*
			关于下拉列表的选择的事件
		   */
		  public void Page_SelectIndexChanged(object sender,System.EventArgs e)
		  {
				 // Drop-down item i is page i+1, so SelectedIndex is already the zero-based page
				 // index.
				 CurrentPage=this.DropDownList1.SelectedIndex;
				 this.ViewState["PageIndex"]=CurrentPage;
									
				 BindDataList(sqlSelect);

		  }


		
		private void Button2_Click(object sender, System.EventArgs e)
		{
			// The keyword is trimmed, and the literal 请输入关键字 is treated as no keyword.
			string keyword=this.txtKeyWord.Text.Trim();
			string strSql="";
			int classid=0;
			// 未分类 filters on class id 0, 所有相册 applies no class filter, and any other name is
			// resolved to its class_id.
			if(dropTitile1.SelectedValue=="未分类")
			{
				classid=0;
				if(keyword=="请输入关键字")
					strSql=strSql+" where photolog_type_id="+classid.ToString();

				else
					strSql=strSql+" where photolog_type_id="+classid.ToString()+" and photolog_topic='"+SqlText(keyword)+"'";
				}
			else if(dropTitile1.SelectedValue=="所有相册")//和文章对应，所有栏目改为所有相册
				{
				// With no class filter and no keyword, strSql is a single space, so sqlSelect is
				// not empty and BindDataList uses it instead of its newest-first default; this
				// query has no ORDER BY.
				if(keyword=="请输入关键字")
					strSql=" ";
				else
				strSql="  WHERE  photolog_topic='"+SqlText(keyword)+"'";
				}
			else
			{
				// The keyword filter everywhere in this method is an exact match on
				// photolog_topic, not a partial match.
				string sql="select class_id from sylatec_photo_class where class_name='"+SqlText(dropTitile1.SelectedValue)+"'";
				classid=accdb.ExceExecuteScalar(sql);
				if(keyword=="请输入关键字")
					strSql=strSql+" where photolog_type_id="+classid.ToString();

				else
					strSql=strSql+" where photolog_type_id="+classid.ToString()+" and photolog_topic='"+SqlText(keyword)+"'";
				}
			
			// Both queries share strSql, so the count and the listed rows cover the same albums;
			// the property setters store them in ViewState for later postbacks.
			sqlcount="SELECT count(*) FROM sylatec_photo_log"+strSql+"";
			
			sqlSelect="select * from sylatec_photo_log "+strSql+"";
		
			// Count first, then isFirstLoad for page one and PageCount, then the drop-down rebuilt
			// from that PageCount.
			AspNetPagerCount(sqlcount);
			isFirstLoad(sqlSelect);
			this.DropDownList1.Items.Clear();
			
			//初始化分页的下拉列表
			for(int i=0;i<PageCount;i++)
			{
				int num=1+i;
				this.DropDownList1.Items.Add(num.ToString());
			}
		}

		//把提交的编号转成数字,无效时为0
		private static string SqlNumber(string value)
		{
			int number;
			// Trims the value and parses it as an int. Null or anything unparsable gives "0": "
			// 12" gives "12", while "12a" or "99999999999" (overflow) gives "0", so ids split from
			// a list with spaces still parse.
			if(value!=null && int.TryParse(value.Trim(),out number))
				return number.ToString();
			return "0";
		}

		//转义SQL字符串中的单引号
		private static string SqlText(string value)
		{
			// Doubles every single quote so the value can sit inside a quoted literal, so it's
			// becomes it''s; null becomes empty.
			return value==null ? "" : value.Replace("'","''");
		}
	
		/*
		  删除文件的方法
		 */
		   private bool delete_imagefile(string Max,string Min)
	   {
		   // Returns whether the last attempted delete succeeded: if the full image fails and the
		   // preview succeeds, the result is true. Empty paths are skipped, so with both empty the
		   // result is false; no caller here reads it.
		   bool flg=false;
		   // Both paths are mapped to physical paths before the empty checks.
		   string imagepathMax=Server.MapPath(Max);
		   string imagepathmin=Server.MapPath(Min);
	   	//删除源图
		if(Max==""||Max==string.Empty)
		   {
		   }
		   else
		   {
				try
				{
					// File.Delete does not throw when the file is already gone, so only errors
					// such as access or path problems reach the catch.
					System.IO.File.Delete(imagepathMax);
					flg=true;
				}
				catch(Exception myerr)
				{
					// The error is reported through accdb.MessageBox, and the preview delete below
					// still runs.
					accdb.MessageBox(myerr.Message);
					flg=false;

				}
		   }
		//删除缩略图

		if(Min==""||Min==string.Empty)
		   {
		   }
		   else
		   {
				try
				{
					System.IO.File.Delete(imagepathmin);
					flg=true;
				}
				catch(Exception myerr)
				{
					accdb.MessageBox(myerr.Message);
					flg=false;

				}
		   }
		return flg;
	}
}
}
