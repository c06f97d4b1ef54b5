<%@ Page Language="C#" %>
<%-- Stand-in start page of the product installed into a site. --%>
<html><body><h1>Start page</h1></body></html>
