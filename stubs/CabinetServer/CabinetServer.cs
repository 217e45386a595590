// Stand-in for the document cabinet server, which cannot be had here: it serves one cabinet with one user,
// answers NGOConnectCabinet and NGODisconnectCabinet posted as JSON to one URL, and keeps its open sessions in memory.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace CabinetStub
{
    public class CabinetServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly HashSet<string> sessions = new HashSet<string>();
        private readonly string cabinetName, userName, password;
        private int lastUserDBId = new Random().Next(1000000);

        public CabinetServer(string url, string cabinetName, string userName, string password)
        {
            listener.Prefixes.Add(url);
            this.cabinetName = cabinetName;
            this.userName = userName;
            this.password = password;
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        public bool IsOpen(string userDBId)
        {
            lock (sessions) return sessions.Contains(userDBId);
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                string request = new StreamReader(context.Request.InputStream).ReadToEnd();
                byte[] reply = Encoding.UTF8.GetBytes(Answer(request));
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            }
        }

        private string Answer(string request)
        {
            JToken input = JObject.Parse(request)["NGOExecuteAPIBDO"]["inputData"];
            JToken connect = input["NGOConnectCabinet_Input"], disconnect = input["NGODisconnectCabinet_Input"];
            string statusCode = "1", userDBId = null, option;
            lock (sessions)
            {
                if (connect != null)
                {
                    option = "NGOConnectCabinet";
                    if ((string)connect["CabinetName"] == cabinetName && (string)connect["UserName"] == userName
                        && (string)connect["UserPassword"] == password)
                    {
                        userDBId = (++lastUserDBId).ToString();
                        sessions.Add(userDBId);
                        statusCode = "0";
                    }
                }
                else
                {
                    option = "NGODisconnectCabinet";
                    userDBId = (string)disconnect["UserDBId"];
                    if (sessions.Remove(userDBId)) statusCode = "0";
                }
            }
            Console.WriteLine("{0} {1}: statusCode {2}", option, userDBId ?? (string)connect["UserName"], statusCode);
            var output = new JObject { ["Status"] = statusCode, ["Option"] = option, ["UserDBId"] = userDBId };
            var outputData = statusCode != "0" ? null : new JObject { [option + "_Output"] = output };
            return JsonConvert.SerializeObject(new { NGOExecuteAPIResponseBDO = new { base64Encoded = "N", statusCode, outputData } });
        }

        public static void Main(string[] args)
        {
            new CabinetServer(args[0], args[1], args[2], args[3]).Start();
            Console.WriteLine("Cabinet server stand-in for cabinet {0} listening on {1}", args[1], args[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
