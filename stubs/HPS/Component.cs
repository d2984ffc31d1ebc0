// Stand-in for HPS.Metadata, StringMetadata, Component, ComponentPath and CADModel: the component tree of an imported model, its keys and metadata.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HPS
{
	internal sealed class ComponentData
	{
		internal Component.ComponentType Type;
		internal ComponentData Owner;
		internal List<ComponentData> Children = new List<ComponentData>();
		internal List<Node> Keys = new List<Node>();
		internal Dictionary<string, string> Metadata = new Dictionary<string, string>();
		internal ModelData Model;

		internal ComponentData Add(Component.ComponentType type, string name)
		{
			var c = new ComponentData { Type = type, Owner = this };
			c.Metadata["Name"] = name;
			Children.Add(c);
			return c;
		}

		internal IEnumerable<ComponentData> All()
		{
			foreach (ComponentData c in Children)
			{
				yield return c;
				foreach (ComponentData d in c.All())
					yield return d;
			}
		}
	}

	public class Metadata : Object
	{
		internal readonly string Name, Value;

		internal Metadata(string name, string value) : base((object)value) { Name = name; Value = value; }

		/// <summary>Metadata_String when the value exists, else None.</summary>
		public override HPS.Type Type() { return Value == null ? HPS.Type.None : HPS.Type.Metadata_String; }
	}

	public class StringMetadata : Metadata
	{
		public StringMetadata(Metadata in_that) : base(in_that.Name, in_that.Value) { }

		public string GetValue() { return Value ?? ""; }
	}

	public class Component : Object
	{
		[Flags]
		public enum ComponentType : uint
		{
			ExchangeModelFile = 1,
			ExchangeProductOccurrence = 2,
			ExchangeRIPolyBRepModel = 16,
			/// <summary>Every kind of representation item (values 4, 8 and 16).</summary>
			ExchangeRepresentationItemMask = 4 | 8 | 16
		}

		internal Component(ComponentData data) : base(data) { }

		internal ComponentData Data { get { return (ComponentData)Impl; } }

		public ComponentType GetComponentType() { return Data.Type; }

		public Component[] GetSubcomponents() { return Data.Children.Select(c => new Component(c)).ToArray(); }

		public Component[] GetAllSubcomponents(ComponentType in_type) { return Data.All().Where(c => (c.Type & in_type) != 0).Select(c => new Component(c)).ToArray(); }

		public Key[] GetKeys() { return Data.Keys.Where(k => !k.Deleted).Select(Key.Wrap).ToArray(); }

		public Metadata[] GetAllMetadata() { return Data.Metadata.Select(m => new Metadata(m.Key, m.Value)).ToArray(); }

		public Metadata GetMetadata(string in_name) { return new Metadata(in_name, Data.Metadata.TryGetValue(in_name, out string v) ? v : null); }

		/// <summary>The key paths of the component's keys, from each key up to the model's root.</summary>
		public static KeyPath[] GetKeyPath(Component in_component)
		{
			return in_component.Data.Keys.Where(k => !k.Deleted).Select(k => new KeyPath(k.Ancestry().Prepend(k).Distinct())).ToArray();
		}
	}

	public class ComponentPath : Object
	{
		internal readonly List<ComponentData> Components;

		internal ComponentPath(List<ComponentData> components) : base(components) { Components = components; }

		public override bool Empty() { return Components.Count == 0; }

		public ulong Size() { return (ulong)Components.Count; }
	}

	public class CADModel : Component
	{
		internal CADModel(ComponentData data) : base(data) { }

		public CADModel() : this(new ComponentData { Model = new ModelData() }) { }


		public Model GetModel() { return new Model(Data.Model); }

		/// <summary>The component whose keys include in_key or one of its owners.</summary>
		public Component GetComponentFromKey(Key in_key)
		{
			Node k = in_key.Node;
			for (Node n = k; n != null; n = n.Owner)
				foreach (ComponentData c in Data.All())
					if (c.Keys.Contains(n))
						return new Component(c);
			return new Component(new ComponentData());
		}

		/// <summary>The components (leaf first, up to the model) that own the selected object.</summary>
		public ComponentPath GetComponentPath(SelectionItem in_item)
		{
			var path = new List<ComponentData>();
			for (ComponentData c = GetComponentFromKey(Key.Wrap(in_item.Item)).Data; c != null && c != Data && c.Owner != null; c = c.Owner)
				path.Add(c);
			return new ComponentPath(path);
		}

		/// <summary>A view of the model with the default camera.</summary>
		public View ActivateDefaultCapture()
		{
			// This only makes a fresh view named capture and attaches the model, so the view keeps
			// the default camera; the library applies the model's default capture, with its saved
			// camera and visibility, to the view it returns.
			View v = Factory.CreateView("capture");
			v.AttachModel(GetModel());
			return v;
		}

		/// <summary>
		/// in_canvas goes unused in both methods: they only store a PMI.Visible flag on the model's
		/// segment, whereas the library shows or hides the PMI in the given canvas.
		/// </summary>
		public void ShowAllPMI(Canvas in_canvas) { Data.Model.Segment.Attributes["PMI.Visible"] = true; }

		public void HideAllPMI(Canvas in_canvas) { Data.Model.Segment.Attributes["PMI.Visible"] = false; }
	}
}
