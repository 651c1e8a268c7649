using System.Xml.Linq;

namespace SolraFen.NodeGraph.Xml
{
    /// <summary>
    /// One element of a saved graph; a node built from it reads its X, Y, Name and Comment
    /// attributes.
    /// </summary>
    public class XmlTreeNode
    {
        private readonly XElement m_xElement;

        public XmlTreeNode(XElement p_Element)
        {
            m_xElement = p_Element;
        }

        public XElement Element
        {
            get { return m_xElement; }
        }
    }
}
