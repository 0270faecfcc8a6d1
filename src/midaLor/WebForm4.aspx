<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SolrRequest.cs" Inherits="midaLor.WebForm4" %>
<!DOCTYPE html>
<html>
<head><title>Push SM photos</title></head>
<body>
    <form id="form1" runat="server">
        <p>Photo ids of the index records were rewritten (see the trace).</p>
    </form>
</body>
</html>
