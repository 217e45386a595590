/*
 * Serves /GetUserDBId by reading the cabinet name, credentials and current userDBId from the first
 * row of REST_GetCabinetConData, then opening a new cabinet session through the API at the
 * cabinetConnectURL setting. The new id is written back through the same procedure with
 * parameters, and only then is the old session disconnected. Connect and DisConnect each build a
 * nested request object (inner input, inputData, NGOExecuteAPIBDO, outer request), serialize it
 * with Json.NET and send it through APIRequest.callApi, logging failures with Errlog. The caller
 * gets an empty string when there is no row or the connect fails.
 */
using FirstNetSIService3.Models;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Net.Http;
using System.Configuration;

namespace GetDBId
{
    public class Service1 : IService1
    {
        public string GETDBID()
        {
            string userDBId = string.Empty;
            Hashtable htInEdit = new Hashtable();
            DataSet ds = new DataSet();
            DAL dbLayer = new DAL();
            string userName = string.Empty;
            string password = string.Empty;
            string cabName = string.Empty;
            string olduserDBId = string.Empty;
            Service1 objService = new Service1();

            //Getting User Credentils
            ds = dbLayer.GetDataSetForPrc("REST_GetCabinetConData");

            // Assumes the result has at least one table; an empty first table skips all work and
            // returns an empty string.
            if (ds.Tables[0].Rows.Count > 0)
            {
                // Only the first row is read, and the column names must match exactly, including
                // "CabinateName".
                cabName = ds.Tables[0].Rows[0]["CabinateName"].ToString();
                userName = ds.Tables[0].Rows[0]["UserName"].ToString();
                password = ds.Tables[0].Rows[0]["Password"].ToString();
                // The previous id is captured before the update so that it can still be
                // disconnected afterwards.
                olduserDBId = ds.Tables[0].Rows[0]["userDBId"].ToString();
                //Connecting to OD cabint
                userDBId = objService.Connect(cabName, userName, password);

                //Paasing user credintila and new userDBId to In-Edit Storeproc to update the current userDBId in Rest_userCredential Table
                if (!string.IsNullOrEmpty(userDBId))
                {
                    // The keys carry the "@" prefix and are passed as procedure parameters; a
                    // fresh Hashtable per call avoids duplicate-key exceptions from Add.
                    htInEdit.Add("@userDBId", userDBId);
                    htInEdit.Add("@UserName", userName);
                    htInEdit.Add("@Password", password);
                    dbLayer.GetDataSetForPrc("REST_GetCabinetConData", htInEdit);

                    // Runs only after a new id was obtained and saved, so a failed connect leaves
                    // the old session untouched.
                    objService.DisConnect(olduserDBId, cabName);
                }
            }
            return userDBId;
        }

        #region Cabinet Connect API
        /// <summary>
        /// Returns the UserDBId from the response, or an empty string on transport failure, a
        /// status other than "0", or any exception inside the try.
        /// </summary>
        public string Connect(string cabName, string userName, string password)
        {
            string UserDBId = string.Empty;
            string request = string.Empty;
            string responseStr = string.Empty;
            // The setting is read outside the try, so a missing cabinetConnectURL throws to the
            // caller instead of being logged.
            string urlStr = ConfigurationManager.AppSettings["cabinetConnectURL"].ToString();
            APIRequest objcallService = new APIRequest();
            Errlog objErr = new Errlog();
            CabinetConnect_Req objCabinetReq = new CabinetConnect_Req();

            CabinetConnect_Res objCabinetRes = new CabinetConnect_Res();

            try
            {
                NGOExecuteAPIBDO ExecuteAPIInput = new NGOExecuteAPIBDO();
                InputData inputdata = new InputData();
                NGOConnectCabinetInput ConnectCabInput = new NGOConnectCabinetInput();

                ConnectCabInput.Option = "NGOConnectCabinet";
                ConnectCabInput.UserExist = "N";
                ConnectCabInput.CabinetName = cabName.ToString();
                ConnectCabInput.UserName =  userName.ToString();
                ConnectCabInput.UserPassword = password.ToString();
                ConnectCabInput.locale = "en_US";
                inputdata.NGOConnectCabinet_Input = ConnectCabInput;

                ExecuteAPIInput.inputData = inputdata;

                // The envelope is sent with base64Encoded "N" and an empty auth token and token
                // type.
                ExecuteAPIInput.base64Encoded = "N";
                ExecuteAPIInput.locale = "en_US";
                ExecuteAPIInput.authToken = "";
                ExecuteAPIInput.authTokenType = "";

                objCabinetReq.NGOExecuteAPIBDO = ExecuteAPIInput;

                request = JsonConvert.SerializeObject(objCabinetReq);

                // callApi fills responseStr by ref; on false, that text is logged and the empty id
                // is returned.
                if (!objcallService.callApi(urlStr, request, ref responseStr))
                {
                    objErr.WriteLog("Connect: " + responseStr);
                    return UserDBId;
                }

                objCabinetRes = JsonConvert.DeserializeObject<CabinetConnect_Res>(responseStr);

                // A status other than "0" returns an empty id without logging; a missing
                // outputData here throws and is logged by the catch.
                if (objCabinetRes.NGOExecuteAPIResponseBDO.statusCode == "0")
                {
                    UserDBId = objCabinetRes.NGOExecuteAPIResponseBDO.outputData.NGOConnectCabinet_Output.UserDBId.ToString();
                }

                return UserDBId;
            }
            catch (Exception ex)
            {
                objErr.WriteLog("Connect: " + ex);
            }
            return UserDBId;
        }
        /// <summary>
        /// Sends NGODisconnectCabinet for the old id and returns nothing, so the caller cannot tell
        /// whether the session was closed.
        /// </summary>
        public void DisConnect(string olduserDBId, string cabName)
        {
            CabinetDisconnect_Req objCabinetReq = new CabinetDisconnect_Req();

            string request = string.Empty;
            string responseStr = string.Empty;
            string urlStr = ConfigurationManager.AppSettings["cabinetConnectURL"].ToString();
            APIRequest objcallService = new APIRequest();
            Errlog objErr = new Errlog();

            try
            {
                // The _dis types mirror the connect request but carry UserDBId in place of the
                // user name and password.
                NGOExecuteAPIBDO_dis ExecuteAPIInput = new NGOExecuteAPIBDO_dis();
                InputData_dis inputdata = new InputData_dis();
                NGODisconnectCabinetInput_dis DisconnectCabInput = new NGODisconnectCabinetInput_dis();

                DisconnectCabInput.Option = "NGODisconnectCabinet";
                DisconnectCabInput.UserExist = "N";
                DisconnectCabInput.CabinetName = cabName.ToString();
                DisconnectCabInput.UserDBId = olduserDBId.ToString();
                DisconnectCabInput.locale = "en_US";
                inputdata.NGODisconnectCabinet_Input = DisconnectCabInput;

                ExecuteAPIInput.inputData = inputdata;

                ExecuteAPIInput.base64Encoded = "N";
                ExecuteAPIInput.locale = "en_US";
                ExecuteAPIInput.authToken = "";
                ExecuteAPIInput.authTokenType = "";

                objCabinetReq.NGOExecuteAPIBDO = ExecuteAPIInput;

                request = JsonConvert.SerializeObject(objCabinetReq);

                // Only a failed call is logged; a successful response is not parsed.
                if (!objcallService.callApi(urlStr, request, ref responseStr))
                {
                    objErr.WriteLog("DisConnect: " + responseStr);
                }
            }
            catch(Exception ex)
            {
                ;
            }
        }
        #endregion
    }
}
