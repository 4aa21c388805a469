<%@ Application Codebehind="Global.asax.cs" Inherits="MusicCloud.MvcApplication" Language="C#" %>
