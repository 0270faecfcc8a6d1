<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Distributions1.aspx.cs" Inherits="midaLor.Distributions1" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Distributions</title>
</head>
<body>
    <form id="form1" runat="server">
        <table>
            <tr><td>Instance</td><td><input type="text" id="instanceID" runat="server" /></td></tr>
            <tr><td>Function</td><td><input type="text" id="functionID" runat="server" /></td></tr>
            <tr><td>Module</td><td><input type="text" id="moduleID" runat="server" /></td></tr>
            <tr><td>AUTO_ID</td><td><input type="text" id="autoID" runat="server" /></td></tr>
        </table>
        <asp:Button ID="Button1" runat="server" Text="Run" OnClick="Button1_Click" />
        <asp:Button ID="Button2" runat="server" Text="Clear audit" OnClick="Button2_Click" />
        <asp:Button ID="Button3" runat="server" Text="-" OnClick="Button3_Click" />
        <asp:Button ID="Button4" runat="server" Text="Content DB details" OnClick="Button4_Click" />
        <asp:PlaceHolder ID="PlaceHolder1" runat="server" />
        <asp:PlaceHolder ID="PlaceHolder2" runat="server" />
        <asp:PlaceHolder ID="PlaceHolder3" runat="server" />
    </form>
</body>
</html>
