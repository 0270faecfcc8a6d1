<%@ WebService Language="C#" CodeBehind="SMSocial.asmx.cs" Class="midaLor.SMSocial" %>
