/*
 * Drives a Siasun robot through the RobotSdkWrapper SDK over UDP, keeping the SDK's robot id for
 * later calls. Connect initialises the SDK, opens the link, sends power-on and safe-door-off, and
 * only then marks the adapter connected. To run a job, LoadRobotProgram stops any running job,
 * checks the name against the controller's job list and opens it. StepRun or GoHome then starts
 * it, sets UO 30 to 1 and polls until it reads 0. Failures are reported through modal message
 * boxes and a false or error-code return.
 */
using System.Windows.Forms;
using RobotSdkWrapperMethods;
using System.Threading;

namespace RobotInterface
{
    public class SiasunRobotInterface : RobotInterface
    {
        /// <summary>
        /// UDP port passed to ConnectUDP on every connection.
        /// </summary>
        const short iRobotPort = 9999;
        /// <summary>
        /// -1 means RobotInit has not run yet; afterwards it holds RobotInit's return value, which
        /// is 0 on success.
        /// </summary>
        int beInit = -1;
        /// <summary>
        /// Id from ConnectUDP: 0 before any connection, negative after a failed one, and reset to 0
        /// on disconnect. That is why methods guard on values of 0 or less.
        /// </summary>
        int iRobotId;
        int iCurrentJobNum;
        public SiasunRobotInterface() : base()
        {
        }

        public override bool Connect(string hostname)
        {
            if (beInit == -1)
            {
                beInit = RobotSdkWrapper.RobotInit();
                if (beInit != 0)
                {
                    MessageBox.Show("Siasun robot initialization failed!", "Siasun Robot Control");
                    return false;
                }
            }

            // Once connected, repeated calls return true without opening a second UDP link.
            if (bRobotConnected == true)//judge connected or not.
                return true;

            iRobotId = RobotSdkWrapper.ConnectUDP(hostname, iRobotPort);
            if (iRobotId < 0)
            {
                string robotErrMsg = RobotSdkWrapper.ErrorCode(iRobotId);
                MessageBox.Show("Robot Id is wrong after connection: " + robotErrMsg, "Siasun Robot Control,id=" + iRobotId.ToString());
                return false;
            }

            // Power-on and safe-door-off must both return 0 before the connection counts as made.
            // If either fails, the method returns false with the flag still false.
            int iRe = RobotSdkWrapper.Send_PowerOn(iRobotId);
            if (iRe != 0)
            {
                MessageBox.Show(" Send Power On failed:re = " + iRe.ToString() + "Siasun Robot Control");
                return false;
            }

            iRe = RobotSdkWrapper.Send_SafeDoorOFF(iRobotId);
            if (iRe != 0)
            {
                MessageBox.Show(" Send Safe Door OFF:re = " + iRe.ToString() + "Siasun Robot Control");
                return false;
            }

            bRobotConnected = true;
            return true;
        }

