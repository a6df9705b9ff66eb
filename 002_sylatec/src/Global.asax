<%@ Application Codebehind="Global.asax.cs" Inherits="sylatec.Global" %>
