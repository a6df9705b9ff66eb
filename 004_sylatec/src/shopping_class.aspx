<%@ Page language="c#" Codebehind="Shopping_Class.aspx.cs" AutoEventWireup="false" Inherits="sylatec.Shopping_Class" %>
