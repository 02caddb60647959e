/*
 * Wraps a COM catalog component that exchanges XML commands for XML replies. Each method builds a
 * command with LegacyCommand and creates a new COM instance from a fixed CLSID. GetProjects,
 * GetTags and GetTagDetail load the command into an MSXML DOMDocument30 and call Pull.
 * GetHybrisXML passes the command as a plain string to PullNGECAT. Replies containing an error
 * payload are turned into LegacyECatException. Other replies are deserialized into project, tag or
 * quote entities, or are returned as raw XML. No state is kept between calls, so the methods can
 * be called in any order.
 */
using PMT;
using Pmt.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text;

namespace PMT.Data
{
    /// <summary>
    /// Holds no fields, so an instance is only a handle for the calls. Every call pays for a fresh
    /// COM activation and a fresh DOM document.
    /// </summary>
    internal class LegacyDL
    {
        internal LegacyDL() { }

        internal Legacy.LegacyModel.PROJECTLIST GetProjects()
        {
            try
            {
                MSXML2.IXMLDOMDocument2 requestObject = new MSXML2.DOMDocument30Class();
                //Transfer the followoing xml to the legacy ECAT COM for getting project list. 
                requestObject.loadXML(LegacyCommand.GetProjectList());
                // Activator.CreateInstance on the type from Marshal.GetTypeFromCLSID fails if that
                // CLSID is not registered on the machine. The catch below turns that failure into
                // a LegacyECatException. The request document is passed by ref, as the interop
                // signature requires.
                MSXML2.IXMLDOMDocument2 xmlDoc = ((LegacyToHybrisXFer.LegacyECATPull)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("34AD9AC8-73CB-4B83-8EF4-7257804247B7")))).Pull(ref requestObject);
                //Deserialize the return xml in project list entity
                string xmlResponse = xmlDoc.xml;
                // Errors are detected by a plain substring search for "errorMessage" anywhere in
                // the reply. A successful reply whose data happens to contain that text would also
                // take this branch.
                if (xmlResponse.Contains("errorMessage"))
                {
                    var _response = Utility.Deserialize<Legacy.LegacyModel.LegacyECAT>(xmlResponse);
                    LogHelper.WriteDebugLog("Method Name : GetProjects()  for Legact Ecat , " + xmlResponse);
                    throw new LegacyECatException("Error in LegacyECATIntegration Component : " + _response.errorMessage);
                }
                else
                {
                    return Utility.Deserialize<Legacy.LegacyModel.PROJECTLIST>(xmlDoc.xml);

                }
            }
            catch (Exception aex) when (!(aex is LegacyECatException))
            {
                // Every other failure, a COM fault or a deserialization error, is logged and
                // replaced by one LegacyECatException. Its text carries only the caught exception's
                // InnerException, so the original message reaches the caller only through this
                // debug log.
                LogHelper.WriteDebugLog("Method Name : GetProjects()  for Legact Ecat , " + aex.Message + "--" + aex.InnerException);
                throw new LegacyECatException("Error in LegacyECATIntegration Component. Detail:" + aex.InnerException);
            }

        }


        //To Call the method for getting the tags for a particluar project
        internal Legacy.LegacyModel.TAGLIST GetTags(string projectName)
        {
            try
            {
                MSXML2.IXMLDOMDocument2 requestObject = new MSXML2.DOMDocument30Class();
                //Transfer the followoing xml to the legacy ECAT COM for getting tag list.                
                requestObject.loadXML(LegacyCommand.GetTagList(projectName));
                // Logs the exact command XML sent, so a bad tag request can be replayed against
                // the component.
                LogHelper.WriteDebugLog("Ecat Method Name : GetTags() Started , Command XML  :" + requestObject.xml);

                MSXML2.IXMLDOMDocument2 xmlDoc = ((LegacyToHybrisXFer.LegacyECATPull)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("34AD9AC8-73CB-4B83-8EF4-7257804247B7")))).Pull(ref requestObject);
                //Deserialize the return xml in tag list entity
                string xmlResponse = xmlDoc.xml;

                LogHelper.WriteDebugLog("Ecat Method Name : GetTags() response xml :" + xmlResponse);

                if (xmlResponse.Contains("errorMessage"))
                {
                    var _response = Utility.Deserialize<Legacy.LegacyModel.LegacyECAT>(xmlResponse);
                    LogHelper.WriteDebugLog("Ecat Method Name : GetTags()  for Legact Ecat , " + xmlResponse);
                    throw new LegacyECatException("Error in LegacyECATIntegration Component : " + _response.errorMessage);
                }
                else
                {
                    // Deserializes from xmlDoc.xml again rather than reusing xmlResponse; both
                    // hold the same serialized document.
                    return Utility.Deserialize<Legacy.LegacyModel.TAGLIST>(xmlDoc.xml);

                }
            }
            catch (Exception aex) when (!(aex is LegacyECatException))
            {
                LogHelper.WriteDebugLog("Ecat Method Name : GetTags()  for Legact Ecat , " + aex.Message + "--" + aex.InnerException);
                throw new LegacyECatException("Error in LegacyECATIntegration Component. Detail:" + aex.InnerException);
            }

        }

        //To Call the method for getting the tags detail for particular projects
        internal string GetTagDetail(string projectName, string TagName, string PDSG, string DataType = "0")
        {
            // Returns the tag detail as the raw reply XML without deserializing it. DataType
            // defaults to "0" and is passed unchanged to LegacyCommand.GetTags together with the
            // project, tag name and PDSG.
            try
            {
                MSXML2.IXMLDOMDocument2 requestObject = new MSXML2.DOMDocument30Class();
                //Transfer the followoing xml to the legacy ECAT COM for getting tag detail.                
                requestObject.loadXML(LegacyCommand.GetTags(projectName, TagName, PDSG, DataType));
                MSXML2.IXMLDOMDocument2 xmlDoc = ((LegacyToHybrisXFer.LegacyECATPull)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("34AD9AC8-73CB-4B83-8EF4-7257804247B7")))).Pull(ref requestObject);
                if (xmlDoc.xml.Contains("errorMessage"))
                {
                    var _response = Utility.Deserialize<Legacy.LegacyModel.LegacyECAT>(xmlDoc.xml);
                    LogHelper.WriteDebugLog("Method Name : GetTagDetail()  for Legact Ecat , " + xmlDoc.xml);
                    throw new LegacyECatException("Error in LegacyECATIntegration Component : " + _response.errorMessage);
                }
                else
                {
                    return xmlDoc.xml;
                }
            }
            catch (Exception aex) when (!(aex is LegacyECatException))
            {
                LogHelper.WriteDebugLog("Method Name : GetTagDetail()  for Legact Ecat , " + aex.Message + "--" + aex.InnerException);
                throw new LegacyECatException("Error in LegacyECATIntegration Component. Detail:" + aex.InnerException);
            }

        }

        /// <summary>
        /// Builds one command listing every selected tag and asks the component for quote XML
        /// through PullNGECAT. An empty tag list yields an empty fragment, and the command is still
        /// sent.
        /// </summary>
        internal HybrisEntity GetHybrisXML(string projectName, List<Legacy.LegacyModel.TAG> tags)
        {
            try
            {
                //aggregate all tags data to be sent
                string Command = string.Empty;
                StringBuilder tagnames = new StringBuilder();
                foreach (var tag in tags)
                {
                    // Each tag becomes one element with its PDSG as an attribute and its NAME as
                    // text. For PDSG "A1" and NAME "T-100" this appends <Tag
                    // PDSG='A1'>T-100</Tag>. Values are XML-escaped, in list order.
                    tagnames.Append(string.Format("<Tag PDSG='{0}'>{1}</Tag>", System.Security.SecurityElement.Escape(tag.PDSG), System.Security.SecurityElement.Escape(tag.NAME)));
                }

                Command = LegacyCommand.GetHybrisXML(projectName, tagnames.ToString());
                LogHelper.WriteDebugLog("Ecat Method Name : GetHybrisXML() Started , Command XML  :" + Command);
                // PullNGECAT takes the command as a string by ref and returns the reply as a
                // string, so no DOM document is involved here.
                string xmlResponse = ((LegacyToHybrisXFer.LegacyECATPull)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("34AD9AC8-73CB-4B83-8EF4-7257804247B7")))).PullNGECAT(ref Command);
                LogHelper.WriteDebugLog("Ecat Method Name : GetHybrisXML() response xml :" + xmlResponse);

                // Only this exact cancel payload is treated specially: it yields an empty
                // HybrisEntity instead of an exception. Any other reply, including other error
                // payloads, goes straight to the deserializer.
                if (xmlResponse.Contains("<LegacyECAT><returnError>-1</returnError><errorMessage>User Canceled</errorMessage></LegacyECAT>"))
                {
                    return new HybrisEntity();
                }
                return Utility.Deserialize<HybrisEntity>(xmlResponse);
            }
            catch (Exception aex)
            {


                LogHelper.WriteDebugLog("Ecat Method Name : GetHybrisXML()  for Legact Ecat , " + aex.Message);
                throw new LegacyECatException("Error in LegacyECATIntegration Component. Detail:" + aex.InnerException);
            }
        }

    }
}
