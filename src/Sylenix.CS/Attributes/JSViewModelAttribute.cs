using System;

namespace Sylenix.CS.Attributes
{
    /// <summary>
    /// Names a controller and a get method for a class. Both are optional.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class JSViewModelAttribute : Attribute
    {
        public JSViewModelAttribute() { }

        /// <summary>
        /// Names the view-model type that stands for this class on the client.
        /// </summary>
        public JSViewModelAttribute(Type viewModelType)
        {
            ViewModelType = viewModelType;
        }

        public Type ViewModelType { get; }

        public string Controller { get; set; }

        public string GetMethod { get; set; }
    }
}
