// Stand-in for HPS.Exchange (CAD import): keeps the import options; reads STL models, imports other CAD formats as named, empty models (it draws nothing; libmpcadmodelprocessor reads their geometry).
using System;
using System.Collections.Generic;
using System.IO;

namespace HPS
{
	/// <summary>
	/// Import checks that the file exists, reads an STL file's shell through STL.File.Read, and
	/// builds a component tree: a model-file root, one product-occurrence part named after the file
	/// with its own segment, and, for STL only, a poly-BRep body holding a shell key under that
	/// segment. A missing file gives FileNotFound and a FormatException from the STL reader gives
	/// UnsupportedFormat, each with no model; Wait throws an IOException for any result other than
	/// Success.
	/// </summary>
	public static class Exchange
	{
		public enum BRepMode { Hidden, BRepAndTessellation }

		public enum AnnotationCaptureFitting { Fit, ModelAndPMI }

		public enum Units { Inches }

		public static class Tessellation
		{
			public enum Level { ExtraLow, ExtraHigh }

			public enum Accuracy { Standard, Fixed }
		}

		public class ImportOptionsKit : Kit
		{
			/// <summary>Every option the code set, by name.</summary>
			internal Dictionary<string, object> Options = new Dictionary<string, object>();

			public ImportOptionsKit() { }

			private ImportOptionsKit Set(string name, params object[] values)
			{
				Options[name] = values.Length == 1 ? values[0] : values;
				return this;
			}

			public ImportOptionsKit SetBRepMode(BRepMode in_mode) { return Set("BRepMode", in_mode); }

			public ImportOptionsKit SetAnnotationCaptureFitting(AnnotationCaptureFitting in_fitting) { return Set("AnnotationCaptureFitting", in_fitting); }

			public ImportOptionsKit SetDefaultUnits(Units in_units) { return Set("DefaultUnits", in_units); }

			public ImportOptionsKit SetTessellationLevel(Tessellation.Level in_level) { return Set("TessellationLevel", in_level); }

			public ImportOptionsKit SetTessellationAccuracy(Tessellation.Accuracy in_accuracy, bool in_accurate_normals = true, bool in_accurate_surface_curvatures = false, double in_accurate_grid_maximum_stitch_length = 0)
			{
				return Set("TessellationAccuracy", in_accuracy, in_accurate_normals, in_accurate_surface_curvatures, in_accurate_grid_maximum_stitch_length);
			}

			public ImportOptionsKit SetTessellationMaximumEdgeLength(double in_length) { return Set("TessellationMaximumEdgeLength", in_length); }

			public ImportOptionsKit SetTessellationPreservesUVPoints(bool in_state) { return Set("TessellationPreservesUVPoints", in_state); }

			public ImportOptionsKit SetPMI(bool in_state) { return Set("PMI", in_state); }

			public ImportOptionsKit SetPMIDefaultColor(RGBColor in_color, bool in_override_color = false) { return Set("PMIDefaultColor", in_color, in_override_color); }

			public ImportOptionsKit SetPMISubstitutionFont(string in_font_name, bool in_always_substitute = false) { return Set("PMISubstitutionFont", in_font_name, in_always_substitute); }

			public ImportOptionsKit SetProESubpartPMI(bool in_state) { return Set("ProESubpartPMI", in_state); }

			public ImportOptionsKit SetSTEPFirstColorPreference(bool in_state) { return Set("STEPFirstColorPreference", in_state); }

			public ImportOptionsKit SetTrueColorMode(bool in_state) { return Set("TrueColorMode", in_state); }

			public ImportOptionsKit SetDrawings(bool in_state) { return Set("Drawings", in_state); }

			public ImportOptionsKit SetAttributes(bool in_state) { return Set("Attributes", in_state); }

			public ImportOptionsKit SetExternalProductOccurrence(bool in_state) { return Set("ExternalProductOccurrence", in_state); }

			public ImportOptionsKit SetFeatureTrees(bool in_state) { return Set("FeatureTrees", in_state); }

