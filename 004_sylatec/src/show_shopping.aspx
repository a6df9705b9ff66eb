<%@ Page language="c#" Codebehind="Show_Shopping.aspx.cs" AutoEventWireup="false" Inherits="sylatec.Show_Shopping" %>
