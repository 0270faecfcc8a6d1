<%@ WebHandler Language="C#" CodeBehind="SolrDataInsert.ashx.cs" Class="Stubs.SolrDataInsert" %>
