<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebForm1.aspx.cs" Inherits="midaLor.WebForm1" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title>Crawler console</title>
</head>
<body>
    <form id="form1" runat="server">
        <table>
            <tr><td><asp:Label ID="Label1" runat="server" Text="SM_D_ID" /></td><td><asp:TextBox ID="TextBox1" runat="server" /></td></tr>
            <tr><td><asp:Label ID="Label2" runat="server" Text="AUTO_ID" /></td><td><asp:TextBox ID="TextBox2" runat="server" /></td></tr>
            <tr><td><asp:Label ID="Label3" runat="server" Text="Screen name" /></td><td><asp:TextBox ID="TextBox3" runat="server" /></td></tr>
            <tr><td><asp:Label ID="Label4" runat="server" Text="From (last update)" /></td><td><asp:TextBox ID="TextBox4" runat="server" /></td></tr>
            <tr><td><asp:Label ID="Label7" runat="server" Text="To" /></td><td><asp:TextBox ID="TextBox5" runat="server" /></td></tr>
            <tr><td><asp:Label ID="Label8" runat="server" Text="Post type" /></td><td>
                <asp:DropDownList ID="DropDownList3" runat="server">
                    <asp:ListItem Value="1">1 User</asp:ListItem>
                    <asp:ListItem Value="2">2 Wall</asp:ListItem>
                    <asp:ListItem Value="3">3 Friends</asp:ListItem>
                    <asp:ListItem Value="4">4 Followers</asp:ListItem>
                    <asp:ListItem Value="5">5 Community users</asp:ListItem>
                    <asp:ListItem Value="6">6 Community wall</asp:ListItem>
                    <asp:ListItem Value="7">7 Albums</asp:ListItem>
                    <asp:ListItem Value="8">8 Album photos</asp:ListItem>
                </asp:DropDownList></td></tr>
            <tr><td><asp:Label ID="Label5" runat="server" Text="Module" /></td><td>
                <asp:DropDownList ID="DropDownList2" runat="server">
                    <asp:ListItem Value="1">Facebook</asp:ListItem>
                    <asp:ListItem Value="2">Twitter</asp:ListItem>
                    <asp:ListItem Value="3">Instagram</asp:ListItem>
                    <asp:ListItem Value="4">YouTube</asp:ListItem>
                    <asp:ListItem Value="5">News</asp:ListItem>
                    <asp:ListItem Value="6">Mails</asp:ListItem>
                    <asp:ListItem Value="16">Vk</asp:ListItem>
                    <asp:ListItem Value="17">Foursquare</asp:ListItem>
                </asp:DropDownList></td></tr>
            <tr><td><asp:Label ID="Label6" runat="server" Text="Function" /></td><td>
                <asp:DropDownList ID="DropDownList1" runat="server">
                    <asp:ListItem Value="28">28 Facebook posts</asp:ListItem>
                    <asp:ListItem Value="20">20 Facebook details</asp:ListItem>
                    <asp:ListItem Value="43">43 Tweets</asp:ListItem>
                    <asp:ListItem Value="19">19 Twitter details</asp:ListItem>
                    <asp:ListItem Value="91">91 Twitter details EX</asp:ListItem>
                    <asp:ListItem Value="911">911 Twitter details EX</asp:ListItem>
                    <asp:ListItem Value="912">912 Twitter details EX2</asp:ListItem>
                    <asp:ListItem Value="10">10 Twitter followers</asp:ListItem>
                    <asp:ListItem Value="11">11 Twitter following</asp:ListItem>
                    <asp:ListItem Value="24">24 Instagram media</asp:ListItem>
                    <asp:ListItem Value="40">40 News feeds</asp:ListItem>
                    <asp:ListItem Value="58">58 News channels</asp:ListItem>
                    <asp:ListItem Value="201">201 Mails</asp:ListItem>
                    <asp:ListItem Value="902">902 YouTube feeds</asp:ListItem>
                    <asp:ListItem Value="551">551 VK user</asp:ListItem>
                    <asp:ListItem Value="552">552 VK wall</asp:ListItem>
                    <asp:ListItem Value="553">553 VK friends</asp:ListItem>
                    <asp:ListItem Value="554">554 VK followers</asp:ListItem>
                    <asp:ListItem Value="555">555 VK community users</asp:ListItem>
                    <asp:ListItem Value="556">556 VK community wall</asp:ListItem>
                    <asp:ListItem Value="557">557 VK albums</asp:ListItem>
                    <asp:ListItem Value="558">558 VK album photos</asp:ListItem>
                    <asp:ListItem Value="87">87 Foursquare user details</asp:ListItem>
                    <asp:ListItem Value="88">88 Foursquare venue photos</asp:ListItem>
                    <asp:ListItem Value="89">89 Foursquare venue feedback</asp:ListItem>
                    <asp:ListItem Value="90">90 Foursquare venue details</asp:ListItem>
                </asp:DropDownList></td></tr>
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
