using System.Collections.Generic;

namespace VerticalPlatform.Admin.Web.UI.BulkEmail
{
    /// <summary>
    /// The fields that a segment rule of one kind may name.
    /// </summary>
    public class FieldInformation
    {
        public FieldInformation()
        {
            this.Fields = new List<Field>();
        }

        public List<Field> Fields { get; set; }
    }
}
