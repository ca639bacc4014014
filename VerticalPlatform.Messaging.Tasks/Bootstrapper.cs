using StructureMap;
using VP.Rapid.Application.Products;
using VP.Rapid.Application.Tasks;

namespace VerticalPlatform.Messaging.Tasks
{
    /// <summary>
    /// Registers the Rapid services that the product upload pages ask StructureMap's ObjectFactory for (web/Global.asax calls it at
    /// start).
    /// </summary>
    public static class Bootstrapper
    {
        public static void BootstrapStructureMap()
        {
            ObjectFactory.Initialize(x =>
            {
                x.For<ITaskService>().Use<TaskService>();
                x.For<IProductService>().Use<ProductService>();
                x.For<IModelService>().Use<ModelService>();
                x.For<ISpecificationService>().Use<SpecificationService>();
            });
        }
    }
}
