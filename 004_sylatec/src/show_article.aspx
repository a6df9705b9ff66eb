<%@ Page language="c#" Codebehind="show_Article.cs" AutoEventWireup="false" Inherits="sylatec.show_Article" %>
