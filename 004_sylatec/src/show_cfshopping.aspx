<%@ Page language="c#" Codebehind="Show_CFShopping.cs" AutoEventWireup="false" Inherits="sylatec.Show_CFShopping" %>
