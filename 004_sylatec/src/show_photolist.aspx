<%@ Page language="c#" Codebehind="Show_PhotoList.aspx.cs" AutoEventWireup="false" Inherits="sylatec.Show_PhotoList" %>
