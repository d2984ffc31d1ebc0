using System;
using System.Windows.Diagnostics;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.Xsl;
using System.Xml.XPath;

using System.Management;

namespace MeasurePro.Utilities
{
    /*
     * This file declares a C# interface class for the Win32 API wrapper
     */

    public interface IWin32MarshalWrapperInterface
    {
        /// <summary>
        /// Wraps the Win32 short-path conversion and returns the 8.3 form of the path.
        /// </summary>
        String GetShortPath(String path);
    }
}
