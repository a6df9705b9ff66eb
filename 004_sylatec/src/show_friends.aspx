<%@ Page language="c#" Codebehind="Show_Friends.aspx.cs" AutoEventWireup="false" Inherits="sylatec.Show_Friends" %>
