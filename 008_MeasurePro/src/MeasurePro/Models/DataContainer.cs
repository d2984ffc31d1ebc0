/*
 * Keeps named items of one type in a private string-keyed dictionary. Most calls catch any
 * exception, log its message and stack trace, and report failure as -1, default(T), false or an
 * empty result instead of throwing. Remove, and Rename through it, dispose point clouds and
 * instruments as they leave the store. SetData and ClearAll drop items without disposing them. The
 * "last" helpers pick whichever entry the dictionary enumerates last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeasurePro.Models.Instruments;
using API.Globals;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Models
{
    [Serializable]
    public class DataContainer <T>
    {
        /// <summary>
        /// Keys are unique and, under the default string comparer, case-sensitive.
        /// </summary>
        private Dictionary<string, T> Data { get; set; }

        public DataContainer()
        {
            Data = new Dictionary<string, T>();
        }
        /// <summary>
        /// Returns 0 on success. A duplicate or null name makes Dictionary.Add throw; that
        /// exception is logged and turned into -1, and any existing entry is left untouched.
        /// </summary>
        public int Add(string name, T val)
        {
            try
            {
                Data.Add(name, val);
                return 0;
            }
            catch (Exception e) { LogError.logger.Error("Exception Message: " + e.Message); LogError.logger.Error("Exception Stack Trace: " + e.StackTrace); }
            return -1;
        }
        /// <summary>
        /// Moves the value from old_name to new_name and returns 0. Returns -1 when old_name is
        /// absent or an exception occurs. Renaming a name onto itself removes and re-inserts the
        /// same value, so nothing is disposed.
        /// </summary>
        public int Rename(string old_name, string new_name)
        {
            int rename_ok = -1;
            try
            {
                if (Data.ContainsKey(old_name))
                {
                    T data = Data[old_name];
                    Data.Remove(old_name);
                    // An item already stored under new_name is removed and disposed first, so a
                    // rename onto an existing name replaces that item.
                    Remove(new_name);
                    Data[new_name] = data;
                    rename_ok = 0;
                }
                return rename_ok;
            }
            catch (Exception e) { LogError.logger.Error("Exception Message: " + e.Message); LogError.logger.Error("Exception Stack Trace: " + e.StackTrace); return -1; }
        }

        /// <summary>
        /// Returns 0 even when name is absent, because TryGetValue then yields default(T) and
        /// nothing is removed. A found item is taken out of the store before it is disposed.
        /// </summary>
        public int Remove(string name, bool kick_gc_on = false)
        {
            try
            {
                bool kick_gc = false;
                T data;
                Data.TryGetValue(name, out data);
                if (data != null)
                {
                    Data.Remove(name);
                    var percep_pcl = data as APIPointClouds;
                    if (percep_pcl != null) percep_pcl?.Dispose();
                    var inst = data as Instrument;
                    if (inst != null) inst?.Dispose();
                    kick_gc = true;
                }
                // Garbage collection is forced only when an item was removed and the caller passed
                // kick_gc_on = true. The non-short-circuit & gives the same result as && here.
                if (kick_gc & kick_gc_on) MeasureProUtilities.ForceGarbageCollector();
            }
            catch (Exception e) { LogError.logger.Error("Exception Message: " + e.Message); LogError.logger.Error("Exception Stack Trace: " + e.StackTrace); return -1; }
            return 0;
        }
        /// <summary>
        /// Drops every entry without the per-item disposal that Remove performs.
        /// </summary>
        public int ClearAll()
        {
            try { Data.Clear(); }
            catch (Exception e) { LogError.logger.Error("Exception Message: " + e.Message); LogError.logger.Error("Exception Stack Trace: " + e.StackTrace); return -1; }
            return 0;
        }

        /// <summary>
        /// A missing name yields default(T), the same value a stored null gives, so IsDataPresent
        /// is needed to tell the two apart.
        /// </summary>
        public T GetData(string name)
        {
            T val = default(T);
            try
            {
                if (Data.TryGetValue(name, out val))
                {
                    return val;
                }
            }
            catch (Exception e) { LogError.logger.Error("Exception Message: " + e.Message); LogError.logger.Error("Exception Stack Trace: " + e.StackTrace); }
            return default(T);
        }
        /// <summary>
        /// Returns the value of the entry enumerated last. On an empty store, ElementAt(-1) throws
        /// ArgumentOutOfRangeException, which is logged and turned into default(T).
        /// </summary>
        public T Last()
        {
            T val = default(T);
            try
            {
                var lastobj = Data.ElementAt(Data.Count - 1);
                var name = lastobj.Key;
                if (Data.TryGetValue(name, out val))
                {
                    return val;
                }
            }
            catch (Exception e) { LogError.logger.Error("Exception Message: " + e.Message); LogError.logger.Error("Exception Stack Trace: " + e.StackTrace); }
            return default(T);
        }

        /// <summary>
        /// Inserts or overwrites the entry. It has no exception handling and does not dispose the
        /// replaced value.
        /// </summary>
        public void SetData(string name, T val)
        {
            Data[name] = val;
        }

        /// <summary>
        /// A missing name passes default(T) to DeepClone. Any exception from the lookup or the
        /// clone is logged and returned as default(T).
        /// </summary>
        public T GetDataDeepClone(string name)
        {
            T val = default(T);
            try
            {
                Data.TryGetValue(name, out val);
                return DeepCopyAClass.DeepClone(val);
            }
            catch (Exception e) { LogError.logger.Error("Exception Message: " + e.Message); LogError.logger.Error("Exception Stack Trace: " + e.StackTrace); return default(T); }
        }


        /// <summary>
        /// The returned pair carries the requested name, with default(T) as the value when the name
        /// is absent. A null name makes TryGetValue throw, and the empty default pair comes back.
        /// </summary>
        public KeyValuePair<string, T> GetDataPair(string name)
        {
            var kvpair = new KeyValuePair<string, T>();
            T val = default(T);
            try
            {
                Data.TryGetValue(name, out val);
                kvpair = new KeyValuePair<string, T>(name, val);
                LogError.logger.Debug("Retrieved data for: " + name);
            }
            catch (Exception e) { LogError.logger.Error("Exception Message: " + e.Message); LogError.logger.Error("Exception Stack Trace: " + e.StackTrace); return kvpair; }
            return kvpair;
        }
        public bool IsDataPresent(string name)
        {
            try
            {
                // Checking for null or empty first returns false before ContainsKey, which would
                // throw on a null key.
                if (string.IsNullOrEmpty(name)) { return false; }
                return Data.ContainsKey(name);
            }
            catch (Exception e) { LogError.logger.Error("Exception Message: " + e.Message); LogError.logger.Error("Exception Stack Trace: " + e.StackTrace); return false; }
        }
        /// <summary>
        /// Copies the values into a new list, so adding or removing store entries later does not
        /// change the returned list's membership.
        /// </summary>
        public List<T> GetAllData()
        {           
            var all_data= new List<T>();
            try
            {
                foreach (KeyValuePair<string, T> item in Data)
                {
                    all_data.Add(item.Value);
                }
            }
            catch (Exception e) { LogError.logger.Error("Exception Message: " + e.Message); LogError.logger.Error("Exception Stack Trace: " + e.StackTrace); return all_data; }
            return all_data;
        }

        public int Count
        {
            get { return Data.Count; }
        }

        /// <summary>
        /// Keys and Values are live views of the backing dictionary. Modifying the store while
        /// enumerating them throws.
        /// </summary>
        public Dictionary<string, T>.KeyCollection Keys
        {
            get { return Data.Keys; }
        }

        public Dictionary<string, T>.ValueCollection Values
        {
            get { return Data.Values; }
        }

        /// <summary>
        /// Returns string.Empty for an empty store, so callers can test the result with
        /// string.IsNullOrEmpty.
        /// </summary>
        public string GetLastDataName()
        {
            string last_data_name = string.Empty;
            try
            {
                if (Data.Count > 0)
                {
                    var lastobj = Data.ElementAt(Data.Count - 1);
                    last_data_name = lastobj.Key;
                    return last_data_name;
                }
            }
            catch (Exception e) { LogError.logger.Error("Exception Message: " + e.Message); LogError.logger.Error("Exception Stack Trace: " + e.StackTrace); return last_data_name; }
            return last_data_name;
        }


        /// <summary>
        /// Works like Last but also returns the key. An empty store yields the default pair, with a
        /// null key and a default(T) value.
        /// </summary>
        public KeyValuePair<string, T> GetDataPairLast()
        {
            var kvpair = new KeyValuePair<string, T>();
            T val = default(T);
            try
            {
                var lastobj = Data.ElementAt(Data.Count - 1);
                var name = lastobj.Key;
                Data.TryGetValue(name, out val);
                kvpair = new KeyValuePair<string, T>(name, val);
            }
            catch (Exception e) { LogError.logger.Error("Exception Message: " + e.Message); LogError.logger.Error("Exception Stack Trace: " + e.StackTrace); return kvpair; }
            return kvpair;
        }



    }
}
