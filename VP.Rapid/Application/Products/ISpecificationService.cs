using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using VP.Rapid.Domain.Products;

namespace VP.Rapid.Application.Products
{
    /// <summary>
    /// The staged specifications of the Rapid tasks' products and models; the site resolves it through StructureMap's ObjectFactory.
    /// </summary>
    public interface ISpecificationService
    {
        IEnumerable<Specification> Retrieve(Expression<Func<Specification, bool>> predicate);

        int Count(Expression<Func<Specification, bool>> predicate);
    }
}
