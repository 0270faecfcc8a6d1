<%@ WebService Language="C#" CodeBehind="Main.asmx.cs" Class="midaLor.Main" %>
