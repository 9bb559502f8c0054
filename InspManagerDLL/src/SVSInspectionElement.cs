/*
 * Declares the contract shared by the inspection tools that SVSToolFactory builds. Parameters move
 * to and from a byte stream or an XML node, results are read from a stream, and values come out as
 * culture-formatted string arrays, each call keyed by a version string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using WPFResourceLibrary.Shared;

namespace InspManagerDLL
{
    public interface SVSInspectionElement
    {
        /// <summary>
        /// The buffer and offset are passed by ref, so an implementation can advance the offset
        /// past the bytes it handles and can replace the array.
        /// </summary>
        bool GetParamsAsStream(ref Byte[] stream, ref int offset, string version);
        bool SetParamsFromStream(ref Byte[] stream, ref int offset, string version);
        bool GetParamsAsXmlNode(ref XmlDocument xmlDocument, ref XmlElement toolNode, string version);
        bool SetParamsFromXmlNode(ref XmlElement toolNode, string version);
        bool SetFastResultFromStream(ref Byte[] stream, ref int offset, string version);
        bool SetResultFromStream(ref Byte[] stream, ref int offset, string version);
        string[] ToStringArray(CultureInfo culture);
        string[] ToStringArray(CultureInfo culture, bool statistics);
        string[] Statistics(CultureInfo culture);
        Dictionary<string, bool> ParamsList { get; }
        string[] TALRONOR_Flags { get; set; }
        int GetToolDim(string version);
        bool ConvertVersion(string newVersion);
    }
}
