using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using VP.Rapid.Domain.Products;

namespace VP.Rapid.Application.Products
{
    /// <summary>
    /// The staged models of the Rapid tasks; the site resolves it through StructureMap's ObjectFactory.
    /// </summary>
    public interface IModelService
    {
        IEnumerable<Model> Retrieve(Expression<Func<Model, bool>> predicate, int startRowIndex, int maximumRows, Expression<Func<Model, object>> orderByPredicate, bool isAscending);

        int Count(Expression<Func<Model, bool>> predicate);
    }
}
