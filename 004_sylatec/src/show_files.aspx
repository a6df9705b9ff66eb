<%@ Page language="c#" Codebehind="Show_Files.2.aspx.cs" AutoEventWireup="false" Inherits="sylatec.Show_Files" %>
