// Stand-in for HPS.MaterialMappingControl: the colours and materials a segment gives its geometry.
namespace HPS
{
	public class MaterialMappingControl : Control
	{
		internal MaterialMappingControl(Node segment) : base(segment) { }

		private MaterialMappingControl Set(string name, object value) { Put(name, value); return this; }

		public MaterialMappingControl SetFaceColor(RGBAColor in_color) { return Set("FaceColor", in_color); }

		public MaterialMappingControl SetFrontFaceColor(RGBAColor in_color) { return Set("FrontFaceColor", in_color); }

		public MaterialMappingControl SetBackFaceColor(RGBAColor in_color) { return Set("BackFaceColor", in_color); }

		public MaterialMappingControl SetEdgeColor(RGBAColor in_color) { return Set("EdgeColor", in_color); }

		public MaterialMappingControl SetLineColor(RGBAColor in_color) { return Set("LineColor", in_color); }

		public MaterialMappingControl SetMarkerColor(RGBAColor in_color) { return Set("MarkerColor", in_color); }

		public MaterialMappingControl SetVertexColor(RGBAColor in_color) { return Set("VertexColor", in_color); }

		public MaterialMappingControl SetWindowColor(RGBAColor in_color) { return Set("WindowColor", in_color); }

		public MaterialMappingControl SetWindowContrastColor(RGBAColor in_color) { return Set("WindowContrastColor", in_color); }

		public MaterialMappingControl SetFaceAlpha(float in_alpha) { return Set("FaceAlpha", in_alpha); }

		public MaterialMappingControl SetFaceMaterialByIndex(float in_material_index) { return Set("FaceMaterialIndex", in_material_index); }
	}
}
