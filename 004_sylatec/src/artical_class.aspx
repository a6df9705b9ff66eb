<%@ Page language="c#" Codebehind="Article_Class.cs" AutoEventWireup="false" Inherits="sylatec.Article_Class" %>
