using System.Collections.Generic;

namespace TelviLix
{
    /// <summary>
    /// A node of treeView1. Icon is the image path bound to Image.Source.
    /// </summary>
    public class PropertyNodeItem
    {
        public string DisplayName { get; set; }
        public string Name { get; set; }
        public string Icon { get; set; }
        public List<PropertyNodeItem> Children { get; set; } = new List<PropertyNodeItem>();
    }
}
