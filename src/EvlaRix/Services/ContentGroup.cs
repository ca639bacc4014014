/*
 * Plain mutable data holder pairing a group name with an integer content type.
 */
using System;

namespace EvlaRix.Services
{
    public class ContentGroup
    {
        public String GroupName { get; set; }
        public int ContentType { get; set; }
    }
}
