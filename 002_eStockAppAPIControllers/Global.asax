<%@ Application Codebehind="Global.asax.cs" Inherits="eStockApp_API.WebApiApplication" Language="C#" %>
