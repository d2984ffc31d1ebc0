// Stand-in for IxMilia.Iges.IgesFile (IxMilia.Iges library): writes an IGES 5.3 file (Start, Global, Directory, Parameter, Terminate sections).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using IxMilia.Iges.Entities;

namespace IxMilia.Iges
{
    /// <summary>Values are the IGES unit flags of global parameter 14.</summary>
    public enum IgesUnits { Inches = 1, Millimeters = 2 }

    public class IgesFile
    {
        public IgesUnits ModelUnits { get; set; } = IgesUnits.Inches;
        public string Author { get; set; } = "";
        public string Organization { get; set; } = "";
        public List<IgesEntity> Entities { get; } = new List<IgesEntity>();

        public void Save(string path)
        {
            using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
                Save(stream, Path.GetFileName(path));
        }

        public void Save(Stream stream) => Save(stream, "");

        private void Save(Stream stream, string fileName)
        {
            var start = new List<string> { "IGES file written by MeasurePro" };
            string now = DateTime.Now.ToString("yyyyMMdd.HHmmss", CultureInfo.InvariantCulture);
            // Apart from the file name, units, author and organization, every global parameter
            // here is either fixed or taken from the clock, including the sender and system names,
            // scale 1.0 and resolution 1e-6. IxMilia's IgesFile takes these from properties of its
            // own.
            var global = Wrap(new object[] {
                H(","), H(";"), H("MeasurePro"), H(fileName), H("MeasurePro"), H("IxMilia.Iges stand-in"),
                32, 38, 6, 308, 15, H("MeasurePro"), 1.0, (int)ModelUnits, H(ModelUnits == IgesUnits.Millimeters ? "MM" : "INCH"),
                1, 0.01, H(now), 1e-6, 0.0, H(Author), H(Organization), 11, 0, H(now) }, 72);

            var directory = new List<string>();
            var parameters = new List<string>();
            for (int i = 0; i < Entities.Count; i++)
            {
                IgesEntity entity = Entities[i];
                int deLine = 2 * i + 1;
                var values = new List<object> { entity.EntityType };
                values.AddRange(entity.Parameters());
                List<string> lines = Wrap(values, 64);
                int firstParameterLine = parameters.Count + 1;
                foreach (string line in lines) parameters.Add(line.PadRight(64) + deLine.ToString().PadLeft(8));
                string label = (entity.EntityLabel ?? "").Length > 8 ? entity.EntityLabel.Substring(0, 8) : entity.EntityLabel ?? "";
                directory.Add(Fields(entity.EntityType, firstParameterLine, 0, 1, 0, 0, 0, 0, "00000000"));
                directory.Add(Fields(entity.EntityType, 0, 0, lines.Count, entity.FormNumber, "", "", label, 0));
            }

            using (var writer = new StreamWriter(stream, Encoding.ASCII, 1024, true) { NewLine = "\r\n" })
            {
                WriteSection(writer, start, 'S');
                WriteSection(writer, global, 'G');
                WriteSection(writer, directory, 'D');
                WriteSection(writer, parameters, 'P');
                writer.WriteLine(string.Format("S{0,7}G{1,7}D{2,7}P{3,7}", start.Count, global.Count, directory.Count, parameters.Count).PadRight(72) + "T      1");
            }
        }

        private static string H(string s) => s.Length + "H" + s;

        private static string Format(object value)
        {
            switch (value)
            {
                case double d: return d.ToString("0.0##############E+0", CultureInfo.InvariantCulture).Replace("E", "D");
                case int n: return n.ToString(CultureInfo.InvariantCulture);
                default: return value.ToString();
            }
        }

        /// <summary>Writes the values comma separated with a closing ';', broken into lines of at most width characters.</summary>
        private static List<string> Wrap(IList<object> values, int width)
        {
            var lines = new List<string>();
            var line = new StringBuilder();
            for (int i = 0; i < values.Count; i++)
            {
                string text = Format(values[i]) + (i == values.Count - 1 ? ";" : ",");
                while (text.Length > 0)
                {
                    if (line.Length + text.Length <= width) { line.Append(text); text = ""; }
                    else if (line.Length > 0) { lines.Add(line.ToString()); line.Clear(); }
                    else { lines.Add(text.Substring(0, width)); text = text.Substring(width); }
                }
            }
            if (line.Length > 0) lines.Add(line.ToString());
            return lines;
        }

        private static string Fields(params object[] fields)
        {
            var sb = new StringBuilder();
            foreach (object field in fields) sb.Append(field.ToString().PadLeft(8));
            return sb.ToString();
        }

        private static void WriteSection(TextWriter writer, List<string> lines, char section)
        {
            for (int i = 0; i < lines.Count; i++)
                writer.WriteLine(lines[i].PadRight(72) + section + (i + 1).ToString().PadLeft(7));
        }
    }
}
