// Stand-in for the RoboDK API (RoboDK robot simulator, host program): a link that answers and keeps the window state and files it is given.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace RoboDKNs
{
    public enum FormWindowState { hide = -1, show = 0, minimize = 1, normal = 2, maximize = 3 }

    public class RoboDK
    {
        private bool connected;

        /// <summary>The RoboDK program: this stand-in runs inside the calling process, so it is that process.</summary>
        public Process PROCESS = Process.GetCurrentProcess();

        public string IP { get; }
        public bool StartHidden { get; }
        public FormWindowState WindowState { get; private set; } = FormWindowState.normal;
        /// <summary>Files loaded into the station, in order.</summary>
        public List<string> Files { get; } = new List<string>();

        public RoboDK(string robodk_ip = "localhost", bool start_hidden = false)
        {
            IP = robodk_ip;
            StartHidden = start_hidden;
            WindowState = start_hidden ? FormWindowState.hide : FormWindowState.normal;
            Connect();
        }

        public bool Connected() => connected;

        public bool Connect()
        {
            connected = true;
            return connected;
        }

        public void setWindowState(FormWindowState windowstate = FormWindowState.normal)
        {
            if (!connected) throw new InvalidOperationException("Not connected to RoboDK");
            WindowState = windowstate;
        }

        /// <summary>Loads a file into the station and returns the item it became.</summary>
        public Item AddFile(string filename)
        {
            if (!connected) throw new InvalidOperationException("Not connected to RoboDK");
            if (!File.Exists(filename)) throw new FileNotFoundException("RoboDK file not found", filename);
            Files.Add(filename);
            return new Item(this, Path.GetFileNameWithoutExtension(filename));
        }

        /// <summary>An item of the RoboDK station (robot, tool, object...).</summary>
        public class Item
        {
            public Item(RoboDK link, string name) { Link = link; Name = name; }
            public RoboDK Link { get; }
            public string Name { get; }
        }
    }
}
