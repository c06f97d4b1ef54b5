<%@ Page Language="C#" %>
<%@ Register TagPrefix="install" Namespace="EPiServer.Install" Assembly="EPiServer.Install" %>
<%-- The library's UpdateView control in its web host; its Url comes from web.config. --%>
<script runat="server">
	protected void Page_Init(object sender, EventArgs e)
	{
		Updates.Url = System.Configuration.ConfigurationManager.AppSettings["UpdateServiceUrl"];
	}
</script>
<html>
<head>
	<title>UpdateView</title>
	<%-- The control leaves its texts to the host's translation: show the keys. --%>
	<style>[translate]::after { content: attr(translate); }</style>
</head>
<body>
	<form runat="server">
		<install:UpdateView id="Updates" runat="server" />
	</form>
</body>
</html>
