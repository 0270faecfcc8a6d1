<%@ WebService Language="C#" CodeBehind="Service.asmx.cs" Class="Stubs.Service" %>
