<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebForm3.aspx.cs" Inherits="midaLor.WebForm3" %>
<!DOCTYPE html>
<html>
<head><title>Solr insert</title></head>
<body>
    <form id="form1" runat="server">
        <p>A sample record was posted to the Solr insert service.</p>
    </form>
</body>
</html>
