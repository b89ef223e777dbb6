using System;

namespace Cyvidex.Attributes
{
    /// <summary>
    /// Tells how far a member is, such as "experimental".
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class StatusAttribute : Attribute
    {
        private readonly string status;

        public StatusAttribute(string status)
        {
            this.status = status;
        }

        public string Status
        {
            get { return status; }
        }
    }
}
