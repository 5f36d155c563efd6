/*
 * Holds the category nodes and, keyed by an int, lists of course nodes.
 */
using System.Collections.Generic;

namespace BriraDor.Unity.Elements.Runtime.Core.Models
{
    public class ViewerCache
    {
        public List<Node> CategoryNodes;
        public Dictionary<int, List<Node>> CourseNodes;
    }
}
