<%@ WebService Language="C#" CodeBehind="MailService.asmx.cs" Class="Stubs.MailService" %>
