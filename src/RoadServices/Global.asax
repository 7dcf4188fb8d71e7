<%@ Application Codebehind="Global.asax.cs" Inherits="RoadServices.MvcApplication" Language="C#" %>
