<%@ WebHandler Language="C#" CodeBehind="Relay.ashx.cs" Class="Stubs.Relay" %>
