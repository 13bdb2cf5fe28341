// Stand-in for ServiceStack.DataAnnotations (ServiceStack.OrmLite is not served here): the attributes the storage models use.
using System;

namespace ServiceStack.DataAnnotations
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class AutoIncrementAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ForeignKeyAttribute : Attribute
    {
        public ForeignKeyAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; }
        public string OnDelete { get; set; }
        public string OnUpdate { get; set; }
    }
}
