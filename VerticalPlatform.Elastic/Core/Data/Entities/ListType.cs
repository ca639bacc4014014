namespace VerticalPlatform.Elastic.Core.Data.Entities
{
    /// <summary>
    /// How the index lists a fixed guided browse's search group; the values are those of VerticalPlatform.Core.Data.Entities.ListType (LinkList: the option list, List: the alphabetical index).
    /// </summary>
    public enum ListType
    {
        LinkList = 1,
        List = 2
    }
}
