<%@ Page language="c#" Codebehind="Show_Logfiles.aspx.cs" AutoEventWireup="false" Inherits="sylatec.Show_Logfiles" %>
