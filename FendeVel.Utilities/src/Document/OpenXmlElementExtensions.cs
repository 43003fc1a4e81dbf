/*
 * Fluent helpers that append children to an OpenXml element and return the same element with its
 * own type, so nested element building can be chained.
 */
using System.Collections.Generic;
using DocumentFormat.OpenXml;

namespace FendeVel.Utilities.Document
{
    static class OpenXmlElementExtensions
    {
        /// <summary>
        /// Children are appended in enumeration order; an empty sequence returns the node
        /// unchanged.
        /// </summary>
        public static T AddChilds<T>(this T node, IEnumerable<OpenXmlElement> childs) where T : OpenXmlElement
        {
            foreach (var child in childs)
                node.AppendChild(child);
            return node;
        }

        public static T AddChild<T>(this T node, OpenXmlElement child) where T : OpenXmlElement
        {
            node.AppendChild(child);
            return node;
        }
    }
}
