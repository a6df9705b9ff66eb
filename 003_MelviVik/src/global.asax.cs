using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;

namespace MelviVik
{
	/// <summary>
	/// Summary description for Global.
	/// </summary>
	public class Global : System.Web.HttpApplication
	{

		#region Component Designer generated code
		private System.ComponentModel.IContainer components = null;
		
		/// <summary>
		/// Runs InitializeComponent on every construction so that components is created.
		/// </summary>
		public Global()
		{
			InitializeComponent();
		}	
		
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary>
		/// This and the other application and session event handlers are empty, so they add no
		/// behaviour to the site.
		/// </summary>
		public void Application_Start(Object sender, EventArgs e)
		{

		}
 
		public void Session_Start(Object sender, EventArgs e)
		{

		}
 
		public void Application_BeginRequest(Object sender, EventArgs e)
		{

		}
 
		public void Application_AuthenticateRequest(Object sender, EventArgs e)
		{

		}
 
		public void Application_Error(Object sender, EventArgs e)
		{

		}
 
		public void Session_End(Object sender, EventArgs e)
		{

		}

		public void Application_End(Object sender, EventArgs e)
		{

		}
	}
}
