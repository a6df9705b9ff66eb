<%@ Page language="c#" Codebehind="Photo_Class.aspx.cs" AutoEventWireup="false" Inherits="sylatec.Photo_Class" %>
