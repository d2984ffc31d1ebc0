/*
 * Holds a triangle mesh as four parallel lists: vertex positions, per-vertex normals, triangle
 * indices and face normals. Constructors fill the lists from wrapper Point3 and Vector3 arrays or
 * copy another instance element by element. The Update methods transform the geometry in place
 * into an alignment frame or a coordinate frame. The Get methods convert the data back into
 * wrapper arrays. Every method logs an exception and returns instead of rethrowing, so a failure
 * can leave the lists empty or partly filled.
 */
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Wrappers;
using MessagePack;
using Microsoft.SqlServer.Server;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Windows.Media.Media3D;
using static System.Reflection.Assembly;

namespace API.Globals
{
    /// <summary>
    /// Key numbers 0 to 3 fix each list's position in the MessagePack payload, so renumbering or
    /// reusing one stops earlier serialized meshes from reading back correctly.
    /// </summary>
    [MessagePackObject]
    public class DataInMesh
    {
        // Data
        [Key(0)]
        public List<Point3D> Vertices { get; set; } 
        /// <summary>
        /// Entry i is the normal of vertex i, and GetVerticesAndVecticesNormalsInWrapperPoint3
        /// depends on this list being at least as long as Vertices.
        /// </summary>
        [Key(1)]
        public List<Vector3D> VertexNormals { get; set; }
        /// <summary>
        /// Integer indices into Vertices, stored as given; neither Update method changes them.
        /// </summary>
        [Key(2)]
        public List<int> MeshTriangles { get; set; }  
        /// <summary>
        /// One entry per entry of the faceNormals array the mesh was built from, with no link to
        /// vertex indices.
        /// </summary>
        [Key(3)]
        public List<Vector3D> FaceNormals { get; set; }

        /// <summary>
        /// Creates all four lists empty, so later code and deserialization never meet a null list.
        /// </summary>
        public DataInMesh()
        {
            Vertices = new List<Point3D>();
            VertexNormals = new List<Vector3D>();
            MeshTriangles = new List<int>();
            FaceNormals = new List<Vector3D>();
        }



        /// <summary>
        /// The lists are created before any input is read, so a null or bad argument leaves them
        /// empty or partly filled after the exception is logged.
        /// </summary>
        public DataInMesh(Point3[] point3s, int[] triangles, Vector3[] faceNormals)
        {
            try
            {
                Vertices = new List<Point3D>();
                VertexNormals = new List<Vector3D>();
                MeshTriangles = new List<int>();
                FaceNormals = new List<Vector3D>();

                foreach (var v in point3s)
                {
                    Vertices.Add(new Point3D(v.x, v.y, v.z));
                }
                // A second pass over the same array takes each point's own normal, so
                // VertexNormals ends up the same length as Vertices.
                foreach (var point3 in point3s)
                {
                    var normal = point3.normal;
                    VertexNormals.Add(new Vector3D(normal.x, normal.y, normal.z));
                }
                // The array is copied into the list, so later changes to the caller's array do not
                // reach the mesh.
                MeshTriangles.AddRange(triangles.ToList());
                foreach (var ScanData3D in faceNormals)
                {
                    FaceNormals.Add(new Vector3D(ScanData3D.x, ScanData3D.y, ScanData3D.z));
                }
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Same as the array overload, except the triangle indices come from a List&lt;int&gt;.
        /// </summary>
        public DataInMesh(Point3[] point3s, List<int> triangles, Vector3[] faceNormals)
        {
            try
            {
                Vertices = new List<Point3D>();
                VertexNormals = new List<Vector3D>();
                MeshTriangles = new List<int>();
                FaceNormals = new List<Vector3D>();

                foreach (var v in point3s)
                {
                    Vertices.Add(new Point3D(v.x, v.y, v.z));
                }
                foreach (var point3 in point3s)
                {
                    var normal = point3.normal;
                    VertexNormals.Add(new Vector3D(normal.x, normal.y, normal.z));
                }
                MeshTriangles.AddRange(triangles);
                foreach (var ScanData3D in faceNormals)
                {
                    FaceNormals.Add(new Vector3D(ScanData3D.x, ScanData3D.y, ScanData3D.z));
                }
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Makes a copy with new lists; each point and vector is rebuilt through its copy
        /// constructor. A null rhs is caught and leaves four empty lists.
        /// </summary>
        public DataInMesh(DataInMesh rhs)
        {
            try
            {
                Vertices = new List<Point3D>();
                VertexNormals = new List<Vector3D>();
                MeshTriangles = new List<int>();
                FaceNormals = new List<Vector3D>();

                foreach (var item in rhs.Vertices)
                {
                    Vertices.Add(new Point3D(item));
                }
                foreach (var item in rhs.VertexNormals)
                {
                    VertexNormals.Add(new Vector3D(item));
                }
                MeshTriangles.AddRange(rhs.MeshTriangles);
                foreach (var item in rhs.FaceNormals)
                {
                    FaceNormals.Add(new Vector3D(item));
                }
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Positions go through ConvertToFrame, while both normal lists go through
        /// RotateToThisFrame, which applies the frame's rotation to them. Triangle indices stay as
        /// they are.
        /// </summary>
        public void UpdateDataToFrame(AlignmentFrame alignmentFrame)
        {
            try
            {
                Vertices.ForEach(val => { val.ConvertToFrame(alignmentFrame); });
                VertexNormals.ForEach(val => { val.RotateToThisFrame(alignmentFrame); });
                FaceNormals.ForEach(val => { val.RotateToThisFrame(alignmentFrame); });
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Unlike UpdateDataToFrame, this calls the same ConvertToCoord method on positions and on
        /// both normal lists.
        /// </summary>
        public void UpdateDataToCoord(CoordinateFrame coordinateFrame)
        {
            try {
                Vertices.ForEach(val => { val.ConvertToCoord(coordinateFrame); });
                VertexNormals.ForEach(val => { val.ConvertToCoord(coordinateFrame); });
                FaceNormals.ForEach(val => { val.ConvertToCoord(coordinateFrame); });
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// The array has one entry per vertex, and entry i takes vertex i with normal i. With 3
        /// vertices and 2 normals, index 2 throws. The exception is logged, and the third entry
        /// keeps its default value.
        /// </summary>
        public Point3[] GetVerticesAndVecticesNormalsInWrapperPoint3()
        {
            Point3[] wrapperPoint3s = new Point3[Vertices.Count];
            try
            {
                for (int i = 0; i < Vertices.Count; i++)
                {
                    wrapperPoint3s[i] = Vertices[i].Point3;
                    wrapperPoint3s[i].normal = VertexNormals[i].ToWrapperVector3;
                }
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return wrapperPoint3s;
        }

        /// <summary>
        /// Converts each face normal to a wrapper Vector3 in list order; on an exception the
        /// remaining entries keep default values.
        /// </summary>
        public Vector3[] GetFaceNormalsInWrapperPoint3()
        {
            Vector3[] wrapperNormal3s = new Vector3[FaceNormals.Count];
            try
            {
                for (int i = 0; i < FaceNormals.Count; i++)
                { 
                    wrapperNormal3s[i] = FaceNormals[i].ToWrapperVector3; }
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return wrapperNormal3s;
        }
    }
}
