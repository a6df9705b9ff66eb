/*
 * Lets a logged-in administrator view and edit the single site-settings row in sylatec_setup.
 * Page_Load first checks the login cookie against sylatec_admin_login and redirects to
 * admin_login.aspx when it fails; on the first GET it copies each column into a text box or a
 * Yes/No radio pair. btnSave_Click checks the posted fields in a fixed order and stops at the
 * first problem with a browser alert. Otherwise it writes every field back with one UPDATE on the
 * row whose id is 1. Radio pairs are stored as the codes 1 and 2, and numeric boxes as integers.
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
	public class management : System.Web.UI.Page
	{
		/// <summary>
		/// Four Yes/No pairs, one per setting column, in the order declared: is_guest_comment,
		/// is_comment, is_user_reg and is_admin_chkreg.
		/// </summary>
		protected System.Web.UI.WebControls.RadioButton raCommentYes;
		protected System.Web.UI.WebControls.RadioButton raCommentNo;
		protected System.Web.UI.WebControls.RadioButton raIsCommentYes;
		protected System.Web.UI.WebControls.RadioButton raIsCommentNo;
		protected System.Web.UI.WebControls.RadioButton raRegYes;
		protected System.Web.UI.WebControls.RadioButton raRegNo;
		protected System.Web.UI.WebControls.RadioButton raChkregYes;
		protected System.Web.UI.WebControls.RadioButton raChkregNo;

		/// <summary>
		/// Database helper used by both handlers; ExceExecuteScalar returns an int, and
		/// ExceExecuteNonQuery returns a DataSet when given a table name and a bool when given only
		/// SQL.
		/// </summary>
		private AccessDataBase access=new AccessDataBase();
		protected System.Web.UI.HtmlControls.HtmlInputText txtSite_name;
		protected System.Web.UI.HtmlControls.HtmlInputText txtSite_keyword;
		protected System.Web.UI.WebControls.TextBox txtSite_copyright;
		protected System.Web.UI.HtmlControls.HtmlInputText txtMaster_email;
		protected System.Web.UI.HtmlControls.HtmlInputText txtShow_imgw_num;
		protected System.Web.UI.HtmlControls.HtmlInputText txtMax_badstr_num;
		protected System.Web.UI.HtmlControls.HtmlInputText txtAdd_pitchtime;
		protected System.Web.UI.HtmlControls.HtmlInputText txtMax_comment_word;
		protected System.Web.UI.HtmlControls.HtmlInputText txtSite_title;
		protected System.Web.UI.WebControls.TextBox txtSite_url;
		protected System.Web.UI.WebControls.TextBox txtCustomize_url;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.HtmlControls.HtmlInputText txtshop;
		protected System.Web.UI.HtmlControls.HtmlInputText Text1;
		protected System.Web.UI.HtmlControls.HtmlInputText Text2;
		protected System.Web.UI.HtmlControls.HtmlInputText Text3;
		protected System.Web.UI.HtmlControls.HtmlInputText Text4;
		protected System.Web.UI.HtmlControls.HtmlInputText txtartecleNum;
		protected System.Web.UI.HtmlControls.HtmlInputText txtPhotoNum;
		protected System.Web.UI.HtmlControls.HtmlInputText txtPhotolistNum;
		protected System.Web.UI.HtmlControls.HtmlInputText txtShopNum;
	

		private void Page_Load(object sender, System.EventArgs e)
		{			//验证管理员是否已登陆
			// A request without the login cookie is sent to admin_login.aspx; Response.Redirect
			// ends the response, so nothing below runs.
			if(Request.Cookies["login"]!=null)
			{
                HttpCookie cookie=Request.Cookies["login"];
				// The cookie holds an admin id, which is HTML-decoded and parsed as an int; a
				// non-numeric value makes Convert.ToInt32 throw before the lookup.
				int adminid=System.Convert.ToInt32(Server.HtmlDecode(cookie.Value.ToString()));
				string sql="select count(*) from sylatec_admin_login where admin_id="+adminid+"";
				int total=access.ExceExecuteScalar(sql);
				// A zero count means the id has no row in sylatec_admin_login, which is handled
				// the same as a missing cookie.
				if(total>0)
				{
					// Filling only on the first GET keeps the administrator's edits on a postback;
					// refilling here would overwrite them before btnSave_Click reads the boxes.
					if(!Page.IsPostBack)
					{	
						// Every value is read from row 0, so the table needs at least one row or
						// Rows[0] throws; the save targets the row with id=1.
						string sqlstr="select * from sylatec_setup";
						DataSet ds=access.ExceExecuteNonQuery(sqlstr,"sylatec_setup");
						txtSite_name.Value=ds.Tables[0].Rows[0]["site_name"].ToString();
						txtSite_title.Value=ds.Tables[0].Rows[0]["site_title"].ToString();
						txtSite_url.Text=ds.Tables[0].Rows[0]["site_url"].ToString();
						txtSite_keyword.Value=ds.Tables[0].Rows[0]["site_keyword"].ToString();
						txtSite_copyright.Text=ds.Tables[0].Rows[0]["site_copyright"].ToString();
						txtMaster_email.Value=ds.Tables[0].Rows[0]["master_email"].ToString();
						txtCustomize_url.Text=ds.Tables[0].Rows[0]["customize_url"].ToString();
						// A stored 1 checks Yes and 2 checks No; any other value leaves both
						// buttons of the pair unchecked, and saving then writes 0.
						if(ds.Tables[0].Rows[0]["is_guest_comment"].ToString()=="1")
							raCommentYes.Checked=true;
						else if(ds.Tables[0].Rows[0]["is_guest_comment"].ToString()=="2")
							raCommentNo.Checked=true;
						if(ds.Tables[0].Rows[0]["is_comment"].ToString()=="1")
							raIsCommentYes.Checked=true;
						else if(ds.Tables[0].Rows[0]["is_comment"].ToString()=="2")
							raIsCommentNo.Checked=true;
						if(ds.Tables[0].Rows[0]["is_user_reg"].ToString()=="1")
							raRegYes.Checked=true;
						else if(ds.Tables[0].Rows[0]["is_user_reg"].ToString()=="2")
							raRegNo.Checked=true;
						if(ds.Tables[0].Rows[0]["is_admin_chkreg"].ToString()=="1")
							raChkregYes.Checked=true;
						else if(ds.Tables[0].Rows[0]["is_admin_chkreg"].ToString()=="2")
							raChkregNo.Checked=true;
						txtShow_imgw_num.Value=ds.Tables[0].Rows[0]["show_imgw_num"].ToString();
						txtMax_badstr_num.Value=ds.Tables[0].Rows[0]["max_badstr_num"].ToString();

						// txtAdd_pitchtime is bound to the article_abstract column both here and
						// in the save, and txtshop pairs with shop_abstract the same way.
						txtAdd_pitchtime.Value=ds.Tables[0].Rows[0]["article_abstract"].ToString();
						txtshop.Value=ds.Tables[0].Rows[0]["shop_abstract"].ToString();
						txtMax_comment_word.Value=ds.Tables[0].Rows[0]["max_comment_word"].ToString();
						txtartecleNum.Value=ds.Tables[0].Rows[0]["article_list_num"].ToString();
						txtPhotoNum.Value=ds.Tables[0].Rows[0]["photo_num"].ToString();
						txtPhotolistNum.Value=ds.Tables[0].Rows[0]["photo_list_num"].ToString();
						txtShopNum.Value=ds.Tables[0].Rows[0]["shop_list_num"].ToString();
					}
				}
				else
					Response.Redirect("admin_login.aspx");
			}
			else
				Response.Redirect("admin_login.aspx");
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
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Reads and checks the posted form, then saves all settings at once; each failed check
		/// registers one alert script and returns, so nothing is written.
		/// </summary>
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			string site_name=txtSite_name.Value.Trim();
			// Trim has already run, so a field of only spaces has Length 0 and is rejected the
			// same as an empty one.
			if(site_name.Length==0 || site_name==null)
			{
				Page.RegisterStartupScript("Startup","<script>alert('请填写网站名称的内容')</script>");
				return;			
			}
			string site_title=txtSite_title.Value.Trim();
			if(site_title.Length==0 || site_title==null)
			{
				Page.RegisterStartupScript("Startup","<script>alert('请填写网站标题的内容')</script>");
				return;
			}
			string site_url=txtSite_url.Text.Trim();
			if(site_url.Length==0 || site_url==null)
			{
				Page.RegisterStartupScript("Startup","<script>alert('请填写网站完整URL地址的内容')</script>");
				return;
			}
			if(!site_url.StartsWith("http://"))
			{
				Page.RegisterStartupScript("","<script>alert('网站完整URL地址必须以http://开头')</script>");
				return;
			}
			string site_keyword=txtSite_keyword.Value.Trim();
			if(site_keyword.Length==0 || site_keyword==null)
			{
				Page.RegisterStartupScript("Startup","<script>alert('请填写网站站点关键字的内容')</script>");
				return;
			}
			string site_copyright=txtSite_copyright.Text.Trim();
			if(site_copyright.Length==0 || site_copyright==null)
			{
				Page.RegisterStartupScript("Startup","<script>alert('请填写站长版权信息的内容')</script>");
				return;
			}
			string master_email=txtMaster_email.Value.Trim();
			if(master_email.Length==0 || master_email==null)
			{
				Page.RegisterStartupScript("Startup","<script>alert('请填写站长信箱地址')</script>");
				return;
			}
			// customize_url has no check; an empty box is saved as an empty string.
			string customize_url=txtCustomize_url.Text.Trim();
			// Each radio pair becomes 1 for Yes and 2 for No, and stays 0 when neither is checked;
			// these are the codes Page_Load reads back.
			int isguestcomment=0;
			if(raCommentYes.Checked)
				isguestcomment=1;
			else if(raCommentNo.Checked)
				isguestcomment=2;
			int iscomment=0;
			if(raIsCommentYes.Checked)
				iscomment=1;
			else if(raIsCommentNo.Checked)
				iscomment=2;
			int isuserreg=0;
			if(raRegYes.Checked)
				isuserreg=1;
			else if(raRegNo.Checked)
				isuserreg=2;
			int adminchkreg=0;
			if(raChkregYes.Checked)
				adminchkreg=1;
			else if(raChkregNo.Checked)
				adminchkreg=2;
			// Numeric boxes share one pattern: empty means 0, and digits are parsed. Text such as
			// 12a, or a value past Int32.MaxValue, makes Convert.ToInt32 throw; the catch shows
			// that field's alert and stops the save.
			int img_w=0;
			if(txtShow_imgw_num.Value.Trim().Length==0)
				img_w=0;
			else
			{
				try
				{
					img_w=System.Convert.ToInt32(txtShow_imgw_num.Value.Trim());
				}
				catch(Exception)
				{
					Page.RegisterStartupScript("Startup","<script>alert('图片自动缩小宽度必需为数字')</script>");
					return;
				}
			}
			// max_badstr_num is not parsed; it is written as a quoted string, so any text is
			// accepted.
			string max_badstr_num=txtMax_badstr_num.Value.Trim();
			int add_pitchtime=0;
			if(txtAdd_pitchtime.Value.Trim().Length==0)
				add_pitchtime=0;
			else
			{
				try
				{
					add_pitchtime=System.Convert.ToInt32(txtAdd_pitchtime.Value.Trim());
				}
				catch(Exception)
				{
					Page.RegisterStartupScript("Startup","<script>alert('文章摘要字符必须为数字')</script>");
					return;
				}
			}
			int shop_pitchtime=0;
			if(txtshop.Value.Trim().Length==0)
				shop_pitchtime=0;
			else
			{
				try
				{
					shop_pitchtime=System.Convert.ToInt32(txtshop.Value.Trim());
				}
				catch(Exception)
				{
					Page.RegisterStartupScript("Startup","<script>alert('留言，商品简介字符必须为数字')</script>");
					return;
				}
			}
			int max_comment_word=0;
			if(txtMax_comment_word.Value.Trim().Length==0)
				max_comment_word=0;
			else
			{
				try
				{
					max_comment_word=System.Convert.ToInt32(txtMax_comment_word.Value.Trim());
				}
				catch(Exception)
				{
					Page.RegisterStartupScript("Startup","<script>alert('回复及留言允许最多字数必须为数字')</script>");
					return;
				}
			}

			int article_list_num=0;
			if(txtartecleNum.Value.Trim().Length==0)
				article_list_num=0;
			else
			{
				try
				{
					article_list_num=System.Convert.ToInt32(txtartecleNum.Value.Trim());
				}
				catch(Exception)
				{
					Page.RegisterStartupScript("","<script>alert('文章列表显示条数必须为数字')</script>");
					return;
				}
			}

			int photo_num=0;
			if(txtPhotoNum.Value.Trim().Length==0)
				photo_num=0;
			else
			{
				try
				{
					photo_num=System.Convert.ToInt32(txtPhotoNum.Value.Trim());
				}
				catch(Exception)
				{
					Page.RegisterStartupScript("","<script>alert('相册图片显示个数必须为数字')</script>");
					return;
				}
			}
			int  photo_list_num=0;
			if(txtPhotolistNum.Value.Trim().Length==0)
				photo_list_num=0;
			else
			{
				try
				{
					photo_list_num=System.Convert.ToInt32(txtPhotolistNum.Value.Trim());
				}
				catch(Exception)
				{
					Page.RegisterStartupScript("","<script>alert('相册列表显示条数必须为数字')</script>");
					return;

				}
			}
			int shop_list_num=0;
			if(txtShopNum.Value.Trim().Length==0)
				shop_list_num=0;
			else
			{
				try
				{
					shop_list_num=System.Convert.ToInt32(txtShopNum.Value.Trim());
				}
				catch(Exception)
				{
					Page.RegisterStartupScript("","<script>alert('商品列表显示条数必须为数字')</script>");
					return;
				}
			}
			// Each text value has its single quotes doubled so a value like it's stays inside its
			// SQL literal, while the integers are concatenated directly. Every column is
			// rewritten, including those whose boxes were left empty.
			string sqlstr="update sylatec_setup set site_name='"+site_name.Replace("'","''")+"',site_title='"+site_title.Replace("'","''")+"',site_url='"+site_url.Replace("'","''")+"',site_keyword='"+site_keyword.Replace("'","''")+"',master_email='"+master_email.Replace("'","''")+"',site_copyright='"+site_copyright.Replace("'","''")+"',is_guest_comment="+isguestcomment+",is_comment="+iscomment+",is_user_reg="+isuserreg+",is_admin_chkreg="+adminchkreg+",show_imgw_num="+img_w+",max_badstr_num='"+max_badstr_num.Replace("'","''")+"',article_abstract="+add_pitchtime+",max_comment_word="+max_comment_word+",customize_url='"+customize_url.Replace("'","''")+"',shop_abstract="+shop_pitchtime+",article_list_num="+article_list_num+",photo_num="+photo_num+",photo_list_num="+photo_list_num+",shop_list_num="+shop_list_num+"  where id=1";
			// A false result from the update shows nothing; only a true result produces the
			// success alert.
			if(access.ExceExecuteNonQuery(sqlstr))
				Page.RegisterStartupScript("Startup","<script>alert('保存站点设置信息成功')</script>");
		}
	}
}
