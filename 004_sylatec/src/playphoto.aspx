<%@ Page language="c#" Codebehind="playphoto.aspx.cs" AutoEventWireup="false" Inherits="sylatec.playphoto" %>
<html>
<head>
<title>幻灯片播放</title>
<script language="javascript">
var bannerAD = new Array();
var bannerADlink = new Array();
var bannerImgB = new Array();
var bannerImgR = new Array();
<%= str_javascript %>
var adNum = 0;
function nextAd()
{
	if (bannerAD.length == 0) return;
	document.getElementById("bannerADrotator").src = bannerAD[adNum];
	document.getElementById("bannerADlink").href = bannerADlink[adNum];
	adNum = (adNum + 1) % bannerAD.length;
	setTimeout(nextAd, 3000);
}
</script>
</head>
<body onload="nextAd()">
<div align="center">
<a id="bannerADlink" href="#" target="_blank"><img id="bannerADrotator" src="" border="0"></a>
</div>
</body>
</html>
