<%@ Page language="c#" Codebehind="Show_LogPhotos.aspx.cs" AutoEventWireup="false" Inherits="sylatec.Show_LogPhotos" %>
