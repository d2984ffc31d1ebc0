/*
 * Pairs a name with a list of integer indices, which the constructor starts with a single zero.
 */
using System;
using System.Collections.Generic;

namespace MeasurePro.Hoops
{
    public struct ImportedName
    {
        public string sName;
        public List<Int32> idx;

        public ImportedName(string _sName)
        {
            sName = _sName;
            idx = new List<Int32>();
            idx.Add(0);
        }
    };

}
