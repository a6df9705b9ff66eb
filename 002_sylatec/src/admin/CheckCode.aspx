<%@ Page language="c#" Codebehind="CheckCode.cs" AutoEventWireup="false" Inherits="sylatec.admin.CheckCode" %>
