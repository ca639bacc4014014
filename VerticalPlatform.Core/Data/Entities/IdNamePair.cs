using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An id and a name, for the pages' scripts.
    /// </summary>
    [Serializable]
    public class IdNamePair
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
