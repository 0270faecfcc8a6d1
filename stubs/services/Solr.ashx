<%@ WebHandler Language="C#" CodeBehind="Solr.ashx.cs" Class="Stubs.Solr" %>