			public ImportOptionsKit SetSurfaces(bool in_state) { return Set("Surfaces", in_state); }

			public ImportOptionsKit SetWireframes(bool in_state) { return Set("Wireframes", in_state); }

			public bool ShowConfiguration(out string[] out_configuration)
			{
				bool set = Options.TryGetValue("Configuration", out object c);
				out_configuration = set ? (string[])c : new string[0];
				return set;
			}
		}

		public class CADModel : HPS.CADModel
		{
			internal CADModel(ComponentData data) : base(data) { }

			public CADModel(CADModel in_that) : base(in_that.Data) { }
		}

		public class Component : HPS.Component
		{
			public Component(HPS.Component in_that) : base(in_that.Data) { }
		}

		public class ImportNotifier : IONotifier
		{
			private readonly CADModel model;

			internal ImportNotifier(IOResult result, CADModel cad) : base(result) { model = cad; }

			/// <summary>A notifier of no import yet.</summary>
			public ImportNotifier() : this(IOResult.InProgress, null) { }

			public override IONotifier Wait()
			{
				ThrowIfFailed("Exchange import");
				return this;
			}

			public IOResult Status(out float out_percent_complete)
			{
				// The percentage is always 100, even for the parameterless notifier, whose result
				// is InProgress.
				out_percent_complete = 100;
				return Result;
			}

			public CADModel GetCADModel() { return model; }
		}

		public static class File
		{
			/// <summary>The formats the stand-in tells apart: STL, which it reads, and CATIA V4, which has configurations; the rest need the CAD reader.</summary>
			public enum Format { Unsupported, CATIAV4, StereoLithography }

			private static readonly Dictionary<string, Format> byExtension = new Dictionary<string, Format>(StringComparer.OrdinalIgnoreCase)
			{
				[".model"] = Format.CATIAV4, [".exp"] = Format.CATIAV4, [".stl"] = Format.StereoLithography
			};

			/// <summary>The format named by the file's extension.</summary>
			public static Format GetFormat(string in_file_name)
			{
				return byExtension.TryGetValue(Path.GetExtension(in_file_name) ?? "", out Format f) ? f : Format.Unsupported;
			}

			/// <summary>The file's CATIA V4 configurations; the stand-in reads none.</summary>
			public static string[] GetConfigurations(string in_file_name)
			{
				if (!System.IO.File.Exists(in_file_name))
					throw new IOException("File not found: " + in_file_name, IOResult.FileNotFound);
				return new string[0];
			}

			/// <summary>Imports a CAD model of one part named after the file: an STL model with its shell, any other format empty.</summary>
			public static ImportNotifier Import(string in_file_name, ImportOptionsKit in_options)
			{
				if (!System.IO.File.Exists(in_file_name))
					return new ImportNotifier(IOResult.FileNotFound, null);
				ShellKit shell = null;
				try
				{
					if (GetFormat(in_file_name) == Format.StereoLithography)
						shell = STL.File.Read(System.IO.File.ReadAllBytes(in_file_name));
				}
				catch (FormatException) { return new ImportNotifier(IOResult.UnsupportedFormat, null); }
				string name = Path.GetFileNameWithoutExtension(in_file_name);
				var root = new ComponentData { Type = HPS.Component.ComponentType.ExchangeModelFile, Model = new ModelData() };
				root.Model.Segment.Name = name;
				root.Metadata["Name"] = name;
				ComponentData part = root.Add(HPS.Component.ComponentType.ExchangeProductOccurrence, name);
				Node partSegment = new Node(HPS.Type.SegmentKey, root.Model.Segment, name);
				part.Keys.Add(partSegment);
				if (shell != null)
				{
					ComponentData body = part.Add(HPS.Component.ComponentType.ExchangeRIPolyBRepModel, name);
					body.Keys.Add(new Node(HPS.Type.ShellKey, partSegment) { Data = shell });
				}
				return new ImportNotifier(IOResult.Success, new CADModel(root));
			}
		}
	}
}
