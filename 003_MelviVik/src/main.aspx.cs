using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataBaseAccess;

namespace MelviVik
{
	public class main : System.Web.UI.Page
	{
		private object designerPlaceholderDeclaration;

		/// <summary>
		/// The order matters: strSkinContent and strCopyright are filled only by the two calls that
		/// come before the replacement.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
			SetSetupInfo();
			TransactTags();
			this.strSkinContent = System.Text.RegularExpressions.Regex.Replace(this.strSkinContent,"\\${1}(copyright){1}\\${1}",this.strCopyright,System.Text.RegularExpressions.RegexOptions.IgnoreCase);
  		    		
			// Runs last so that binding expressions see the finished fields.
			this.DataBind();
		}

		#region Web Form Designer generated code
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		#region ==对各数据项进行赋值== 
		private void SetSetupInfo()
		{
			AccessDataBase myAccess=new AccessDataBase();
			// Only the first row of sylatec_setup is read. If the table is empty, Rows[0] throws,
			// and nothing here catches it.
			DataSet mydataset = myAccess.ExceExecuteNonQuery("SELECT * FROM sylatec_setup","table01");
			if( mydataset != null){
				this.strSiteName=mydataset.Tables[0].Rows[0]["site_name"].ToString();
				this.strSiteTitle=mydataset.Tables[0].Rows[0]["site_title"].ToString();
				this.strSiteUrl=mydataset.Tables[0].Rows[0]["site_url"].ToString();
				this.strSiteKeyword=mydataset.Tables[0].Rows[0]["site_keyword"].ToString();
				this.strCopyright= myAccess.strcopyrigh();
                
			}
			
		}
		#endregion

		#region "==处理标签数据项=="
		/// <summary>
		/// Tag names are tried in a fixed order on the running text. A shorter name cannot match
		/// inside a longer one, because each pattern needs a closing dollar right after the name or
		/// its braces, so $show_photolist$ is untouched by the show_photo pass. A tag missing from
		/// the skin returns null and leaves both text and script as they were.
		/// </summary>
		private void	TransactTags(){
			try{
				this.strSkinContent=MelviVikModule.Module_GetSkinMain();
				string[] mystrTags ;
				mystrTags =(string[]) MelviVikModule.Module_TransactTags(this.strSkinContent,"show_placard");
				if( mystrTags != null){
					this.strSkinContent=mystrTags[0];
					this.strJavascript+=mystrTags[3];
				}
				mystrTags =(string[]) MelviVikModule.Module_TransactTags(this.strSkinContent,"show_article");
				if( mystrTags != null){
					this.strSkinContent=mystrTags[0];
					this.strJavascript+=mystrTags[3];
				}
				mystrTags =(string[]) MelviVikModule.Module_TransactTags(this.strSkinContent,"artical_class");
				if( mystrTags != null){
					this.strSkinContent=mystrTags[0];
					this.strJavascript+=mystrTags[3];
				}
				mystrTags =(string[]) MelviVikModule.Module_TransactTags(this.strSkinContent,"photo_class");
				if( mystrTags != null){
					this.strSkinContent=mystrTags[0];
					this.strJavascript+=mystrTags[3];
				}
				mystrTags =(string[]) MelviVikModule.Module_TransactTags(this.strSkinContent,"show_photo");
				if( mystrTags != null){
					this.strSkinContent=mystrTags[0];
					this.strJavascript+=mystrTags[3];
				}
				mystrTags =(string[]) MelviVikModule.Module_TransactTags(this.strSkinContent,"show_photolist");
				if( mystrTags != null){
					this.strSkinContent=mystrTags[0];
					this.strJavascript+=mystrTags[3];
				}
				mystrTags =(string[]) MelviVikModule.Module_TransactTags(this.strSkinContent,"files_class");
				if( mystrTags != null){
					this.strSkinContent=mystrTags[0];
					this.strJavascript+=mystrTags[3];
				}
				mystrTags =(string[]) MelviVikModule.Module_TransactTags(this.strSkinContent,"show_files");
				if( mystrTags != null){
					this.strSkinContent=mystrTags[0];
					this.strJavascript+=mystrTags[3];
				}
				mystrTags =(string[]) MelviVikModule.Module_TransactTags(this.strSkinContent,"shopping_class");
				if( mystrTags != null){
					this.strSkinContent=mystrTags[0];
					this.strJavascript+=mystrTags[3];
				}
				mystrTags =(string[]) MelviVikModule.Module_TransactTags(this.strSkinContent,"show_shopping");
				if( mystrTags != null){
					this.strSkinContent=mystrTags[0];
					this.strJavascript+=mystrTags[3];
				}
				mystrTags =(string[]) MelviVikModule.Module_TransactTags(this.strSkinContent,"show_cf");
				if( mystrTags != null){
					this.strSkinContent=mystrTags[0];
					this.strJavascript+=mystrTags[3];
				}
				mystrTags =(string[]) MelviVikModule.Module_TransactTags(this.strSkinContent,"show_cfshopping");
				if( mystrTags != null){
					this.strSkinContent=mystrTags[0];
					this.strJavascript+=mystrTags[3];
				}
				mystrTags =(string[]) MelviVikModule.Module_TransactTags(this.strSkinContent,"show_login");
				if( mystrTags != null){
					this.strSkinContent=mystrTags[0];
					this.strJavascript+=mystrTags[3];
				}
				mystrTags =(string[]) MelviVikModule.Module_TransactTags(this.strSkinContent,"show_friends");
				if( mystrTags != null){
					this.strSkinContent=mystrTags[0];
					this.strJavascript+=mystrTags[3];
				}
				mystrTags =(string[]) MelviVikModule.Module_TransactTags(this.strSkinContent,"show_count");
				if( mystrTags != null){
					this.strSkinContent=mystrTags[0];
					this.strJavascript+=mystrTags[3];
				}
			}
			catch( Exception ex){
				// Any exception skips the remaining tags and writes its message into the response;
				// the script wrapping below still runs.
				this.Response.Write(ex.Message);
			}
			// strJavascript is null until some tag matches, so a skin without tags emits no script
			// block.
			if( this.strJavascript != null) this.strJavascript="<script language=javascript><!--\r\n"+strJavascript+"\r\n//-->\r\n</script>";
		}
		
		#endregion
		public string strSiteName;         //== 网站名称
		public string strSiteTitle;        //== 网站标题
		public string strSiteUrl;          //== 网站网址
		public string strSiteKeyword;           //== 网站关键词
		public string strSkinContent;           //== 网站皮肤
		public string strCopyright;       //== 网站版权所有
		/// <summary>
		/// Holds one GetShowTags call per matched tag, each ending in a newline, and is wrapped in
		/// a script element at the end of TransactTags.
		/// </summary>
		public string strJavascript;
	}
}
