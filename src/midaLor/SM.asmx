<%@ WebService Language="C#" CodeBehind="SM.asmx.cs" Class="midaLor.SM" %>
