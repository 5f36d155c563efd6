// Stand-in for the Odin serializer's attribute (Sirenix.Serialization), which no registry serves.
using System;

namespace Sirenix.Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class OdinSerializeAttribute : Attribute
    {
    }
}
