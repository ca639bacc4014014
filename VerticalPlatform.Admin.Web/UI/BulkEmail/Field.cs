/*
 * Turns a user field entity and its options into a plain object for the rule editor's script: the
 * constructor starts an empty option list, and GetField copies the id, text and numeric kind, then
 * rebuilds the options as id-name pairs.
 */
using System.Collections.Generic;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Admin.Web.UI.BulkEmail
{
    /// <summary>
    /// A user field as the rule editor's script shows it: its name, kind and options.
    /// </summary>
    public class Field
    {
        public Field()
        {
            this.Options = new List<IdNamePair>();
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public int TypeId { get; set; }

        public List<IdNamePair> Options { get; set; }

        public void GetField(VerticalPlatform.Core.Data.Entities.Field entity, FieldOptionCollection fieldOptions)
        {
            this.Id = entity.Id;
            this.Name = entity.FieldText;
            this.TypeId = (int)entity.FieldType;
            // Clearing first means a second call on the same object replaces the options rather
            // than duplicating them.
            this.Options.Clear();
            foreach (FieldOption option in fieldOptions)
            {
                this.Options.Add(new IdNamePair { Id = option.Id, Name = option.FieldOptionValue });
            }
        }
    }
}
