<%@ Application Language="C#" %>
<script runat="server">
    // Registers the classes that the pages ask StructureMap's ObjectFactory for.
    void Application_Start(object sender, EventArgs e)
    {
        VerticalPlatform.Messaging.Tasks.Bootstrapper.BootstrapStructureMap();
    }
</script>
