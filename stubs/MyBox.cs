// Stand-in for the MyBox inspector library: only the Foldout attribute, which groups fields in
// Unity's inspector and does nothing here.
using System;

namespace MyBox
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FoldoutAttribute : Attribute
    {
        public FoldoutAttribute(string name, bool foldEverything = false) { }
    }
}
