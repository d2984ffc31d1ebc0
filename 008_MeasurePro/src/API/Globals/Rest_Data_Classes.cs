/*
 * Holds per-point and per-cloud measurement data. PointInPointCloud pairs a Point3D coordinate
 * with an optional normal, intensity and filter details, color, direction vector and rotation
 * angles, and can turn itself into flat arrays, display-unit lists or copies in another frame.
 * PointWeatherData keeps environment readings and three material values. PointCloudDetails keeps
 * bounds, statistics, a creation time and a PointWeatherData list for a whole cloud. Nearly every
 * constructor and method catches exceptions, logs the message and stack trace through
 * LogError.logger and carries on, so failures show up as unset properties or zero results rather
 * than as thrown exceptions.
 */
#nullable enable
using MeasurePro;
using MeasurePro.Utilities.ErrorHandle;
using ResourceConverters = MeasurePro.ResourceConverters;
using MeasurePro.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;

namespace API.Globals;

[Serializable]
public class PointWeatherData
{

	[MessagePack.Key(0)]
	public double BodyTemperature { get; set; }

	[MessagePack.Key(1)]
	public double AirTemperature { get; set; }

	[MessagePack.Key(2)]
	public double AirPressure { get; set; }

	[MessagePack.Key(3)]
	public double AirHumdity { get; set; }

	[MessagePack.Key(4)]
	public double Material1 { get; set; }

	[MessagePack.Key(5)]
	public double Material2 { get; set; }

	[MessagePack.Key(6)]
	public double Material3 { get; set; }

	public PointWeatherData()
	{
		try
		{
			BodyTemperature = 0;
			AirTemperature = 0;
			AirPressure = 0;
			AirHumdity = 0;
			Material1 = 0.0;
			Material2 = 0.0;
			Material3 = 0.0;
		}
		catch (Exception ex)
		{
			// The catch logs and lets the constructor return normally, a pattern repeated through
			// this file, so a caller gets a partly filled object instead of an exception.
			LogError.logger.Error("Exception Message: " + ex.Message);
			LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
		}
	}

	/// <summary>
	/// Only the first three entries of materials are read, widened from float to double. A null
	/// array leaves all three at 0. A shorter array throws inside the try: with two entries,
	/// Material1 and Material2 are set, the index error is logged and Material3 stays 0.
	/// </summary>
	public PointWeatherData(double bodyTemperature, double airTemperature, double airPressure, double airHumdity, float[] materials)
	{
		try
		{
			BodyTemperature = bodyTemperature;
			AirTemperature = airTemperature;
			AirPressure = airPressure;
			AirHumdity = airHumdity;
			if (materials != null)
			{
				Material1 = materials[0];
				Material2 = materials[1];
				Material3 = materials[2];
			}
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Message: " + ex.Message);
			LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
		}
	}

	/// <summary>
	/// A null rhs throws on the first read, which is caught and logged, leaving every value at 0.
	/// </summary>
	public PointWeatherData(PointWeatherData rhs)
	{
		try
		{
			BodyTemperature = rhs.BodyTemperature;
			AirTemperature = rhs.AirTemperature;
			AirPressure = rhs.AirPressure;
			AirHumdity = rhs.AirHumdity;
			Material1 = rhs.Material1;
			Material2 = rhs.Material2;
			Material3 = rhs.Material3;
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Message: " + ex.Message);
			LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
		}
	}
}

/// <summary>
/// MessagePackObject(false) writes the properties under their integer Key numbers rather than their
/// names, so the numbers must stay fixed for stored data to read back into the same properties.
/// </summary>
[MessagePack.MessagePackObject(false)]
public class PointInPointCloud : System.Runtime.Serialization.ISerializable
{
	[MessagePack.Key(0)]
	public Point3D CoordinatePoint { get; set; }

	[MessagePack.Key(1)]
	public Vector3D NormalVector { get; set; }

	[MessagePack.Key(2)]
	public PointExtraDetails? PointExtraDetails { get; set; }

