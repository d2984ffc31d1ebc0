using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using API.Globals;
using MeasurePro.Utilities;
using Xunit;

namespace MeasurePro.Tests
{
    /// <summary>
    /// TreeNodeUIElements loads each tree node's icon from "pack://application:,,/src/Images/" + the name that the
    /// TreeNodeImages tables give; a name with no resource of MeasurePro.exe behind it throws there, and the node
    /// loses its label and panel.
    /// Instrument.PlaySound opens the URI that MeasureProUtilities.GetUriSoundBasedOnOperation gives in a
    /// MediaPlayer, which resolves a relative URI against the application folder: each sound must ship there
    /// (008 copies API_Sound next to MeasurePro.exe, and so next to these tests) as a WAVE file.
    /// </summary>
    public class ShippedFilesTests
    {
        [Fact]
        public void EverySoundThePlayerOpensIsAWaveFileInTheProgramFolder()
        {
            foreach (PlaySound sound in Enum.GetValues(typeof(PlaySound)))
            {
                Uri uri = MeasureProUtilities.GetUriSoundBasedOnOperation(sound);
                Assert.False(uri.IsAbsoluteUri);
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, uri.OriginalString);
                Assert.True(File.Exists(path), sound + ": " + path);
                byte[] head = new byte[12];
                using (var f = File.OpenRead(path))
                    f.Read(head, 0, head.Length);
                Assert.Equal("RIFF", Encoding.ASCII.GetString(head, 0, 4));
                Assert.Equal("WAVE", Encoding.ASCII.GetString(head, 8, 4));
            }
        }

        [Fact]
        public void EveryTreeIconIsAResourceOfTheProgram()
        {
            HashSet<string> parts;
            using (var s = typeof(TreeNodeImages).Assembly.GetManifestResourceStream("MeasurePro.g.resources"))
            using (var r = new ResourceReader(s))
                parts = new HashSet<string>(r.Cast<DictionaryEntry>().Select(e => (string)e.Key));

            var names = new[] { TreeNodeImages.TREE_NODE_IMAGES_MEASURED, TreeNodeImages.TREE_NODE_IMAGES_NOMINAL, TreeNodeImages.TREE_NODE_IMAGES_HIDDEN }
                .SelectMany(d => d.Values)
                .Concat(new[] { TreeNodeImages.FEATURES_TREE_NODE_IMAGES_MEASURED, TreeNodeImages.FEATURES_TREE_NODE_IMAGES_NOMINAL, TreeNodeImages.FEATURES_TREE_NODE_IMAGES_HIDDEN }
                    .SelectMany(d => d.Values));
            foreach (string name in names.Distinct())
            {
                // The part is the path resolved as in the pack URI (dot segments removed), looked up lower-cased.
                string part = new Uri(new Uri("http://application/src/Images/"), name).AbsolutePath.TrimStart('/').ToLowerInvariant();
                Assert.True(parts.Contains(part), name);
            }
        }
    }
}
