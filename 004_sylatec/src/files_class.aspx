<%@ Page language="c#" Codebehind="Files_Class.aspx.cs" AutoEventWireup="false" Inherits="sylatec.Files_Class" %>