        public override bool IsConnected()
        {
            return base.IsConnected();
        }
        public override bool Disconnect()
        {
            // Disconnecting when not connected counts as success. If the SDK call fails, the id
            // and flag are kept as they were.
            if (bRobotConnected == true)
            {
                int iRe = RobotSdkWrapper.Disconnect(iRobotId);
                if (iRe == 0)
                {
                    iRobotId = 0;
                    bRobotConnected = false;
                    return true;
                }
                else
                {
                    string robotErrMsg = RobotSdkWrapper.ErrorCode(iRe);
                    return false;
                }
            }
            return true;
        }
        public override bool LoadRobotProgram(string programName)
        {
            if (iRobotId <= 0)
            {
                return false;
            }

            // Any running job is stopped first; if that stop fails, the new program is not loaded.
            int iRe = RobotSdkWrapper.Send_Stop(iRobotId);
            if (iRe != 0)
            {
                string robotErrMsg = RobotSdkWrapper.ErrorCode(iRe);
                MessageBox.Show("Load program failed. Former robot job cannot be stopped.", "Siasun Robot Control");
                return false;
            }

            string[] sJobList1 = null;
            int iJobNum1 = 0;
            bool isExist = false;

            iRe = RobotSdkWrapper.ReadJobNameList(ref sJobList1, ref iJobNum1, iRobotId);
            if (iRe == 0)
            {
                // The loop does not break, so if the name appears more than once, the last
                // matching index is kept in iCurrentJobNum.
                for (int i = 0; i < iJobNum1; i++)
                {
                    if (sJobList1[i] == programName)
                    {
                        iCurrentJobNum = i;
                        isExist = true;
                    }
                }
            }
            else
            {
                MessageBox.Show("Load program failed, can not read the job list on the robot.", "Siasun Robot Control");
                return false;
            }

            if (isExist == false)
            {
                MessageBox.Show("The current robot program does not exist in the job list.", "Siasun Robot Control");
                return false;
            }

            // OpenJob is reached only after the name was found in the list, so an unknown program
            // never gets there.
            iRe = RobotSdkWrapper.OpenJob(programName, iRobotId);
            if (iRe == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override bool StepRun()
        {

            if (iRobotId <= 0)
            {
                return false;
            }

            int iRe = RobotSdkWrapper.Send_Start(iRobotId);
            if (iRe != 0)
            {
                return false;
            }

            // Sets UO 30 to 1 after starting; the loop below treats a read of 0 as the end of the
            // run.
            iRe = RobotSdkWrapper.WriteUO(30, 1, iRobotId);
            if (iRe != 0)
            {
                MessageBox.Show("Write UO 30 failure! " + iRe.ToString() + "Siasun Robot Control");
                return false;
            }

            byte UO = 1;
            int i = 0;
            // Polls every 500 ms, with i counting elapsed milliseconds, for a limit of about 60
            // seconds: 120 sleeps take i from 0 to 60000 and end the loop. A 0 seen at i = 59500
            // still breaks out in time and returns true. The calling thread is blocked throughout.
            while (i < 60000)
            {
                RobotSdkWrapper.ReadUO(30, ref UO, iRobotId);
                if (iRe != 0)
                {
                    MessageBox.Show("Read UO 30 failure! " + iRe.ToString() + "Siasun Robot Control");
                    return false;
                }
                if (UO == 0)
                {
                    break;
                }

                Thread.Sleep(500);
                i = i + 500;
            }

            if (i >= 60000)
            {
                MessageBox.Show("Robot move out of time " + i.ToString());
                return false;
            }
            return true;
        }
        public override bool GoHome(string homeProg = "Home")
        {
            // Loading the home program stops the current job and checks that homeProg exists
            // before it is started.
            if (!LoadRobotProgram(homeProg))
            {
                return false;
            }

            int iRe = RobotSdkWrapper.Send_Start(iRobotId);
            if (iRe == 0)
            {
                // Uses the same UO 30 handshake and 60-second polling as StepRun.
                iRe = RobotSdkWrapper.WriteUO(30, 1, iRobotId);
                if (iRe != 0)
                {
                    MessageBox.Show("Write UO 30 failure! " + iRe.ToString() + "Siasun Robot Control");
                    return false;
                }

                byte UO = 1;
                int i = 0;
                while (i < 60000)
                {
                    RobotSdkWrapper.ReadUO(30, ref UO, iRobotId);
                    if (iRe != 0)
                    {
                        MessageBox.Show("Read UO 30 failure! " + iRe.ToString() + "Siasun Robot Control");
                        return false;
                    }
                    if (UO == 0)
                    {
                        break;
                    }

                    Thread.Sleep(500);
                    i = i + 500;
                }

                if (i >= 60000)
                {
                    MessageBox.Show("Robot move out of time " + i.ToString());
                    return false;
                }
                return true;
            }
            else
            {
                string robotErrMsg = RobotSdkWrapper.ErrorCode(iRe);
                MessageBox.Show("Robot Go Home Error: " + robotErrMsg, "Siasun Robot Control");
                return false;
            }

        }

        public override int GetRobotStatus()
        {
            // 9 marks a missing robot id, distinct from 2 stopped, 1 running and -1 error.
            if ( iRobotId <= 0 )
            {
                return 9;
            }

            int isRun;
            isRun = RobotSdkWrapper.Read_MainJobRun(iRobotId);
            if (isRun == 1)//Running
            {
                return 1;
            }
            else if (isRun == 0)//Stop
            {
                return 2; 
            }
            else
            {
                string robotErrMsg = RobotSdkWrapper.ErrorCode(isRun);
                MessageBox.Show("Robot error status: " + robotErrMsg, "Siasun Robot Control");
                return -1;
            }
        }

        public override bool EmergencyStop()
        {
            // Sends the same stop command LoadRobotProgram issues before loading, and returns true
            // only when the SDK reports 0.
            int iRe = RobotSdkWrapper.Send_Stop(iRobotId);
            if (iRe == 0)
                return true;
            else
                return false;
        }
    }
}
