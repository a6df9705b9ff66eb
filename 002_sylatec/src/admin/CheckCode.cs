/*
 * Serves a verification image. Page_Load calls GenerateCheckCode, which builds a four-character
 * code, adds it to the response as the CheckCode cookie and returns it. CreateCheckCodeImage then
 * draws that code on a small noisy GIF and writes the bytes as the response body.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace sylatec.admin
{
	/// <summary>
	/// CheckCode 的摘要说明。
	/// </summary>
	public class CheckCode : System.Web.UI.Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
			CreateCheckCodeImage(GenerateCheckCode());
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

		/// <summary>
		/// 产生4位随机验证码
		/// </summary>
		/// <returns></returns>
		public string GenerateCheckCode()
		{
			int number;
			char code;
			string checkCode = String.Empty;

			// The four rounds each draw a fresh 32-bit value from RNGCryptoServiceProvider.
			System.Security.Cryptography.RNGCryptoServiceProvider random = new System.Security.Cryptography.RNGCryptoServiceProvider();
			byte[] buffer = new byte[4];

			//循环产生四个随机的送代码
			for (int i=0;i<4;i++)
			{
				random.GetBytes(buffer);
				// Masking the sign bit keeps number non-negative. An even number gives an even
				// digit (0, 2, 4, 6 or 8), and an odd number gives 'A' plus an odd offset (B, D, F
				// and so on up to Z). For example, 12 gives '2' and 7 gives 'H'.
				number = BitConverter.ToInt32(buffer,0) & 0x7FFFFFFF;
				if(number % 2 ==0)
					code = (char)('0' + (char)(number % 10));
				else
					code = (char)('A' + (char)(number % 26));
				checkCode +=code.ToString();
			}

			System.Web.HttpCookie cook = new HttpCookie("CheckCode",checkCode); 
			
			Response.Cookies.Add(cook);
			return checkCode;
		}

		/// <summary>
		/// 根据生成的验证码，生成图片
		/// </summary>
		/// <param name="checkCode">验证码</param>
		public void CreateCheckCodeImage(string checkCode)
		{
			if(checkCode == null || checkCode.Trim() == String.Empty)
				return;
			// Width is 12.5 pixels per character rounded up, so four characters give 50. Height is
			// fixed at 22.
			Bitmap image = new Bitmap((int)Math.Ceiling(checkCode.Length*12.5),22);
			Graphics g  = Graphics.FromImage(image);
			try
			{
				//滋加一个随机数字发生器
				Random random = new Random();
				//清空背景
				g.Clear(Color.White);
				//滋加噪音
				for (int i=0;i<60;i++)
				{
					int x = random.Next(image.Width);
					int y = random.Next(image.Height);
					// Random.Next() never sets the sign bit, so the alpha of each noise pixel is
					// at most 127.
					image.SetPixel(x,y,Color.FromArgb(random.Next()));
				}
				//描绘验证码
				Font font = new Font("Arial",12,(FontStyle.Bold | FontStyle.Italic));
				LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(0,0,image.Width,image.Height),Color.Blue,Color.DarkRed,1.2f,true);
				g.DrawString(checkCode,font,brush,2,2);
				//画一个边框
				g.DrawRectangle(new Pen(Color.Silver),0,0,image.Width -1,image.Height-1);
				//将生成的图片发送到客户端
				MemoryStream ms = new MemoryStream();
				image.Save(ms,System.Drawing.Imaging.ImageFormat.Gif);
				// ClearContent drops any buffered page output so that only the GIF bytes are sent.
				// The cookie added earlier is a header and is kept.
				Response.ClearContent();
				Response.ContentType = "image/Gif";
				Response.BinaryWrite(ms.ToArray());

			}
			finally
			{
				// The finally block releases the graphics object and the bitmap even if drawing or
				// saving throws.
				g.Dispose();
				image.Dispose();
			}



		}
	}
}
