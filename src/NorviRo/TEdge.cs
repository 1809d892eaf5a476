/*
 * Directed link between two TNode objects with a string-keyed attribute bag; the constructor sets
 * only the two ends, leaving m_Id at zero.
 */
using System;
using System.Collections.Generic;

namespace NorviRo
{
    public class TEdge
    {
        public int        m_Id;
        public TNode      m_From;
        public TNode      m_To;
        public Dictionary<string,Object> m_Attributes = new Dictionary<string,Object>();

        public TEdge(TNode p_From,TNode p_To)
        {
                m_From = p_From;
                m_To = p_To;
        }
    }
}
