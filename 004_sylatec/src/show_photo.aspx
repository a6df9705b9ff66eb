<%@ Page language="c#" Codebehind="Show_Photo.aspx.cs" AutoEventWireup="false" Inherits="sylatec.Show_Photo" %>
