using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using VP.Rapid.Domain.Tasks;

namespace VP.Rapid.Application.Tasks
{
    /// <summary>
    /// Keeps the Rapid tasks; the site resolves it through StructureMap's ObjectFactory.
    /// </summary>
    public interface ITaskService
    {
        void Save(Task task);

        Task RetrieveById(int id);

        IEnumerable<Task> Retrieve(Expression<Func<Task, bool>> predicate, int startRowIndex, int maximumRows, Expression<Func<Task, object>> orderByPredicate, bool isAscending);

        int Count(Expression<Func<Task, bool>> predicate);
    }
}
