<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebForm2.aspx.cs" Inherits="midaLor.WebForm2" %>
<!DOCTYPE html>
<html>
<head><title>Words count</title></head>
<body>
    <form id="form1" runat="server">
        <textarea id="txtWords" runat="server" rows="6" cols="60"></textarea>
        <input type="button" id="btnCount" runat="server" value="Count" />
        <input type="text" id="txtCount" runat="server" />
    </form>
</body>
</html>
