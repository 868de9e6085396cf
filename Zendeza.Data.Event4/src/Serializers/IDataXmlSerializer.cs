/*
 * Contract for turning a list of T into XML elements and reading an XDocument back into a list.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Zendeza.Data.Event4.Serializers
{
    internal interface IDataXmlSerializer<T>
    {
        List<XElement> Serialize(List<T> t);
        List<T> Deserialize(XDocument doc);
    }
}