	[MessagePack.Key(3)]
	public PointFilterDetails? PointFilterDetails { get; set; }

	[MessagePack.Key(4)]
	public PointColor? PointCloudColors { get; set; }

	[MessagePack.Key(5)]
	public Vector3D PointCloudDirectionVector { get; set; }

	[MessagePack.Key(6)]
	public RPW? RotationAngles { get; set; }

	#region ISerializable Members
	/// <summary>
	/// Writes five entries and none for PointCloudDirectionVector or RotationAngles, so after a
	/// round trip through this method and the private constructor below those two are unset.
	/// </summary>
	[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
	void System.Runtime.Serialization.ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
	{
		info.AddValue("CoordinatePoint", this.CoordinatePoint);
		info.AddValue("NormalVector", this.NormalVector);
		info.AddValue("PointExtraDetails", this.PointExtraDetails);
		info.AddValue("PointFilterDetails", this.PointFilterDetails);
		info.AddValue("PointCloudColors", this.PointCloudColors);
	}

	/// <summary>
	/// Reads back the entries GetObjectData writes, under the same names.
	/// </summary>
	[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
	private PointInPointCloud(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
	{
		CoordinatePoint = (Point3D)info.GetValue("CoordinatePoint", typeof(Point3D));
		NormalVector = (Vector3D)info.GetValue("NormalVector", typeof(Vector3D));
		PointExtraDetails = (PointExtraDetails?)info.GetValue("PointExtraDetails", typeof(PointExtraDetails));
		PointFilterDetails = (PointFilterDetails?)info.GetValue("PointFilterDetails", typeof(PointFilterDetails));
		PointCloudColors = (PointColor?)info.GetValue("PointCloudColors", typeof(PointColor));
	}
	#endregion

	/// <summary>
	/// Leaves every property unset; GetPositionInFrame starts from this and fills in only the parts
	/// the source has.
	/// </summary>
	public PointInPointCloud() { }

	public PointInPointCloud(double x, double y, double z)
	{
		try
		{
			// The overloads without i, j, k leave NormalVector null, which GetPosition reports as
			// a zero normal and GetPositionAndVector cannot read.
			CoordinatePoint = new Point3D(x, y, z);
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Message: " + ex.Message);
			LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
		}
	}

	public PointInPointCloud(double x, double y, double z, double intensity)
	{
		try
		{
			CoordinatePoint = new Point3D(x, y, z);
			PointExtraDetails = new PointExtraDetails(intensity);
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Message: " + ex.Message);
			LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
		}
	}

	public PointInPointCloud(double x, double y, double z, double i, double j, double k)
	{
		try
		{
			CoordinatePoint = new Point3D(x, y, z);
			NormalVector = new Vector3D(i, j, k);
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Message: " + ex.Message);
			LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
		}
	}

	public PointInPointCloud(double x, double y, double z, double i, double j, double k, double intensity)
	{
		try
		{
			CoordinatePoint = new Point3D(x, y, z);
			NormalVector = new Vector3D(i, j, k);
			PointExtraDetails = new PointExtraDetails(intensity);
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Message: " + ex.Message);
			LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
		}
	}

	public PointInPointCloud(double x, double y, double z, double intensity, byte r, byte g, byte b)
	{
		try
		{
			CoordinatePoint = new Point3D(x, y, z);
			PointExtraDetails = new PointExtraDetails(intensity);
			PointCloudColors = new PointColor(r, g, b);
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Message: " + ex.Message);
			LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
		}
	}

	public PointInPointCloud(double x, double y, double z, byte r, byte g, byte b)
	{
		try
		{
			CoordinatePoint = new Point3D(x, y, z);
			PointCloudColors = new PointColor(r, g, b);
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Message: " + ex.Message);
			LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
		}
	}

	public PointInPointCloud(double x, double y, double z, double i, double j, double k, byte r, byte g, byte b)
	{
		try
		{
			CoordinatePoint = new Point3D(x, y, z);
			NormalVector = new Vector3D(i, j, k);
			PointCloudColors = new PointColor(r, g, b);
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Message: " + ex.Message);
			LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
		}
	}


	/// <summary>
	/// Differs from the byte overload only in the channel type, which decides which PointColor
	/// constructor is called.
	/// </summary>
	public PointInPointCloud(double x, double y, double z, double i, double j, double k, double r, double g, double b)
	{
		try
		{
			CoordinatePoint = new Point3D(x, y, z);
			NormalVector = new Vector3D(i, j, k);
			PointCloudColors = new PointColor(r, g, b);
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Message: " + ex.Message);
			LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
		}
	}

	public PointInPointCloud(double x, double y, double z, double i, double j, double k, byte r, byte g, byte b, double intensity)
	{
		try
		{
			CoordinatePoint = new Point3D(x, y, z);
			NormalVector = new Vector3D(i, j, k);
			PointCloudColors = new PointColor(r, g, b);
			PointExtraDetails = new PointExtraDetails(intensity);
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Message: " + ex.Message);
			LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
		}
	}

	public PointInPointCloud(double x, double y, double z, double i, double j, double k, double r, double g, double b, double intensity)
	{
		try
		{
			CoordinatePoint = new Point3D(x, y, z);
			NormalVector = new Vector3D(i, j, k);
			PointCloudColors = new PointColor(r, g, b);
			PointExtraDetails = new PointExtraDetails(intensity);
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Message: " + ex.Message);
			LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
		}
	}

	public PointInPointCloud(Point3D coordinate)
	{
		try
		{
			CoordinatePoint = coordinate;
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Message: " + ex.Message);
			LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
		}
	}

	public PointInPointCloud(Point3D coordinate, PointColor pointColor)
	{
		try
		{
			CoordinatePoint = coordinate;
			PointCloudColors = pointColor;
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Message: " + ex.Message);
			LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
		}
	}

	public PointInPointCloud(Point3D coordinate, Vector3D normal)
	{
		try
		{
			CoordinatePoint = coordinate;
			NormalVector = normal;
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Message: " + ex.Message);
			LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
		}
	}

	/// <summary>
	/// A null normal or direction leaves that property unset rather than storing the null.
	/// </summary>
	public PointInPointCloud(Point3D coordinate, Vector3D normal, Vector3D directionVector)
	{
		try
		{
			CoordinatePoint = coordinate;
			if (normal is not null)
				NormalVector = normal;
			if (directionVector is not null)
				PointCloudDirectionVector = directionVector;
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Message: " + ex.Message);
			LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
		}
	}

	public PointInPointCloud(Point3D coordinate, Vector3D normal, PointColor pointColor)
	{
		try
		{
			CoordinatePoint = coordinate;
			NormalVector = normal;
			PointCloudColors = pointColor;
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Message: " + ex.Message);
			LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
		}
	}
	public PointInPointCloud(Point3D coordinate, RPW rotationAngles)
	{
		try
		{
			CoordinatePoint = coordinate;
			RotationAngles = rotationAngles;
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Message: " + ex.Message);
			LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
		}
	}

	public PointInPointCloud(Point3D coordinate, Vector3D normal, RPW rotationAngles)
	{
		try
		{
			CoordinatePoint = coordinate;
			NormalVector = normal;
			RotationAngles = rotationAngles;
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Message: " + ex.Message);
			LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
		}
	}

	/// <summary>
	/// Coordinate and normal sit in separate try blocks, so a failure while reading point3s.normal
	/// is logged and the coordinate already set is kept.
	/// </summary>
	public PointInPointCloud(MeasurePro.Wrappers.Point3 point3s)
	{
		try
		{
			CoordinatePoint = new Point3D(point3s.x, point3s.y, point3s.z);
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Adding CoordinatePoint Message: " + ex.Message);
			LogError.logger.Error("Exception Adding CoordinatePoint Stack Trace: " + ex.StackTrace);
		}
		try
		{
			NormalVector = new Vector3D(point3s.normal.x, point3s.normal.y, point3s.normal.z);
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Adding NormalVector Message: " + ex.Message);
			LogError.logger.Error("Exception Adding NormalVector Stack Trace: " + ex.StackTrace);
		}
	}

	/// <summary>
	/// Unlike the other constructors this has no try/catch, so errors from the Point3D or Vector3D
	/// conversions reach the caller. lengthUnitType, millimetres by default, goes only to the
	/// coordinate; the normal takes no unit.
	/// </summary>
	public PointInPointCloud(HPS.Point coordinate, HPS.Vector normal, LengthUnitType lengthUnitType = LengthUnitType.LengthUnit_MM)
	{
	    CoordinatePoint = new Point3D(coordinate, lengthUnitType);
	    NormalVector = new Vector3D(normal);
	}

	//Copy Constructor
	public PointInPointCloud(PointInPointCloud rhs)
	{
		try
		{
			// Each present part is rebuilt through its own copy constructor, so the copy shares no
			// objects with rhs. RotationAngles is not carried over and stays null. A null rhs
			// throws here and is caught, leaving the copy empty.
			if (rhs.CoordinatePoint != null)
				CoordinatePoint = new Point3D(rhs.CoordinatePoint);
			if (rhs.NormalVector != null)
				NormalVector = new Vector3D(rhs.NormalVector);
			if (rhs.PointExtraDetails != null)
				PointExtraDetails = new PointExtraDetails(rhs.PointExtraDetails);
			if (rhs.PointFilterDetails != null)
				PointFilterDetails = new PointFilterDetails(rhs.PointFilterDetails);
			if (rhs.PointCloudColors != null)
				PointCloudColors = new PointColor(rhs.PointCloudColors);
			if (rhs.PointCloudDirectionVector != null)
				PointCloudDirectionVector = new Vector3D(rhs.PointCloudDirectionVector);
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Message: " + ex.Message);
			LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
		}
	}



	/// <summary>
	/// Returns x, y, z then i, j, k in one six-element array, with a zero normal when there is
	/// none. If CoordinatePoint is null the first read throws, the error is logged and an all-zero
	/// array comes back.
	/// </summary>
	public double[] GetPosition()
	{
		double[] pos = new double[6];
		try
		{
			pos[0] = CoordinatePoint.X;
			pos[1] = CoordinatePoint.Y;
			pos[2] = CoordinatePoint.Z;
			if (NormalVector != null)
			{
				pos[3] = NormalVector.I;
				pos[4] = NormalVector.J;
				pos[5] = NormalVector.K;
			}
			else
			{
				pos[3] = 0;
				pos[4] = 0;
				pos[5] = 0;
			}
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Message: " + ex.Message);
			LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
		}
		return pos;
	}

	public double[] GetPosition(AlignmentFrame alignmentFrame)
	{
		double[] pos = new double[6];
		try
		{
			// The coordinate is copied before ConvertToFrame so the stored point keeps its own
			// frame. Only the position is converted; the normal is returned as stored.
			Point3D tmp = CoordinatePoint.Copy();
			tmp.ConvertToFrame(alignmentFrame);
			pos[0] = tmp.X;
			pos[1] = tmp.Y;
			pos[2] = tmp.Z;
			if (NormalVector != null)
			{
				pos[3] = NormalVector.I;
				pos[4] = NormalVector.J;
				pos[5] = NormalVector.K;
			}
			else
			{
				pos[3] = 0;
				pos[4] = 0;
				pos[5] = 0;
			}
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Message: " + ex.Message);
			LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
		}
		return pos;
	}

	/// <summary>
	/// Same layout as GetPosition, but with no null checks and no catch, so a missing coordinate or
	/// normal throws to the caller.
	/// </summary>
	public double[] GetPositionAndVector()
	{
		return [CoordinatePoint.X, CoordinatePoint.Y, CoordinatePoint.Z, NormalVector.I, NormalVector.J, NormalVector.K];
	}

	/// <summary>
	/// Distance from the origin of the point's current frame, cached into
	/// PointFilterDetails.Distance, which is created on demand. For (3, 4, 12) it stores and
	/// returns 13. A null CoordinatePoint makes it return 0 without logging.
	/// </summary>
	public double CalculateDistance()
	{
		try
		{
			if (PointFilterDetails == null) PointFilterDetails = new PointFilterDetails();
			return PointFilterDetails.Distance = Math.Sqrt(CoordinatePoint.X * CoordinatePoint.X + CoordinatePoint.Y * CoordinatePoint.Y + CoordinatePoint.Z * CoordinatePoint.Z);
		}
		catch (Exception)
		{
			return 0;
		}
	}

	public double CalculateIncidentAngle()
	{
		try
		{
			return 0;
		}
		catch (Exception)
		{
			return 0;
		}
	}

	private static double RedMean(PointColor c1, PointColor c2)
	{
		double rm = 0.5f * (c1.R + c2.R);
		double r = (c1.R - c2.R) * 255;
		double g = (c1.G - c2.G) * 255;
		double b = (c1.B - c2.B) * 255;

		return Math.Pow(Math.Sqrt((2 + rm) * r * r + 4 * g * g * (3 - rm) * b * b) / 262144, 0.25);
	}

	/// <summary>
	/// A null color on either side gives double.MaxValue, which exceeds any real result. Otherwise
	/// it takes the fourth root of the summed squared channel differences, which is the square root
	/// of their Euclidean distance. Differences of (3, 4, 0) give 25 to the power 0.25, about
	/// 2.236.
	/// </summary>
	public double ColorDistance(PointColor other_color)
	{
		try
		{
			if (PointCloudColors == null || other_color == null)
			{
				return double.MaxValue;
			}
			else
			{
				double diffR = PointCloudColors.R - other_color.R;
				double diffG = PointCloudColors.G - other_color.G;
				double diffB = PointCloudColors.B - other_color.B;

				return Math.Pow(diffR * diffR + diffG * diffG + diffB * diffB, 0.25);
			}
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Message: " + ex.Message);
			LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
		}
		return double.MaxValue;
	}


	/// <summary>
	/// Each axis is passed through UnitsConverter.ConvertLengthToDisplay, so the list is in display
	/// units. If a step throws, the list holds only the axes added before it, so a null
	/// CoordinatePoint gives an empty list.
	/// </summary>
	public List<double> GetPointsAsAList()
	{
		List<double> tmp = new List<double>();
		try
		{
			tmp.Add(ResourceConverters.UnitsConverter.ConvertLengthToDisplay(CoordinatePoint.X));
			tmp.Add(ResourceConverters.UnitsConverter.ConvertLengthToDisplay(CoordinatePoint.Y));
			tmp.Add(ResourceConverters.UnitsConverter.ConvertLengthToDisplay(CoordinatePoint.Z));
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Message: " + ex.Message);
			LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
		}
		return tmp;
	}

	/// <summary>
	/// Normals have no length unit, so they are returned as stored. The list stays
	/// empty when there is no normal.
	/// </summary>
	public List<double> GetPointNormalsAsAList()
	{
		List<double> tmp = new List<double>();
		try
		{
			if (NormalVector != null)
			{
				tmp.Add(NormalVector.I);
				tmp.Add(NormalVector.J);
				tmp.Add(NormalVector.K);
			}
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Message: " + ex.Message);
			LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
		}
		return tmp;
	}

	/// <summary>
	/// Builds a separate point and leaves this one unchanged. The coordinate is converted on a
	/// copy, the normal is copied without conversion, and the intensity, filter and color details
	/// are deep copied. PointCloudDirectionVector and RotationAngles are not carried over.
	/// </summary>
	public PointInPointCloud GetPositionInFrame(AlignmentFrame alignmentFrame)
	{
		PointInPointCloud tmp = new PointInPointCloud();
		try
		{
			if (CoordinatePoint != null)
			{
				Point3D newPoint = CoordinatePoint.Copy();
				newPoint.ConvertToFrame(alignmentFrame);
				tmp.CoordinatePoint = new Point3D(newPoint.X, newPoint.Y, newPoint.Z);
			}
			if (NormalVector is not null)
				tmp.NormalVector = new Vector3D(NormalVector.I, NormalVector.J, NormalVector.K);
			if (PointExtraDetails is not null)
				tmp.PointExtraDetails = new PointExtraDetails(PointExtraDetails);
			if (PointFilterDetails is not null)
				tmp.PointFilterDetails = new PointFilterDetails(PointFilterDetails);
			if (PointCloudColors is not null)
				tmp.PointCloudColors = new PointColor(PointCloudColors);
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Message: " + ex.Message);
			LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
		}
		return tmp;
	}

	/// <summary>
	/// Unlike GetPositionInFrame, this converts in place, changing the coordinate, normal and
	/// direction vector of this instance. Each null part is skipped.
	/// </summary>
	public void ConvertToCoord(CoordinateFrame coordinateFrame)
	{
		try
		{
			if (CoordinatePoint != null)
				CoordinatePoint.ConvertToCoord(coordinateFrame);
			if (NormalVector != null)
				NormalVector.ConvertToCoord(coordinateFrame);
			if (PointCloudDirectionVector != null)
				PointCloudDirectionVector.ConvertToCoord(coordinateFrame);
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Message: " + ex.Message);
			LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
		}
	}

	/// <summary>
	/// Each present part is followed by a comma, so a point with both parts gives point,normal,
	/// with a trailing comma, and a point with neither gives an empty string.
	/// </summary>
	public override string ToString()
	{
		string temp = string.Empty;
		try
		{
			if (CoordinatePoint != null)
				temp = temp + CoordinatePoint.ToString() + ",";
			if (NormalVector != null)
				temp = temp + NormalVector.ToString() + ",";
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Message: " + ex.Message);
			LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
		}
		return temp;
	}
}

[Serializable]
public class PointCloudDetails
{
	public double x_min_ { get; set; }
	public double x_max_ { get; set; }
	public double y_min_ { get; set; }
	public double y_max_ { get; set; }
	public double z_min_ { get; set; }
	public double z_max_ { get; set; }
	public double intensity_min_ { get; set; }
	public double intensity_max_ { get; set; }
	public double distance_min_ { get; set; }
	public double distance_max_ { get; set; }
	public double incidentAngle_max_ { get; set; }
	public double incidentAngle_min_ { get; set; }
	public double Offset { get; set; }
	public double rms_;
	public Vector3D DirectionVector { get; set; }
	public DateTime CreationTime { get; set; }

	public List<PointWeatherData> WeatherData { get; set; }

	public PointCloudDetails()
	{
		try
		{
			// CreationTime comes from DateTime.Now, the local clock, at construction. Both
			// constructors start WeatherData as an empty list, so it is not null until a caller
			// sets it.
			CreationTime = DateTime.Now;
			WeatherData = new List<PointWeatherData>();
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Message: " + ex.Message);
			LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
		}
	}

	/// <summary>
	/// Fills rms, the axis bounds and the intensity bounds only; the distance and incident-angle
	/// limits, Offset and DirectionVector keep their defaults of 0 or null.
	/// </summary>
	public PointCloudDetails(double rms,
							double x_min, double x_max,
							double y_min, double y_max,
							double z_min, double z_max,
							double intensity_min, double intensity_max)
	{
		try
		{
			rms_ = rms;
			x_min_ = x_min;
			x_max_ = x_max;
			y_min_ = y_min;
			y_max_ = y_max;
			z_min_ = z_min;
			z_max_ = z_max;
			intensity_min_ = intensity_min;
			intensity_max_ = intensity_max;
			CreationTime = DateTime.Now;
			WeatherData = new List<PointWeatherData>();
		}
		catch (Exception ex)
		{
			LogError.logger.Error("Exception Message: " + ex.Message);
			LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
		}
	}
}
