/*
 * Contract for turning one T into one XElement and reading one T from an XDocument.
 */
using System.Xml.Linq;

namespace Zendeza.Data.Event4.Serializers
{
    internal interface ISingleDataXmlSerializer<T>
    {
        XElement Serialize(T t);
        T Deserialize(XDocument doc);
    }
}
