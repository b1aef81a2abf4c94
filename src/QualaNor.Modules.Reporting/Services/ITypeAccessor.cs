/*
 * Contract that exposes a read-only collection of Type objects through its Types property.
 */
using System;
using System.Collections.Generic;

namespace QualaNor.Modules.Reporting.Services
{
    public interface ITypeAccessor
    {
        public IReadOnlyCollection<Type> Types { get; }
    }
}
