/*
 * Connects to a running inspection application through COM and uses it to create point clouds or
 * run script files in its current project. LoadPw stores the activated object in m_imInspect.
 * SendPointCloudToPW and CallScript each return false while that field is null; otherwise they
 * fetch the current project and work through interfaces obtained from it. ReleasePw clears the
 * field, so LoadPw must succeed again before the other two methods act.
 */
using IMInspectLib;
using RenraBex;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace RenraBex
{
    public class PolyWorksControl:IPolyworksPluginControl
    {
        IMInspect m_imInspect = null;

        /// <summary>
        /// True when at least one process named iminspect exists.
        /// </summary>
        private bool CheckIfPolyWorksProcessIsRunning()
        {
            Process[] processes = Process.GetProcessesByName("iminspect");
            if (0 == processes.Length)

                return false;
            else
                return true;
        }

        public bool LoadPw()
        {

            // Lookup and activation failures are swallowed, so the result depends only on whether
            // m_imInspect ended up non-null. An as-cast to a non-matching type also leaves it
            // null.
            try
            {
                if(!CheckIfPolyWorksProcessIsRunning())
                    return false;

                Type imInspectType = Type.GetTypeFromCLSID(new Guid("{6E678954-0514-4882-9FC5-31C945BDEEE9}"));
                m_imInspect = Activator.CreateInstance(imInspectType) as IMInspect;
            }
            catch(Exception)
            {
            }        

            if (m_imInspect != null)
                return true;

            return false;
        }        
        
        public void ReleasePw()
        {
            // Drops only the managed reference; the COM object is released when its wrapper is
            // collected.
            m_imInspect = null;
        }
        
        /// <summary>
        /// Returns true once a current project exists, even if no point cloud was created;
        /// exceptions in this method are not caught.
        /// </summary>
        public bool SendPointCloudToPW(string strName, List<float> coordinates, List<float> normals, List<byte> colors, PointCloudType pointCloudType=PointCloudType.PointCloudType_Surface)
        {
            if (m_imInspect == null)
                return false;

            IIMInspectProject imInspcetProj = null;
            m_imInspect.ProjectGetCurrent(out imInspcetProj);

            if (imInspcetProj == null)
                return false;

            IIMPointCloud  pPointCloud = null;

            
            if (pointCloudType == PointCloudType.PointCloudType_Surface)
            {
                imInspcetProj.PointCloudCreateData(out pPointCloud, strName, (int)EPointCloudType.E_POINT_CLOUD_SURFACE);
                if (pPointCloud != null)
                {
                    // The lists are copied to float and byte arrays because PointsAdd takes
                    // SAFEARRAY references of those element types.
                    Array oCoords = coordinates.ToArray();
                    Array oNormals = normals.ToArray();
                    Array oColors = colors.ToArray();
                    pPointCloud.PointsAdd(ref oCoords, ref oNormals, ref oColors);
                }
            }
            else
            {
                // Boundary clouds go through IIMInspectProject5, obtained by casting the project;
                // its creation call takes the cloud type explicitly.
                IIMInspectProject5 pInspectProject5 = imInspcetProj as IIMInspectProject5;
                pInspectProject5.DataCreateAsPointCloud2(out pPointCloud, strName, EPointCloudType.E_POINT_CLOUD_BOUNDARY, false);
                if (pPointCloud != null)
                {
                    Array oCoords = coordinates.ToArray();
                    Array oNormals = normals.ToArray();
                    Array oColors = colors.ToArray();
                    pPointCloud.PointsAdd(ref oCoords, ref oNormals, ref oColors);
                }
            }
            pPointCloud = null;

            imInspcetProj = null;

            return true;
        }

        /// <summary>
        /// Runs the script file at strPwScript through a command center of the current project. Any
        /// exception yields false, and true is returned even when no command center was created.
        /// </summary>
        public bool CallScript(string strPwScript)
        {
            try
            {
                if (m_imInspect == null)
                    return false;

                IIMInspectProject imInspcetProj = null;
                m_imInspect.ProjectGetCurrent(out imInspcetProj);

                if (imInspcetProj == null)
                    return false;

                IIMCommandCenter pIMCommandCenter = null;
                imInspcetProj.CommandCenterCreate(out pIMCommandCenter);

                if(pIMCommandCenter != null)
                {
                    pIMCommandCenter.ScriptExecuteFromFile(strPwScript, null);
                }

                pIMCommandCenter = null;
                imInspcetProj = null;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
    }    
}
