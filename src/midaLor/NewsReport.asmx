<%@ WebService Language="C#" CodeBehind="NewsReport.asmx.cs" Class="midaLor.NewsReport" %>
