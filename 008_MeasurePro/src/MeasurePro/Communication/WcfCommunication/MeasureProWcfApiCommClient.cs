/*
 * Acts as the client end of a named-pipe WCF link to a local service, passing on point clouds,
 * single points, scan settings, frame transforms and update operations through a proxy of the same
 * contract this class implements. The constructor builds a channel factory with large message
 * limits and calls ConnectToServer, which stores the proxy in pipe_conn for all later calls. Each
 * send method first asks KnockKnock whether to go on, and only then forwards the call to
 * pipe_conn, timing it and logging the result. Exceptions are caught, logged and turned into false
 * instead of being rethrown. A CommunicationException that is neither a pipe nor an endpoint fault
 * aborts the proxy and rebuilds it through ConnectToServer. KnockKnock returns false on every
 * path, so every send method returns false before the proxy is used.
 */
using API;
using MeasurePro.Utilities;
using System;
using System.Diagnostics;
using System.ServiceModel;
using System.IO;
using API.Globals;
using MeasurePro.Utilities.ErrorHandle;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text;
using System.Reflection;
using System.IO.Pipes;

namespace MeasurePro.Communication.WcfCommunication
{
    /// <summary>
    /// Implements the same interface it calls through, so callers can use it in place of the remote
    /// service while it adds the connection gate, timing, logging and error-to-false handling
    /// around each call.
    /// </summary>
    public class MeasureProWcfApiCommClient : IWcfMeasureproToAPIComm
    {
        public static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Assigned once, in the constructor. It stays null if building the binding or factory
        /// throws, because the constructor swallows that exception.
        /// </summary>
        private readonly ChannelFactory<IWcfMeasureproToAPIComm> selfHost;
        /// <summary>
        /// Proxy that every send method calls. It is null until ConnectToServer succeeds and is
        /// replaced each time ConnectToServer runs again after a communication failure.
        /// </summary>
        private IWcfMeasureproToAPIComm pipe_conn;
        /// <summary>
        /// The service must listen on exactly this net.pipe address, and net.pipe only reaches
        /// processes on the same machine.
        /// </summary>
        EndpointAddress baseAddress = new EndpointAddress("net.pipe://localhost/MeasurePro/MPClient/MeasureProAPI2");


