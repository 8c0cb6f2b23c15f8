<%@ Application Codebehind="Global.asax.cs" Inherits="BraveNix.MvcApplication" Language="C#" %>
