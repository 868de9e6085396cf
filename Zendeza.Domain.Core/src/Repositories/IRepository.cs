/*
 * Generic store of entities keyed by identifier: add, list all, look up by ID, update, remove, and
 * query with an expression filter.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Zendeza.Domain.Core.Repositories
{
    public interface IRepository<T, TId>
    {
        bool IsReadOnly { get; }
        T Add(T t);
        List<T> GetAll();
        T GetByID(TId ID);
        void Update(T t);
        void Remove(T t);
        IEnumerable<T> Find(Expression<Func<T, bool>> filter);
    }
}
