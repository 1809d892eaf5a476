/*
 * Models a call graph as a tree of named CallNode objects plus CallEdge links between a caller
 * node and a callee node. Each node registers itself in its parent's ChildrenByFullName when
 * built, so a later node with the same full name replaces the earlier entry. Its short Name is
 * derived from the given name.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace AssemblyGraph
{
    /// <summary>
    /// Id stays 0 unless a caller sets it.
    /// </summary>
    public class CallEdge
    {
        public int Id;
        public CallNode Caller;
        public CallNode Callee;
        public Dictionary<string, object> Annotations = new Dictionary<string, object>();
        
        public CallEdge(CallNode caller, CallNode callee)
        {
            this.Caller = caller;
            this.Callee = callee;
        }
        
    }
	public class CallNode
	{
		public string FullName;
		public string Name;
		public int Id;
		public CallNode Parent;
		public string Signature = "";
		public Dictionary<string, CallNode> ChildrenByFullName = new Dictionary<string, CallNode>();
		public Dictionary<string, CallNode> OriginalNameChildren = new Dictionary<string, CallNode>();
		public Dictionary<string, object> Properties = new Dictionary<string, object>();
		public int Order;
		public List<CallNode> MethodBodyReferences;
		public CallNode(string fullName, string name, CallNode parent, int order)
		{
			this.FullName = fullName;
			this.Parent = parent;
			this.Name = name;
			// Constructor names take the parent's full name, so a .ctor or .cctor node needs a
			// non-null parent.
			if(this.Name == ".ctor" || this.Name == ".cctor")
			{
				this.Name = this.Parent.FullName;
			}
			// Cuts at the first backtick, then at the first '<': "List`1" becomes "List" and
			// "Get<T>" becomes "Get".
			if(this.Name.IndexOf("`") >= 0)
			{
				this.Name = this.Name.Substring(0, this.Name.IndexOf("`"));
			}
			if(this.Name.IndexOf("<") >= 0)
			{
				this.Name = this.Name.Substring(0, this.Name.IndexOf("<"));
			}
			if(parent != null)
			{
				parent.ChildrenByFullName[fullName] = this;
			}
			this.Properties["name"] = fullName;
			this.Order = order;
		}
	}
}
