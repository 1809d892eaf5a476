/*
 * Tree node that registers itself in its parent's child map when constructed and derives a
 * shortened identifier from the one given, also recording its name as the "name" attribute.
 */
using System;
using System.Collections.Generic;

namespace NorviRo
{
    public class TNode
    {
        public string              m_Name;
        public string              m_Identifier;
        public string              m_StrippedName    = "";
        public int                 m_Id;
        public TNode               m_Parent;
        public Dictionary<string, TNode>    m_Children   = new Dictionary<string,TNode>();
        public Dictionary<string, TNode>    m_OriginalNameChildren   = new Dictionary<string,TNode>();
        public Dictionary<string,Object>    m_Attributes  = new Dictionary<string,Object>();
        public int                 m_Group;
        public List<TNode>         m_MethodBodyReferences;

        public TNode(string p_Name,string p_Identifier,TNode p_Parent,int p_Group)
        {
            m_Name = p_Name;
            m_Parent = p_Parent;
            m_Identifier = p_Identifier;
            // Constructor identifiers take the parent's name, so a parent is required here; e.g.
            // ".ctor" under a parent named "Foo" gives "Foo".
            if (m_Identifier == ".ctor" || m_Identifier == ".cctor")
            {
                m_Identifier = m_Parent.m_Name;
            }
            // Cuts at the first backquote, then at the first '<': "List`1" becomes "List",
            // "Foo<T>" becomes "Foo".
            if (m_Identifier.IndexOf("`") >= 0)
            {
                m_Identifier = m_Identifier.Substring(0,m_Identifier.IndexOf("`"));
            }
            if (m_Identifier.IndexOf("<") >= 0)
            {
                m_Identifier = m_Identifier.Substring(0,m_Identifier.IndexOf("<"));
            }
                
            if (p_Parent != null)
            {
                // Keyed by the unshortened p_Name, so a later sibling with the same name replaces
                // the earlier entry.
                p_Parent.m_Children[p_Name] = this;
            }
            m_Attributes["name"] = p_Name;
            m_Group  = p_Group;
        }
    }
}
