<%@ Page language="c#" Codebehind="Show_Files.aspx.cs" AutoEventWireup="false" Inherits="sylatec.Show_Files" %>
