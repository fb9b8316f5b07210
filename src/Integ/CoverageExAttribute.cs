using System;

namespace Mivolin.Integ
{
    /// <summary>
    /// Marks a class that is left out of code coverage.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CoverageExAttribute : Attribute
    {
    }
}
