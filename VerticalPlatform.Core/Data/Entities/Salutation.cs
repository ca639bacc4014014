using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A salutation (Mr, Ms ...) (table salutation).
    /// </summary>
    [Serializable]
    public class Salutation
    {
        public int Id { get; set; }

        public string Text { get; set; }
    }
}
