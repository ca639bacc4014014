<%@ Application Language="C#" %>
<script runat="server">
    // Registers the classes that the pages ask StructureMap's ObjectFactory for.
    void Application_Start(object sender, EventArgs e)
    {
        StructureMap.ObjectFactory.Initialize(x => x.For<VP.Rapid.Application.Tasks.ITaskService>().Use<VP.Rapid.Application.Tasks.TaskService>());
    }
</script>
