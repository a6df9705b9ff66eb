<%@ Page language="c#" Codebehind="Show_Count.aspx.cs" AutoEventWireup="false" Inherits="sylatec.Show_Count" %>
