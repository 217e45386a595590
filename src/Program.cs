/*
 * Hosts a web service at the address read from the application configuration and keeps the process
 * alive. It also defines a helper that POSTs a JSON string to a URL, plus plain classes that give
 * that JSON its shape. The connect request nests as CabinetConnect_Req, NGOExecuteAPIBDO,
 * InputData, then NGOConnectCabinetInput, and the response as CabinetConnect_Res,
 * NGOExecuteAPIResponseBDO, OutputData, then NGOConnectCabinetOutput. The _dis classes repeat that
 * layout for disconnecting. With Newtonsoft.Json, property names serve as JSON keys, so renaming a
 * property changes the JSON written.
 */
using System;
using System.Text;
using System.Net.Http;
using System.Configuration;
using System.ServiceModel.Web;
using System.Threading;
using Newtonsoft.Json;

namespace GetDBId
{
    internal class Program
    {
        static void Main()
        {
            // A missing "serviceURL" key yields null, and the Uri constructor then throws before
            // anything is hosted.
            string address = ConfigurationManager.AppSettings["serviceURL"];
            WebServiceHost host = new WebServiceHost(typeof(Service1), new Uri(address));
            host.Open();
            Console.WriteLine("GetDBId service listening on " + address);
            // Main blocks here for good, so the process, and with it the opened host, stays up;
            // the host is never closed and Main never returns.
            Thread.Sleep(Timeout.Infinite);
        }
    }

    internal class APIRequest
    {
        /// <summary>
        /// Blocks on the POST and writes the reply body, or the exception message, into response.
        /// Returns true only when no exception was thrown. The HTTP status code is not examined, so
        /// a 500 reply still returns true with its error body in response.
        /// </summary>
        public bool callApi(string url, string request, ref string response)
        {
            var success = false;
            try
            {
                // A new client is created for each call and disposed when the using block ends.
                using (HttpClient httpclient = new HttpClient())
                {
                    var data = new StringContent(request, Encoding.UTF8, "application/json");
                    // Result blocks the calling thread until the reply arrives; a failure surfaces
                    // as an AggregateException wrapping the underlying error.
                    var result = httpclient.PostAsync(url, data).Result;
                    response = result.Content.ReadAsStringAsync().Result;
                }
                // Reached only after both the send and the body read finished without throwing.
                success = true;
            }
            catch (Exception ex)
            {
                // For failures raised through Result, this is the AggregateException's own message
                // rather than the inner exception's.
                response = ex.Message;
            }
            return success;
        }
    }

    public class InputData
    {
        public NGOConnectCabinetInput NGOConnectCabinet_Input { get; set; }
    }

    public class NGOConnectCabinetInput
    {
        public string Option { get; set; }
        public string UserExist { get; set; }
        public string CabinetName { get; set; }
        public string UserName { get; set; }
        public string UserPassword { get; set; }
        /// <summary>
        /// The lowercase name is the JSON key as written; the wrapper NGOExecuteAPIBDO carries a
        /// separate locale of its own.
        /// </summary>
        public string locale { get; set; }
    }

    public class NGOExecuteAPIBDO
    {
        public InputData inputData { get; set; }
        public string base64Encoded { get; set; }
        public string locale { get; set; }
        public string authToken { get; set; }
        public string authTokenType { get; set; }
    }

    public class CabinetConnect_Req
    {
        /// <summary>
        /// The property name is the JSON key, and CabinetDisconnect_Req uses the same key for its
        /// own wrapper type.
        /// </summary>
        public NGOExecuteAPIBDO NGOExecuteAPIBDO { get; set; }
    }

    /// <summary>
    /// Every value, including flags, indexes and date-times, is held as a string, so callers must
    /// parse them themselves.
    /// </summary>
    public class Cabinet
    {
        public string Account { get; set; }
        public string IsAdmin { get; set; }
        public string EnableDataSecurity { get; set; }
        public string FTSDatabasePath { get; set; }
        public string LoginUserIndex { get; set; }
        public string CabinetLockFlag { get; set; }
        public string PersonalName { get; set; }
        public string SecurityLevel { get; set; }
        public string BuildVersion { get; set; }
        public string CabinetType { get; set; }
        public string UserTrash { get; set; }
        public string IsMakerCheckerEnabled { get; set; }
        public string UserName { get; set; }
        public string EnableDDTFTS { get; set; }
        public string CabinetName { get; set; }
        public string UserSentItem { get; set; }
        public string UserInbox { get; set; }
        public string LastLoginTime { get; set; }
        public string VersionFlag { get; set; }
        public string CreationDateTime { get; set; }
        public string ImageVolumeIndex { get; set; }
        public string UserPasswordExpire { get; set; }
        public string PreferredFolderIndex { get; set; }
        public string Privileges { get; set; }
        public string ThemeColor { get; set; }
        public string TwoFactorAuthenticationFlag { get; set; }
    }