        /// <summary>
        /// Never throws. Any failure while setting up the factory or connecting is logged, and the
        /// object is still created.
        /// </summary>
        public MeasureProWcfApiCommClient()
        {
            try
            {
                // With NetNamedPipeSecurityMode.None the pipe has no transport protection. The
                // service's binding must use the same mode, or the two ends cannot exchange
                // messages.
                NetNamedPipeBinding binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
                // 640000000 bytes is about 610 MiB. With the default limit of 65536 bytes, any
                // message over 64 KiB, such as a large point list, would be rejected.
                binding.MaxReceivedMessageSize = 640000000;
                // Kept equal to MaxReceivedMessageSize, because WCF requires the two to match
                // under the default buffered transfer mode and rejects the binding otherwise.
                binding.MaxBufferSize = 640000000;
                selfHost = new ChannelFactory<IWcfMeasureproToAPIComm>(binding, baseAddress);
                // The boolean result is ignored here. Failures inside ConnectToServer are caught
                // and logged there, so only factory construction errors reach the catches below.
                ConnectToServer();
            }
            catch (CommunicationException ex)
            {
                // Swallowed so that construction still succeeds. pipe_conn is then left null,
                // which SendBackPointCloudsStruct checks before sending.
                LogError.logger.Error("CommunicationException Message: " + ex.Message);
                LogError.logger.Error("CommunicationException Stack Trace: " + ex.StackTrace);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns true once a proxy has been created and stored in pipe_conn, and false after any
        /// exception, which it logs. It is called both from the constructor and from each
        /// CommunicationException handler to replace a faulted proxy.
        /// </summary>
        public bool ConnectToServer()
        {
            try
            {
                // These four timeouts are set on the factory's binding before CreateChannel, so
                // the new proxy uses them. TimeSpan.MaxValue means no timeout, so a stalled
                // service blocks the calling thread with no limit.
                selfHost.Endpoint.Binding.SendTimeout = TimeSpan.MaxValue;
                selfHost.Endpoint.Binding.ReceiveTimeout = TimeSpan.MaxValue;
                selfHost.Endpoint.Binding.CloseTimeout = TimeSpan.MaxValue;
                selfHost.Endpoint.Binding.OpenTimeout = TimeSpan.MaxValue;

                // Success channel from pipe
                pipe_conn = selfHost.CreateChannel();

                // non null
                if (pipe_conn != null)
                {
                    // WCF creates the proxy without opening the pipe, which happens on the first
                    // call. So true only means a proxy exists, not that the service is running.
                    return true;
                }

                // No connection me no bueno
                return false;
            }
            catch (CommunicationException ex)
            {
                LogError.logger.Error("CommunicationException Message: " + ex.Message);
                LogError.logger.Error("CommunicationException Stack Trace: " + ex.StackTrace);
                // Aborts the whole factory, not just a channel, before reporting failure.
                selfHost.Abort();

                return false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                selfHost.Abort();

                return false;
            }
        }

        /// <summary>
        /// Copies each point's coordinate and normal into a PointInPointCloudWCF object, then hands
        /// the list to SendBackPointClouds, which checks KnockKnock again and makes the remote
        /// call.
        /// </summary>
        public bool SendBackPointCloudsStruct(List<PointInPointCloud> points, string name)
        {
            try
            {
                // pipe_conn stays null when the constructor or ConnectToServer failed. This is the
                // only send method that checks for that before going on.
                if(pipe_conn == null)
                {
                    return false;
                }

                // check connection
                if (!KnockKnock())
                {
                    return false;
                }

                LogError.logger.Debug("Starting to serialize");
                Stopwatch stopWatch = Stopwatch.StartNew();
                // The capacity is set to points.Count so the list does not regrow while the
                // parallel loop fills it.
                List<PointInPointCloudWCF> points_wcf = new List<PointInPointCloudWCF>(points.Count);
                // Points are converted in parallel and added under a lock, because List<T> is not
                // thread-safe. The result holds every input point, but its order follows
                // completion order, not the order of points.
                Parallel.ForEach(points, val =>
                {
                    PointInPointCloudWCF point = new PointInPointCloudWCF(val.CoordinatePoint, val.NormalVector);
                    lock (points_wcf)
                    {
                        points_wcf.Add(point);
                    }
                });
                stopWatch.Stop();
                // The time covers only the conversion loop, not the remote send that follows.
                LogError.logger.Debug("Converting to List of strings of size " + points.Count + " took " + stopWatch.ElapsedMilliseconds);

                // Its result, including any failure it handled itself, becomes this method's
                // result.
                return SendBackPointClouds(points_wcf, name);
            }
            catch (PipeException ex)
            {
                // PipeException and EndpointNotFoundException derive from CommunicationException,
                // so these catches must stay ahead of its catch. These two only log and return
                // false, without rebuilding the proxy.
                LogError.logger.Error("PipeException Message: " + ex.Message);
                LogError.logger.Error("PipeException Stack Trace: " + ex.StackTrace);

                return false;
            }
            catch (EndpointNotFoundException ex)
            {
                LogError.logger.Error("EndpointNotFoundException Message: " + ex.Message);
                LogError.logger.Error("EndpointNotFoundException Stack Trace: " + ex.StackTrace);

                return false;
            }
            catch (CommunicationException ex)
            {
                LogError.logger.Error("CommunicationException Message: " + ex.Message);
                LogError.logger.Error("CommunicationException Stack Trace: " + ex.StackTrace);
                (pipe_conn as ICommunicationObject)?.Abort();
                // Uses Abort rather than Close because a faulted WCF channel cannot be closed
                // gracefully. ConnectToServer then puts a fresh proxy in pipe_conn for the next
                // call, but this call still reports false.
                ConnectToServer();

                return false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("CommunicationException Message: " + ex.Message);
                LogError.logger.Error("CommunicationException Stack Trace: " + ex.StackTrace);

                return false;
            }
        }

        /// <summary>
        /// Sends the converted list in one blocking remote call and returns the service's boolean
        /// answer. Unlike SendBackPointCloudsStruct, it does not check pipe_conn for null first.
        /// </summary>
        public bool SendBackPointClouds(List<PointInPointCloudWCF> points, string name)
        {
            try
            {
                // check connection
                if (!KnockKnock())
                {
                    return false;
                }

                bool worked = false;
                Stopwatch stopWatch = Stopwatch.StartNew();
                // Blocks until the service answers, with no time limit because of the timeouts set
                // in ConnectToServer. A large list can therefore hold the calling thread for a
                // long time.
                worked = pipe_conn.SendBackPointClouds(points,  name);
                stopWatch.Stop();
                // Logs the point count and the elapsed milliseconds of the remote call, for
                // example "Sending 5000 points took 120 ms".
                LogError.logger.Debug("Sending  " + points.Count + " points took " + stopWatch.ElapsedMilliseconds + " ms");

                return worked;
            }
            catch (PipeException ex)
            {
                LogError.logger.Error("PipeException Message: " + ex.Message);
                LogError.logger.Error("PipeException Stack Trace: " + ex.StackTrace);

                return false;
            }
            catch (EndpointNotFoundException ex)
            {
                LogError.logger.Error("EndpointNotFoundException Message: " + ex.Message);
                LogError.logger.Error("EndpointNotFoundException Stack Trace: " + ex.StackTrace);

                return false;
            }
            catch (CommunicationException ex)
            {
                LogError.logger.Error("CommunicationException Message: " + ex.Message);
                LogError.logger.Error("CommunicationException Stack Trace: " + ex.StackTrace);
                (pipe_conn as ICommunicationObject)?.Abort();
                ConnectToServer();

                return false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("CommunicationException Message: " + ex.Message);
                LogError.logger.Error("CommunicationException Stack Trace: " + ex.StackTrace);

                return false;
            }
        }

        /// <summary>
        /// Same gate, timing and error handling as SendBackPointClouds, but for a single Point3D
        /// under the given name.
        /// </summary>
        public bool SendBackSingleSMR(Point3D point, string name)
        {
            try
            {
                // check connection
                if (!KnockKnock())
                {
                    return false;
                }

                bool worked = false;
                Stopwatch stopWatch = Stopwatch.StartNew();
                worked = pipe_conn.SendBackSingleSMR(point, name);
                stopWatch.Stop();
                // Point3D.ToString() decides how the point appears in this debug line.
                LogError.logger.Debug("Sending  " + point.ToString() + " points took " + stopWatch.ElapsedMilliseconds + " ms");

                return worked;
            }
            catch (PipeException ex)
            {
                LogError.logger.Error("PipeException Message: " + ex.Message);
                LogError.logger.Error("PipeException Stack Trace: " + ex.StackTrace);

                return false;
            }
            catch (EndpointNotFoundException ex)
            {
                LogError.logger.Error("EndpointNotFoundException Message: " + ex.Message);
                LogError.logger.Error("EndpointNotFoundException Stack Trace: " + ex.StackTrace);

                return false;
            }
            catch (CommunicationException ex)
            {
                LogError.logger.Error("CommunicationException Message: " + ex.Message);
                LogError.logger.Error("CommunicationException Stack Trace: " + ex.StackTrace);
                (pipe_conn as ICommunicationObject)?.Abort();
                ConnectToServer();

                return false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("CommunicationException Message: " + ex.Message);
                LogError.logger.Error("CommunicationException Stack Trace: " + ex.StackTrace);

                return false;
            }
        }

        /// <summary>
        /// Forwards a point-cloud operation and the affected names unchanged and returns the
        /// service's answer, without timing it. An empty names list is passed on as it is.
        /// </summary>
        public bool UpdatePointClouds(PointCloudOperation operation, List<string> names)
        {
            try
            {
                // check connection
                if (!KnockKnock())
                {
                    return false;
                }

                // A fault here lands in the catches below. A CommunicationException also rebuilds
                // the proxy, as in SendBackPointCloudsStruct.
                return pipe_conn.UpdatePointClouds(operation, names);
            }
            catch (PipeException ex)
            {
                LogError.logger.Error("PipeException Message: " + ex.Message);
                LogError.logger.Error("PipeException Stack Trace: " + ex.StackTrace);

                return false;
            }
            catch (EndpointNotFoundException ex)
            {
                LogError.logger.Error("EndpointNotFoundException Message: " + ex.Message);
                LogError.logger.Error("EndpointNotFoundException Stack Trace: " + ex.StackTrace);

                return false;
            }
            catch (CommunicationException ex)
            {
                LogError.logger.Error("CommunicationException Message: " + ex.Message);
                LogError.logger.Error("CommunicationException Stack Trace: " + ex.StackTrace);
                (pipe_conn as ICommunicationObject)?.Abort();
                ConnectToServer();

                return false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("CommunicationException Message: " + ex.Message);
                LogError.logger.Error("CommunicationException Stack Trace: " + ex.StackTrace);

                return false;
            }
        }

        /// <summary>
        /// The gate every send method checks before using pipe_conn. It returns false on every path
        /// and never contacts the service, so no send method reaches the proxy.
        /// </summary>
        public bool KnockKnock()
        {
            try
            {
                // Writes this debug line on every call, so every attempted send adds one entry
                // when Debug logging is enabled.
                LogError.logger.Debug("MP SDK IS NOT OPERATIONAL CURRENTLY. WILL BE ENABLED IN FUTURE VERSION");
                return false;
            }
            catch (PipeException ex)
            {
                // Unlike the send methods, these catches log the exception at Debug level and add
                // one Warn line, keeping failed checks quieter in logs filtered at Warn.
                LogError.logger.Debug("PipeException Message: " + ex.Message);
                LogError.logger.Debug("PipeException Stack Trace: " + ex.StackTrace);

                LogError.logger.Warn("No MP SDK Client Connected");

                return false;
            }
            catch (EndpointNotFoundException ex)
            {
                LogError.logger.Debug("EndpointNotFoundException Message: " + ex.Message);
                LogError.logger.Debug("EndpointNotFoundException Stack Trace: " + ex.StackTrace);

                LogError.logger.Warn("No MP SDK Client Connected");

                return false;
            }
            catch (CommunicationException ex)
            {
                LogError.logger.Debug("CommunicationException Message: " + ex.Message);
                LogError.logger.Debug("CommunicationException Stack Trace: " + ex.StackTrace);

                LogError.logger.Warn("No MP SDK Client Connected");

                return false;
            }
            catch (Exception ex)
            {
                LogError.logger.Debug("Exception Message: " + ex.Message);
                LogError.logger.Debug("Exception Stack Trace: " + ex.StackTrace);

                LogError.logger.Warn("No MP SDK Client Connected");

                return false;
            }
        }

        /// <summary>
        /// Sends the scan settings object in one timed remote call and returns the service's
        /// answer, after the same KnockKnock gate as the other send methods.
        /// </summary>
        public bool SendRapidScanSettingsParametersSDK(RapidScanSettingsParametersSDK rapidScanSettingsParametersSDK)
        {
            try
            {
                // check connection
                if (!KnockKnock())
                {
                    return false;
                }

                bool worked = false;
                Stopwatch stopWatch = Stopwatch.StartNew();
                worked = pipe_conn.SendRapidScanSettingsParametersSDK(rapidScanSettingsParametersSDK);
                stopWatch.Stop();
                // Logged at Info rather than Debug as in the other send methods, so this line
                // appears under the default Info level. It relies on the settings type's ToString
                // for its text.
                LogError.logger.Info("Sending  " + rapidScanSettingsParametersSDK.ToString() + " took " + stopWatch.ElapsedMilliseconds + " ms");

                return worked;
            }
            catch (PipeException ex)
            {
                LogError.logger.Error("PipeException Message: " + ex.Message);
                LogError.logger.Error("PipeException Stack Trace: " + ex.StackTrace);

                return false;
            }
            catch (EndpointNotFoundException ex)
            {
                LogError.logger.Error("EndpointNotFoundException Message: " + ex.Message);
                LogError.logger.Error("EndpointNotFoundException Stack Trace: " + ex.StackTrace);

                return false;
            }
            catch (CommunicationException ex)
            {
                LogError.logger.Error("CommunicationException Message: " + ex.Message);
                LogError.logger.Error("CommunicationException Stack Trace: " + ex.StackTrace);
                (pipe_conn as ICommunicationObject)?.Abort();
                ConnectToServer();

                return false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("CommunicationException Message: " + ex.Message);
                LogError.logger.Error("CommunicationException Stack Trace: " + ex.StackTrace);

                return false;
            }
        }


        /// <summary>
        /// Forwards a point operation and the affected names unchanged and returns the service's
        /// answer, with the same gate and failure handling as UpdatePointClouds.
        /// </summary>
        public bool UpdatePoints(PointOperation operation, List<string> names)
        {
            try
            {
                // check connection
                if (!KnockKnock())
                {
                    return false;
                }

                return pipe_conn.UpdatePoints(operation, names);
            }
            catch (PipeException ex)
            {
                LogError.logger.Error("PipeException Message: " + ex.Message);
                LogError.logger.Error("PipeException Stack Trace: " + ex.StackTrace);

                return false;
            }
            catch (EndpointNotFoundException ex)
            {
                LogError.logger.Error("EndpointNotFoundException Message: " + ex.Message);
                LogError.logger.Error("EndpointNotFoundException Stack Trace: " + ex.StackTrace);

                return false;
            }
            catch (CommunicationException ex)
            {
                LogError.logger.Error("CommunicationException Message: " + ex.Message);
                LogError.logger.Error("CommunicationException Stack Trace: " + ex.StackTrace);
                (pipe_conn as ICommunicationObject)?.Abort();
                ConnectToServer();

                return false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("CommunicationException Message: " + ex.Message);
                LogError.logger.Error("CommunicationException Stack Trace: " + ex.StackTrace);

                return false;
            }
        }


        /// <summary>
        /// Forwards a frame operation and the affected names unchanged and returns the service's
        /// answer, with the same gate and failure handling as UpdatePointClouds.
        /// </summary>
        public bool UpdateFrames(FrameOperation operation, List<string> names)
        {
            try
            {
                // check connection
                if (!KnockKnock())
                {
                    return false;
                }

                return pipe_conn.UpdateFrames(operation, names);
            }
            catch (PipeException ex)
            {
                LogError.logger.Error("PipeException Message: " + ex.Message);
                LogError.logger.Error("PipeException Stack Trace: " + ex.StackTrace);

                return false;
            }
            catch (EndpointNotFoundException ex)
            {
                LogError.logger.Error("EndpointNotFoundException Message: " + ex.Message);
                LogError.logger.Error("EndpointNotFoundException Stack Trace: " + ex.StackTrace);

                return false;
            }
            catch (CommunicationException ex)
            {
                LogError.logger.Error("CommunicationException Message: " + ex.Message);
                LogError.logger.Error("CommunicationException Stack Trace: " + ex.StackTrace);
                (pipe_conn as ICommunicationObject)?.Abort();
                ConnectToServer();

                return false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("CommunicationException Message: " + ex.Message);
                LogError.logger.Error("CommunicationException Stack Trace: " + ex.StackTrace);

                return false;
            }
        }

        /// <summary>
        /// Turns a transformation matrix into text row by row and hands it to the string overload.
        /// That overload checks KnockKnock again, makes the remote call and handles its own proxy
        /// failures.
        /// </summary>
        public bool SendNewFrameAdded(Matrix transformation_matix, string frame_name, bool is_this_frame_active)
        {
            try
            {
                // check connection
                if (!KnockKnock())
                {
                    return false;
                }

                bool worked = false;
                Stopwatch stopWatch = Stopwatch.StartNew();

                StringBuilder builder = new StringBuilder();
                // Reads only entries [0..3, 0..3], each with three decimals. For example, a row of
                // 1, 0, 0, 12.3456 gives "1.000,0.000,0.000,12.346". A matrix smaller than 4x4
                // throws on indexing, and the general catch turns that into false.
                builder.Append(String.Format("{0:F3},{1:F3},{2:F3},{3:F3}",
                     transformation_matix[0, 0],
                     transformation_matix[0, 1],
                     transformation_matix[0, 2],
                     transformation_matix[0, 3]) +
                     String.Format("{0:F3},{1:F3},{2:F3},{3:F3}",
                         transformation_matix[1, 0],
                         transformation_matix[1, 1],
                         transformation_matix[1, 2],
                         transformation_matix[1, 3]) +
                         String.Format("{0:F3},{1:F3},{2:F3},{3:F3}",
                         transformation_matix[2, 0],
                         transformation_matix[2, 1],
                         transformation_matix[2, 2],
                         transformation_matix[2, 3]) +
                         String.Format("{0:F3},{1:F3},{2:F3},{3:F3}",
                         transformation_matix[3, 0],
                         transformation_matix[3, 1],
                         transformation_matix[3, 2],
                         transformation_matix[3, 3]));


                // Most proxy faults are caught inside the string overload, so here they come back
                // as false rather than as exceptions.
                worked = SendNewFrameAdded(builder.ToString(), frame_name, is_this_frame_active);

                stopWatch.Stop();
                // The elapsed time includes both the formatting and the inner call, which logs its
                // own timing as well.
                LogError.logger.Debug("Sending  " + transformation_matix + " points took " + stopWatch.ElapsedMilliseconds + " ms");

                return worked;
            }
            catch (PipeException ex)
            {
                LogError.logger.Error("PipeException Message: " + ex.Message);
                LogError.logger.Error("PipeException Stack Trace: " + ex.StackTrace);

                return false;
            }
            catch (EndpointNotFoundException ex)
            {
                LogError.logger.Error("EndpointNotFoundException Message: " + ex.Message);
                LogError.logger.Error("EndpointNotFoundException Stack Trace: " + ex.StackTrace);

                return false;
            }
            catch (CommunicationException ex)
            {
                LogError.logger.Error("CommunicationException Message: " + ex.Message);
                LogError.logger.Error("CommunicationException Stack Trace: " + ex.StackTrace);
                (pipe_conn as ICommunicationObject)?.Abort();
                ConnectToServer();

                return false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("CommunicationException Message: " + ex.Message);
                LogError.logger.Error("CommunicationException Stack Trace: " + ex.StackTrace);

                return false;
            }
        }

        /// <summary>
        /// Sends the already formatted matrix text, frame name and active flag in one timed remote
        /// call and returns the service's answer. The text is passed on without being checked.
        /// </summary>
        public bool SendNewFrameAdded(string transformation_matix, string frame_name, bool is_this_frame_active)
        {
            try
            {
                // check connection
                if (!KnockKnock())
                {
                    return false;
                }

                bool worked = false;
                Stopwatch stopWatch = Stopwatch.StartNew();


                // Blocks with no time limit, as the other remote calls do, because of the binding
                // timeouts set in ConnectToServer.
                worked = pipe_conn.SendNewFrameAdded(transformation_matix, frame_name, is_this_frame_active);

                stopWatch.Stop();
                // Logs the whole matrix string, so each frame adds one line of about sixteen
                // numbers at Debug level.
                LogError.logger.Debug("Sending  " + transformation_matix + " points took " + stopWatch.ElapsedMilliseconds + " ms");

                return worked;
            }
            catch (PipeException ex)
            {
                LogError.logger.Error("PipeException Message: " + ex.Message);
                LogError.logger.Error("PipeException Stack Trace: " + ex.StackTrace);

                return false;
            }
            catch (EndpointNotFoundException ex)
            {
                LogError.logger.Error("EndpointNotFoundException Message: " + ex.Message);
                LogError.logger.Error("EndpointNotFoundException Stack Trace: " + ex.StackTrace);

                return false;
            }
            catch (CommunicationException ex)
            {
                LogError.logger.Error("CommunicationException Message: " + ex.Message);
                LogError.logger.Error("CommunicationException Stack Trace: " + ex.StackTrace);
                (pipe_conn as ICommunicationObject)?.Abort();
                ConnectToServer();

                return false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("CommunicationException Message: " + ex.Message);
                LogError.logger.Error("CommunicationException Stack Trace: " + ex.StackTrace);

                return false;
            }
        }
    }
}
