#region References

using LR.App;
using LR.IO;

#endregion

namespace Shell.NET.TextMerge
{
    /// <summary>
    /// Summary description for NamespaceDoc.
    /// </summary>
    internal class NamespaceDoc 
    {
        /// <summary>
        /// Constructor does nothing; the type holds no state or behaviour.
        /// </summary>
        public NamespaceDoc()
        {
        }
    }
}
