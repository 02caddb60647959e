/*
 * Shared helpers, exceptions and the quote entity used by both catalog data layers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Xml.Serialization;

namespace Pmt.Common
{
    public static class LogHelper
    {
        public static void WriteDebugLog(string message)
        {
            Trace.WriteLine(message);
        }
    }

    public static class Utility
    {
        /// <summary>
        /// Reads XML text into T with XmlSerializer.
        /// </summary>
        public static T Deserialize<T>(string xml)
        {
            using (StringReader reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }

    /// <summary>
    /// The quote XML of selected tags: the Hybris project and quote ids and one entry per tag.
    /// </summary>
    public class HybrisEntity
    {
        public string HybrisProjectId { get; set; }
        public string HybrisQuoteId { get; set; }
        [XmlArrayItem("Tag")]
        public List<HybrisTag> Tags { get; set; } = new List<HybrisTag>();
    }

    public class HybrisTag
    {
        public string TagName { get; set; }
        public string PDSG { get; set; }
    }

    public class EcatServiceException : Exception
    {
        public int ErrorCode { get; set; }
        public string ErrorDescription { get; set; }
        public HttpStatusCode HttpStatus { get; set; }
        public string ErrorType { get; set; }
        public override string Message => ErrorDescription;
    }

    public class LegacyECatException : Exception
    {
        public LegacyECatException(string message) : base(message) { }
    }
}
