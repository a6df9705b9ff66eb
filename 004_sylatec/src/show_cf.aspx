<%@ Page language="c#" Codebehind="Show_CF.cs" AutoEventWireup="false" Inherits="sylatec.Show_CF" %>
