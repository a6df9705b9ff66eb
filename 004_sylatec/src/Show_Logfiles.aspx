<%@ Page language="c#" Codebehind="Show_Logfiles.aspx.cs" AutoEventWireup="false" Inherits="sylatec.Show_Logfiles" %>
<script language="javascript">
function MM_openBrWindow(url)
{
	window.open(url, "fileplay", "width=420,height=380,resizable=yes");
}
</script>
