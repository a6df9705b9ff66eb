/*
 * Admin page for the article class list in sylatec_article_class: it shows classes in a DataGrid
 * ordered by class_id_sort and lets the admin add, rename, delete and move them up or down. The
 * edit, up and down grid buttons change no data themselves; they redirect back to this page with
 * action, a_id and class in the query string, and isFirstload acts on those values on the next
 * load. Rename reuses the same text box and submit button, whose caption decides in submit1_Click
 * whether a class is added or renamed. uporder renumbers class_id_sort to 1..n so adding, deleting
 * and the swaps can rely on consecutive values.
 */
using System; 
using System.Data; 
using System.Data.OleDb; 
using System.Web.UI.WebControls; 
 

namespace sylatec.admin
{
 public class Article_Subject : System.Web.UI.Page 
 { 
  
  
  protected System.Web.UI.WebControls.DataGrid DataGrid1; 
  protected System.Web.UI.WebControls.TextBox textfiled; 
  protected System.Web.UI.WebControls.Button submit1; 

  /// <summary>
  /// DataReader hands back an open reader that each caller closes itself, and OleDbCommand gives an
  /// int that the handlers treat as success when non-zero.
  /// </summary>
  DataBaseAccess.AccessDataBase accdb=new DataBaseAccess.AccessDataBase(); 
  protected System.Web.UI.WebControls.Label Message; 
  protected System.Web.UI.HtmlControls.HtmlForm Form1; 

   


  private void Page_Load(object sender, System.EventArgs e)
  { 
   // 在此处放置为设置每页上的用户控件初始化的用户代码 
   if(Request.Cookies["login"]!=null) 
   { 
    System.Web.HttpCookie mycookies=Request.Cookies["login"]; 
        
    // Counts admin rows with the cookie's id, and above 0 counts as logged in; a cookie value that
    // is not an integer makes Convert.ToInt32 throw here.
    int  int_admin=accdb.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id="+System.Convert.ToInt32(Server.HtmlDecode(mycookies.Value.ToString())));

    if(int_admin>0) 
    
    {   Message.Text="";
     
     if(!Page.IsPostBack) 
     {
      
      
      BindDataList(); 
     }
     // Runs on every request, postbacks included, after the grid is bound on a first load, so any
     // action in the query string is applied whenever the page comes up with it.
     isFirstload();
     
    } 
    else 
    Response.Redirect("admin_login.aspx"); 
   } 
   else 
   { 
    Response.Redirect("admin_login.aspx"); 
   } 
  }
 


