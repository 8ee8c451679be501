/*
 * Combines several SimpleAttribute checks so that the property passes when at least one of them
 * passes; when all fail, the errors of every check are joined into this attribute's Error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataONTAP.SystemSetup.MVVM.ViewModel;

namespace DataONTAP.SystemSetup.MVVM.Validation
{
    public class ValidIfAnyAttribute : SimpleAttribute
    {
        private readonly List<SimpleAttribute> _attributes = new List<SimpleAttribute>();

        public ValidIfAnyAttribute(params Type[] attributes)
            : base("")
        {
            if (attributes != null && attributes.Length > 0)
            {
                // Types that do not derive from SimpleAttribute are dropped without an error; the
                // rest are created by Activator with no arguments.
                _attributes = attributes.ToList().Where(attr => attr.IsSubclassOf(typeof (SimpleAttribute)))
                                        .Select(attr => (SimpleAttribute) Activator.CreateInstance(attr))
                                        .ToList();
            }
        }

        public override bool IsValid(ValidationProperty property)
        {
            if (_attributes.All(attr => !attr.IsValid(property)))
            {
                // Each failing check's message goes on its own line, separated by CRLF, in the
                // order the types were given.
                Error = string.Join("\r\n", _attributes.Select(attr => attr.Error).ToArray());
                return false;
            }
            return true;
        }
    }
}
