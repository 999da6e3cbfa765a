/*
 * Deserializes XML text into an object of a caller-chosen type with XmlSerializer, and reports
 * application/xml as its content type. The constructor requires reader settings and takes an
 * optional namespace set. CreateSettings supplies a ready-made settings object. Deserialize wraps
 * the given TextReader with the stored settings and hands it to a new serializer on each call.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using EltaNor.Json;

namespace JsonFx.Xml
{
    public class XmlDataReader : IDataReader
    {
        public const string XmlMimeType = "application/xml";

        private readonly XmlReaderSettings Settings;
        private readonly XmlSerializerNamespaces Namespaces;

        public XmlDataReader(XmlReaderSettings settings, XmlSerializerNamespaces namespaces)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            Settings = settings;

            // With no namespaces given, a set holding a single empty-prefix, empty-namespace
            // mapping is used.
            if (namespaces == null)
            {
                namespaces = new XmlSerializerNamespaces();
                namespaces.Add(string.Empty, string.Empty);
            }
            Namespaces = namespaces;
        }

        public string ContentType
        {
            get
            {
                return XmlMimeType;
            }
        }

        public object Deserialize(TextReader input, Type type)
        {
            XmlReader reader = XmlReader.Create(input, Settings);
            // Moves past the XML declaration and any skipped nodes to the first content element
            // before the serializer starts reading.
            reader.MoveToContent();

            XmlSerializer serializer = new XmlSerializer(type);
            return serializer.Deserialize(reader);
        }

        public static XmlReaderSettings CreateSettings()
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // Keeps the caller's TextReader open after the XmlReader is done, so the caller still
            // owns and closes it.
            settings.CloseInput = false;
            settings.ConformanceLevel = ConformanceLevel.Auto;
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;
            settings.IgnoreProcessingInstructions = true;
            // A null resolver stops external DTDs and entities from being fetched while parsing.
            settings.XmlResolver = null;
            return settings;
        }
    }
}
