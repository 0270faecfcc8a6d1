<%@ Application Codebehind="Global.asax.cs" Inherits="midaLor.Global" Language="C#" %>
