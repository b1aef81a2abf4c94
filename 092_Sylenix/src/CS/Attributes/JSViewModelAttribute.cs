using System;

namespace Sylenix.CS.Attributes
{
    /// <summary>
    /// Names a controller and a get method for a class. Both are optional.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class JSViewModelAttribute : Attribute
    {
        public string Controller { get; set; }

        public string GetMethod { get; set; }
    }
}
