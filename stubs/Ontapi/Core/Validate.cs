// Stands in for the controller client library's field attributes (GaldaLor.Ontapi, not available here):
// they mark the fields a call requires and the ranges of its numbers.
using System;

namespace GaldaLor.Ontapi.Validate
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class RequiredAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(long minimum, long maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public long Minimum { get; private set; }
        public long Maximum { get; private set; }
    }
}
