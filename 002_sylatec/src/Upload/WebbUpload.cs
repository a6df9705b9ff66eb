/*
 * Wraps the file posted in the current request. GetUploadFile returns an UploadFile around the
 * named field, or null when nothing was chosen. RegisterProgressBar only switches the button's
 * form to multipart encoding, so that file fields are posted at all.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;

namespace sylatec.Upload
{
	/// <summary>
	/// 上传组件：从当前请求中取出上传的文件。
	/// </summary>
	public class WebbUpload
	{
		public WebbUpload()
		{
		}

		//取得表单字段中的上传文件，字段没有文件时返回 null
		public UploadFile GetUploadFile(string fieldName)
		{
			HttpPostedFile file = HttpContext.Current.Request.Files[fieldName];
			// An empty file input still posts a part with an empty file name, so both a null name
			// and an empty name count as no upload.
			if (file == null || file.FileName == null || file.FileName.Length == 0)
				return null;
			return new UploadFile(file);
		}

		//注册组件：按钮所在的表单以 multipart/form-data 提交文件
		public void RegisterProgressBar(Button button)
		{
			if (button != null && button.Page != null && button.Page.Form != null)
				button.Page.Form.Enctype = "multipart/form-data";
		}
	}

	/// <summary>
	/// 上传的文件。
	/// </summary>
	public class UploadFile
	{
		private HttpPostedFile file;

		public UploadFile(HttpPostedFile file)
		{
			this.file = file;
		}

		//客户端的完整文件名
		public string ClientFullPathName
		{
			get { return file.FileName; }
		}

		public string ContentType
		{
			get { return file.ContentType; }
		}

		//文件大小（字节）
		public long FileSize
		{
			get { return file.ContentLength; }
		}

		public void SaveAs(string path)
		{
			file.SaveAs(path);
		}
	}
}