    public class DBServer
    {
        public string OffSet { get; set; }
    }

    public class Folder
    {
        public string NoOfSubFolders { get; set; }
        public string FinalizedDateTime { get; set; }
        public string Owner { get; set; }
        public string DeletedDateTime { get; set; }
        public string FinalizedFlag { get; set; }
        public string ACLMoreFlag { get; set; }
        public string FolderName { get; set; }
        public string DataDefIndex { get; set; }
        public string AccessType { get; set; }
        public string FolderType { get; set; }
        public string Comment { get; set; }
        public string LoginUserRights { get; set; }
        public string AccessDateTime { get; set; }
        public string FolderLock { get; set; }
        public string ACL { get; set; }
        public string FolderIndex { get; set; }
        public string OwnerIndex { get; set; }
        public string VersionFlag { get; set; }
        public string CreationDateTime { get; set; }
        public string ImageVolumeIndex { get; set; }
        public string ExpiryDateTime { get; set; }
        public string RevisedDateTime { get; set; }
        public string NoOfDocuments { get; set; }
        public string ParentFolderIndex { get; set; }
        public string Location { get; set; }
    }

    public class Folders
    {
        public Folder Folder { get; set; }
    }

    public class NGOConnectCabinetOutput
    {
        public string Status { get; set; }
        public string Services { get; set; }
        public string UserDBId { get; set; }
        public Cabinet Cabinet { get; set; }
        /// <summary>
        /// Inside namespace GetDBId this name resolves to the class declared below, not
        /// System.TimeZoneInfo, because the enclosing namespace wins over using directives.
        /// </summary>
        public TimeZoneInfo TimeZoneInfo { get; set; }
        public string LeftLoginAttempts { get; set; }
        public string Option { get; set; }
        public Folders Folders { get; set; }
        public string UserType { get; set; }
    }

    public class NGOExecuteAPIResponseBDO
    {
        public string base64Encoded { get; set; }
        public string statusCode { get; set; }
        public OutputData outputData { get; set; }
    }

    public class OutputData
    {
        public NGOConnectCabinetOutput NGOConnectCabinet_Output { get; set; }
    }

    public class CabinetConnect_Res
    {
        public NGOExecuteAPIResponseBDO NGOExecuteAPIResponseBDO { get; set; }
    }

    /// <summary>
    /// Shadows System.TimeZoneInfo for all code in this namespace and carries only DBServer, whose
    /// OffSet is kept as a string.
    /// </summary>
    public class TimeZoneInfo
    {
        public DBServer DBServer { get; set; }
    }

    public class InputData_dis
    {
        /// <summary>
        /// Uses the same key name as InputData but holds the disconnect input, which is why each
        /// wrapper level is duplicated with a _dis suffix.
        /// </summary>
        public NGODisconnectCabinetInput_dis NGODisconnectCabinet_Input { get; set; }
    }

    public class NGODisconnectCabinetInput_dis
    {
        public string Option { get; set; }
        public string UserExist { get; set; }
        public string CabinetName { get; set; }
        /// <summary>
        /// Takes a UserDBId in place of UserName and UserPassword; NGOConnectCabinetOutput exposes
        /// a string property of the same name.
        /// </summary>
        public string UserDBId { get; set; }
        public string locale { get; set; }
    }

    public class NGOExecuteAPIBDO_dis
    {
        public InputData_dis inputData { get; set; }
        public string base64Encoded { get; set; }
        public string locale { get; set; }
        public string authToken { get; set; }
        public string authTokenType { get; set; }
    }

    public class CabinetDisconnect_Req
    {
        public NGOExecuteAPIBDO_dis NGOExecuteAPIBDO { get; set; }
    }

    public class NGODisconnectCabinetOutput_dis
    {
        public string Status { get; set; }
        /// <summary>
        /// Mirrors the connect output's UserDBId and Status as strings, and adds LoginUserIndex,
        /// which the connect output carries inside Cabinet.
        /// </summary>
        public string UserDBId { get; set; }
        public string Option { get; set; }
        public string LoginUserIndex { get; set; }
    }

    public class NGOExecuteAPIResponseBDO_dis
    {
        public string base64Encoded { get; set; }
        public string statusCode { get; set; }
        public OutputData_dis outputData { get; set; }
    }

    public class OutputData_dis
    {
        public NGODisconnectCabinetOutput_dis NGODisconnectCabinet_Output { get; set; }
    }

    public class CabinetDisconnect_Res
    {
        public NGOExecuteAPIResponseBDO_dis NGOExecuteAPIResponseBDO { get; set; }
    }
}
