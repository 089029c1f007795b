// Stand-in for Jayrock's JsonConvert (Jayrock is not on NuGet): Import reads JSON text into the asked type with the framework's JSON reader.
using System;
using System.Web.Script.Serialization;

namespace Jayrock.Json.Conversion
{
    public static class JsonConvert
    {
        /// <summary>
        /// Reads the JSON text into an object of the given type (e.g. string[] from a JSON array).
        /// </summary>
        public static object Import(Type type, string text)
        {
            if (type == null)
                throw new ArgumentNullException("type");
            if (text == null)
                throw new ArgumentNullException("text");
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            serializer.MaxJsonLength = int.MaxValue;
            return serializer.Deserialize(text, type);
        }
    }
}
