/*
 * Attaches a contributor's name to any kind of code element; AllowMultiple lets several be stacked
 * on one target, each read back through Name.
 */
using System;

namespace Cyvidex.Attributes
{
    /// <summary>
    /// Names who contributed a member.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class ContributorAttribute : Attribute
    {
        private readonly string name;

        public ContributorAttribute(string name)
        {
            // The name is stored as given, with no check for null or empty.
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }
    }
}
