/*
 * Declares a single JSON GET operation at /GetUserDBId that returns the refreshed cabinet userDBId
 * as a string.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace GetDBId
{
    [ServiceContract]
    public interface IService1
    {

        [OperationContract]
        [WebInvoke(UriTemplate = "/GetUserDBId", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, Method = "GET")]
        string GETDBID();

    }
}
