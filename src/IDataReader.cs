// The game's EltaNor.Json reader interface (a renamed JsonFx IDataReader) that JsonFx/Xml/XmlDataReader.cs implements, missing from src; written from that file.
using System;
using System.IO;

namespace EltaNor.Json
{
	public interface IDataReader
	{
		string ContentType { get; }

		object Deserialize(TextReader input, Type type);
	}
}
