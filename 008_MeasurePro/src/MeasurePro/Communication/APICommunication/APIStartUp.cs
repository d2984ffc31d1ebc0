/*
 * Starts the program's remote interface. It stores the model, starts an OWIN web host on port
 * 13521, builds a task manager from the model's script handle, and runs a UDP responder on port
 * 16230 that answers each datagram with the machine name.
 */
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MessagePack;
using Microsoft.Owin.Hosting;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Owin;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web.Http;


namespace MeasurePro.Communication.APICommunication
{
    static class APIStartUp
    {
        /// <summary>
        /// This is assigned before WebApp.Start, so the model is in place before the host begins
        /// serving.
        /// </summary>
        public static MeasurePro.Models.MainWindowM mainWindowM;
        public static APITaskManager taskManager;

        public const int SIO_UDP_CONNRESET = -1744830452; // IOC_IN | IOC_VENDOR | 12

        public static void InitAPI(MeasurePro.Models.MainWindowM model)
        {
            try
            {
                mainWindowM = model;
                WebApp.Start<Startup>("http://+:13521/");
                taskManager = new APITaskManager(model.ScriptHandle);

                int port = 16230;

                UdpClient udpClient = new UdpClient();
                udpClient.Client.Bind(new IPEndPoint(IPAddress.Any, port));
                if (Environment.OSVersion.Platform == PlatformID.Win32NT) // Winsock only; other systems reject the code and report no reset
                    udpClient.Client.IOControl((IOControlCode)SIO_UDP_CONNRESET, new byte[4], null);

                // Receive overwrites this placeholder with each sender's endpoint.
                IPEndPoint from = new IPEndPoint(0, 0);
                // The loop has no exit. The surrounding try covers only the setup, so an exception
                // inside this task is not logged there.
                Task.Run(() =>
                {
                    while (true)
                    {
                        byte[] recvBuffer = udpClient.Receive(ref from);
                        Console.WriteLine(Encoding.UTF8.GetString(recvBuffer));
                        byte[] hostName = Encoding.UTF8.GetBytes(Environment.MachineName);
                        // The reply goes to the sender's own address and port, so the probing host
                        // learns this machine's name from the reply's content.
                        udpClient.Send(hostName, hostName.Length, from.Address.ToString(), from.Port);
                    }
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine("An exception occurred: {0}", ex.Message);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
        }
    }
}
