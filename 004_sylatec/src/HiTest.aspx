<%@ Page language="c#" Codebehind="HiTest.aspx.cs" AutoEventWireup="false" Inherits="sylatec.HiTest" %>
