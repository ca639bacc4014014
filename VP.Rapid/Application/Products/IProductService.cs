using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using VP.Rapid.Domain.Products;

namespace VP.Rapid.Application.Products
{
    /// <summary>
    /// The staged products of the Rapid tasks; the site resolves it through StructureMap's ObjectFactory.
    /// </summary>
    public interface IProductService
    {
        IEnumerable<Product> Retrieve(Expression<Func<Product, bool>> predicate, int startRowIndex, int maximumRows, Expression<Func<Product, object>> orderByPredicate, bool isAscending);

        int Count(Expression<Func<Product, bool>> predicate);

        Product GetProductByTaskSourceRowId(int taskId, int sourceRowId);
    }
}
