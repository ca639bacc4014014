using System;

namespace VP.Rapid.Domain.Common
{
    /// <summary>
    /// A list of Rapid entities (the staged rows of an upload and what they hold, a page of tasks with the count of all in TotalCount).
    /// </summary>
    [Serializable]
    public class EntityCollection<T> : VerticalPlatform.Core.Data.EntityCollection<T>
    {
    }
}
