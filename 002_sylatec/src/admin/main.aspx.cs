/*
 * Admin dashboard page that checks the "login" cookie, then shows and toggles the site's running
 * state stored in sylatec_setup row 1. It also shows the licence serial from sylatec_logion and
 * can verify that serial against a separate SQL Server database named by the LicenceServer app
 * setting. On every request it fills public server-info fields (application folder size, OS name,
 * host, server software, time) for the page markup to render.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace sylatec.admin
{
	public class main : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button btnClose;
		protected System.Web.UI.HtmlControls.HtmlTextArea TEXTAREA1;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Button btnYanzheng;
		protected System.Web.UI.WebControls.TextBox txtlogion;
		/// <summary>
		/// Static fields are shared by all requests in the application: longDirSize accumulates
		/// across GetDirSize recursion and is reset in getserver, and logionUrl carries the site
		/// URL to later postbacks.
		/// </summary>
		private static long  longDirSize = 0;
		private static string logionUrl="";
		DataBaseAccess.AccessDataBase  access=new DataBaseAccess.AccessDataBase();
//	获取服务器信息
		public string ServerType ;

		public string ServerHost ;

		public string ServerSub ;

		public string ServerIIS ;

		public string ServerTime ;

		public string ServerSize;
	  public string    ServerPath; 
		private void Page_Load(object sender, System.EventArgs e)
		{	
            if( Request.Cookies["login"]!=null )
            {			    
                HttpCookie pcookie=Request.Cookies["login"];	
                // The cookie must hold a numeric admin id that exists in sylatec_admin_login;
                // otherwise the page redirects to the login page.
                int NewLast=access.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id="+System.Convert.ToInt32(Server.HtmlDecode(pcookie.Value.ToString()))); 
                if( NewLast>0 )
                {
                    if(!Page.IsPostBack)
                    {
				        string  myinfo="select * from sylatec_setup where id=1";
				        DataSet iidd           =access.ExceExecuteNonQuery(myinfo,"sylatec_setup");
                        // Set only on first load; because it is static it is still available when
                        // btnYanzheng_Click runs on a postback.
                        logionUrl              =iidd.Tables[0].Rows[0]["site_url"].ToString();
				        // web_state "0" means running and "1" means closed; the button text names
				        // the next action, and btnClose_Click reads that text to decide.
				        if(iidd.Tables[0].Rows[0]["web_state"].ToString()=="0")
				        {
					        this.btnClose.Text="关闭系统";Label1.Text="正常运行中";
					        this.TEXTAREA1.Value=iidd.Tables[0].Rows[0]["web_state_content"].ToString();

				        }
				        if(iidd.Tables[0].Rows[0]["web_state"].ToString()=="1")
				        {
					        this.btnClose.Text="启动系统";Label1.Text="系统已经关闭";
					        this.TEXTAREA1.Value=iidd.Tables[0].Rows[0]["web_state_content"].ToString();
				        }
				
				        string mystate="select top 1 * from sylatec_logion";
			            DataSet dssd=access.ExceExecuteNonQuery(mystate,"sylatec_logion");
			            // When the stored serial equals this fixed string, Label2 marks the user
			            // as free edition.
			            if(dssd.Tables[0].Rows[0]["loginnum"].ToString().Equals("FREE-XXXX-XXXX-XXXX-XXXX"))
			            {
				            txtlogion.Text=dssd.Tables[0].Rows[0]["loginnum"].ToString(); Label2.Text="(免费版用户)";
			            }
			            else {txtlogion.Text=dssd.Tables[0].Rows[0]["loginnum"].ToString(); Label2.Text="";}
                    }
                    // Runs on postbacks too, so the folder size is recomputed on every request.
                    getserver();  //get server infomation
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
		
		#region Web Form Designer generated code

		// 获得服务器端文件夹大小数值
		public long GetDirSize(string srcPath)
		{
			// Recursively adds file sizes into the static longDirSize; the recursive calls' return
			// values are not needed because they add to the same total. Any error, such as an
			// unreadable folder, is swallowed and leaves a partial total.
			try
			{
				string[] strDirArr  = System.IO.Directory.GetFileSystemEntries(srcPath);
				foreach(string str1 in strDirArr)
				{
					if (System.IO.Directory.Exists(@str1))
						GetDirSize(str1);
					else
						longDirSize += this.GetFileSize(str1);
				}
			}
			catch(Exception e)
			{

			}
			return longDirSize;
		}

		public long GetFileSize(string file)
		{
			System.IO.FileInfo fileInfo = new System.IO.FileInfo(@file);
			return fileInfo.Length;
		}

		private void getserver()
		{
			//获取WEB应用程序根文件夹大小
		  	GetDirSize(Request.ServerVariables["APPL_PHYSICAL_PATH"].ToString()); 
			// Converts bytes to megabytes with two decimals, e.g. 5,242,880 bytes gives 5.
			double str1=System.Math.Round(longDirSize/1048576.0,2); 
			ServerPath=str1.ToString();
			// Resets the shared total so the next request starts counting from zero.
			longDirSize = 0;
			// Maps platform and version numbers to an OS name; combinations not listed leave
			// ServerType null.
			switch (Environment.OSVersion.Platform)
			{
				case PlatformID.Win32Windows :
					switch (Environment.OSVersion.Version.Minor)
					{
						case 0 :
							this.ServerType = "Windows   95";
							break;
						case 10 :
							if(Environment.OSVersion.Version.Revision.ToString()=="2222A")
								this.ServerType = "Windows   98   Second   Edition";
							else
								this.ServerType = "Windows   98";
							break;
						case 90 :
							this.ServerType = "Windows   Me";
							break;
					}
					break;
				case PlatformID.Win32NT :
					//可获取操作系统版本信息
					switch (Environment.OSVersion.Version.Major)
					{
						case 3 :
							this.ServerType = "Windows   NT   3.51";
							break;
	
						case 4 :
							this.ServerType = "Windows   NT   4.0";
							break;
						case 5 :
							if (Environment.OSVersion.Version.Minor == 0)
								this.ServerType = "Windows   2000";
							else if (Environment.OSVersion.Version.Minor == 1)
								this.ServerType = "Windows   XP";
							else
								this.ServerType = "Windows   2003";
							break;
					}
					break;
			}
			//               iis服务器信息

			this.ServerHost = Request.ServerVariables["Local_Addr"].ToString();
			// Falls back to the server name when the local address variable is empty.
			if (this.ServerHost == "")
				this.ServerHost = Request.ServerVariables["SERVER_NAME"].ToString();
			//             	获取服务器端iis版本信息
			this.ServerIIS = Request.ServerVariables["SERVER_SOFTWARE"].ToString();
			//              获取服务器端当前时间
			this.ServerTime = DateTime.Now.ToString();
			//              获取服务器端IP地址  服务器信息结束
			this.ServerSize= Request.ServerVariables["LOCAL_ADDR"].ToString();
		}

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			this.btnYanzheng.Click += new System.EventHandler(this.btnYanzheng_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Saves the closed-site message together with the new state; the button and label change
		/// only if the update reports success.
		/// </summary>
		private void btnClose_Click(object sender, System.EventArgs e)
		{
			if(this.btnClose.Text=="关闭系统")
			{			
				string mycom="update sylatec_setup set web_state=1,web_state_content='"+TEXTAREA1.Value.Trim().Replace("'","''")+"' where id=1";
				if(access.ExceExecuteNonQuery(mycom))
				{
					this.btnClose.Text="启动系统";Label1.Text="系统已经关闭";
				}
			}
			else if(this.btnClose.Text=="启动系统")
			{
				string mycom="update sylatec_setup set web_state=0,web_state_content='"+TEXTAREA1.Value.Trim().Replace("'","''")+"' where id=1";
				if(access.ExceExecuteNonQuery(mycom))
				{
					this.btnClose.Text="关闭系统";Label1.Text="正常运行中";
				}
			}

		}

		/// <summary>
		/// Rejects the fixed free serial and an empty site URL. If isupfile is "0" it looks up the
		/// site URL in the remote sylatec_user table, and only when both the serial and the URL
		/// match does it store the serial and set isupfile to 2. A value of "2" means already
		/// verified.
		/// </summary>
		private void btnYanzheng_Click(object sender, System.EventArgs e)
		{
			if(!txtlogion.Text.Trim().Equals("FREE-XXXX-XXXX-XXXX-XXXX"))
			{
				if(logionUrl.Length!=0||logionUrl!="")
				{
					string qq="select top 1 isupfile from sylatec_logion";
					DataSet dsss=access.ExceExecuteNonQuery(qq, "sylatec_logion");
					if(dsss.Tables[0].Rows[0]["isupfile"].ToString()=="0")
					{	
						try
						{
							string chilUrl="";
							// Connection string for the remote licence database, read from
							// appSettings.
							string jj    =System.Configuration.ConfigurationSettings.AppSettings["LicenceServer"];
							string mingw ="select * from sylatec_user where U_Url='"+logionUrl.Replace("'","''")+"'";
							SqlConnection My_Connection=new SqlConnection(jj);
							My_Connection.Open();
							SqlCommand My_Command=new SqlCommand(mingw,My_Connection);
							SqlDataReader dataReader=My_Command.ExecuteReader();	
							string LoginNum="";
							// If several rows match the URL, the last one read supplies the URL
							// and serial compared below.
							while(dataReader.Read()){ chilUrl=dataReader["U_Url"].ToString();LoginNum=dataReader["U_SN"].ToString();}
							My_Connection.Close();
							if(txtlogion.Text.Trim().Equals(LoginNum)&&(logionUrl.Equals(chilUrl)))
							{
								string tt="update sylatec_logion set isupfile=2,loginnum='"+txtlogion.Text.Trim().Replace("'","''")+"'";   
								if( access.ExceExecuteNonQuery(tt) )
								{
									Page.RegisterStartupScript("","<script>alert('授权验证成功')</script>");
									Label2.Text="";
								}
								else
									Page.RegisterStartupScript("","<script>alert('授权验证失败,请您与服务商联系')</script>");
							}
						}
						catch(Exception mya)
						{
							// Any error during the remote check stores a message in Application
							// state and redirects to the error page.
							Application["error"]="系统未知错误，请和管理员联系";
							Response.Redirect("/error.aspx");
						}
					}
					else if(dsss.Tables[0].Rows[0]["isupfile"].ToString()=="2")
					{
						Page.RegisterStartupScript("","<script>alert('您的已经授权验证,无法再次验证')</script>");
					}
				}
				else
					Page.RegisterStartupScript("","<script>alert('您的域名不能为空')</script>");
			}
			else
				Page.RegisterStartupScript("","<script>alert('您是免费版用户,无权入授权序列号')</script>");

		}
	}
}
