/*
 * On the first request only, writes two JavaScript alerts straight into the response. One reports
 * whether the application could create files/uploadfiles and write a text file there. The other
 * reports whether a .NET Framework version string could be built. Both checks run in Page_Load
 * through private helpers that return booleans.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
namespace sylatec
{
	/// <summary>
	/// HiTest 的摘要说明。
	/// </summary>
	public class HiTest : System.Web.UI.Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Postbacks skip both checks, so the alerts appear only on the initial GET.
			if(!this.Page.IsPostBack)
			{
				//调用函数检测网页空间的files目录是否有读写和删除权限
				if(FileWriteBool() ==true)
					Response.Write("<script language='javascript'> alert('您的files目录具有读写删除权限');</script>");
				else
					Response.Write("<script>alert('您的files目录没有读写删除权限');</script>");
			
				//调用函数检测网络空间是否支持net framework 
				if(NETFrameworkBool()==true)
					Response.Write("<script language='javascript'> alert('您的网络空间安装了NET Framework');</script>");
				else
					Response.Write("<script language='javascript'> alert('您的网络空间没有安装了NET Framework');</script>");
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
		//检测权限
		private bool FileWriteBool()
		{
			bool bl=false;
			//检测写入
			try
			{
				//在files目录里创建一个文档
				Directory.CreateDirectory(Server.MapPath("files/uploadfiles"));

				// File.CreateText overwrites any existing text.txt, so repeated visits keep a
				// single test file. Any exception from this block, including one from
				// CreateDirectory, makes the method return false.
				StreamWriter writer=File.CreateText(Server.MapPath("files/uploadfiles/text.txt"));
				writer.Write("测试目录是否有创建读写权限");
				writer.Close();
				bl=true;
			}
			catch(Exception)
			{
				bl=false;
			}
			return bl;
		}

		//检测是否支持NET Framework
		private bool NETFrameworkBool()
		{
			bool bl=false;

			// Minor and Build are joined with no dot between them, so version 2.0.50727.42 yields
			// "2.050727.42".
			string strVersion=System.Environment.Version.Major+ "."+ 
				System.Environment.Version.Minor + 
				System.Environment.Version.Build + "." + 
				System.Environment.Version.Revision;
			// The built string always contains its dots, so this condition holds and the method
			// returns true whenever Environment.Version can be read.
			if(strVersion.Length !=0 || strVersion !=null)
			{
				bl=true;
			}
			else
			{
				bl=false;
			}
			return bl;
		}
	}

}
