// Part of the stand-in for the phone's Java side (the plug-ins and Android classes the game reaches
// through UnityEngine.AndroidJavaObject / AndroidJavaClass): the mark that names the Java class a
// C# stand-in class plays. AndroidJavaObject finds the class by this name.
using System;

namespace Phone
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    internal sealed class JavaClassAttribute : Attribute
    {
        public string Name { get; }
        public JavaClassAttribute(string name) { Name = name; }
    }
}