  #region Web 窗体设计器生成的代码 
  /// <summary>
  /// InitializeComponent runs before base.OnInit so the grid, button and Load handlers are wired
  /// before those events are raised.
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
   this.submit1.Click += new System.EventHandler(this.submit1_Click); 
   this.DataGrid1.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.DataGrid1_ItemCommand); 
   this.DataGrid1.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.DataGrid1_DeleteCommand); 
   this.DataGrid1.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.DataGrid1_ItemDataBound); 
   this.Load += new System.EventHandler(this.Page_Load); 
  } 

  #endregion 

  #region 数据绑定
  private void BindDataList()
  { 
   string sql="select class_id,class_id_sort,class_name from sylatec_article_class order by class_id_sort"; 
   DataSet ds=accdb.ExceExecuteNonQuery(sql,"sylatec_article_class"); 
   DataGrid1.DataSource=null; 
   DataGrid1.DataSource=ds.Tables["sylatec_article_class"].DefaultView; 
        // DataKeyField set to class_id lets the delete and command handlers read each row's id
        // through DataKeys by item index.
        DataGrid1.DataKeyField = "class_id";
   DataGrid1.DataBind(); 
  } 
  #endregion

  #region 鼠标移动表格
  // 鼠标移过时显示效果   
  private void DataGrid1_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
  {
   // Only data rows get the hover colours and the delete confirm, since header and footer rows
   // hold no Imagebtn_del.
   if(e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
   {
    e.Item.Attributes.Add("onMouseOver","this.style.backgroundColor='#C1C7E8';this.style.cursor='hand';");   
    e.Item.Attributes.Add("onMouseOut","this.style.backgroundColor='';this.style.cursor='hand';"); 
    System.Web.UI.WebControls.ImageButton m_btn_del=(System.Web.UI.WebControls.ImageButton)e.Item.FindControl("Imagebtn_del");    
    // Returning the confirm result from onclick cancels the postback when the admin answers no.
    m_btn_del.Attributes.Add("onclick","return confirm('你确定删除这条记录吗?(不可恢复)');");  
   }
  }
  #endregion

  #region 序列分类排序
  //序列分类排序
  private void uporder()
  {
   // Reads the class ids in current class_id_sort order and rewrites their sort values as 1, 2, 3
   // and so on, closing gaps and duplicates; for example, sorts 2, 5, 9 become 1, 2, 3. The array
   // is sized from a count taken just before the read.
   int m_class_id_sort=0;
   int i=0;
   string sql_maxid="select count(class_id) from [sylatec_article_class]";
   int[] classids=new int[accdb.ExceExecuteScalar(sql_maxid)];
   string sql="select class_id from [sylatec_article_class] order by class_id_sort";
   
   OleDbDataReader dr=accdb.DataReader(sql);  
   while(dr.Read()) 
   { 
    classids[i]=System.Convert.ToInt32(dr["class_id"].ToString());
    i++; 
   }
   dr.Close(); 

   m_class_id_sort=1;
   for(int ii=0;ii<classids.Length;ii++)
   {
    // One update per class, issued in the order read, so the relative order is kept.
    string up_sql="update sylatec_article_class set class_id_sort="+m_class_id_sort+" where class_id="+classids[ii]+"";
    accdb.OleDbCommand(up_sql);
    m_class_id_sort++;
   }
  }

  #endregion

  #region 点击新增时操作
  private void submit1_Click(object sender, System.EventArgs e)
  {
   if(textfiled.Text=="")
   {  
    Message.Text="<script language='javascript'> alert('分类名称不能为空');</script>";
   }
   else
   {
     switch(submit1.Text)
     {
       case "增加新分类"://新增分类时
      {  
       // Renumbering first makes the maximum equal the class count, so the new class goes last
       // with count + 1. A maximum of 0 is treated as an empty table and gives 1.
       uporder();

       int int_MAXSORT=0;
       int int_result=0;
       string sqlMAX="select Max(class_id_sort) from sylatec_article_class";
       int_result=accdb.ExceExecuteScalar(sqlMAX);
       if(int_result==0)
        int_MAXSORT=1;
       else
        int_MAXSORT=int_result+1;
         
       string txtfiled_str=textfiled.Text.Replace("'","''"); 
       string sql="insert into sylatec_article_class ("
        +"class_name,class_id_sort) values('"
        +txtfiled_str+"',"
        +int_MAXSORT.ToString()+")";
       // A non-zero result is taken as success. On 0 no message is set, but the grid is still
       // rebound and the box cleared.
       int_result= accdb.OleDbCommand(sql); 
       if(int_result!=0)
        Message.Text="<script language='javascript'> alert('添加"
         +"分类成功');</script>";

      
       BindDataList();
       //分类名称 
       textfiled.Text=""; 
      
       break; 
      }

     case "修改分类"://修改分类时
      {
       // The id comes from the query string left by the Edit redirect; if it is missing or not an
       // integer, the click returns with no change.
       if(Request.QueryString["a_id"]==null)
        return;
       
       string a_id_str=Request.QueryString["a_id"];
       int a_id_num;
       if(!int.TryParse(a_id_str,out a_id_num))
        return;
       
       //分类名称 
       string textfiled_str =textfiled.Text.Replace("'","''"); 
       
       string sql ="update sylatec_article_class set class_name='"+textfiled_str+"'"+"where class_id="+a_id_num; 
        
       int int_result=accdb.OleDbCommand(sql); 
       if(int_result!=0) 
        Message.Text="<script language='javascript'> alert('修改成功');</script>";
       
       // Going back to the bare URL drops action and a_id from the query string.
       Response.Redirect("Article_Subject.aspx"); 
       
       BindDataList();
       //分类名称 
       textfiled.Text=""; 
      
       break; 
      }
      
   
     }
    
   } 
  }
  #endregion

  #region 点击删除

  private void DataGrid1_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
  { 
   int id=System.Convert.ToInt32(DataGrid1.DataKeys[e.Item.ItemIndex].ToString());

   string sql_updtae="update sylatec_article set a_type_id=0 where a_type_id="+id+"";

   string sql="delete * from sylatec_article_class where class_id="+id+""; 
   
   
   // Articles of the deleted class are moved to class 0 only after the delete itself succeeded,
   // and both outcomes of that update show the same message. uporder then closes the gap; for
   // example, sorts 1, 2, 3 with 2 deleted become 1, 2.
   if(accdb.ExceExecuteNonQuery(sql)) 
    if(accdb.ExceExecuteNonQuery(sql_updtae)) 
     Message.Text="<script language='javascript'> alert('删除成功');</script>";
    else
     Message.Text="<script language='javascript'> alert('删除成功');</script>"; 
   uporder();
   BindDataList(); 
   textfiled.Text=""; 

  } 
  #endregion

  #region 编辑

  /// <summary>
  /// Edit, up and down only redirect, and isFirstload does the work on the next load, reading
  /// action, a_id and, for moves, class; UrlEncode keeps the values intact in the query string.
  /// </summary>
  public void ImgBtnEdit_Click(string a_id,string CommandName)
  {
   Response.Redirect("Article_Subject.aspx?a_id="+Server.UrlEncode(a_id)+"&action="+Server.UrlEncode(CommandName));
  }

  #endregion
  #region 上移按钮 
  public void ImgBtnup_Click(string a_id,string CommandName,int class_id_sort)
  {
   Response.Redirect("Article_Subject.aspx?a_id="+Server.UrlEncode(a_id)+"&action="+Server.UrlEncode(CommandName)+"&class="+class_id_sort);
  }
  #endregion
  #region 下移按钮
  public void ImgBtndown_Click(string a_id,string CommandName,int class_id_sort)
  {
   Response.Redirect("Article_Subject.aspx?a_id="+Server.UrlEncode(a_id)+"&action="+Server.UrlEncode(CommandName)+"&class="+class_id_sort);
  }
  #endregion

  #region 列表事件 
  private void DataGrid1_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
  {
   //获取编辑，上移，下移的数据ID号 
   string class_id_1=DataGrid1.DataKeys[e.Item.ItemIndex].ToString();
   // The row's current class_id_sort is read before dispatch and passed on for up and down.
   // DataGrid raises ItemCommand for every command, delete included, so this lookup also runs
   // then.
   string sql_class="select class_id_sort from sylatec_article_class where class_id="+class_id_1;
   
   OleDbDataReader dr_class=accdb.DataReader(sql_class);  
   int int_class=0;
   // If no row is found the sort stays 0, which the up case treats as already at the top.
   if(dr_class.Read()) 
    int_class=System.Convert.ToInt32(dr_class["class_id_sort"].ToString());
   dr_class.Close();
   //编辑按钮 
   if(e.CommandName=="Edit")
   { 
    ImgBtnEdit_Click(DataGrid1.DataKeys[e.Item.ItemIndex].ToString(),"Edit"); 
   } 
   //上移按钮 
   if(e.CommandName=="up")
   { 
    ImgBtnup_Click(DataGrid1.DataKeys[e.Item.ItemIndex].ToString(),"up",int_class); 
   } 
   //下移按钮
   if(e.CommandName=="down")
   { 
    ImgBtndown_Click(DataGrid1.DataKeys[e.Item.ItemIndex].ToString(),"down",int_class); 
   } 
  } 
  #endregion 

  #region 点击分类排序时修改
  private void isFirstload()
  {
   // Does nothing without an action. Edit only fills the form, while up and down change the
   // database and then redirect.
   if(Request.QueryString["action"]==null)
    return;
   
   string action=Request.QueryString["action"];

    switch(action) 
    { 
     case"Edit"://编辑状态 
      { 
      
       if(Request.QueryString["a_id"]==null) 
        return; 
       
       string topic=Request.QueryString["a_id"]; 
       //初始化状态 
       if(topic=="") 
       { 
        //分类名称 
        textfiled.Text=""; 
        submit1.Text="增加新分类"; 
       }
       else 
       { 
        // Only on a GET is the caption switched to rename mode and the current name loaded, so a
        // postback does not overwrite what the admin typed.
        if(!Page.IsPostBack) 
        {
         submit1.Text="修改分类"; 
         
         int topic_id;
         if(!int.TryParse(topic,out topic_id))
          return;
         string sql="select class_name from sylatec_article_class where class_id="+topic_id; 
         OleDbDataReader dr=accdb.DataReader(sql); 
          
         if(dr.Read()) 
         { 
          string class_name=dr["class_name"].ToString(); 
        
          textfiled.Text=class_name; //分类名称 
         }

         dr.Close();
        } 
       
       } 
       
       break; 
      }

     case"up":
      {
       int int_old_id=0;
       int int_old_class=0;
       if(Request.QueryString["a_id"]==null)
        return;
       int_old_id=System.Convert.ToInt32(Request.QueryString["a_id"].ToString());

       if(Request.QueryString["class"]==null)
        return;
       int_old_class=System.Convert.ToInt32(Request.QueryString["class"].ToString());
       
       //交换位置,第一个不能再往上移 
       if(int_old_class-1>0)
       {
        // Swaps with the row one place above through a temporary sort value. For example, when
        // moving sort 3 up, the row at 2 goes to 9999, the row at 3 becomes 2, and the 9999 row
        // becomes 3. The parked value lets the third update find the neighbour, which works only
        // while no class already holds class_id_sort 9999.
        string sql_1="update [sylatec_article_class] set class_id_sort=9999 where class_id_sort="+(int_old_class-1);
        string sql_2="update [sylatec_article_class] set class_id_sort=class_id_sort-1 where class_id_sort="+(int_old_class);
        string sql_3="update [sylatec_article_class] set class_id_sort="+(int_old_class)+" where class_id_sort=9999";

        accdb.OleDbCommand(sql_1); 
        accdb.OleDbCommand(sql_2); 
        accdb.OleDbCommand(sql_3); 
        
       }
       // Redirecting to the bare URL removes action from the query string, so the move is not
       // applied again on the next load.
       Response.Redirect("Article_Subject.aspx");
       BindDataList();
       //分类名称 
       textfiled.Text="";

       break;
      }
     case"down":
      {
       int int_old_id=0;
       int int_old_class=0;
       if(Request.QueryString["a_id"]==null)
        return;
       int_old_id=System.Convert.ToInt32(Request.QueryString["a_id"].ToString());

       if(Request.QueryString["class"]==null)
        return;
       int_old_class=System.Convert.ToInt32(Request.QueryString["class"].ToString());
       
       
       //交换位置 
       int int_maxresult=accdb.ExceExecuteScalar("select Max(class_id_sort) from sylatec_article_class");
       // The last row, whose sort equals the maximum, is not moved; otherwise the mirror of the up
       // swap runs, so moving 2 down sends 3 to 9999, 2 to 3 and the parked row to 2.
       if(int_old_class<int_maxresult)
       {
        string sql_1="update [sylatec_article_class] set class_id_sort=9999 where class_id_sort="+(int_old_class+1);
        string sql_2="update [sylatec_article_class] set class_id_sort=class_id_sort+1 where class_id_sort="+(int_old_class);
        string sql_3="update [sylatec_article_class] set class_id_sort="+(int_old_class)+" where class_id_sort=9999";
        
        accdb.OleDbCommand(sql_1); 
        accdb.OleDbCommand(sql_2); 
        accdb.OleDbCommand(sql_3); 
       }
       
       Response.Redirect("Article_Subject.aspx");
       BindDataList();
       //分类名称 
       textfiled.Text=""; 
       break;
      }

    }//END SWITCH
    
    
  }

  #endregion


}

}
