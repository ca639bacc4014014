using VP.Rapid.Domain.Tasks;

namespace VP.Rapid.Application.Tasks
{
    /// <summary>
    /// Keeps the Rapid tasks; the site resolves it through StructureMap's ObjectFactory.
    /// </summary>
    public interface ITaskService
    {
        void Save(Task task);
    }
}
